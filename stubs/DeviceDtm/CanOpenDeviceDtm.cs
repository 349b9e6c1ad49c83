// Stands in for another vendor's CANopen device DTM that the frame adds under the CAN channel: it keeps
// its FDT parameter XML (with its node id) and talks to its device through the parent channel's FDT
// communication calls, waiting for the channel's answer.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;
using System.Xml;
using Jigfdt.Fdt100;

namespace DeviceDtm
{
    [ProgId("CanOpenDevice.DeviceDtm")]
    public class CanOpenDeviceDtm : IDtm2, IDtmParameter, IFdtCommunicationEvents
    {
        private const string CCOMM_NS = "x-schema:FDTCANopenCommunicationSchema.xml";
        private const string CCANOPEN = "5ACF9421-8950-4d76-845D-0DBA019A4944";
        private readonly Dictionary<string, string> m_Responses = new Dictionary<string, string>();
        private readonly XmlDocument m_Parameters = new XmlDocument();
        private IFdtCommunication m_Channel;
        private string m_CommRef = "";
        protected string m_Tag = "";

        /// <summary>
        /// In this stub, Environment ignores systemTag and keeps no reference to the container.
        /// Under FDT 1.2, the frame hands the DTM its container here so the DTM can call back into
        /// it later.
        /// </summary>
        public bool Environment(string systemTag, IFdtContainer container)
        {
            return true;
        }

        public bool Environment2(string systemTag, IFdtContainer container, string frameInfo)
        {
            return Environment(systemTag, container);
        }

        public virtual bool InitNew(string deviceType)
        {
            m_Parameters.LoadXml("<FDT xmlns=\"x-schema:FDTParameterSchema.xml\" xmlns:fdt=\"x-schema:FDTDataTypesSchema.xml\" xmlns:cop=\"x-schema:FDTCANopenParameterSchema.xml\">"
                + "<fdt:DtmDeviceType><fdt:VersionInformation name=\"CANopen device\" vendor=\"Device vendor\" version=\"1.0\"/></fdt:DtmDeviceType>"
                + "<DtmDevice fdt:tag=\"" + m_Tag + "\"><BusInformation><UserDefinedBus><cop:DeviceList><cop:NetworkManagement canNodeID=\"1\"/></cop:DeviceList></UserDefinedBus></BusInformation></DtmDevice></FDT>");
            return true;
        }

        public bool SetSystemGuiLabel(string systemGuiLabel)
        {
            m_Tag = systemGuiLabel;
            if (m_Parameters.DocumentElement != null)
            {
                ((XmlElement)m_Parameters.DocumentElement.LastChild).SetAttribute("tag", "x-schema:FDTDataTypesSchema.xml", systemGuiLabel);
            }
            return true;
        }

        /// <summary>
        /// The language id is ignored and true is returned for any value, so no text of this stub
        /// changes with the frame's language.
        /// </summary>
        public bool SetLanguage(int languageId)
        {
            return true;
        }

        /// <summary>
        /// Every operationState gives the same empty function list, so the frame gets no DTM
        /// functions to offer for this device in any state.
        /// </summary>
        public string GetFunctions(string operationState)
        {
            return "<FDT><Functions/></FDT>";
        }

        public bool SetCommunication(IFdtCommunication communication)
        {
            m_Channel = communication;
            return true;
        }

        public bool PrepareToRelease()
        {
            m_Channel = null;
            return true;
        }

        /// <summary>The canNodeID of the parameters.</summary>
        public virtual byte NodeId
        {
            get { return byte.Parse(NetworkManagement.GetAttribute("canNodeID")); }
            set { NetworkManagement.SetAttribute("canNodeID", value.ToString()); }
        }

        protected virtual string ProtocolId
        {
            get { return CCANOPEN; }
        }

        private XmlElement NetworkManagement
        {
            get { return (XmlElement)m_Parameters.GetElementsByTagName("NetworkManagement", "x-schema:FDTCANopenParameterSchema.xml")[0]; }
        }

        /// <summary>
        /// parameterPath is ignored, and every path gets the whole parameter document, node id
        /// included.
        /// </summary>
        public string GetParameters(string parameterPath)
        {
            return m_Parameters.OuterXml;
        }

        /// <summary>
        /// parameterPath is ignored, and the given XML replaces the whole parameter document. Text
        /// that is not well-formed makes XmlDocument.LoadXml throw an XmlException.
        /// </summary>
        public bool SetParameters(string parameterPath, string xmlDocument)
        {
            m_Parameters.LoadXml(xmlDocument);
            return true;
        }

        #region Communication through the parent channel
        public string Connect()
        {
            string response = Request(id => m_Channel.ConnectRequest(this, id, ProtocolId, Message("ConnectRequest", "nodeID=\"" + NodeId + "\"")));
            int pos = response.IndexOf("communicationReference=\"");
            if (pos >= 0 && response.Contains("result=\"true\""))
            {
                pos += 24;
                m_CommRef = response.Substring(pos, response.IndexOf('"', pos) - pos);
            }
            return response;
        }

        public string Read(string index, string subIndex)
        {
            return Request(id => m_Channel.TransactionRequest(id, Message("SDOUploadRequest", "index=\"" + index + "\" subIndex=\"" + subIndex + "\"")));
        }

        public string Write(string index, string subIndex, string hexData)
        {
            return Request(id => m_Channel.TransactionRequest(id, Message("SDODownloadRequest", "index=\"" + index + "\" subIndex=\"" + subIndex + "\" data=\"" + hexData + "\"")));
        }

        public string Disconnect()
        {
            return Request(id => m_Channel.DisconnectRequest(id, Message("DisconnectRequest", "")));
        }

        public void OnConnectResponse(string invokeId, string response)
        {
            Answer(invokeId, response);
        }

        public void OnDisconnectResponse(string invokeId, string response)
        {
            Answer(invokeId, response);
        }

        public void OnTransactionResponse(string invokeId, string response)
        {
            Answer(invokeId, response);
        }

        private string Message(string request, string attributes)
        {
            return "<FDT xmlns=\"" + CCOMM_NS + "\"><" + request + " communicationReference=\"" + m_CommRef + "\" " + attributes + "/></FDT>";
        }

        /// <summary>
        /// Sends a request under a new invoke id and waits up to 5 s for its answer.
        /// </summary>
        private string Request(Func<string, bool> send)
        {
            if (m_Channel == null)
            {
                return "no parent channel";
            }
            string invokeId = Guid.NewGuid().ToString();
            lock (m_Responses)
            {
                if (!send(invokeId))
                {
                    return "request refused";
                }
                DateTime end = DateTime.Now.AddSeconds(5);
                while (!m_Responses.ContainsKey(invokeId) && DateTime.Now < end)
                {
                    Monitor.Wait(m_Responses, 100);
                }
                string response;
                return m_Responses.TryGetValue(invokeId, out response) && m_Responses.Remove(invokeId) ? response : "no response";
            }
        }

        private void Answer(string invokeId, string response)
        {
            lock (m_Responses)
            {
                m_Responses[invokeId] = response;
                Monitor.PulseAll(m_Responses);
            }
        }
        #endregion
    }
}
