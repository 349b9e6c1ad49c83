/*
 * Holds the engineering data of one node in a communication topology and restores it from a stored
 * binary stream; writing is not supported. The stream carries the node type and a class version
 * counter, then fields that depend on the type, then the node id and the child and parent node id
 * lists. A channel node restores its caption and its supported protocols, the latter as a
 * data-contract XML payload nested inside the outer stream. A DTM node restores its channel ids.
 * Reads must follow this exact order, since each formatter call consumes the next stored value.
 */
using System;
using System.Collections.Generic;
using System.Configuration.Assemblies;
using System.Globalization;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters;

using Fdt;
using MelmeNix.Runtime.BackwardCompatible;
using MelmeNix.Runtime.Exceptions;

namespace MelmeNix.Runtime.Persistence.Version300
{
    /// <summary>
    /// Values are read from the stream as raw numbers; Deserialize rejects any value other than 1
    /// or 2, including 0.
    /// </summary>
    public enum TopologyNodeType
    {
        CommChannelNode = 1,
        DTMNode = 2
    }

    public sealed class TopologyNodeEngineeringData : EngineeringDataBase
    {
        private TopologyNodeType nodeType;
        private string nodeId;
        private IList<string> parentNodes;
        private IList<string> childNodes;
        private string channelCaption;
        private BusCategory[] supportedProtocols;
        private IList<string> channelIDs;

        /// <summary>
        /// Every collection starts empty and the caption starts as an empty string, so a node built
        /// in code exposes no null list.
        /// </summary>
        public TopologyNodeEngineeringData()
        {
            this.ChannelCaption = String.Empty;
            // Deserialize takes the serializer's target type from this array's runtime type, so
            // the array must be in place before reading.
            this.SupportedProtocols = new BusCategory[0];

            this.ChannelIDs = new List<string>();

            this.ChildNodes = new List<string>();
            this.ParentNodes = new List<string>();
        }

        public TopologyNodeEngineeringData(string nodeId)
            : this()
        {
            this.NodeId = nodeId;
        }

        public string NodeId
        {
            get { return this.nodeId; }
            private set { this.nodeId = value; }
        }

        public IList<string> ParentNodes
        {
            get { return this.parentNodes; }
            private set { this.parentNodes = value; }
        }

        public IList<string> ChildNodes
        {
            get { return this.childNodes; }
            private set { this.childNodes = value; }
        }

        public string ChannelCaption
        {
            get { return this.channelCaption; }
            set { this.channelCaption = value; }
        }

        public BusCategory[] SupportedProtocols
        {
            get { return this.supportedProtocols; }
            set { this.supportedProtocols = value; }
        }

        public IList<string> ChannelIDs
        {
            get { return this.channelIDs; }
            set { this.channelIDs = value; }
        }

        public TopologyNodeType Type
        {
            get { return this.nodeType; }
            // Only this setter raises OnDataChanged; Deserialize writes the field directly and
            // raises no notification.
            set
            {
                this.nodeType = value;
                this.OnDataChanged("Type");
            }
        }

        protected override void Serialize(IFormatter formatter, Stream stream)
        {
            // Only reading is supported; any call throws.
            throw new InvalidOperationException();
        }

        protected override void Deserialize(IFormatter formatter, Stream stream, TypeBindingPolicy bindingPolicy)
        {
            this.nodeType = (TopologyNodeType)formatter.Deserialize(stream);
            // This is the version counter of the stored layout, checked per node type before any
            // further value is read.
            int classCounter = (int)formatter.Deserialize(stream);

            switch (this.nodeType)
            {
                case TopologyNodeType.CommChannelNode:
                    {
                        // Channel-node layouts up to version 2 are read the same way; a stored 3,
                        // for example, throws with 2 and 3 in the message.
                        if (classCounter > 2)
                        {
                            String msg = String.Format(CultureInfo.InvariantCulture, ResourceStrings.GetUnsupportedChannelNodeVersionMessage(),
                                                       2, classCounter);

                            throw new EngineeringDataReadException(null, msg);
                        }

                        this.ChannelCaption = (String)formatter.Deserialize(stream);
                        // The protocols are stored as a byte array of data-contract XML and are
                        // read through a separate DataContractSerializer.
                        using (MemoryStream s = new MemoryStream((byte[])formatter.Deserialize(stream)))
                        {
                            DataContractSerializer ser = new DataContractSerializer(this.SupportedProtocols.GetType());

                            this.SupportedProtocols = (BusCategory[])ser.ReadObject(s);
                        }
                    }
                    break;

                case TopologyNodeType.DTMNode:
                    {
                        // DTM nodes accept only version 1; both 0 and 2 are rejected.
                        if (classCounter != 1)
                        {
                            String msg = String.Format(CultureInfo.InvariantCulture, ResourceStrings.GetUnsupportedDtmNodeVersionMessage(),
                                                       1, classCounter);

                            throw new EngineeringDataReadException(null, msg);
                        }

                        object storedChannelIds = formatter.Deserialize(stream);

                        // An IList<string> is used as is, without copying, while a
                        // StringCollection is copied entry by entry into a new List<string>. Any
                        // other stored type leaves ChannelIDs as it was before the call.
                        if (storedChannelIds is IList<string>)
                        {
                            this.ChannelIDs = (IList<string>)storedChannelIds;
                        }
                        else if (storedChannelIds is System.Collections.Specialized.StringCollection)
                        {
                            this.ChannelIDs = new List<string>();

                            foreach (string channelId in (System.Collections.Specialized.StringCollection)storedChannelIds)
                            {
                                this.ChannelIDs.Add(channelId);
                            }
                        }
                    }
                    break;

                default:
                    // The node type field has already been set when this throws.
                    throw new EngineeringDataReadException(null, ResourceStrings.GetUnknownNodeTypeMessage());
            }

            this.NodeId = (string)formatter.Deserialize(stream);

            // The cast requires a StringCollection, and any other type throws
            // InvalidCastException. Both relation lists are rebuilt as new List<string> instances,
            // replacing what they held before.
            System.Collections.Specialized.StringCollection childNodes = (System.Collections.Specialized.StringCollection)formatter.Deserialize(stream);

            this.ChildNodes = new List<string>();
            foreach (String nodeId in childNodes)
            {
                this.ChildNodes.Add(nodeId);
            }

            System.Collections.Specialized.StringCollection parentNodes = (System.Collections.Specialized.StringCollection)formatter.Deserialize(stream);

            this.ParentNodes = new List<string>();
            foreach (String nodeId in parentNodes)
            {
                this.ParentNodes.Add(nodeId);
            }
        }
    }
}
