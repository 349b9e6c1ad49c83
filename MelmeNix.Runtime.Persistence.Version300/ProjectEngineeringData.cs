/*
 * Holds project-level data, a sorted list of device icons and a list of root node names, and
 * rebuilds it from a versioned binary stream, while writing is refused. Deserialize reads an outer
 * version of at most 2; only version 2 data carries an icon section, which has its own version
 * that must be 1, followed by the icons. A root section follows in every case, with a version that
 * must be 1 and a StringCollection that is copied into a fresh list. Older data therefore leaves
 * DeviceIcons as the empty list created by the constructor.
 */
using MelmeNix.Runtime.BackwardCompatible;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Runtime.Serialization;

namespace MelmeNix.Runtime.Persistence.Version300
{
    public sealed class ProjectEngineeringData : EngineeringDataBase
    {
        private SortedList deviceIcons;
        private IList<string> rootNodes;

        /// <summary>
        /// Both collections exist from the start, so reading data without an icon section still
        /// leaves a usable, empty DeviceIcons.
        /// </summary>
        public ProjectEngineeringData()
        {
            this.SetRootNodes(new List<string>());
            this.SetDeviceIcons(new SortedList());
        }

        /// <summary>
        /// Only the reference is read-only; callers can still change the list's contents.
        /// </summary>
        public SortedList DeviceIcons =>
            this.deviceIcons;

        private void SetDeviceIcons(SortedList value)
        {
            this.deviceIcons = value;
        }

        public IList<string> RootNodes =>
            this.rootNodes;

        private void SetRootNodes(IList<string> value)
        {
            this.rootNodes = value;
        }

        protected override void Serialize(IFormatter formatter, Stream stream)
        {
            throw new InvalidOperationException(StringDecoder.GetString(-511916661));
        }

        protected override void Deserialize(IFormatter formatter, Stream stream, TypeBindingPolicy bindingPolicy)
        {
            int version = (int) formatter.Deserialize(stream);
            // A stored 3 is rejected here, while 1 and 2 pass.
            if (version > 2)
            {
                string message = string.Format(CultureInfo.InvariantCulture, ResourceStrings.GetUnsupportedProjectVersionMessage(), 2, version);
                throw new MelmeNix.Runtime.Exceptions.EngineeringDataReadException(null, message);
            }
            // Because larger values were rejected above, this branch runs only for version 2.
            if (version >= 2)
            {
                version = (int) formatter.Deserialize(stream);
                if (version != 1)
                {
                    string message = string.Format(CultureInfo.InvariantCulture, ResourceStrings.GetUnsupportedVersionMessage(), 1, version);
                    throw new MelmeNix.Runtime.Exceptions.EngineeringDataReadException(null, message);
                }
                // The selector is saved and restored around the icon read.
                ISurrogateSelector surrogateSelector = formatter.SurrogateSelector;
                this.SetDeviceIcons((SortedList) formatter.Deserialize(stream));
                formatter.SurrogateSelector = surrogateSelector;
            }
            // For example, a stream of 1, then 1, then a StringCollection skips the icons and goes
            // straight to this root-section version.
            version = (int) formatter.Deserialize(stream);
            if (version != 1)
            {
                string message = string.Format(CultureInfo.InvariantCulture, ResourceStrings.GetUnsupportedRootVersionMessage(), 1, version);
                throw new MelmeNix.Runtime.Exceptions.EngineeringDataReadException(null, message);
            }
            StringCollection storedRootNodes = (StringCollection) formatter.Deserialize(stream);
            // The list is replaced rather than appended to, so any earlier root nodes are dropped.
            this.SetRootNodes(new List<string>());
            foreach (string rootNode in storedRootNodes)
            {
                this.RootNodes.Add(rootNode);
            }
        }
    }
}
