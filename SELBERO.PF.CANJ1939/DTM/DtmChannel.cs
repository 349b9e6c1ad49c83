/*
 * FDT channel of the J1939 DTM that manages child DTMs and bus scanning. When a child is added, it
 * gets a node address: either through the interactive setter data item when no communication is
 * set, or by picking the first free address in the configured range. SetChildrenAdresses applies
 * the addresses from an FDT device list. A scan asks the J1939 communication for the device list,
 * and Scan_Callback turns each result into FDT scan XML. The final result is sent through the
 * normal scan response; a provisional result goes through a non-public event method.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using CWGenericBase;
using FSCanCommunication;
using SELBERO.DTM.Communication;
using SELBERO.DTM.CommModules;
using SELBERO.DTM.General;
using SELBERO.PF.CANJ1939.DTM.Communication;
using SELBERO.PF.CANJ1939.DTM.DataItems;
using Jigfdt.Fdt100;

namespace SELBERO.PF.CANJ1939.DTM
{
	[ComVisible(true)]
	public class DtmChannel : BaseChannel, IFdtChannelScan, IFdtChannelSubTopology2
	{
		#region protected members

		/// <summary>
		/// Fetched lazily from the business object on first use and then reused.
		/// </summary>
		private DataItemSetChildIdentityNumber m_SetChildNodeId = null;
		private object m_LockObject = new object();

		#endregion

		public DtmChannel(string name, DtmMain dtm)
			: base(name, dtm, new string[] { "DFD23F87-1FFD-445E-90E0-E0BDB6E480D2", "DFD23F87-1FFD-445E-90E0-E0BDB6E480D2" })
		{
			// The XML converter is tied to this DTM's system tag.
			SetXMLConverter = new CanJ1939XMLConverter(((CWBaseDTM)dtm).SystemTag);
		}

		#region BaseChannel implementation

		protected override bool HandleIFdtChannelSubTopology_ValidateAddChild(string childsystemTag)
		{
			bool success = false;

			// Address handling runs only when the base accepts the child, and the base result is
			// returned unchanged whatever happens to the address.
			success = base.HandleIFdtChannelSubTopology_ValidateAddChild(childsystemTag);

			if (success)
			{
				if (!BOModule.IsCommunicationSet)
				{
					if (m_SetChildNodeId == null)
					{
						m_SetChildNodeId = (DataItemSetChildIdentityNumber)BOModule.GetDataItem(VAR.ButtonSetDtmNodeId);
					}
					m_SetChildNodeId.StartSetAddress(childsystemTag);
				}
				else
				{
					Dictionary<string, DtmInfo> devicelist = DataItemSetChildIdentityNumber.GetChildNodeIds(((DtmMain)DTMModule));
					DtmInfo dtminfo = DataItemDtmList.GetDtmInfo(DTMModule, childsystemTag);

					// A new address is chosen only when the child's key is already in the node-id
					// table, that is, when its address collides with one in use.
					if (devicelist.ContainsKey(dtminfo.Hashkey))
					{
						byte nextidnum = 0;
						// Keys are decimal address strings. For example, with CMIN_ADDRESS and the
						// next address already in use, the address two above CMIN_ADDRESS is
						// chosen.
						for (byte i = DtmConsts.CMIN_ADDRESS; i <= DtmConsts.CMAX_ADDRESS; i++)
						{
							if (!devicelist.ContainsKey(i.ToString()))
							{
								nextidnum = i;
								break;
							}
						}
						// nextidnum stays 0 when the whole range is taken, and 0 is treated as "no
						// free address", so the child keeps its address.
						if (nextidnum > 0)
						{
							DataItemSetChildIdentityNumber.SetChildIdentityNumber(DTMModule, childsystemTag, nextidnum.ToString());
						}
					}
				}
			}

			return success;
		}

		protected override bool HandleIFdtChannelSubTopology_OnAddChild(string childsystemTag)
		{
			bool success = base.HandleIFdtChannelSubTopology_OnAddChild(childsystemTag);

			((DataItemDtmList)BOModule.GetDataItem(VAR.VarDtmList)).RefreshVariable();

			return success;
		}

		protected override bool HandleIFdtChannelSubTopology_OnRemoveChild(string childsystemTag)
		{
			bool success = base.HandleIFdtChannelSubTopology_OnRemoveChild(childsystemTag);
			((DataItemDtmList)BOModule.GetDataItem(VAR.VarDtmList)).RefreshVariable();
			return success;
		}

		string IFdtChannelSubTopology2.SetChildrenAdresses(string dtmDeviceList)
		{
			string result = "";
			XmlFdtDocument doc = new XmlFdtDocument();
			// Each Device element that has a BusAddress gets its child identity number set from
			// that element's busAddress attribute.
			doc.LoadXml(dtmDeviceList);

			System.Xml.XmlNodeList deviceElements = doc.SelectNodes("//x:FDT/x:DeviceList/x:Device");
			if (deviceElements != null)
			{
				foreach (System.Xml.XmlElement DeviceElem in deviceElements)
				{
					System.Xml.XmlElement AddressList = doc.SelectSingleNode("x:BusAddressList/x:BusAddress", DeviceElem) as System.Xml.XmlElement;

					if (AddressList != null)
					{
						string address = XmlFdtDocument.GetAttributeValue(AddressList, "fdt:busAddress", "");
						string childsystemTag = XmlFdtDocument.GetAttributeValue(DeviceElem, "fdt:systemTag", "");
						DataItemSetChildIdentityNumber.SetChildIdentityNumber(DTMModule, childsystemTag, address);
						// The input list is echoed back only if at least one device carried an
						// address; otherwise an empty string is returned.
						result = dtmDeviceList;
					}
				}
			}
			return result;
		}

		protected override bool StartScan(string invokeid, string protid)
		{
			CanDeviceInfoList infolist;
			J1939Communication cancomm = ((DtmComm)CommModule).CanComm;
			// Without a J1939 connection, the scan fails immediately with a no-connection
			// exception. Success means only that no exception came back, and the out list is not
			// used here.
			Exception er = (cancomm == null) ? new SELBERO.DTM.Exceptions.ExceptionCommNoConnection() : cancomm.StartGetDeviceList(invokeid, protid, this.Scan_Callback, out infolist);

			return (er == null);
		}

		private void Scan_Callback(CanDeviceInfoList list)
		{
			Tracer.TraceIn();
			string scanresponse =
				"<?xml version=\"1.0\"?>\n" +
				"<FDT xmlns=\"x-schema:FDTPFJ1939ScanIdentSchema.xml\" " +
				"xmlns:ident=\"x-schema:FDTPFJ1939IdentSchema.xml\" " +
				"xmlns:fdt=\"x-schema:FDTDataTypesSchema.xml\">\n";
			// An Active list is reported as final; any other state is reported as provisional and
			// carries no entries.
			scanresponse += "<ScanIdentifications fdt:busCategory=\"" + list.ProtocolId + "\" " +
							"resultState=\"" +
							(list.State == enumDeviceInfoListState.Active ? "final" : "provisional") + "\">\n";
			if (list.State == enumDeviceInfoListState.Active)
			{
				List<byte> nodeaddresses = new List<byte>();
				foreach (J1939NodeInfo info in list.NodeList)
				{
					// Only the first node seen at each address is emitted, so duplicate replies
					// from one address yield a single entry.
					if (!nodeaddresses.Contains(info.Address))
					{
						nodeaddresses.Add(info.Address);
						scanresponse += @"<ScanIdentification configuredState=""configuredAndPhysicallyAvailable"">
     <IdBusProtocol ident:busProtocol=""protocol_J1939"" />
     <IdAddress ident:identityNumber=""" + info.IdentityNumber.ToString() + @""" />
     <IdArbitraryAddressCapable ident:arbitraryAddressCapable=""" + info.ArbitraryAddressCapable.ToString() + @""" />
     <IdIndustryGroup ident:industryGroup=""" + info.IndustryGroup.ToString() + @""" />
     <IdManufacturer fdt:manufacturerId=""" + info.ManufacturerCode.ToString() + @""" />
     <IdVehicleSystemInstance ident:vehicleSystemInstance=""" + info.VehicleSystemInstance.ToString() + @""" />
     <IdVehicleSystem ident:vehicleSystem=""" + info.VehicleSystem.ToString() + @""" />
     <IdFunction ident:function=""" + info.Function.ToString() + @""" />
     <IdFunctionInstance ident:functionInstance=""" + info.FunctionInstance.ToString() + @""" />
     <IdECUInstance ident:eCUInstance=""" + info.ECUInstance.ToString() + @""" />
     <IdIdentityNumber ident:identityNumber=""" + info.IdentityNumber.ToString() + @""" />
     <IdProductCode ident:productCode=""" + info.ProductCode + @""" />
     <IdRevision ident:revisionNumber=""" + info.RevisionNumber + @""" />
</ScanIdentification>
";
					}
				}
			}
			scanresponse += "</ScanIdentifications>\n" + "</FDT>\n";
			// Final results go through the regular scan-response path. Provisional ones call the
			// non-public OnScanResponse of the scan events object by reflection, passing the
			// current invoke id.
			if (list.State == enumDeviceInfoListState.Active)
			{
				this.IFdtChannelScanOnScanResponse(scanresponse);
			}
			else
			{
				((Object)((CWBaseDTM)base.DTMModule).ScanEvents).GetType().GetMethod("OnScanResponse", BindingFlags.Instance | BindingFlags.NonPublic)
					.Invoke(((Object)((CWBaseDTM)base.DTMModule).ScanEvents), new Object[] { base.IFdtChannelScanInvokeId, scanresponse });
			}
			Tracer.TraceOut();
		}

		protected override bool Handle_OnConnectResponse(bool bResult, BaseConnectInfo CInfo)
		{
			if (bResult)
			{
				// The node connection is attempted only after the base connect succeeded. Its
				// result replaces bResult, so a failed node connect is reported to the base as a
				// failed connect.
				bResult = ((DtmComm)CommModule).CanComm.ConnectNode((CanConnectInfo)CInfo);
			}
			return base.Handle_OnConnectResponse(bResult, CInfo);
		}

		bool IFdtChannelScan.ScanRequest(string invokeId, string request)
		{
			// The explicit interface members forward directly to the base implementation.
			return base.ScanRequest(invokeId, request);
		}

		bool IFdtChannelScan.CancelAction(string invokeId)
		{
			return base.CancelAction(invokeId);
		}
		#endregion
	}
}
