/*
 * Drives the dialog for changing a child device's J1939 identity number. Setting the item to
 * CHANGENODEID_SHOWUI, or calling StartSetAddress, loads the selected child's data, builds the
 * list of numbers it may take and opens the modal dialog. Setting it to CHANGENODEID_UPDATENODEID
 * writes the chosen number into the child's FDT parameters and refreshes the DataItemDtmList. The
 * child is identified by the system tag held in m_NewChildSystemTag, which must be set before
 * either command runs.
 */
using System;
using System.Collections.Generic;

using SELBERO.DTM.DataItems;
using SELBERO.DTM;
using SELBERO.DTM.Dtm;
using CWGenericBase;

using Jigfdt;
using Jigfdt.Fdt100;

using System.Xml;
using SELBERO.DTM.General;

namespace SELBERO.PF.CANJ1939.DTM.DataItems
{
    internal class DataItemSetChildIdentityNumber : DataItem<string>
    {
        public const string CCHANGENODEID_SHOWUI = "CHANGENODEID_SHOWUI";
        public const string CCHANGENODEID_UPDATENODEID = "CHANGENODEID_UPDATENODEID";

        DataItem<string> m_NewChildSystemTag;
        DataItem<string> m_NewChildDevicename;
        DataItem<string> m_NewChildNodeid;
        DataItemDtmList m_DtmList;
        DtmMain m_Dtm;

        /// <summary>
        /// Changes only the identityNumber attribute of the child's NetworkManagement element and
        /// writes the whole XML back. Any exception is swallowed, and the child is released
        /// afterwards whenever it was obtained.
        /// </summary>
        static public void SetChildIdentityNumber(CommDTM dtm, string systemtag, string identitynumber)
        {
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
                        XmlFdtDocument xmldoc = new XmlFdtDocument("cop", "x-schema:FDTPFJ1939ParameterSchema.xml");
                        try
                        {
                            xmldoc.LoadXml(devparam);
                        }
                        catch (System.Exception)
                        {
                            xmldoc = null;
                        }
                        if (xmldoc != null)
                        {
                            XmlElement element = xmldoc.SelectSingleNode("//x:FDT/x:DtmDevice/x:BusInformation/x:UserDefinedBus/cop:DeviceList/cop:NetworkManagement") as XmlElement;
                            if (element != null)
                            {
                                element.Attributes["identityNumber"].Value = identitynumber;
                            }
                        }
                        dtmparam.SetParameters("FDT", xmldoc.OuterXml);
                    }
                }
            }
            catch (Exception)
            {
                
            }
            if (subdtm != null)
            {
                dtm.Topology.ReleaseDtmForSystemTag(systemtag);
            }

        }


        /// <summary>
        /// Maps Hashkey to DtmInfo for every readable child of every channel, and when children
        /// share a key only the last one found is kept.
        /// </summary>
        static public Dictionary<string, DtmInfo> GetChildNodeIds(DtmMain dtm)
        {
            Dictionary<string, DtmInfo> retDtms = new Dictionary<string, DtmInfo>();

            string[] channelnodes = null;
            foreach (DtmChannel subitem in dtm.GetChannels())
            {
                dtm.Topology.GetChildNodes(dtm.SystemTag, subitem.ChannelPath, ref channelnodes);
                if (channelnodes != null)
                {
                    foreach (string systemtag in channelnodes)
                    {
                        DtmInfo info = DataItemDtmList.GetDtmInfo(dtm, systemtag);
                        if (info != null)
                        {
                            retDtms[info.Hashkey] = info;
                        }
                    }
                }
            }

            return retDtms;
        }



        public DataItemSetChildIdentityNumber(DtmMain dtm, VAR variable, DataItem<string> newchildsystemtag, DataItem<string> newchilddevicename, DataItem<string> newchildnodeid, DataItemDtmList dtmlist)
            : base(variable, "", false)
        {
            m_Dtm = dtm;
            m_NewChildSystemTag=newchildsystemtag;
            m_NewChildDevicename=newchilddevicename;
            m_NewChildNodeid=newchildnodeid;
            m_DtmList = dtmlist;
        }

        public void StartSetAddress(string childsystemtag)
        {
            // The tag is stored first because ShowUI reads the child from m_NewChildSystemTag.
            m_NewChildSystemTag.Value = childsystemtag;
            ShowUI(true);
        }

        private void ShowUI(bool newnode=false)
        {
            // Its keys are checked so that numbers already present there are left out of the
            // choice list.
            Dictionary<string, DtmInfo> alldtms=GetChildNodeIds(m_Dtm);

            DtmInfo info=DataItemDtmList.GetDtmInfo(m_Dtm, m_NewChildSystemTag.Value);
            m_NewChildDevicename.Value=info.Device;
            m_NewChildNodeid.Value=info.IdentityNumber.ToString();
            // The current number comes first, followed by every number from CMIN_ADDRESS to
            // CMAX_ADDRESS that is neither the current one nor a key in alldtms. For example,
            // current 130 with a key '131' gives 130=130|128=128|129=129|132=132|...|247=247.
            string enumitems = info.IdentityNumber.ToString() + "=" + info.IdentityNumber.ToString();
            for (uint idnum = DtmConsts.CMIN_ADDRESS; idnum <= DtmConsts.CMAX_ADDRESS; idnum++)
            {
                if (idnum != info.IdentityNumber && !alldtms.ContainsKey(idnum.ToString()))
                {
                    enumitems += "|" + idnum.ToString() + "=" + idnum.ToString();
                }
            }
            // The choices are written to VarChildNodeEnumItems before the dialog opens, so the
            // dialog can show them.
            m_Dtm.BOModule.GetDataItem<string>(VAR.VarChildNodeEnumItems).Value = enumitems;

            m_Dtm.BOModule.OpenModalDialog(DtmConsts.CFUNCID_SETADDRESS);
        }

        private void UpdateChildNodeId()
        {
            // The listing is refreshed after the write so that it shows the new number.
            SetChildIdentityNumber(m_Dtm, m_NewChildSystemTag.Value, m_NewChildNodeid.Value.ToString());
            m_DtmList.RefreshVariable();
        }


        public override void OnItemChanged(bool frompersistentdata)
        {
            base.OnItemChanged(frompersistentdata);
            // Any other value does nothing beyond the base handling.
            switch (this.Value)
            {
                case CCHANGENODEID_SHOWUI:
                    ShowUI();
                    break;
                case CCHANGENODEID_UPDATENODEID:
                    UpdateChildNodeId();
                    break;
            }
        }
    }

}
