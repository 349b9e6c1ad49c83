/*
 * Parses exported topology XML text into a TopologyImportExport object. The public conversion
 * method loads the text into a DOM and registers namespace prefixes in shared fields. It then
 * reads the root node's Id and Label and walks the device elements. Each device becomes a node
 * holding its raw info and dataset XML, and its channels list further devices, read by calling
 * back into the same per-device method. Any exception ends the conversion with false.
 */
using System;
using System.Xml;
using Fdt;
using Fdt.Frame.ImportExport;

namespace SydaRio.FdtContainer.ExportXmlConverters
{
    public class ExportXmlConverter : IExportXmlConverter
    {
        /// <summary>
        /// Set by LoadXmlDocument and read by every extraction method, so loading must come first;
        /// each conversion replaces both.
        /// </summary>
        private XmlDocument _xmlDoc;
        private XmlNamespaceManager _ns;

        public ExportXmlConverter()
        {
        }

        /// <summary>
        /// Replaced with a fresh object at the start of each conversion, so after a failed one it
        /// may hold only part of the data.
        /// </summary>
        public TopologyImportExport ImportData { get; private set; }

        public bool ConvertFdt1ExportXmlToFdt3ImportData(string fdt1ExportContent)
        {
            ImportData = new TopologyImportExport();

            // Malformed XML, a missing root node or required attribute, or a device Id that is not
            // a GUID all throw here and land in the catch below.
            try
            {
                LoadXmlDocument(fdt1ExportContent);
                ExtractSourceToTopologyInfo();
                ExtractDtmNodesData();
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        private void LoadXmlDocument(string fdt1ExportContent)
        {
            _xmlDoc = new XmlDocument();
            _xmlDoc.LoadXml(fdt1ExportContent);

            _ns = new XmlNamespaceManager(_xmlDoc.NameTable);
            _ns.AddNamespace("fdt", "http://www.fdtgroup.org/XMLSchema/FDT3_0_0");
            _ns.AddNamespace("fdtInfo", "http://www.Fdt-interoperability.com/FdtInfo/V1_0/");
            _ns.AddNamespace("Fdt1Data", "http://www.Fdt-interoperability.com/Fdt1Data/V1_0/");
            _ns.AddNamespace("Fdt3Data", "http://www.Fdt-interoperability.com/Fdt3Data/V1_0/");
        }

        private void ExtractSourceToTopologyInfo()
        {
            ImportData.SourceInfo = new SourceInfo();

            // Takes the first Fdt1RootNode at any depth; without one, node is null and the next
            // line throws.
            XmlNode node = _xmlDoc.SelectSingleNode("//Fdt1RootNode", _ns);
            ImportData.SourceInfo.Id = node.Attributes["Id"].Value;
            ImportData.SourceInfo.Label = node.Attributes["Label"].Value;
        }

        private void ExtractDtmNodesData()
        {
            // Devices nested in another device are read under their channel.
            XmlNodeList dtmNodes = _xmlDoc.SelectNodes("//Device[not(ancestor::Device)]", _ns);

            // DtmSystem elements are used only when no Device element exists; with neither,
            // DtmNodes is not assigned.
            if (dtmNodes == null || dtmNodes.Count == 0)
            {
                dtmNodes = _xmlDoc.SelectNodes("//DtmSystem", _ns);
            }

            if (dtmNodes == null || dtmNodes.Count == 0)
                return;

            FdtList<DtmNode> dtmNodeList = new FdtList<DtmNode>();

            foreach (XmlNode dtmNode in dtmNodes)
            {
                Fdt1DtmNode dtmData = ExtractDtmNodeData(dtmNode);
                if (dtmData != null)
                {
                    dtmNodeList.Add(dtmData);
                }
            }

            // An empty list is stored as null, for example when every device lacked info content.
            ImportData.DtmNodes = dtmNodeList.Count > 0 ? dtmNodeList : null;
        }

        /// <summary>
        /// Returns null, skipping the device, when it has no attributes or no info content; a
        /// missing Label or Id, or an Id that is not a GUID, throws instead.
        /// </summary>
        private Fdt1DtmNode ExtractDtmNodeData(XmlNode dtmNode)
        {
            if (dtmNode.Attributes == null)
                return null;

            string label = dtmNode.Attributes["Label"].Value;
            string dtmInfoXml = GetDtmInfoData(dtmNode);

            if (string.IsNullOrEmpty(dtmInfoXml))
                return null;

            // ExtractChannelsData calls back into this method for devices under each channel, so
            // the whole nesting is read depth-first.
            Fdt1DtmNode dtmData = new Fdt1DtmNode
            {
                DtmSystemGuiLabel = label,
                DtmSystemTag = new Guid(dtmNode.Attributes["Id"].Value),
                DtmInfoXml = dtmInfoXml,
                Dataset = GetDataSetData(dtmNode),
                ChannelNodes = ExtractChannelsData(dtmNode)
            };

            return dtmData;
        }

        /// <summary>
        /// Returns null rather than an empty list when there is no Channels child or it holds no
        /// Channel elements.
        /// </summary>
        private FdtList<CommunicationChannelNode> ExtractChannelsData(XmlNode dtmNode)
        {
            FdtList<CommunicationChannelNode> chData = new FdtList<CommunicationChannelNode>();

            XmlNode channelsNode = dtmNode.SelectSingleNode("Channels", _ns);
            if (channelsNode == null)
                return null;

            XmlNodeList channelNodes = channelsNode.SelectNodes("Channel", _ns);

            if (channelNodes == null || channelNodes.Count == 0)
            {
                return null;
            }

            foreach (XmlNode channelNode in channelNodes)
            {
                // Id is optional and defaults to empty, while Label and Descriptor must exist or
                // the lookup throws.
                string id = string.Empty;
                XmlAttribute idAttr = channelNode.Attributes["Id"];
                if (idAttr != null)
                {
                    id = idAttr.Value;
                }

                CommunicationChannelNode chNode = new CommunicationChannelNode
                {
                    Id = id,
                    Label = channelNode.Attributes["Label"].Value,
                    Descriptor = channelNode.Attributes["Descriptor"].Value
                };

                // Matching by local name finds SubDevices and Device whatever namespace they
                // carry.
                XmlNodeList dtmDevices = channelNode.SelectNodes("*[local-name() = 'SubDevices']/*[local-name() = 'Device']", _ns);
                if (dtmDevices != null && dtmDevices.Count > 0)
                {
                    FdtList<DtmNode> childDevices = new FdtList<DtmNode>();

                    foreach (XmlNode childDevice in dtmDevices)
                    {
                        Fdt1DtmNode childNode = ExtractDtmNodeData(childDevice);
                        if (childNode != null)
                        {
                            childDevices.Add(childNode);
                        }
                    }

                    chNode.ChildDtmNodes = childDevices.Count > 0 ? childDevices : null;
                }

                chData.Add(chNode);
            }

            return chData.Count > 0 ? chData : null;
        }

        /// <summary>
        /// DtmInfo under Content wins over Device; OuterXml keeps the element's own tags and
        /// attributes.
        /// </summary>
        private string GetDtmInfoData(XmlNode dtmNode)
        {
            XmlNode contentNode = dtmNode.SelectSingleNode("Content/*[local-name() = 'DtmInfo']", _ns);
            if (contentNode != null)
                return contentNode.OuterXml;

            contentNode = dtmNode.SelectSingleNode("Content/*[local-name() = 'Device']", _ns);
            if (contentNode != null)
                return contentNode.OuterXml;

            return string.Empty;
        }

        /// <summary>
        /// A missing DataSet yields an empty string, so Dataset is never null.
        /// </summary>
        private string GetDataSetData(XmlNode dtmNode)
        {
            XmlNode datasetNode = dtmNode.SelectSingleNode("xfc/*[local-name() = 'DataSet']", _ns);
            if (datasetNode == null)
                return string.Empty;
            else
                return datasetNode.OuterXml;
        }
    }
}
