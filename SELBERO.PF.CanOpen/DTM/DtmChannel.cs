using System;
using System.Xml;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Reflection;
using Jigfdt.Fdt100;
using SELBERO.DTM.Dtm;
using SELBERO.DTM.DataItems;
using SELBERO.DTM.BusinessObject;
using SELBERO.DTM.Communication;
using SELBERO.DTM.General;
using SELBERO.PF.CanOpen.Dtm.Communication;
using SELBERO.PF.CanOpen.Dtm.DataItems;
using SELBERO.PF.CANJ1939.DTM.Communication;
using FSCanCommunication;
using CWGenericBase;

namespace SELBERO.PF.CanOpen.DTM
{
    /// <summary>
    /// Channel Object
    /// </summary>
    [ComVisible(true)]
    public class DtmChannel : BaseChannel, IFdtChannelScan, IFdtChannelSubTopology2
    {
        /// <summary>
        /// Allows locking of critical code, typically used in 
        /// server implementations.
        /// </summary>
        object m_LockObject = new object();

        /// <summary>
        /// Looked up lazily on first use, because the data item exists only after the dataset is
        /// initialised.
        /// </summary>
        private DataItemSetChildNodeId m_SetChildNodeId = null;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="name">Name of the DeviceCurrentComm instance.</param>
        public DtmChannel(string name, DtmMain dtm)
            : base(name, dtm, new string[]
            {
                "9A8863B0-AF3D-4107-A21E-93344CC6C6B0",
                "5ACF9421-8950-4d76-845D-0DBA019A4944"
            })
        {
             // The converter is bound to this DTM's system tag so XML it produces refers to this
             // instance.
             SetXMLConverter = new FSCanCommunication.CanXMLConverter(dtm.SystemTag);

        }

        /// <summary>
        /// Validate Add Child and set busnodeaddress of child
        /// Warning:
        /// If some childs are added to the channel, this methode dosn't know whether the child is already visible in the list. So the address dosn't know this function so the childs must look for correct addresses.
        /// Be carefull if you want to assign the address in this methode not in HandleIFdtChannelSubTopology2_OnAddChild.
        /// </summary>
        /// <param name="childsystemTag">Childdevice that must be validate</param>
        /// <returns>true if the Child can be added.</returns>
        protected override bool HandleIFdtChannelSubTopology_ValidateAddChild(string childsystemTag)
        {
            bool bReturn = false;

            bReturn = base.HandleIFdtChannelSubTopology_ValidateAddChild(childsystemTag);

            if (bReturn)
            {
                // Without a communication setting the address is picked by the user in the
                // set-address dialog; otherwise a free one is chosen automatically.
                if (!BOModule.IsCommunicationSet)
                {
                    if (m_SetChildNodeId == null)
                    {
                        m_SetChildNodeId = (DataItemSetChildNodeId)BOModule.GetDataItem(VAR.ButtonSetDtmNodeId);
                    }
                    m_SetChildNodeId.StartSetAddress(childsystemTag);
                }
                else
                {
                    Dictionary<string, DtmInfo> dtminfolist = DataItemSetChildNodeId.GetChildNodeIds((DtmMain)this.DTMModule);
                    // Note that info.NodeId is a string; it is compared both as an integer to the
                    // master id and as a key to the list of used child ids.
                    int mynodeid = this.BOModule.GetDataItem<int>(VAR.VarCanMasterNodeID).Value;
                    DtmInfo info = DataItemDtmList.GetDtmInfo(this.DTMModule, childsystemTag);
                    // A new address is only assigned when the child's current one collides with
                    // the master or with another child.
                    if (mynodeid == ToolFunctions.ToInt(info.NodeId) || dtminfolist.ContainsKey(info.NodeId))
                    {
                        Byte freenodeaddress = 0;
                        // CANopen node ids run 1 to 127 (0x7F); the loop takes the lowest id that
                        // is neither the master's nor in use, e.g. master 1 with children at 2 and
                        // 3 gives 4.
                        for (Byte i = 1; i <= 0x7F; i++)
                        {
                            if ((mynodeid != i) && !dtminfolist.ContainsKey(i.ToString()))
                            {
                                freenodeaddress = i;
                                break;
                            }
                        }
                        // Zero means every id from 1 to 127 is taken; the child then keeps its
                        // colliding address.
                        if (freenodeaddress > 0)
                        {
                            DataItemSetChildNodeId.SetChildNodeId(this.DTMModule, childsystemTag, freenodeaddress.ToString());
                        }
                    }
                }
            }
            return bReturn;
        }

