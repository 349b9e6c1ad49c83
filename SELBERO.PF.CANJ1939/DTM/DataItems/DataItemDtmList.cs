/*
 * Builds a text listing of the child DTMs attached below this DTM's channels. DtmInfo extends the
 * J1939 address record with device, vendor, tag and system tag strings and appends them to its
 * pipe-separated line. GetDtmInfo fills a DtmInfo from one child's FDT parameter XML.
 * RefreshVariable calls it for every child node of every channel, groups the lines by Hashkey and
 * writes them, newline-joined, into the item's value. DataItemSetChildIdentityNumber reuses
 * GetDtmInfo to read children as well.
 */
using System;
using System.Collections.Generic;

using SELBERO.DTM.DataItems;
using SELBERO.DTM;
using SELBERO.DTM.Dtm;
using CWGenericBase;

using SELBERO.DTM.General;
using System.Xml;

using Jigfdt;
using Jigfdt.Fdt100;

namespace SELBERO.PF.CANJ1939.DTM.DataItems
{
    internal class DtmInfo : FSCanCommunication.CanJ1939AddressInfo
    {
        /// <summary>
        /// Passes the nine J1939 name fields to the base and keeps the four descriptive strings
        /// that GetDtmInfo reads from the child's XML.
        /// </summary>
        public DtmInfo(byte arbitraryaddresscapable, byte industrygroup, byte vehiclesysteminstance, byte vehiclesystem, byte function, 
            byte functioninstance, byte ecuinstance, ushort manufacturercode, uint identitynumber, string device, string vendor, string tag, string systemtag)
            : base( arbitraryaddresscapable, industrygroup, vehiclesysteminstance, vehiclesystem, function,
            functioninstance, ecuinstance, manufacturercode, identitynumber)
        {
            Device = device;
            Vendor = vendor;
            Tag = tag;
            SystemTag = systemtag;
        }

        /// <summary>
        /// The body sets nothing, so Device, Vendor, Tag and SystemTag get values only if
        /// DeserializeItem runs for positions 10 to 13.
        /// </summary>
        public DtmInfo(string csvline) : base(csvline)
        {
        }

        public string Device { get; private set; }
        public string Vendor { get; private set; }
        public string Tag { get; private set; }
        public string SystemTag { get; private set; }

        override protected void DeserializeItem(int pos, string item)
        {
            // Positions 10 to 13 are the four added strings, in the same order in which
            // SerializeToCSVLine appends them, and every other position is handled by the base.
            switch (pos) {
                case 10 :
                    Device=item;
                    break;
                case 11:
                    Vendor = item;
                    break;
                case 12:
                    Tag = item;
                    break;
                case 13:
                    SystemTag = item;
                    break;
                default:
                    base.DeserializeItem(pos, item);
                    break;
            }
        }

        override public string SerializeToCSVLine()
        {
            // Appends the four strings after the base line with the same '|' separator, in the
            // order DeserializeItem reads them back at positions 10 to 13.
            return base.SerializeToCSVLine() + "|" + Device + "|" + Vendor + "|" + Tag + "|" + SystemTag;
        }

    }



    internal class DataItemDtmList : DataItem<string>
    {
        DtmMain m_Dtm;

