/*
 * Builds the text of the DTM-list variable from the main DTM's child DTMs. RefreshVariable walks
 * every channel, asks the topology for child system tags and passes each one to GetDtmInfo, which
 * reads that child's FDT parameter XML into a DtmInfo. The results are grouped by node id and
 * stored as newline-separated quoted CSV lines. DtmInfo writes a line with ToCSVLine and can read
 * one back with its single-string constructor. RefreshVariable runs whenever the UI changes this
 * item.
 */
namespace SELBERO.PF.CanOpen.Dtm.DataItems
{
    using System;
    using System.Collections.Generic;
    using System.Xml;

    using SELBERO.DTM.General;

    using SELBERO.DTM.DataItems;
    using SELBERO.DTM.Dtm;
    using SELBERO.PF.CanOpen.DTM;
    using Jigfdt.Fdt100;
    using SELBERO.DTM.General.ExtensionMethods;

    #region AddressInfo
    internal class AddressInfo
{
        public AddressInfo(byte nodeid,  int baudrate)
        {
            NodeId = nodeid;
            Baudrate = baudrate;
        }

        public byte NodeId { get; set; }

        public int Baudrate { get; set; }
    }
    #endregion

    #region DtmInfo
    /// <summary>
    /// Holds one child DTM's node id, name, vendor, tag and system tag; round-trips through the
    /// same quoted CSV format as DeviceInfo.
    /// </summary>
    internal class DtmInfo
{
        public DtmInfo(String nodeid, String name, String vendor, String tag, String systemtag)
        {
            NodeId = nodeid;
            Name = name;
            Vendor = vendor;
            Tag = tag;
            SystemTag = systemtag;
        }

        /// <summary>
        /// Splits on the three-character sequence quote, comma, quote. The first piece keeps its
        /// opening quote and the last keeps its closing quote, so both are trimmed below. For
        /// example, "5","Dev","V","T","S" yields 5, Dev, V, T and S. Pieces past the fifth are
        /// ignored, and with fewer pieces the later properties stay null. The line must hold at
        /// least two characters, because the trims take one character from each end.
        /// </summary>
        public DtmInfo(String csvline)
        {
            String[] strs = csvline.Split(new String[] { "\",\"" }, System.StringSplitOptions.None);
            for (int i = 0; i < strs.Length; i++)
            {
                String tstr = strs[i];
                if (i == 0)
                {
                    tstr = tstr.Substring(1);
                }
                // With a single field, both trims apply to the same piece: "x" first becomes x"
                // and then x.
                if (i == strs.Length - 1)
                {
                    tstr = tstr.Substring(0, tstr.Length - 1);
                }
                switch (i)
                {
                    case 0:
                        NodeId = tstr;
                        break;
                    case 1:
                        Name = tstr;
                        break;
                    case 2:
                        Vendor = tstr;
                        break;
                    case 3:
                        Tag = tstr;
                        break;
                    case 4:
                        SystemTag = tstr;
                        break;
                }
            }
        }
        public String NodeId { get; private set; }

        public String Name { get; private set; }

        public String Vendor { get; private set; }

        public String Tag { get; private set; }

        public String SystemTag { get; private set; }

        /// <summary>
        /// Produces the layout the string constructor expects: five fields, each in quotes, joined
        /// by commas. A null field is concatenated as empty text, so it becomes "".
        /// </summary>
        public String ToCSVLine()
        {
            return "\"" + NodeId +
            "\",\"" + Name +
            "\",\"" + Vendor +
            "\",\"" + Tag +
            "\",\"" + SystemTag +
            "\"";
        }
    }
    #endregion

    internal class DataItemDtmList : DataItem<String>
    {
        private DtmMain m_Dtm;

