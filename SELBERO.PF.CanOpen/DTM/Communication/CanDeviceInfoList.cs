/*
 * Holds the state and request objects used for CAN bus communication. CanDeviceInfoList collects
 * the node list for one scan request and carries a callback, and AsyncScanResponseJob hands that
 * list to an asynchronous job executor. CanEMCYInfo and CanPDOInfo are per-node records. The
 * transaction-info classes each fix a target node id or a DeviceInfo, and the two SDO upload
 * variants also fix the object index and sub-index they read. CanDeviceInfoList accepts its nodes
 * only once, moving from Init to Active under a lock on the list itself.
 */
using CodeWrights.CanOpenMaster;
using CodeWrights.JobManager;
using FSCanCommunication;
using SELBERO.DTM.General;
using SELBERO.PF.CanOpen.Dtm.DataItems;
using SELBERO.PF.CANJ1939.DTM.Communication;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace SELBERO.PF.CanOpen.Dtm.Communication
{
    internal class CanDeviceInfoList
    {
        /// <summary>
        /// The list instance is also the lock object in SetNodeList, and NodeList returns this same
        /// instance.
        /// </summary>
        private List<CanDeviceInfo> m_NodeList = new List<CanDeviceInfo>();

        /// <summary>
        /// Every new list starts in Init, so the first SetNodeList call is accepted. The ids are
        /// stored as given, and the callback is kept for the code that completes the request.
        /// </summary>
        public CanDeviceInfoList(string invokeid, string protid, Action<CanDeviceInfoList> callback)
        {
            InvokeId = invokeid;
            ProtocolId = protid;
            Callback = callback;
            State = enumDeviceInfoListState.Init;
        }

        /// <summary>
        /// Only a call made while State is Init copies nodelist in and switches State to Active.
        /// Any later call is ignored, so a second result cannot append duplicate nodes. A null
        /// nodelist makes AddRange throw before State changes.
        /// </summary>
        public void SetNodeList(List<CanDeviceInfo> nodelist)
        {
            lock (m_NodeList)
            {
                if (State == enumDeviceInfoListState.Init)
                {
                    m_NodeList.AddRange(nodelist);
                    State = enumDeviceInfoListState.Active;
                }
            }
        }

        public string InvokeId { get; private set; }
        public string ProtocolId { get; private set; }
        public enumDeviceInfoListState State { get; private set; }
        public List<CanDeviceInfo> NodeList { get { return m_NodeList; } }

        public Action<CanDeviceInfoList> Callback { get; private set; }
    }

    [ComVisible(false)]
    internal class CanFindUnconfiguredNodeTransactionInfo : CanTransactionInfo
    {
        public CanFindUnconfiguredNodeTransactionInfo()
        { }

        public DeviceInfo DeviceInfo { get; set; }
    }

    /// <summary>
    /// Passes 0 and a fixed label to clsAsyncJob. The executor reaches the node list through Item.
    /// </summary>
    internal class AsyncScanResponseJob : clsAsyncJob
    {
        public readonly CanDeviceInfoList Item;
        public AsyncScanResponseJob(delAsyncJobExecute jobexecutor, CanDeviceInfoList item)
            : base(0, "Execute response", jobexecutor)
        {
            Item = item;
        }
    }

    /// <summary>
    /// Binds a node id to a communication reference and the delegate that should receive
    /// TransactionInfo results for that node.
    /// </summary>
    internal class CanEMCYInfo
    {
        public CanEMCYInfo(byte nodeid, string commref, Action<SELBERO.DTM.Communication.TransactionInfo> responsedelegate)
        {
            NodeId = nodeid;
            CommRef = commref;
            ResponseDelegate = responsedelegate;
        }

        public byte NodeId { get; private set; }
        public string CommRef { get; private set; }
        public Action<SELBERO.DTM.Communication.TransactionInfo> ResponseDelegate { get; private set; }
    }

    internal class CanPDOInfo
    {
        public CanPDOInfo(byte nodeid)
        {
            NodeId = nodeid;
        }

        public byte NodeId { get; private set; }

        public void Initialize(CanOpenCommunication comm)
        {
        }
    }

    [ComVisible(false)]
    internal class CanPDOTerminateTransactionInfo : CanTransactionInfo
    {
        private byte m_NodeId;
        public CanPDOTerminateTransactionInfo(byte nodeid)
        {
            m_NodeId = nodeid;
        }

        /// <summary>
        /// Returns the node id given at construction, overriding whatever the base would report.
        /// </summary>
        public override byte NodeId { get { return m_NodeId; } }
    }

    [ComVisible(false)]
    internal class CanScanNodeTransactionInfo : CanSDOUploadTransactionInfo
    {
        private byte m_Nodeid;
        /// <summary>
        /// Every scan transaction reads index 0x1018, sub-index 1, with an empty string and false
        /// passed to the base. Only the node id differs from one scan target to the next.
        /// </summary>
        internal CanScanNodeTransactionInfo(byte nodeid)
            : base("", 0x1018, 1, false)
        {
            m_Nodeid = nodeid;
        }

        public override byte NodeId
        {
            get
            {
                return m_Nodeid;
            }
        }

        /// <summary>
        /// Never assigned inside this class, so it stays null until other code sets it.
        /// </summary>
        public List<CanDeviceInfo> UnconfiguredNodeList { get; set; }
    }

    [ComVisible(false)]
    internal class CanSetNodeBaudrateTransactionInfo : CanTransactionInfo
    {
        public CanSetNodeBaudrateTransactionInfo(DeviceInfo deviceinfo)
        {
            DeviceInfo = deviceinfo;
        }

        public DeviceInfo DeviceInfo { get; private set; }
    }

    [ComVisible(false)]
    internal class CanPDOInitializeTransactionInfo : CanTransactionInfo
    {
        private byte m_NodeId;
        public CanPDOInitializeTransactionInfo(byte nodeid)
        {
            m_NodeId = nodeid;
        }

        public override byte NodeId { get { return m_NodeId; } }
    }

    [ComVisible(false)]
    internal class CanSetNodeIdTransactionInfo : CanTransactionInfo
    {
        public CanSetNodeIdTransactionInfo(DeviceInfo deviceinfo)
        {
            DeviceInfo = deviceinfo;
        }

        public DeviceInfo DeviceInfo { get; private set; }
    }

    [ComVisible(false)]
    internal class CanInternalUploadTransactionInfo : CanSDOUploadTransactionInfo
    {
        private byte m_Nodeid;
        /// <summary>
        /// The constructor is private, so this factory is the only way to create an instance.
        /// </summary>
        public static CanInternalUploadTransactionInfo MakeTransaction(byte nodeid, ushort readindex, byte readsubindex)
        {
            return new CanInternalUploadTransactionInfo(nodeid, readindex, readsubindex);
        }
        private CanInternalUploadTransactionInfo(byte nodeid, ushort readindex, byte readsubindex)
            : base("", readindex, readsubindex, false)
        {
            m_Nodeid = nodeid;
        }

        public override byte NodeId
        {
            get
            {
                return m_Nodeid;
            }
        }

        public ushort Timeout{get;private set;}
    }
}
