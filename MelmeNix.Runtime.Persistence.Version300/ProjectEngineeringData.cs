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

        public ProjectEngineeringData()
        {
            this.SetRootNodes(new List<string>());
            this.SetDeviceIcons(new SortedList());
        }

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
            int num3 = (int) formatter.Deserialize(stream);
            if (num3 > 2)
            {
                string str = string.Format((IFormatProvider) CultureInfo.InvariantCulture, ResourceStrings.GetUnsupportedProjectVersionMessage(), 2, num3);
                throw new MelmeNix.Runtime.Exceptions.EngineeringDataReadException(null, str);
            }
            if (num3 >= 2)
            {
                num3 = (int) formatter.Deserialize(stream);
                if (num3 != 1)
                {
                    string str2 = string.Format((IFormatProvider) CultureInfo.InvariantCulture, ResourceStrings.GetUnsupportedVersionMessage(), 1, num3);
                    throw new MelmeNix.Runtime.Exceptions.EngineeringDataReadException(null, str2);
                }
                ISurrogateSelector surrogateSelector = formatter.SurrogateSelector;
                this.SetDeviceIcons((SortedList) formatter.Deserialize(stream));
                formatter.SurrogateSelector = surrogateSelector;
            }
            num3 = (int) formatter.Deserialize(stream);
            if (num3 != 1)
            {
                string str3 = string.Format((IFormatProvider) CultureInfo.InvariantCulture, ResourceStrings.GetUnsupportedRootVersionMessage(), 1, num3);
                throw new MelmeNix.Runtime.Exceptions.EngineeringDataReadException(null, str3);
            }
            StringCollection result = (StringCollection) formatter.Deserialize(stream);
            this.SetRootNodes(new List<string>());
            foreach (string str4 in result)
            {
                this.RootNodes.Add(str4);
            }
        }
    }
}