        /// <summary>
        /// Refresh the list of childdevices on ui.
        /// </summary>
        /// <param name="childsystemTag">Childdevice that was added</param>
        /// <returns>Success of operation</returns>
        protected override bool HandleIFdtChannelSubTopology_OnAddChild(string childsystemTag)
        {
            bool bReturn = base.HandleIFdtChannelSubTopology_OnAddChild(childsystemTag);
            ((DataItemDtmList)this.BOModule.GetDataItem(VAR.VarDtmList)).RefreshVariable();
            return bReturn;
        }

        /// <summary>
        /// Remove Child from Liste and refresh the list.
        /// </summary>
        /// <param name="childsystemTag">Childdevice that should be removed</param>
        /// <returns>Success of operation</returns>
        protected override bool HandleIFdtChannelSubTopology_OnRemoveChild(string childsystemTag)
        {
            bool bReturn = base.HandleIFdtChannelSubTopology_OnRemoveChild(childsystemTag);

            ((DataItemDtmList)this.BOModule.GetDataItem(VAR.VarDtmList)).RefreshVariable();
            return bReturn;
        }

        /// <summary>
        /// Process communication method SetChildrenAdresses() and set the parameters in the DDs.
        /// </summary>
        /// <param name="dtmDeviceList">List of the devices in the DTM.</param>
        /// <returns>List in XML format.</returns>
        string IFdtChannelSubTopology2.SetChildrenAdresses(string dtmDeviceList)
        {

            string newValue = "";
            XmlFdtDocument dtmDevice = new XmlFdtDocument();
            dtmDevice.LoadXml(dtmDeviceList);
            // Queries use the "x" namespace prefix that XmlFdtDocument is expected to map to the
            // FDT schema.
            XmlNodeList list = dtmDevice.SelectNodes("//x:FDT/x:DeviceList/x:Device");
            if (list != null)
            {
                foreach (XmlElement devicenode in list)
                {
                    // The XPath is relative, so each device reads its own bus address.
                    XmlElement busaddressnode = dtmDevice.SelectSingleNode("x:BusAddressList/x:BusAddress", devicenode) as XmlElement;
                    if (busaddressnode != null)
                    {
                        string address = XmlFdtDocument.GetAttributeValue(busaddressnode, "fdt:busAddress", "");
                        string systemTag = XmlFdtDocument.GetAttributeValue(devicenode, "fdt:systemTag", "");
                        DataItemSetChildNodeId.SetChildNodeId(base.DTMModule, systemTag, address);
                        // The input list is returned unchanged as soon as any address was applied;
                        // otherwise an empty string is returned.
                        newValue = dtmDeviceList;
                    }
                }
            }
            return newValue;
        }

        /// <summary>
        /// Start Scanning of devices
        /// </summary>
        /// <param name="invokeid">API-parameter</param>
        /// <param name="protid">API-parameter</param>
        /// <returns>Success of operation</returns>
        protected override bool StartScan(string invokeid, string protid)
        {
            CanDeviceInfoList info;
            // StartGetDeviceList returning null is treated as a successful start; results arrive
            // later through Scan_Callback. Before the first connect there is no CAN communication to scan with.
            DtmComm comm = (DtmComm)this.CommModule;
            return comm.CanComm != null && comm.CanComm.StartGetDeviceList(invokeid, protid, Scan_Callback, out info) == null;
        }