        /// <summary>
        /// Returns null when the child has no parameter interface, its FDT XML does not load, or
        /// any step throws; missing attributes become empty strings.
        /// </summary>
        public static DtmInfo GetDtmInfo(CommDTM dtm, String systemtag)
        {
            DtmInfo dtminfo = null;
            IDtm childdtm = null;
            try
            {
                childdtm = dtm.Topology.GetDtmForSystemTag(systemtag);
                IDtmParameter iparam = childdtm as IDtmParameter;
                if (iparam != null)
                {
                    String paramstr = iparam.GetParameters("FDT");
                    // The "cop" prefix is bound here to the CANopen parameter schema; the
                    // NetworkManagement XPath below relies on it.
                    SELBERO.DTM.General.XmlFdtDocument parameters = new SELBERO.DTM.General.XmlFdtDocument("cop", "x-schema:FDTCANopenParameterSchema.xml");
                    try
                    {
                        parameters.LoadXml(paramstr);
                    }
                    catch
                    {
                        // Invalid XML makes this child be skipped instead of aborting the whole
                        // list.
                        parameters = null; // invalid fdt xml
                    }
                    if (parameters != null)
                    {
                        String vendorname = "";
                        String vendorid = "";
                        String tag = "";
                        String nodeid = "";
                        // Each of the three lookups is optional. A path that is not present leaves
                        // its field empty instead of dropping the child.
                        XmlElement fdtinfonode = parameters.SelectSingleNode("//x:FDT/fdt:DtmDeviceType/fdt:VersionInformation") as XmlElement;
                        if (fdtinfonode != null)
                        {
                            vendorname = XmlFdtDocument.GetAttributeValue(fdtinfonode, "name", "");
                            vendorid = XmlFdtDocument.GetAttributeValue(fdtinfonode, "vendor", "");
                        }
                        fdtinfonode = parameters.SelectSingleNode("//x:FDT/x:DtmDevice") as XmlElement;
                        if (fdtinfonode != null)
                        {
                            tag = XmlFdtDocument.GetAttributeValue(fdtinfonode, "fdt:tag", "");
                        }
                        fdtinfonode = parameters.SelectSingleNode("//x:FDT/x:DtmDevice/x:BusInformation/x:UserDefinedBus/cop:DeviceList/cop:NetworkManagement") as XmlElement;
                        if (fdtinfonode != null)
                        {
                            // The node id stays text here and is converted to a byte only when
                            // RefreshVariable groups the entries.
                            nodeid = XmlFdtDocument.GetAttributeValue(fdtinfonode, "canNodeID", "");
                        }
                        // The name attribute fills the name and the vendor attribute the vendor
                        // field.
                        dtminfo = new DtmInfo(nodeid, vendorname, vendorid, tag, systemtag);
                    }
                }
            }
            catch (System.Exception)
            {
            }

            // The DTM is released only when the lookup returned one, even if later parsing failed.
            if (childdtm != null)
            {
                dtm.Topology.ReleaseDtmForSystemTag(systemtag);
            }

            return dtminfo;
        }

        public DataItemDtmList(DtmMain dtm, VAR variable)
            : base(variable, "", false)
        {
            m_Dtm = dtm;
        }
        /// <summary>
        /// Collects child DTMs from all channels, groups them by node id in ascending order, and
        /// joins their CSV lines with newline.
        /// </summary>
        public void RefreshVariable()
        {
            // Passed by ref and refilled by GetChildNodes for each channel in turn.
            String[] childnodes = null;
            String value = "";


            // A SortedDictionary keyed by node id, so the loop at the end visits the buckets in
            // ascending numeric order.
            SortedDictionary<byte, List<String>> sortedlist = new SortedDictionary<byte, List<string>>();
            foreach (DtmChannel channel in m_Dtm.GetChannels())
            {
                m_Dtm.Topology.GetChildNodes(m_Dtm.SystemTag,
                    channel.ChannelPath,
                    ref childnodes);
                if (childnodes != null)
                {
                    foreach (String child in childnodes)
                    {
                        // A child whose info is null is skipped and adds nothing to the value.
                        DtmInfo nodeinfo = GetDtmInfo(m_Dtm, child);
                        if (nodeinfo != null)
                        {
                            // Children with the same node id stay together in one bucket, in
                            // discovery order, rather than overwriting each other.
                            byte nid = ToolFunctions.ToByte(nodeinfo.NodeId);
                            List<String> devicelist = null;
                            if (sortedlist.ContainsKey(nid))
                            {
                                devicelist = sortedlist[nid];
                            }
                            else
                            {
                                devicelist = new List<String>();
                                sortedlist.Add(nid, devicelist);
                            }
                            devicelist.Add(nodeinfo.ToCSVLine());
                        }
                    }
                }
            }
            // Entries are joined with a newline only between them, so there is no trailing
            // newline, and no children gives an empty string. For example, children found as node
            // 5 (A), node 2 (B) and node 5 (C) produce B, A, C on three lines.
            foreach (KeyValuePair<byte, List<String>> pair in sortedlist)
            {
                foreach (String str in pair.Value)
                {
                    if (value != "")
                    {
                        value += "\n";
                    }
                    value += str;
                }
            }
            // The whole list is rebuilt and assigned in one step rather than edited in place.
            Value = value;
        }

        /// <summary>
        /// Rebuilds from the live topology on each UI change, so the list reflects children added
        /// or removed since the last refresh.
        /// </summary>
        public override void OnUIItemChanged()
        {
            RefreshVariable();
        }
    }    
}
