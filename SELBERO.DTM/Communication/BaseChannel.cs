/*
 * Serves one channel of a communication DTM to its child DTMs over FDT. A child's connect request
 * is turned by the set converter into a connect info and given a new reference, and the info is
 * kept in a reference-keyed table once the connect succeeds. Disconnect and transaction requests
 * find their connection again by the reference the converter reads from the request. Connect and
 * disconnect answers go back through the DTM's job manager, or at once when the job manager does
 * not take them, while transaction answers come back through the communication module's callback.
 * The scan keeps one invoke id, which a cancel clears and under which the subclass's result
 * reaches the frame, and SetXMLConverter must be called before any communication request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using CodeWrights.JobManager;
using CWGenericBase;
using Jigfdt.Fdt100;
using SELBERO.DTM.BusinessObject;
using SELBERO.DTM.Dtm;

namespace SELBERO.DTM.Communication
{
    /// <summary>
    /// A communication channel of a DTM: child topology, the children's FDT communication and the bus scan.
    /// Answers to the children are sent through the DTM's job manager.
    /// </summary>
    public abstract class BaseChannel : IFdtChannel, IFdtCommunication, IFdtChannelSubTopology
    {
        #region Fields
        /// <summary>
        /// Bus categories the channel serves; the first is the scan default when a request names
        /// none, and duplicates are dropped in both protocol XML answers, so {"A","B","A"} gives
        /// protocols "A B".
        /// </summary>
        private readonly string[] m_ProtocolIds;
        /// <summary>
        /// Live child connections keyed by communication reference; every access locks it, since
        /// connect and disconnect responses may run as queued jobs beside the frame's own calls.
        /// </summary>
        private readonly Dictionary<string, BaseConnectInfo> m_Connections = new Dictionary<string, BaseConnectInfo>();
        private BaseXMLConverter m_Converter;
        #endregion

        protected BaseChannel(string name, CommDTM dtm, string[] protocolIds)
        {
            ChannelPath = name;
            DTMModule = dtm;
            m_ProtocolIds = protocolIds;
        }

        #region Properties
        public string ChannelPath { get; private set; }

        public CommDTM DTMModule { get; private set; }

        public BaseBo BOModule
        {
            get { return DTMModule.BOModule; }
        }

        public CommunicationComm CommModule
        {
            get { return DTMModule.CommModule; }
        }

        public CWTracer Tracer
        {
            get { return DTMModule.Tracer; }
        }

        public BaseXMLConverter SetXMLConverter
        {
            set { m_Converter = value; }
        }

        /// <summary>Invoke id of the running scan.</summary>
        public string IFdtChannelScanInvokeId { get; private set; }
        #endregion

        #region IFdtChannel
        public string GetChannelPath()
        {
            return ChannelPath;
        }

        public string GetChannelParameters(string parameterPath)
        {
            return new XElement("FDT", new XElement("Channel", new XAttribute("channelPath", ChannelPath),
                new XAttribute("protocols", string.Join(" ", m_ProtocolIds.Distinct())))).ToString();
        }
        #endregion

        #region IFdtCommunication
        public bool ConnectRequest(IFdtCommunicationEvents callBack, string invokeId, string protocolId, string communicationRequest)
        {
            // A request the converter cannot read yields false at once, and no connect response is
            // sent.
            BaseConnectInfo info = m_Converter.ToConnectInfo(communicationRequest);
            if (info == null)
            {
                return false;
            }
            // A fresh reference in braced GUID form for each connect, so a second connect of the
            // same child never overwrites an earlier entry.
            info.CommunicationReference = Guid.NewGuid().ToString("B");
            info.Events = callBack;
            Respond("connect response", () =>
            {
                // Connected when the module is already ready, or, with DirectConnect, when
                // GoOnline brings it up; without DirectConnect an offline module makes the connect
                // fail and nothing is stored.
                bool ok = CommModule.IsOnline || (CommModule.Configuration.DirectConnect && DTMModule.GoOnline());
                ok = Handle_OnConnectResponse(ok, info);
                callBack.OnConnectResponse(invokeId, m_Converter.ToConnectResponse(info, ok));
            });
            return true;
        }

        public bool DisconnectRequest(string invokeId, string communicationRequest)
        {
            // Only a reference stored by a successful connect is found; anything else returns
            // false and sends no response.
            BaseConnectInfo info = FindConnection(communicationRequest);
            if (info == null)
            {
                return false;
            }
            Respond("disconnect response", () =>
            {
                // The disconnect itself always counts as successful here; an override of
                // Handle_OnDisconnectResponse decides the result, and the base removes the entry.
                bool ok = Handle_OnDisconnectResponse(true, info);
                info.Events.OnDisconnectResponse(invokeId, m_Converter.ToDisconnectResponse(info, ok));
            });
            return true;
        }

        public bool TransactionRequest(string invokeId, string communicationRequest)
        {
            BaseConnectInfo info = FindConnection(communicationRequest);
            TransactionInfo transaction = info == null ? null : m_Converter.ToTransactionInfo(communicationRequest, info);
            if (transaction == null)
            {
                return false;
            }
            // The answer is sent when the communication module hands the transaction back to the
            // delegate, with the CommError and ErrorInfo it set; the return value only says
            // whether the request was accepted.
            return CommModule.TransactionRequest(transaction, t => info.Events.OnTransactionResponse(invokeId, m_Converter.ToTransactionResponse(t)));
        }

        public string GetSupportedProtocols()
        {
            return new XElement("FDT", new XElement("Protocols", m_ProtocolIds.Distinct().Select(p => new XElement("Protocol", new XAttribute("protocolId", p))))).ToString();
        }

        /// <summary>
        /// Runs after the connect was tried; a successful connection is kept under its reference.
        /// </summary>
        protected virtual bool Handle_OnConnectResponse(bool bResult, BaseConnectInfo CInfo)
        {
            if (bResult)
            {
                lock (m_Connections)
                {
                    // Indexer assignment, so a repeated reference replaces the entry instead of
                    // throwing.
                    m_Connections[CInfo.CommunicationReference] = CInfo;
                }
            }
            return bResult;
        }

        protected virtual bool Handle_OnDisconnectResponse(bool bResult, BaseConnectInfo CInfo)
        {
            if (bResult)
            {
                lock (m_Connections)
                {
                    m_Connections.Remove(CInfo.CommunicationReference);
                }
            }
            return bResult;
        }

        private BaseConnectInfo FindConnection(string communicationRequest)
        {
            BaseConnectInfo info;
            lock (m_Connections)
            {
                // A request without a readable reference becomes an empty key, because
                // Dictionary.TryGetValue throws on a null key; ConnectRequest always stores under
                // a GUID, so the empty key finds nothing.
                m_Connections.TryGetValue(m_Converter.GetCommunicationReference(communicationRequest) ?? "", out info);
            }
            return info;
        }

        private void Respond(string name, Action response)
        {
            // When the job manager does not take the job, the response runs synchronously on the
            // caller's thread, so the frame gets it either way, but before the request method has
            // returned.
            if (!DTMModule.JobManager.QueueJob(new clsAsyncJob(0, name, (job, synchronous) => { response(); return true; })))
            {
                response();
            }
        }
        #endregion

        #region IFdtChannelSubTopology
        public bool ValidateAddChild(string childSystemTag)
        {
            return HandleIFdtChannelSubTopology_ValidateAddChild(childSystemTag);
        }

        public bool OnAddChild(string childSystemTag)
        {
            return HandleIFdtChannelSubTopology_OnAddChild(childSystemTag);
        }

        public bool ValidateRemoveChild(string childSystemTag)
        {
            return true;
        }

        public bool OnRemoveChild(string childSystemTag)
        {
            return HandleIFdtChannelSubTopology_OnRemoveChild(childSystemTag);
        }

        /// <summary>
        /// A child can be added when the frame knows it by its system tag.
        /// </summary>
        protected virtual bool HandleIFdtChannelSubTopology_ValidateAddChild(string childsystemTag)
        {
            // The child reference is only needed to prove the frame knows the tag; it is released
            // right away to balance the GetDtmForSystemTag call.
            IDtm child = DTMModule.Topology.GetDtmForSystemTag(childsystemTag);
            if (child == null)
            {
                return false;
            }
            DTMModule.Topology.ReleaseDtmForSystemTag(childsystemTag);
            return true;
        }

        protected virtual bool HandleIFdtChannelSubTopology_OnAddChild(string childsystemTag)
        {
            return true;
        }

        protected virtual bool HandleIFdtChannelSubTopology_OnRemoveChild(string childsystemTag)
        {
            return true;
        }
        #endregion

        #region Scan
        /// <summary>
        /// Starts a scan for the bus category named in the request (fdt:busCategory), or the first one.
        /// </summary>
        public bool ScanRequest(string invokeId, string request)
        {
            string protocolId = null;
            if (!string.IsNullOrEmpty(request))
            {
                // Takes the first busCategory attribute on any element in document order, ignoring
                // namespaces; a request without one falls back to the first protocol id.
                protocolId = XDocument.Parse(request).Descendants().Attributes()
                    .Where(a => a.Name.LocalName == "busCategory").Select(a => a.Value).FirstOrDefault();
            }
            // Stored before StartScan so that a response delivered during StartScan already finds
            // it; a new scan replaces the id of one still running.
            IFdtChannelScanInvokeId = invokeId;
            return StartScan(invokeId, protocolId ?? m_ProtocolIds[0]);
        }

        public bool CancelAction(string invokeId)
        {
            // Only the running scan's id cancels, and clearing it only makes a later scan response
            // get dropped; nothing else is called.
            if (invokeId != IFdtChannelScanInvokeId)
            {
                return false;
            }
            IFdtChannelScanInvokeId = null;
            return true;
        }

        protected abstract bool StartScan(string invokeId, string protocolId);

        /// <summary>
        /// Sends the final scan result of the running scan to the frame.
        /// </summary>
        protected void IFdtChannelScanOnScanResponse(string response)
        {
            // Read and cleared before the frame is called, so each scan gets at most one response
            // and a cancelled scan gets none.
            string invokeId = IFdtChannelScanInvokeId;
            if (invokeId != null)
            {
                IFdtChannelScanInvokeId = null;
                DTMModule.ScanEvents.OnScanResponse(invokeId, response);
            }
        }
        #endregion
    }
}