        /// <summary>
        /// Returns null when the child is not found, does not implement IDtmParameter, its FDT XML
        /// will not load, or anything throws, because exceptions are swallowed. Missing XML
        /// elements do not fail the call and only leave their fields empty or zero.
        /// </summary>
        static public DtmInfo GetDtmInfo(CommDTM dtm, string systemtag)
        {
            DtmInfo ret = null;
            IDtm subdtm = null;
            try
            {
                subdtm = dtm.Topology.GetDtmForSystemTag(systemtag);
                if (subdtm != null)
                {
                    IDtmParameter dtmparam = subdtm as IDtmParameter;
                    if (dtmparam != null)
                    {
                        string devparam = dtmparam.GetParameters("FDT");
                        // The cop prefix given here matches the cop: steps in the
                        // NetworkManagement path queried below.
                        XmlFdtDocument xmldoc = new XmlFdtDocument("cop", "x-schema:FDTPFJ1939ParameterSchema.xml");
                        try
                        {
                            xmldoc.LoadXml(devparam);
                        }
                        catch (System.Exception)
                        {
                            // A parse failure nulls the document, so the method returns null
                            // instead of a half-filled DtmInfo.
                            xmldoc = null;
                        }
                        if (xmldoc != null)
                        {
                            string dtmname = "";
                            string vendorname = "";
                            string tag = "";

                            XmlElement element = xmldoc.SelectSingleNode("//x:FDT/fdt:DtmDeviceType/fdt:VersionInformation") as XmlElement;
                            if (element != null)
                            {
                                dtmname = XmlFdtDocument.GetAttributeValue(element, "name", "");
                                vendorname = XmlFdtDocument.GetAttributeValue(element, "vendor", "");
                            }
                            element = xmldoc.SelectSingleNode("//x:FDT/x:DtmDevice") as XmlElement;
                            if (element != null)
                            {
                                tag = XmlFdtDocument.GetAttributeValue(element, "fdt:tag", "");
                            }


                            // These zero defaults stay in place when NetworkManagement is missing,
                            // so such a child still yields a DtmInfo with zero in every numeric
                            // field.
                            byte arbitraryaddresscapable = 0;
                            byte industrygroup = 0;
                            byte vehiclesysteminstance = 0;
                            byte vehiclesystem = 0;
                            byte function = 0;
                            byte functioninstance=0;
                            byte ecuinstance = 0;
                            ushort manufacturercode = 0;
                            uint identitynumber = 0;
                            element = xmldoc.SelectSingleNode("//x:FDT/x:DtmDevice/x:BusInformation/x:UserDefinedBus/cop:DeviceList/cop:NetworkManagement") as XmlElement;
                            if (element != null)
                            {
                                // Each attribute is read as a string that is empty when absent,
                                // and ToolFunctions decides how empty or malformed text converts.
                                arbitraryaddresscapable=ToolFunctions.ToByte(XmlFdtDocument.GetAttributeValue(element, "arbitraryAddressCapable", ""));
                                industrygroup = ToolFunctions.ToByte(XmlFdtDocument.GetAttributeValue(element, "industryGroup", ""));
                                vehiclesysteminstance=ToolFunctions.ToByte(XmlFdtDocument.GetAttributeValue(element, "vehicleSystemInstance", ""));
                                vehiclesystem=ToolFunctions.ToByte(XmlFdtDocument.GetAttributeValue(element, "vehicleSystem", ""));
                                function=ToolFunctions.ToByte(XmlFdtDocument.GetAttributeValue(element, "function", ""));
                                functioninstance=ToolFunctions.ToByte(XmlFdtDocument.GetAttributeValue(element, "functionInstance", ""));
                                ecuinstance=ToolFunctions.ToByte(XmlFdtDocument.GetAttributeValue(element, "eCUInstance", ""));
                                manufacturercode=ToolFunctions.ToUShort(XmlFdtDocument.GetAttributeValue(element, "manufacturerCode", ""));
                                identitynumber=ToolFunctions.ToUInt(XmlFdtDocument.GetAttributeValue(element, "identityNumber", ""));
                            }

                            ret = new DtmInfo(arbitraryaddresscapable, industrygroup, vehiclesysteminstance, vehiclesystem,
                                    function, functioninstance, ecuinstance, manufacturercode, identitynumber, dtmname, vendorname, tag, systemtag);
                        }
                    }
                }
            }
            catch (Exception)
            {
                
            }
            // Any child obtained by GetDtmForSystemTag is released here, after the try, so the
            // release also runs when reading threw.
            if (subdtm!=null)
            {
                dtm.Topology.ReleaseDtmForSystemTag(systemtag);
            }
            return ret;
        }

        public DataItemDtmList(DtmMain dtm, VAR variable)
            : base(variable, "", false)
        {
            m_Dtm = dtm;
        }

        /// <summary>
        /// Rebuilds the value from the live topology on every call, and nothing is cached between
        /// calls.
        /// </summary>
        public void RefreshVariable()
        {
            string[] channelnodes = null;
            string currentViewTabString = "";

            SortedDictionary<string, List<string>> alldtms=new SortedDictionary<string,List<string>>();
            foreach (DtmChannel subitem in m_Dtm.GetChannels())
            {
                // The same array variable is filled by ref for each channel in turn.
                m_Dtm.Topology.GetChildNodes(m_Dtm.SystemTag, subitem.ChannelPath, ref channelnodes);
                if (channelnodes != null)
                {
                    foreach (string systemtag in channelnodes)
                    {
                        DtmInfo info = GetDtmInfo(m_Dtm, systemtag);
                        if (info != null)
                        {
                            // Lines are grouped by Hashkey, and children sharing a key are all
                            // kept, side by side in the order they were found.
                            string hashkey = info.Hashkey;
                            List<string> dtmswithsamehashkey = null;
                            if (alldtms.ContainsKey(hashkey))
                            {
                                dtmswithsamehashkey = alldtms[hashkey];
                            }
                            else
                            {
                                dtmswithsamehashkey = new List<string>();
                                alldtms.Add(hashkey, dtmswithsamehashkey);
                            }
                            dtmswithsamehashkey.Add(info.SerializeToCSVLine());
                        }
                    }
                }
            }

            // SortedDictionary enumerates keys in sorted order, so the output follows Hashkey
            // rather than channel order. For example, keys B1 then A7 found in that order are
            // written A7 first.
            foreach (KeyValuePair<string, List<string>> item in alldtms)
            {
                foreach (string subitem in item.Value)
                {
                    if (currentViewTabString != "")
                    {
                        currentViewTabString += "\n";
                    }
                    currentViewTabString += subitem;
                }

            }
            this.Value = currentViewTabString;

        }

        /// <summary>
        /// Any UI change to this item triggers a full rebuild, so writing to it acts as a refresh
        /// request.
        /// </summary>
        public override void OnUIItemChanged()
        {
            RefreshVariable();
        }

    }
}