        private void Scan_Callback(CanDeviceInfoList list)
        {
            try
            {
                Tracer.TraceIn();

                string retstring = "";
                // The protocol id picks which scan identification schema the XML declares; any id
                // other than the first category falls back to CANopen.
                if (string.Compare(list.ProtocolId, "9A8863B0-AF3D-4107-A21E-93344CC6C6B0", true) == 0)
                {
                    retstring = "<?xml version=\"1.0\"?>\n"
                        + "<FDT xmlns=\"x-schema:FDTZenriVikScanIdentSchema.xml\" xmlns:ident=\"x-schema:FDTZenriVikIdentSchema.xml\" xmlns:fdt=\"x-schema:FDTDataTypesSchema.xml\">\n";
                }
                else
                {
                    retstring = "<?xml version=\"1.0\"?>\n"
                        + "<FDT xmlns=\"x-schema:FDTCANopenScanIdentSchema.xml\" xmlns:ident=\"x-schema:FDTCANopenIdentSchema.xml\" xmlns:fdt=\"x-schema:FDTDataTypesSchema.xml\">\n";
                }
                // Only an Active list is reported as final; any other state is sent as a
                // provisional partial result.
                retstring += "<ScanIdentifications fdt:busCategory=\"" + list.ProtocolId + "\" resultState=\"" + (list.State == enumDeviceInfoListState.Active ? "final" : "provisional") + "\">\n";
                if (list.State == enumDeviceInfoListState.Active)
                {
                    List<Byte> devicelist = new List<byte>();
                    foreach (CanDeviceInfo item in list.NodeList)
                    {
                        // A node id reported more than once appears only once in the result,
                        // keeping the first entry.
                        if (!devicelist.Contains(item.NodeId))
                        {
                            devicelist.Add(item.NodeId);
                            retstring += "<ScanIdentification configuredState=\"configuredAndPhysicallyAvailable\">\n"
                                + "     <IdBusProtocol ident:busProtocol=\"protocol_CANopen\" />\n"
                                + "     <IdAddress ident:nodeID=\"" + item.NodeId.ToString() + "\" />\n"
                                + "     <IdManufacturer fdt:manufacturerId=\"" + item.VendorId + "\" />\n"
                                + "     <IdProductCode ident:productCode=\"" + item.Productcode + "\" />\n"
                                + "     <IdRevision ident:revisionNumber=\"" + item.RevisionId + "\" />\n"
                                + "     <IdSerial ident:serialNumber=\"" + item.Serial + "\" />\n"
                                + "</ScanIdentification>\n";
                        }
                    }
                }
                retstring += "</ScanIdentifications>\n"
                    + "</FDT>\n";
                // Final results go through the regular scan response, which completes the scan.
                if (list.State == enumDeviceInfoListState.Active)
                {
                    IFdtChannelScanOnScanResponse(retstring);
                }
                else
                {
                    // Provisional results are posted by calling the non-public OnScanResponse
                    // through reflection, passing the current invoke id; this breaks if that
                    // method is renamed or its signature changes.
                    MethodInfo onscanresponse = ((CWBaseDTM)this.DTMModule).ScanEvents.GetType().GetMethod("OnScanResponse", BindingFlags.Instance | BindingFlags.NonPublic);
                    onscanresponse.Invoke(((CWBaseDTM)this.DTMModule).ScanEvents, new object[] { this.IFdtChannelScanInvokeId, retstring });
                }
                Tracer.TraceOut();

            }
            catch (Exception ex)
            {
                Tracer.Exception(TRACE_MODULE.TraceDtm,ex);
            }
        }

        /// <summary>
        /// Handles the event of a connection being established at the operational layer by a call to HandleCommRelatedOnConnectResponse() in the base classes.
        /// </summary>
        /// <param name="bResult">Success of operation.</param>
        /// <param name="CInfo">Connectioninformation</param>
        /// <returns>Bool, depending on the result of the operation.</returns>
        protected override bool Handle_OnConnectResponse(bool bResult, BaseConnectInfo CInfo)
        {
            // The node is attached on the CAN side only after the base connect succeeded, and
            // before the base class handles the response.
            if (bResult)
            {
                ((DtmComm)this.CommModule).CanComm.ConnectNode(((CanConnectInfo)CInfo).NodeId);

            }
            return base.Handle_OnConnectResponse(bResult, CInfo);
        }

        /// <summary>
        /// Handles the event of a disconnection being established at the operational layer by a call to HandleCommRelatedOnDisconnectResponse()  in the base classes.
        /// </summary>
        /// <param name="bResult">Success of operation.</param>
        /// <param name="CInfo">Connectioninformation</param>
        /// <returns>Bool, depending on the result of the operation.</returns>
        protected override bool Handle_OnDisconnectResponse(bool bResult, BaseConnectInfo CInfo)
        {
            // The node is detached only when disconnect succeeded; on failure it stays registered
            // with the CAN communication.
            if (bResult)
            {
                ((DtmComm)this.CommModule).CanComm.DisconnectNode(((CanConnectInfo)CInfo).NodeId);
            }
            return base.Handle_OnDisconnectResponse(bResult, CInfo);
        }

        /// <summary>
        /// This methode is called by fdt if the dtm should scan. The result should be post on the OnScanResponse()-Methode.
        /// </summary>
        /// <param name="invokeId">Scanid</param>
        /// <param name="request">Request in XML.</param>
        /// <returns>Success</returns>
        bool IFdtChannelScan.ScanRequest(string invokeId, string request)
        {
            return base.ScanRequest(invokeId, request);
        }

        /// <summary>
        /// This methode is called by fdt if the dtm should cancel a scan which is on going.
        /// </summary>
        /// <param name="invokeId">Scanid</param>
        /// <returns>Success</returns>
        bool IFdtChannelScan.CancelAction(string invokeId)
        {
            return base.CancelAction(invokeId);
        }

    }
    
}
