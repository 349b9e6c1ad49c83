/*
 * Manages the CANopen node id of child devices under a communication DTM. GetChildNodeIds gathers
 * the ids already used by children on every channel. ShowUI combines them with the master node id
 * to list the free ids from 1 to 127, preselects one and opens the set-address dialog. When the
 * item's value becomes the update command, SetChildNodeId writes the chosen id into the child's
 * FDT parameter XML and the DTM list is refreshed. StartSetAddress serves a newly added child,
 * while the show-UI command reopens the dialog for an existing child, which may keep its own id.
 */
using SELBERO.DTM.DataItems;
using SELBERO.DTM.Dtm;
using SELBERO.DTM.General;
using SELBERO.PF.CanOpen.DTM;
using Jigfdt.Fdt100;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace SELBERO.PF.CanOpen.Dtm.DataItems
{
    internal class DataItemSetChildNodeId : DataItem<string>
    {
        public const string CCHANGENODEID_SHOWUI = "CHANGENODEID_SHOWUI";
        public const string CCHANGENODEID_UPDATENODEID = "CHANGENODEID_UPDATENODEID";

        /// <summary>
        /// Reads the child's FDT parameters and loads them with the CANopen schema namespace. It
        /// then overwrites the canNodeID attribute of the NetworkManagement element and writes the
        /// XML back. Exceptions are swallowed.
        /// </summary>
        public static void SetChildNodeId(CommDTM dtm, string systemtag, string nodeid)
        {
            IDtm childdtm = null;
            try
            {
                childdtm = dtm.Topology.GetDtmForSystemTag(systemtag);
                if (childdtm != null)
                {
                    IDtmParameter idp = childdtm as IDtmParameter;
                    if (idp != null)
                    {
                        string param = idp.GetParameters("FDT");
                        XmlFdtDocument doc = new XmlFdtDocument("cop", "x-schema:FDTCANopenParameterSchema.xml");
                        try
                        {
                            doc.LoadXml(param);
                        }
                        catch (Exception)
                        {
                            doc = null;
                        }

                        if (doc != null)
                        {
                            XmlElement xe = doc.SelectSingleNode("//x:FDT/x:DtmDevice/x:BusInformation/x:UserDefinedBus/cop:DeviceList/cop:NetworkManagement") as XmlElement;
                            if (xe != null)
                            {
                                xe.Attributes["canNodeID"].Value = nodeid;
                            }
                        }
                        // Also runs when no NetworkManagement element was found, in which case the
                        // XML is written back unchanged.
                        idp.SetParameters("FDT", doc.OuterXml);
                    }
                }
            }
            catch (Exception)
            { 
            }
            // Placed outside the try so that a child obtained from the topology is released even
            // when a later step threw.
            if (childdtm != null)
            {
                dtm.Topology.ReleaseDtmForSystemTag(systemtag);
            }
        }

        /// <summary>
        /// Keys are node id strings, so if two children share an id the later one replaces the
        /// earlier. Children for which GetDtmInfo returns null are skipped.
        /// </summary>
        public static Dictionary<string, DtmInfo> GetChildNodeIds(DtmMain dtm)
        {
            Dictionary<string, DtmInfo> retval = new Dictionary<string, DtmInfo>();
            foreach (var ch in dtm.GetChannels())
            {
                string[] children = null;
                dtm.Topology.GetChildNodes(dtm.SystemTag, ch.ChannelPath, ref children);
                if (children != null)
                {
                    var query = children.Select(x => DataItemDtmList.GetDtmInfo(dtm, x)).Where(x => x != null);
                    foreach (var info in query)
                    {
                        retval[info.NodeId] = info;
                    }
                }
            }
            return retval;
        }

        private DataItem<string> m_NewChildSystemTag;
        private DataItem<string> m_NewChildDevicename;
        private DataItem<string> m_NewChildNodeid;
        private DataItem<string> m_NodeIdEnumItems;
        private DataItemDtmList m_DtmList;
        private DataItem<int> m_MasterNodeId;
        private DtmMain m_Dtm;
        public DataItemSetChildNodeId(DtmMain dtm, VAR variable, DataItem<string> newchildsystemtag, DataItem<string> newchilddevicename, DataItem<string> newchildnodeid, DataItem<string> nodeidenumitems, DataItemDtmList dtmlist, DataItem<int> masternodeid)
            : base(variable, "", false)
        {
            m_Dtm = dtm;
            m_NewChildSystemTag = newchildsystemtag;
            m_NewChildDevicename = newchilddevicename;
            m_NewChildNodeid = newchildnodeid;
            m_NodeIdEnumItems = nodeidenumitems;
            m_DtmList = dtmlist;
            m_MasterNodeId = masternodeid;
        }

        public void StartSetAddress(string childsystemtag)
        {
            m_NewChildSystemTag.Value = childsystemtag;
            ShowUI(true);
        }

        /// <summary>
        /// When newnode is false, the device's current id stays selectable. When it is true, only
        /// ids not used by the master or by any child are offered.
        /// </summary>
        private void ShowUI(bool newnode = false)
        {
            Dictionary<string, DtmInfo> usedchildnodes = GetChildNodeIds(m_Dtm);

            DtmInfo di = DataItemDtmList.GetDtmInfo(m_Dtm, m_NewChildSystemTag.Value);
            m_NewChildDevicename.Value = di.Name;

            int masternodeid = m_MasterNodeId.Value;

            string enumitems = ""; int firstchildnodeid = 0;
            byte nodeid = ToolFunctions.ToByte(di.NodeId);
            for (byte childnodeid = 1; childnodeid <= 127; childnodeid++)
            {
                // Example: master 5, children on 3 and 7, editing the child on 7 with newnode
                // false. Ids 1, 2, 4, 6, 7, 8 and so on are offered, 3 and 5 are not, and 7 stays
                // selected. With newnode true, 7 is also skipped and 1 is preselected.
                if ((!newnode && nodeid == childnodeid) || (childnodeid != masternodeid && !usedchildnodes.ContainsKey(childnodeid.ToString())))
                {//permitido si es el mismo nodo (cambio de velocidad) o si no está usado por otro nodo
                    if (firstchildnodeid == 0)
                    {//el 1er nodeid disponible
                        firstchildnodeid = childnodeid;
                    }
                    enumitems += childnodeid.ToString() + "=" + childnodeid.ToString();
                    enumitems += "|";
                }
                else if (nodeid == childnodeid)
                {//si está el nodeid seleccionado es que está usado (el nodo esta repetido en la red), asi que no se puede pasar
                    // Clearing the current id makes the code below preselect the first free id
                    // instead.
                    nodeid = 0;
                }
            }
            m_NodeIdEnumItems.Value = enumitems;
            if (nodeid != 0)
            {//el dispositivo seleccionado tenia un nodeid disponible
                m_NewChildNodeid.Value = di.NodeId;
            }
            else
            {
                // If no id from 1 to 127 is free, firstchildnodeid is still 0 and "0" is
                // preselected.
                m_NewChildNodeid.Value = firstchildnodeid.ToString();
            }

            // The dialog opens only after the name, the options and the selected id are filled in,
            // so it shows current values.
            m_Dtm.BOModule.OpenModalDialog(DtmConsts.CFUNCID_SETADDRESS);
        }

        private void UpdateChildNodeId()
        {
            // Uses the system tag stored by StartSetAddress or left from the earlier dialog.
            SetChildNodeId(m_Dtm, m_NewChildSystemTag.Value, m_NewChildNodeid.Value.ToString());
            // Refreshes the DTM list so it shows the new node id.
            m_DtmList.RefreshVariable();
        }

        /// <summary>
        /// The item's value acts as a command. The two constants trigger the dialog or the update,
        /// and any other value only goes through the base handling.
        /// </summary>
        public override void OnItemChanged(bool frompersistentdata)
        {
            base.OnItemChanged(frompersistentdata);
            switch (this.Value)
            {
                case CCHANGENODEID_SHOWUI:
                    ShowUI(false);
                    break;
                case CCHANGENODEID_UPDATENODEID:
                    UpdateChildNodeId();
                    break;
            }
        }
    }
}
