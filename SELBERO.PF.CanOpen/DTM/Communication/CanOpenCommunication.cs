/*
 * Manages one CANopen connection through a Can hardware worker and serialises all bus traffic on a
 * single background thread. Open connects the adapter chosen by SetPort and starts
 * CommThreadExecutor. Callers queue transaction infos with TransactionRequest. The thread takes
 * them one at a time, runs them through SendNextTransaction, records any error on the info, and
 * hands the response back either on the worker thread or through the job manager. A scan walks
 * node ids one transaction at a time: each answer reaches ScanNode_Callback, which adds responding
 * nodes and queues the next id. Hardware callbacks for node state, bus state and EMCY update the
 * shared lists, which are guarded by m_CommLock, and Close stops the thread and answers any
 * waiting device-list requests with empty lists.
 */
using CanMaster;
using CodeWrights.JobManager;
using CWGenericBase;
using FSCanCommunication;
using SELBERO.DTM.Communication;
using SELBERO.DTM.DataItems;
using SELBERO.DTM.Exceptions;
using SELBERO.DTM.General;
using SELBERO.PF.CanOpen.Dtm.Communication.CanMaster;
using SELBERO.PF.CanOpen.Dtm.Communication.Interfaces;
using SELBERO.PF.CANJ1939.Dtm.Communication.Interfaces;
using SELBERO.PF.CanOpen.Dtm.DataItems;
using static nCANopen.CANopen;
using System;
using System.Collections.Generic;
using System.Threading;
using SELBERO.PF.CANJ1939.DTM.Communication.CanMaster;

namespace SELBERO.PF.CanOpen.Dtm.Communication
{
    /// <summary>
    /// Public methods may be called from any thread, while the Can worker's callbacks and the
    /// internal worker thread touch the same lists, so every list access shown below sits inside
    /// m_CommLock except where noted.
    /// </summary>
    internal class CanOpenCommunication : BaseClass
    {


        #region variables

        /// <summary>
        /// Monitor lock around the node lists, the transaction queue, the device-list requests, the
        /// PDO and EMCY tables and the m_Can checks. It is re-entrant, which StartScan relies on
        /// when it calls TransactionRequest while already holding it.
        /// </summary>
        private object m_CommLock = new object();
        /// <summary>
        /// Single worker created per successful Open; Close waits for it to end and drops it.
        /// </summary>
        private Thread m_CommThread;
        /// <summary>
        /// Auto-reset event that wakes the worker: set when a transaction is queued, a new node is
        /// found, a device-list request arrives, or Close wants the thread to end.
        /// </summary>
        private EventWaitHandle m_CommThreadEvent;
        /// <summary>
        /// Loop condition of the worker; Close clears it before setting the event so the woken
        /// thread leaves instead of processing more work.
        /// </summary>
        private bool m_CommThreadFlag;
        private Can m_Can;
        /// <summary>
        /// Started when Open succeeds; the worker compares its elapsed time against 5000 ms to
        /// decide when to answer device-list requests with an empty list.
        /// </summary>
        private PerformanceTime m_ConnectTimer;
        /// <summary>
        /// 0 or 1, changed only with Interlocked.Exchange: Open claims it by swapping in 1, and
        /// Close takes down the link only if its own swap found a non-zero value, so concurrent
        /// calls cannot both connect or both disconnect.
        /// </summary>
        private int m_Connected;
        /// <summary>
        /// Runs response callbacks off the worker thread; when it refuses a job, the executor is
        /// called directly instead.
        /// </summary>
        private CodeWrights.JobManager.clsJobManager m_JobManager;

        /// <summary>
        /// FIFO queue of pending transactions: appended at the end, taken from index 0 by the
        /// worker.
        /// </summary>
        private List<TransactionItem> m_TransactionCol = new List<TransactionItem>();
        /// <summary>
        /// Number of send attempts per transaction. With 1 the worker's do-while sends exactly
        /// once; a larger value repeats a failed send after 10 ms pauses until CommError reads
        /// ERROR_OK or the count is reached.
        /// </summary>
        private int m_PendingRetryCountMax = 1;
        /// <summary>
        /// Serial number of the USB adapter that Open connects to; SetPort fills it, and while it
        /// is empty Open fails with "No USB device selected."
        /// </summary>
        private string m_SelectedSerial = "";
        /// <summary>
        /// Bitrate, timeout and master node id are passed unchanged to CanHardwareConnect, the
        /// bitrate cast to ushort. SetPort overwrites all three.
        /// </summary>
        private int m_SelectedBitrate = 250;
        private int m_Timeout = 1000;
        private byte m_MasterNodeId = 0x01;

        /// <summary>
        /// Nodes currently known on the bus, filled by scans and by node-state reports. External
        /// code only sees copies through NodeList.
        /// </summary>
        private List<CanDeviceInfo> m_NodeList = new List<CanDeviceInfo>();
        /// <summary>
        /// Nodes added since the worker's last pass; the worker appends each one's
        /// GetTransactionList() to the queue and then empties this list.
        /// </summary>
        private List<CanDeviceInfo> m_NewNodeList = new List<CanDeviceInfo>(); //nodelist used for threading
        private SELBERO.DTM.DataItems.DataItem<int> m_VarCanBusState;
        /// <summary>
        /// Waiting device-list requests keyed by invoke id; the worker or Close removes them once
        /// they have been answered.
        /// </summary>
        private Dictionary<string, CanDeviceInfoList> m_DeviceInfoList = new Dictionary<string, CanDeviceInfoList>();
        /// <summary>
        /// One PDO info per node id, created at most once by PDOInitializeNode while connected.
        /// </summary>
        private Dictionary<byte, CanPDOInfo> m_PDOInfoList = new Dictionary<byte, CanPDOInfo>();
        /// <summary>
        /// EMCY subscriptions, each holding a node id, a comm reference and the delegate that
        /// receives emergency messages.
        /// </summary>
        private List<CanEMCYInfo> m_EMCYInfoList = new List<CanEMCYInfo>();
        /// <summary>
        /// The owning communication object, used for logging, scan log text, scan state and bus
        /// state notifications.
        /// </summary>
        private Interfaces.ICommCallback m_Comm;

        /// <summary>
        /// Raised by OnNodeListChanged after the device-list data item has been refreshed.
        /// </summary>
        public event EventHandler NodeListChanged;

        private DataItems.DataItemDeviceList m_VarDeviceList;

        /// <summary>
        /// Cached once so every scan step passes the same callback to TransactionRequest.
        /// </summary>
        private Action<TransactionInfo> m_ScanNodeCallback;
        /// <summary>
        /// Attached to StateChanged of each node added by a scan or a node-state report, so later
        /// state changes refresh the node list consumers.
        /// </summary>
        private EventHandler m_NodeStateChangedCallback;

        /// <summary>
        /// Progress text in which "%s1" is replaced by the node id, e.g. node 5 gives "Scan node id
        /// 5".
        /// </summary>
        private const string CSCANNODESTR = "Scan node id %s1";
        /// <summary>
        /// Passed as the timeout argument of SDOReadData for scan reads only; ordinary SDO uploads
        /// use the worker's default overload.
        /// </summary>
        private const uint CSCAN_TIMEOUT = 300;
        /// <summary>
        /// True while no scan is running. StartScan refuses to start when it is false, and StopScan
        /// or Close set it so ScanNode_Callback does not request another id.
        /// </summary>
        private bool m_ScanStopped = true;

        #endregion
        #region construct, destruct
        /// <summary>
        /// Caches the job manager and the bus-state and device-list data items from the comm
        /// object's modules. It also builds the scan and node-state delegates once, so later
        /// subscriptions and unsubscriptions use the same instances.
        /// </summary>
        public CanOpenCommunication(DTM.DtmComm comm)
            : base((CWTracer)null)
        {
            m_JobManager = comm.DTMModule.JobManager;
            m_Comm = comm;
            m_VarCanBusState = comm.BOModule.GetDataItem<int>(DTM.VAR.VarCanBusState);
            m_VarDeviceList = (DataItems.DataItemDeviceList)comm.BOModule.GetDataItem(DTM.VAR.VarDeviceList);
            m_ScanNodeCallback = new Action<TransactionInfo>(this.ScanNode_Callback);
            m_NodeStateChangedCallback = new EventHandler(Node_StateChanged);
        }

        /// <summary>
        /// When called with disposing true, it runs Close first so the thread ends and the hardware
        /// disconnects before the references are dropped. It always returns true.
        /// </summary>
        protected override bool Dispose(bool disposing)
        {
            if(disposing)
            {
                this.Close();
            }
            m_CommThread = null;
            m_JobManager = null;
            m_Comm = null;
            return true;
        }
        #endregion
        #region properties
        /// <summary>
        /// Returns a new list filled under the lock, so callers can enumerate it while the worker
        /// changes m_NodeList; the entries are the same CanDeviceInfo objects, not copies.
        /// </summary>
        public List<CanDeviceInfo> NodeList
        {
            get
            {
                List<CanDeviceInfo> lst = new List<CanDeviceInfo>();
                lock (m_CommLock)
                {
                    lst.AddRange(m_NodeList);
                }
                return lst;
            }
        }

        #endregion
        #region private functions
        /// <summary>
        /// Pushes a fresh snapshot into the device-list data item before notifying event
        /// subscribers. The callers shown run it after leaving m_CommLock, and NodeList takes the
        /// lock itself.
        /// </summary>
        protected void OnNodeListChanged()
        {
            m_VarDeviceList.RefreshVariable(this.NodeList);

            if (null != NodeListChanged)
                NodeListChanged(this, new EventArgs());
        }
        /// <summary>
        /// Safe to call repeatedly: only the call that finds m_Connected non-zero tears the
        /// connection down, and every call ends by raising the node-list change.
        /// </summary>
        public void Close()
        {
            Can lCan = null;
            // Taking m_Can out only inside this branch means a second Close, or a Close without
            // Open, skips the whole teardown.
            if (0 != Interlocked.Exchange(ref m_Connected, 0))
            {
                lCan = m_Can;
                m_Can = null;
            }
            if (null != lCan)
            {
                //dispose comm thread
                if (null != m_CommThread)
                {
                    // Order matters: the scan flag stops ScanNode_Callback from requesting another
                    // id, the cleared flag makes the loop exit, and Set wakes a worker that may be
                    // blocked on an infinite wait.
                    m_ScanStopped = true;
                    m_CommThreadFlag = false;
                    m_CommThreadEvent.Set();
                    {
                        // Polls for up to 1000 ms, yielding with Sleep(0), for the worker to leave
                        // its loop on its own.
                        PerformanceTime pt = new PerformanceTime();
                        pt.SetStart();
                        while (m_CommThread.IsAlive)
                        {
                            if (pt.TimeElapstMS > 1000.0)
                            {
                                break;
                            }
                            Thread.Sleep(0);
                        }
                    }
                    // A thread still running after the wait is aborted; the worker catches
                    // ThreadAbortException and breaks out of its loop.
                    if (m_CommThread.IsAlive)
                    {
                        m_CommThread.Abort();
                    }
                    m_CommThreadEvent.Close();
                    m_CommThreadEvent = null;
                    m_CommThread = null;
                    m_ConnectTimer = null;
                }


                //close can worker for communication
                try
                {
                    // Disconnect errors are ignored so the pending requests below are still
                    // answered and the lists still reset.
                    lCan.CanHardwareDisconnect();

                }
                catch
                {
                }

                //trigger responses
                List<CanDeviceInfoList> lst = new List<CanDeviceInfoList>();
                // Waiting device-list requests get an empty node list and are collected under the
                // lock, but their callbacks are dispatched after the lock is released.
                lock (m_CommLock)
                {
                    foreach (KeyValuePair<string, CanDeviceInfoList> kvp in m_DeviceInfoList)
                    {
                        kvp.Value.SetNodeList(new List<CanDeviceInfo>());
                        lst.Add(kvp.Value);
                    }
                    m_DeviceInfoList.Clear();
                }
                foreach (CanDeviceInfoList infolist in lst)
                {
                    this.DoScanResponse(infolist);
                }
                //reset attributes
                m_TransactionCol.Clear();
                // Queues and node tables are emptied so a later Open starts fresh; EMCY
                // subscriptions in m_EMCYInfoList are kept.
                m_NodeList.Clear();
                m_NewNodeList.Clear();
                m_PDOInfoList.Clear();
            }
            // Raised even when nothing was connected, so the data item and listeners always
            // reflect the current, possibly empty, list.
            OnNodeListChanged();
        }

        #endregion

        /// <summary>
        /// Also handed to the Can worker as its log sink; any exception from the logger is
        /// swallowed so logging cannot break the worker thread or a hardware callback.
        /// </summary>
        private void DoLog(string text)
        {
            try
            {
                m_Comm.Log(text);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Does nothing without a connection or when the node already has an entry. The entry is
        /// created and stored under the lock, but Initialize runs after the lock is released.
        /// </summary>
        public void PDOInitializeNode(byte nodeid)
        {
            CanPDOInfo pdoinfo = null;
            lock (m_CommLock)
            {
                if (null != m_Can)
                {
                    if (!m_PDOInfoList.ContainsKey(nodeid))
                    {
                        pdoinfo = new CanPDOInfo(nodeid);
                        m_PDOInfoList.Add(nodeid, pdoinfo);
                    }
                }
            }
            if (null != pdoinfo)
            {
                pdoinfo.Initialize(this);
            }
        }
        /// <summary>
        /// Returns null on success or the exception that prevented the connection. m_Connected is
        /// claimed before connecting and released again on any error, so a failed Open can be
        /// retried.
        /// </summary>
        public Exception Open()
        {
            Exception err = null;

            // An already open connection counts as success: null is returned and nothing is
            // reconnected.
            if (1 == Interlocked.Exchange(ref m_Connected, 1))
                return null;

            Can lCan = null;

            try
            {
                // do/while(false) lets each failed check break straight to the common error
                // handling below.
                do
                {
                    //--- Check if port is selected
                    if (string.IsNullOrEmpty(this.m_SelectedSerial))
                    {
                        err = new Exception("No USB device selected.");
                        break;
                    }

                    try
                    {
                        // --- Initialize worker
                        lCan = new Can(Can_NodeState, Can_CommState, Can_EMCY, DoLog);
                        // The worker built above reports node state, bus state, EMCY messages and
                        // log text back into Can_NodeState, Can_CommState, Can_EMCY and DoLog.
                        lCan.ConsoleDebugOutput = true;

                        //---- Connect to PC-IO
                        err = lCan.CanHardwareConnect(m_SelectedSerial, (ushort)m_SelectedBitrate, this.m_Timeout, this.m_MasterNodeId);
                    }
                    catch (Exception ex)
                    {
                        err = ex;
                    }
                    if (null == err)
                    {
                        // Only a successful connect publishes the worker, starts the 5000 ms
                        // device-list timer, creates the auto-reset event and starts the thread.
                        m_Can = lCan;
                        m_ConnectTimer = new PerformanceTime();
                        m_ConnectTimer.SetStart();
                        m_CommThreadFlag = true;
                        m_CommThreadEvent = new EventWaitHandle(false, EventResetMode.AutoReset);
                        m_CommThread = new Thread(this.CommThreadExecutor);
                        m_CommThread.Start();
                        // Can_NodeState only sets the event when it exists, so nodes reported
                        // during the connect would otherwise wait until some other request wakes
                        // the thread.
                        if (this.m_NewNodeList.Count > 0)
                        {
                            m_CommThreadEvent.Set();
                        }
                    }
                } while (false);
            }
            catch (Exception ex)
            {
                err = ex;
            }

            if (null != err)
            {
                Interlocked.Exchange(ref m_Connected, 0);
            }

            return err;
        }

        public void PrepareClose()
        {
        }
        /// <summary>
        /// Clears only the known nodes; queued transactions and new-node entries stay, and no
        /// change notification is raised.
        /// </summary>
        public void ResetDeviceList()
        {
            lock (m_CommLock)
            {
                m_NodeList.Clear();
            }
        }
        /// <summary>
        /// Searches the cached USB adapter list for the serial and, if it is missing, asks once
        /// more with true before giving up. An empty serial selects the first listed adapter. The
        /// bitrate, timeout and master id are stored even when no adapter matched, and
        /// m_SelectedSerial then keeps its old value.
        /// </summary>
        public bool SetPort(string serial, int bitrate, int timeout, byte masternodeid)
        {

            bool found = false;
            bool refresh = false;
            // check if usb open is available
            List<CanUSBDeviceInfo> lst = DataItems.DataItemRefreshUSBPortItemList.FactoryGetList(false);
            do
            {
                //select default port
                if (string.IsNullOrEmpty(serial))
                {
                    if (lst.Count > 0)
                    {
                        m_SelectedSerial = lst[0].Serial;
                        found = true;

                    }
                }
                else
                {
                    foreach (CanUSBDeviceInfo usbdevice in lst)
                    {
                        if (usbdevice.Serial == serial)
                        {
                            m_SelectedSerial = serial;
                            found = true;
                            break;
                        }
                    }
                }
                //do a refresh;
                if (!found)
                {
                    // The second miss ends the loop, so at most two list queries are made; e.g.
                    // serial absent from both lists returns false.
                    if (refresh)
                    {
                        break;
                    }
                    lst = DataItems.DataItemRefreshUSBPortItemList.FactoryGetList(true);
                    refresh = true;
                }
            } while (!found);
            m_SelectedBitrate = bitrate;
            m_Timeout = timeout;
            m_MasterNodeId = masternodeid;
            return found;
        }

        /// <summary>
        /// A topology scan starts at node id 1. Otherwise it starts at 255, which
        /// SendNextTransaction turns into an LSS search for unconfigured nodes, after which
        /// ScanNode_Callback continues with id 1. Each step is one queued transaction.
        /// </summary>
        public Exception StartScan(bool topologyscan = false)
        {
            Exception err = null;
            lock (m_CommLock)
            {
                if (null == m_Can)
                {
                    err = new ExceptionCommNoConnection();
                }
                else if (!m_ScanStopped)
                {
                    err = new Exception("Scan already active");
                }
                else
                {
                    // Both node lists are cleared so the scan rebuilds them from scratch.
                    m_NodeList.Clear();
                    m_NewNodeList.Clear();
                    m_ScanStopped = false;
                    byte nodeid = (topologyscan) ? ((byte)1) : ((byte)255);
                    m_Comm.ScanLog(CSCANNODESTR.Replace("%s1", nodeid.ToString()));
                    m_Comm.ScanStateChanged(true);
                    // Called while holding m_CommLock; TransactionRequest takes the same lock
                    // again on this thread, which the re-entrant monitor allows.
                    this.TransactionRequest(new CanScanNodeTransactionInfo(nodeid), m_ScanNodeCallback);
                }
            }
            return err;
        }
        /// <summary>
        /// Only raises the flag: the scan transaction already queued still runs, and
        /// ScanNode_Callback then ends the scan instead of requesting the next id.
        /// </summary>
        public void StopScan()
        {
            lock (m_CommLock)
            {
                m_ScanStopped = true;
            }
        }
        /// <summary>
        /// Registers a request that the worker answers asynchronously through the callback: as soon
        /// as a valid node is known, or with an empty list 5000 ms after Open. The returned
        /// infolist is the same object later passed to the callback.
        /// </summary>
        public Exception StartGetDeviceList(string invokeid, string protid, Action<CanDeviceInfoList> callback, out CanDeviceInfoList infolist)
        {
            Exception err = null;
            infolist = null;
            lock (m_CommLock)
            {
                if (null == m_Can)
                {
                    err = new ExceptionCommNoConnection();
                }
                else
                {
                    infolist = new CanDeviceInfoList(invokeid, protid, callback);
                    // Dictionary.Add throws ArgumentException for an invoke id that is already
                    // waiting, and that exception reaches the caller.
                    m_DeviceInfoList.Add(infolist.InvokeId, infolist);
                }
            }
            if (null == err)
            {
                // Wakes the worker so it switches to 100 ms waits and starts checking this
                // request.
                m_CommThreadEvent.Set();
            }
            return err;
        }

        /// <summary>
        /// Queued without a response delegate, so the outcome is only visible in the log; while
        /// disconnected nothing is queued.
        /// </summary>
        public void ConnectNode(byte nodeid)
        {
            TransactionRequest(new CanPDOInitializeTransactionInfo(nodeid), null);
        }
        public void DisconnectNode(byte nodeid)
        {
            TransactionRequest(new CanPDOTerminateTransactionInfo(nodeid), null);
        }

        #region execute worker
        /// <summary>
        /// Internal classification produced by GetSendData from the transaction info's type;
        /// SendNextTransaction switches on it.
        /// </summary>
        private enum enumTransactionType
        {
            None,
            SDOUpload,
            SDODownload,
            PDO,
            NMT,
            NodeConnect,
            NodeDisconnect,
            SetNodeId,
            SetNodeBaudrate,
            FindUnconfiguredNode,
            ScanNode,
        }
        /// <summary>
        /// Worker thread. It waits for the auto-reset event (100 ms at most while a device list
        /// request waits), then runs queued transactions until none is left and answers the device
        /// list requests that are due. m_CommThreadFlag being false ends it. Other
        /// exceptions are caught so the loop keeps running.
        /// </summary>
        private void CommThreadExecutor(object state)
        {
            while (true)
            {
                try
                {
                    //wait for communication event
                    m_CommThreadEvent.WaitOne(m_DeviceInfoList.Count > 0 ? 100 : Timeout.Infinite);
                    // Checked right after waking so a Close that set the event ends the thread
                    // before any further transaction is sent.
                    if (!m_CommThreadFlag)
                    {
                        break;
                    }
                    bool exit = false;
                    do
                    {
                        // fetch in next transaction
                        TransactionItem send = null;
                        List<CanDeviceInfoList> respdevicelist = new List<CanDeviceInfoList>();
                        lock (m_CommLock)
                        {
                            //handle PDO subscription request
                            if (m_NewNodeList.Count > 0)
                            {
                                // Transactions for newly found nodes go to the end of the queue,
                                // after requests that were already waiting.
                                foreach (CanDeviceInfo newnode in m_NewNodeList)
                                {
                                    m_TransactionCol.AddRange(newnode.GetTransactionList());
                                }
                                m_NewNodeList.Clear();
                            }

                            //get next transaction
                            if (m_TransactionCol.Count > 0)
                            {
                                // Dequeued under the lock but executed outside it, so callers can
                                // keep queueing while the bus transaction runs.
                                send = m_TransactionCol[0];
                                m_TransactionCol.Remove(send);
                            }

                        }
                        if (null != send)
                        {

                            //do transaction
                            int i = 0;
                            // The first attempt runs at once and any repeat waits 10 ms.
                            do
                            {
                                if (i > 0)
                                {
                                    Thread.Sleep(10);
                                }
                                SendNextTransaction(send);
                                i++;
                            } while (i < m_PendingRetryCountMax && send.Info.CommError != CWBaseDefinitions.COMMUNICATION_ERROR.ERROR_OK);
                            //handle transaction response
                            if (null != send)
                            {
                                // The response is delivered once, after the last attempt, whether
                                // it succeeded or not; the info carries CommError and ErrorInfo.
                                DoTransactionResponse(send);
                                send = null;
                            }
                        }

                        lock (this.m_CommLock)
                        {
                            //check for outstanding scan responses
                            if (this.m_DeviceInfoList.Count > 0)
                            {
                                List<CanDeviceInfo> connectionNodes = new List<CanDeviceInfo>();
                                double timeelapstms = m_ConnectTimer.TimeElapstMS;
                                if (this.m_NodeList.Count > 0)
                                {
                                    foreach (CanDeviceInfo info in this.m_NodeList)
                                    {
                                        // Only valid entries count as reachable, and entries with
                                        // node id 255 are left out.
                                        if (info.Valid && info.NodeId != 255)
                                        {
                                            connectionNodes.Add(info);
                                        }
                                    }
                                }
                                foreach (KeyValuePair<string, CanDeviceInfoList> kvp in this.m_DeviceInfoList)
                                {
                                    // Waiting device list requests are answered once a reachable
                                    // node exists, or after 5000 ms from Open with an empty list.
                                    if (connectionNodes.Count > 0 || timeelapstms > 5000.0)
                                    {
                                        kvp.Value.SetNodeList(connectionNodes);
                                        respdevicelist.Add(kvp.Value);
                                    }
                                }
                                // Clearing uses the same condition as answering, so the dictionary
                                // is emptied only when every waiting request was answered in this
                                // pass. All of them received the same connectionNodes list
                                // instance.
                                if (connectionNodes.Count > 0 || timeelapstms > 5000.0)
                                {
                                    m_DeviceInfoList.Clear();
                                }
                            }
                            // The loop goes back to waiting when no transaction is left.
                            exit = (m_TransactionCol.Count == 0);
                        }
                        // Callbacks are queued after the lock is released so their code cannot
                        // block the worker's lock.
                        foreach (CanDeviceInfoList info in respdevicelist)
                        {
                            this.DoScanResponse(info);
                        }

                    } while (this.m_CommThreadFlag && !exit);

                }
                catch (ThreadAbortException)
                {
                    // Raised when Close aborts the thread. Any other exception is swallowed and
                    // the loop goes back to waiting.
                    break;
                }
                catch
                {
                    //continu
                }
            }
        }

        /// <summary>
        /// Prefers the job manager. If QueueJob returns false, the callback runs right here on the
        /// calling thread, which is the worker or the thread running Close.
        /// </summary>
        private void DoScanResponse(CanDeviceInfoList item)
        {
            AsyncScanResponseJob job = new AsyncScanResponseJob(new delAsyncJobExecute(this.ScanResponseExecutor), item);
            if (!this.m_JobManager.QueueJob(job))
            {
                this.ScanResponseExecutor(job, false);
            }
        }

        /// <summary>
        /// Transactions without a response delegate are dropped silently.
        /// </summary>
        private void DoTransactionResponse(TransactionItem respdata)
        {
            if (null != respdata.ResponsDelegate)
            {
                if (respdata.Info is CanInternalUploadTransactionInfo || respdata.Info is CanScanNodeTransactionInfo)
                {
                    // Scan and internal upload responses run on the worker thread. For a scan this
                    // queues the next id before the worker computes its exit flag, so the walk
                    // continues without waiting for another event.
                    respdata.ResponsDelegate(respdata.Info); //response directly
                }
                else
                {
                    // Every other response goes through the job manager; when it refuses, the
                    // executor runs on this thread with false.
                    AsyncResponseJob job = new AsyncResponseJob(new delAsyncJobExecute(this.TransactionResponseExecutor), respdata);
                    if (!this.m_JobManager.QueueJob(job))
                    {
                        this.TransactionResponseExecutor(job, false);
                    }
                }
            }
        }

        /// <summary>
        /// Maps the info's runtime type to a transaction type and extracts the addressing fields. A
        /// scan-node info matches the SDO upload test first and is then singled out. LSS types fill
        /// only the type, since their data is read from the info in SendNextTransaction. An
        /// unrecognised info type returns an error and leaves the type None.
        /// </summary>
        private Exception GetSendData(TransactionInfo transinfo, out enumTransactionType transactiontype, out byte nodeid, out ushort index, out byte subindex, out byte[] senddata)
        {
            Exception err = null;
            nodeid = 0;
            index = 0;
            subindex = 0;
            senddata = null;
            transactiontype = enumTransactionType.None;
            if (transinfo is CanSDOUploadTransactionInfo)
            {
                CanSDOUploadTransactionInfo info = (CanSDOUploadTransactionInfo)transinfo;
                if (transinfo is CanScanNodeTransactionInfo)
                {
                    transactiontype = enumTransactionType.ScanNode;
                }
                else
                {
                    transactiontype = enumTransactionType.SDOUpload;
                }
                nodeid = info.NodeId;
                index = info.Index;
                subindex = info.SubIndex;
                // Node id 0 is rejected for SDO transfers; it is not a valid CANopen node address,
                // and the error stops the send.
                if (nodeid == 0)
                {
                    err = new Exception("CanOpenCommunication->GetSendData: Invalid node id 0");
                }
            }
            else if (transinfo is CanSDODownloadTransactionInfo)
            {
                CanSDODownloadTransactionInfo info = (CanSDODownloadTransactionInfo)transinfo;
                transactiontype = enumTransactionType.SDODownload;
                nodeid = info.NodeId;
                index = info.Index;
                subindex = info.SubIndex;
                senddata = info.DataRequest;
                if (nodeid == 0)
                {
                    err = new Exception("CanOpenCommunication->GetSendData: Invalid node id 0");
                }
            }
            else if (transinfo is CanPDOTransactionInfo)
            {
                CanPDOTransactionInfo info = (CanPDOTransactionInfo)transinfo;
                nodeid = info.NodeId;
                transactiontype = enumTransactionType.PDO;
            }
            else if (transinfo is CanSetNodeIdTransactionInfo)
            {
                transactiontype = enumTransactionType.SetNodeId;
            }
            else if (transinfo is CanSetNodeBaudrateTransactionInfo)
            {
                transactiontype = enumTransactionType.SetNodeBaudrate;
            }
            else if (transinfo is CanFindUnconfiguredNodeTransactionInfo)
            {
                transactiontype = enumTransactionType.FindUnconfiguredNode;
            }
            else if (transinfo is CanNMTTransactionInfo)
            {
                CanNMTTransactionInfo info = (CanNMTTransactionInfo)transinfo;
                nodeid = info.NodeId;
                transactiontype = enumTransactionType.NMT;
            }
            else if (transinfo is CanPDOInitializeTransactionInfo)
            {
                CanPDOInitializeTransactionInfo info = (CanPDOInitializeTransactionInfo)transinfo;
                transactiontype = enumTransactionType.NodeConnect;
                nodeid = info.NodeId;
            }
            else if (transinfo is CanPDOTerminateTransactionInfo)
            {
                CanPDOTerminateTransactionInfo info = (CanPDOTerminateTransactionInfo)transinfo;
                transactiontype = enumTransactionType.NodeDisconnect;
                nodeid = info.NodeId;
            }
            else
            {
                senddata = null;
                err = new Exception("CanOpenCommunication->GetSendData: Transactiontype not supported");
            }
            return err;
        }

        /// <summary>
        /// Performs one bus operation for a dequeued transaction and writes results into the info.
        /// Exceptions are caught, and any error is translated into CommError and ErrorInfo at the
        /// end. A success does not write CommError.
        /// </summary>
        private void SendNextTransaction(TransactionItem pendingdata)
        {
            Exception lerr = null;
            try
            {
                TransactionInfo dInfo = pendingdata.Info;
                byte nodeId = 0;
                byte[] data = null;
                ushort index;
                byte subindex;
                enumTransactionType type;
                lerr = this.GetSendData(dInfo, out type, out nodeId, out index, out subindex, out data);
                if (null != lerr)
                {
                    DoLog("Invalid transaction: " + lerr.Message);
                }
                else if (null == m_Can)
                {
                    lerr = new ExceptionCommNoConnection();
                    DoLog(type.ToString() + ": no connection");
                }
                else
                {
                    // The log text starts with the type name and is written only if non-empty at
                    // the end. Scan and SDO upload steps, cyclic PDO reads and successful NMT
                    // requests clear it, so they leave no log entry.
                    string dbgmsg = type.ToString() + ": ";
                    byte[] datart = null;
                    switch (type)
                    {
                        case enumTransactionType.ScanNode:
                            {
                                dbgmsg = "";
                                CanScanNodeTransactionInfo scaninfo = (CanScanNodeTransactionInfo)dInfo;
                                // Id 255 runs an LSS search and stores the found nodes. Any other
                                // id reads the info's index and subindex with CSCAN_TIMEOUT to
                                // probe whether the node answers.
                                if (scaninfo.NodeId == 255) // scan for unconfigure nodes
                                {
                                    List<CanDeviceInfo> lst;
                                    lerr = m_Can.LSSFindUnconfiguredNodes(out lst);
                                    if (null == lerr)
                                    {
                                        scaninfo.UnconfiguredNodeList = lst;
                                    }
                                }
                                else
                                {
                                    lerr = m_Can.SDOReadData(nodeId, index, subindex, !dInfo.CyclicTransaction, out datart, CSCAN_TIMEOUT);
                                    if (null == lerr)
                                    {
                                        scaninfo.SetDataResponse(datart);
                                    }
                                }
                            }
                            break;

                        case enumTransactionType.SDOUpload:
                            {
                                dbgmsg = "";
                                lerr = m_Can.SDOReadData(nodeId, index, subindex, !dInfo.CyclicTransaction, out datart);
                                if (null == lerr)
                                {
                                    ((CanSDOUploadTransactionInfo)dInfo).SetDataResponse(datart);
                                }
                            }
                            break;
                        case enumTransactionType.SDODownload:
                            {
                                // E.g. node 5, index 0x1017, subindex 0 logs "SDODownload: NodeId:
                                // 5 Index: 0x1017 Sub: 0 Write: ..." followed by "-> Done" or the
                                // error.
                                dbgmsg += "NodeId: " + nodeId.ToString() + " Index: 0x" + index.ToString("X") + " Sub: " + subindex.ToString() + " Write: " + ToolFunctions.ByteToHexString(data);
                                lerr = m_Can.SDOWriteData(nodeId, index, subindex, data);
                                if (null != lerr)
                                {
                                    dbgmsg += "-> Error: " + lerr.Message;
                                }
                                else
                                {
                                    dbgmsg += "-> Done";
                                }
                            }
                            break;
                        case enumTransactionType.PDO:
                            {
                                dbgmsg += "NodeId: " + nodeId.ToString() + ' ';
                                lerr = m_Can.PDOReadData(nodeId, out datart);
                                if (null == lerr)
                                {
                                    CanPDOTransactionInfo info = (CanPDOTransactionInfo)dInfo;
                                    info.SetDataResponse(datart);
                                    dbgmsg += "-> Read: " + ToolFunctions.ByteToHexString(datart);
                                }
                                else
                                {
                                    dbgmsg += "-> Error: " + lerr.Message;
                                }
                                if (pendingdata.Info.CyclicTransaction)
                                {
                                    dbgmsg = "";
                                }
                            }
                            break;
                        case enumTransactionType.NMT:
                            {
                                dbgmsg += "NodeId: " + nodeId.ToString() + ' ';
                                CanNMTTransactionInfo nmtinfo = (CanNMTTransactionInfo)dInfo;
                                // Preop, ResetAll, ResetNode and Stop map to NMT states. Any other
                                // NMTType produces an error without sending, and only that case is
                                // logged.
                                CO_NMT_STATE_T nmtstate = CO_NMT_STATE_T.CO_NMT_STATE_STOPPED;
                                switch (nmtinfo.NMTType)
                                {
                                    case enumNMTType.Preop:
                                        {
                                            nmtstate = CO_NMT_STATE_T.CO_NMT_STATE_PREOP;
                                        }
                                        break;
                                    case enumNMTType.ResetAll:
                                        {
                                            nmtstate = CO_NMT_STATE_T.CO_NMT_STATE_RESET_COMM;
                                        }
                                        break;
                                    case enumNMTType.ResetNode:
                                        {
                                            nmtstate = CO_NMT_STATE_T.CO_NMT_STATE_RESET_NODE;
                                        }
                                        break;
                                    case enumNMTType.Stop:
                                        {
                                            nmtstate = CO_NMT_STATE_T.CO_NMT_STATE_STOPPED;
                                        }
                                        break;
                                    default:
                                        lerr = new Exception("NMT type <" + nmtinfo.NMTType.ToString() + "> not supported");
                                        break;
                                }
                                if (null == lerr)
                                {
                                    lerr = m_Can.NMTStateRequest(nodeId, nmtstate);
                                    dbgmsg = "";
                                }
                                else
                                {
                                    dbgmsg += "-> Error: " + lerr.Message;
                                }

                            }
                            break;
                        case enumTransactionType.NodeConnect:
                            {
                                dbgmsg += "NodeId: " + nodeId.ToString() + ' ';
                                lerr = m_Can.NodeConnect(nodeId);
                                if (null == lerr)
                                {
                                    dbgmsg += "-> Done";
                                }
                                else
                                {
                                    dbgmsg += "-> Error: " + lerr.Message;
                                }
                            }
                            break;
                        case enumTransactionType.NodeDisconnect:
                            {
                                dbgmsg += "NodeId: " + nodeId.ToString() + ' ';
                                lerr = m_Can.NodeDisconnect(nodeId);
                                if (null == lerr)
                                {
                                    dbgmsg += "-> Done";
                                }
                                else
                                {
                                    dbgmsg += "-> Error: " + lerr.Message;
                                }
                            }
                            break;
                        case enumTransactionType.SetNodeId:
                            {
                                // Looks up the node's current id by its identity fields before the
                                // LSS request readdresses the device, selected by vendor id,
                                // product code, revision and serial converted with ToUInt.
                                DataItems.DeviceInfo devinfo = ((CanSetNodeIdTransactionInfo)dInfo).DeviceInfo;
                                byte oldid = 0;
                                dbgmsg += "VendorId: " + devinfo.VendorId + " ProductCode: " + devinfo.ProductCode + " RevisionId: " + devinfo.RevisionId + " Serial: " + devinfo.Serial + " NEW NodeId: " + devinfo.NodeId.ToString();
                                lock (m_CommLock)
                                {
                                    foreach (CanDeviceInfo info in m_NodeList)
                                    {
                                        if(info.VendorId == devinfo.VendorId && info.Productcode == devinfo.ProductCode && info.RevisionId == devinfo.RevisionId && info.Serial == devinfo.Serial)
                                        {
                                            oldid = info.NodeId;
                                            break;
                                        }
                                    }
                                }
                                
                                lerr = m_Can.LSSSetNodeId(devinfo.NodeId, ToolFunctions.ToUInt(devinfo.VendorId), ToolFunctions.ToUInt(devinfo.ProductCode), ToolFunctions.ToUInt(devinfo.RevisionId), ToolFunctions.ToUInt(devinfo.Serial));
                                if (null == lerr)
                                {
                                    dbgmsg += "-> Done";
                                }
                                else
                                {
                                    dbgmsg += "-> Error: " + lerr.Message;
                                }
                                bool triggernodelistchanged = false;
                                // oldid stays 0 when no entry matched the identity, so nothing is
                                // removed; on success every entry still carrying the old id is
                                // dropped.
                                if(null == lerr && oldid != 0)
                                {
                                    lock(m_CommLock)
                                    {
                                        // Walking backwards lets Remove shift only entries already
                                        // visited, so every match is removed.
                                        for(int i = m_NodeList.Count - 1; i >= 0;i--)
                                        {
                                            CanDeviceInfo dinfo = m_NodeList[i];
                                            if(dinfo.NodeId == oldid)
                                            {
                                                m_NodeList.Remove(dinfo);
                                                triggernodelistchanged = true;
                                            }
                                        }
                                    }
                                }
                                if(triggernodelistchanged)
                                {
                                    this.OnNodeListChanged();
                                }

                            }
                            break;
                        case enumTransactionType.SetNodeBaudrate:
                            {
                                DataItems.DeviceInfo devinfo = ((CanSetNodeBaudrateTransactionInfo)dInfo).DeviceInfo;
                                nodeId = ((CanSetNodeBaudrateTransactionInfo)dInfo).NodeId;
                                dbgmsg += "VendorId: " + devinfo.VendorId + " Baudrate: " + devinfo.Baudrate.ToString() + " ProductCode: " + devinfo.ProductCode + " RevisionId: " + devinfo.RevisionId + " Serial: " + devinfo.Serial;
                                lerr = m_Can.LSSSetNodeBaudrate(devinfo.Baudrate, ToolFunctions.ToUInt(devinfo.VendorId), ToolFunctions.ToUInt(devinfo.ProductCode), ToolFunctions.ToUInt(devinfo.RevisionId), ToolFunctions.ToUInt(devinfo.Serial));
                                if (null == lerr)
                                {
                                    dbgmsg += "-> Done";
                                }
                                else
                                {
                                    dbgmsg += "-> Error: " + lerr.Message;
                                }
                                bool triggernodelistchanged = false;
                                // After a successful bitrate change, every entry whose node id
                                // equals the DeviceInfo's node id is removed, and listeners are
                                // notified once afterwards.
                                if(null == lerr)
                                {
                                    lock(m_CommLock)
                                    {
                                        for(int i = m_NodeList.Count - 1; i >= 0;i--)
                                        {
                                            CanDeviceInfo dinfo = m_NodeList[i];
                                            if(dinfo.NodeId == devinfo.NodeId)
                                            {
                                                m_NodeList.Remove(dinfo);
                                                triggernodelistchanged = true;
                                            }
                                        }
                                    }
                                }
                                if(triggernodelistchanged)
                                {
                                    this.OnNodeListChanged();
                                }

                            }
                            break;
                        case enumTransactionType.FindUnconfiguredNode:
                            {
                                uint vendorid, productcode, revisionid, serial;
                                // LSS search for a single unconfigured device. Its identity
                                // numbers are stored on the info as decimal strings for the
                                // response callback.
                                lerr = m_Can.LSSFindUnconfiguredNode(out vendorid, out productcode, out revisionid, out serial);
                                if (null == lerr)
                                {
                                    DataItems.DeviceInfo devinfo = new DataItems.DeviceInfo {VendorId = vendorid.ToString(), ProductCode = productcode.ToString(), RevisionId = revisionid.ToString(), Serial = serial.ToString()};
                                    dbgmsg += "-> VendorId: " + devinfo.VendorId + " ProductCode: " + devinfo.ProductCode + " RevisionId: " + devinfo.RevisionId + " Serial: " + devinfo.Serial;
                                    ((CanFindUnconfiguredNodeTransactionInfo)dInfo).DeviceInfo = devinfo;
                                }
                                else
                                {
                                    dbgmsg += "-> Error: " + lerr.Message;
                                }
                            }
                            break;
                    }
                    if (dbgmsg != "")
                        DoLog(dbgmsg);
                }
            }
            catch (Exception ex)
            {
                lerr = ex;
                this.DoLog("Unexpected transaction error: " + ex.Message);
            }
            if (null != lerr)
            {
                // Timeouts map to ERROR_TIMEOUT, a missing connection to ERROR_NODEVICE (which
                // ends a scan in ScanNode_Callback), and anything else to ERROR_UNDEFINED.
                if (lerr is ExceptionCommTimeout)
                {
                    pendingdata.Info.CommError = CWBaseDefinitions.COMMUNICATION_ERROR.ERROR_TIMEOUT;
                }
                else if (lerr is ExceptionCommNoConnection)
                {
                    pendingdata.Info.CommError = CWBaseDefinitions.COMMUNICATION_ERROR.ERROR_NODEVICE;
                }
                else
                {
                    pendingdata.Info.CommError = CWBaseDefinitions.COMMUNICATION_ERROR.ERROR_UNDEFINED;
                }

                pendingdata.Info.ErrorInfo = lerr.Message;
            }
        }
        /// <summary>
        /// Job-manager entry point for queued transaction responses; it invokes the stored delegate
        /// with the transaction info and always reports true.
        /// </summary>
        private bool TransactionResponseExecutor(clsAsyncJob job, bool bSynchronous)
        {
            AsyncResponseJob resp = job as AsyncResponseJob;
            if (null !=resp)
            {
                resp.TransactionItem.ResponsDelegate.Invoke(resp.TransactionItem.Info);
            }
            return true;
        }

        /// <summary>
        /// Job-manager entry point for device-list responses; it invokes the request's callback
        /// with the request itself.
        /// </summary>
        private bool ScanResponseExecutor(clsAsyncJob job, bool bSynchronous)
        {
            AsyncScanResponseJob resp = job as AsyncScanResponseJob;
            if (null != resp)
            {
                resp.Item.Callback.Invoke(resp.Item);
            }
            return true;
        }

        #endregion
        #region transaction request
        /// <summary>
        /// Returns false and sends no response while disconnected. EMCY subscribe and unsubscribe
        /// requests only change m_EMCYInfoList and are answered at once with the same info; every
        /// other request is queued for the worker, which is woken.
        /// </summary>
        public bool TransactionRequest(CanTransactionInfo transinfo, Action<TransactionInfo> responsedelegate)
        {
            bool success = false;
            bool respondnow = false;
            lock (m_CommLock)
            {
                if (null != m_Can)
                {
                    if (transinfo is CanSubscribeTransactionInfo)
                    {
                        CanSubscribeTransactionInfo info = transinfo as CanSubscribeTransactionInfo;
                        bool found = false;
                        foreach (CanEMCYInfo emcyinfo in m_EMCYInfoList)
                        {
                            if (emcyinfo.NodeId == info.NodeId && emcyinfo.CommRef == info.CommRef)
                            {
                                found = true;
                                break;
                            }
                        }
                        if (!found)
                        {
                            // A repeated subscription for the same node and comm reference keeps
                            // the first delegate and is still answered as a success.
                            m_EMCYInfoList.Add(new CanEMCYInfo(info.NodeId, info.CommRef, responsedelegate));
                        }

                        respondnow = true;
                        success = true;
                    }
                    else if (transinfo is CanUnsubscribeTransactionInfo)
                    {
                        CanUnsubscribeTransactionInfo info = transinfo as CanUnsubscribeTransactionInfo;
                        foreach (CanEMCYInfo emcyinfo in m_EMCYInfoList)
                        {
                            if (emcyinfo.NodeId == info.NodeId && emcyinfo.CommRef == info.CommRef)
                            {
                                // The break is needed: continuing a foreach after Remove would
                                // throw InvalidOperationException on the next step.
                                m_EMCYInfoList.Remove(emcyinfo);
                                break;
                            }
                        }
                        respondnow = true;
                        success = true;
                    }
                    else
                    {
                        m_TransactionCol.Add(new TransactionItem(transinfo, responsedelegate));
                        m_CommThreadEvent.Set();
                        success = true;
                    }
                }
            }
            if (success && respondnow)
            {
                // The immediate answer is built and dispatched outside the lock.
                this.DoTransactionResponse(new TransactionItem(transinfo, responsedelegate));
            }
            return success;
        }

        #endregion

        #region helper functions
        /// <summary>
        /// Translates a driver bus state into the CanBusState value of the bus-state data item; a
        /// state not listed leaves Unknown.
        /// </summary>
        private void CanStateCallback(CO_CAN_STATE_T state)
        {
            int newstate = (int)DataItems.CanBusState.Unknown;
            switch (state)
            {
                case CO_CAN_STATE_T.CO_CAN_STATE_BUS_ON:
                    {
                        newstate = (int)DataItems.CanBusState.On;
                    }
                    break;
                case CO_CAN_STATE_T.CO_CAN_STATE_BUS_OFF:
                    {
                        newstate = (int)DataItems.CanBusState.Off;
                    }
                    break;
                case CO_CAN_STATE_T.CO_CAN_STATE_PASSIVE:
                    {
                        newstate = (int)DataItems.CanBusState.Passive;
                    }
                    break;
                case CO_CAN_STATE_T.CO_CAN_STATE_UNCHANGED:
                    {
                        newstate = (int)DataItems.CanBusState.Unchanged;
                    }
                    break;
            }
            this.m_VarCanBusState.Value = newstate;
        }

        /// <summary>
        /// Called by the Can worker with a node's error-control and NMT state. It updates every
        /// entry with that id and raises one change notification if anything differed. An unknown
        /// node is added only when its NMT state is non-zero.
        /// </summary>
        private void Can_NodeState(byte nodeid, CO_ERRCTRL_T state, CO_NMT_STATE_T nmtstate)
        {
            bool triggerStateChanged = false;
            lock (m_CommLock)
            {
                bool found = false;
                foreach (CanDeviceInfo info in m_NodeList)
                {
                    if (info.NodeId == nodeid)
                    {
                        found = true;
                        if (info.NodeState != state)
                        {
                            info.NodeState = state;
                            triggerStateChanged = true;
                        }
                        if (info.NMTState != nmtstate)
                        {
                            info.NMTState = nmtstate;
                            triggerStateChanged = true;
                        }
                    }
                }
                if (!found)
                {
                    if (nmtstate != 0)
                    {
                        CanDeviceInfo info = new CanDeviceInfo(nodeid);
                        info.NodeState = state;
                        info.NMTState = nmtstate;
                        // A node seen first here is treated like one found by a scan: watched for
                        // state changes, queued so the worker issues its GetTransactionList
                        // transactions, and the worker woken.
                        m_NodeList.Add(info);
                        triggerStateChanged = true;
                        info.StateChanged += m_NodeStateChangedCallback;
                        m_NewNodeList.Add(info);
                        if (null != m_CommThreadEvent)
                            m_CommThreadEvent.Set();
                    }
                }
            }
            if (triggerStateChanged)
            {
                this.OnNodeListChanged();
            }
        }

        /// <summary>
        /// Called by the Can worker for each emergency message. The loop keeps the last
        /// subscription whose node id matches, so with several comm references for one node only
        /// that one is notified, through the job manager.
        /// </summary>
        private void Can_EMCY(Communication.CanMaster.EMCYItem item)
        {
            CanEMCYInfo info = null;
            lock (m_CommLock)
            {
                foreach (CanEMCYInfo emcyinfo in m_EMCYInfoList)
                {
                    if (emcyinfo.NodeId == item.NodeId)
                    {
                        info = emcyinfo;
                    }
                }
            }
            if (null != info)
            {
                DoTransactionResponse(new TransactionItem(CanEMCYTransactionInfo.MakeTransaction(info.CommRef, item.ErrorCode, item.ErrorRegister, item.AdditionalErrorBytes), info.ResponseDelegate));
            }
        }

        /// <summary>
        /// Maps the driver bus state to enumBusState for the comm object; unlisted states are
        /// reported as Unknown.
        /// </summary>
        private void Can_CommState(CO_CAN_STATE_T newstate)
        {
            enumBusState state = enumBusState.Unknown;
            switch (newstate)
            {
                case CO_CAN_STATE_T.CO_CAN_STATE_BUS_OFF:
                    state = enumBusState.BusOff;
                    break;
                case CO_CAN_STATE_T.CO_CAN_STATE_BUS_ON:
                    state = enumBusState.BusOn;
                    break;
                case CO_CAN_STATE_T.CO_CAN_STATE_PASSIVE:
                    state = enumBusState.BusPassive;
                    break;
                case CO_CAN_STATE_T.CO_CAN_STATE_UNCHANGED:
                    state = enumBusState.Unchanged;
                    break;
            }
            m_Comm.BusStateChanged(state);
        }

        #endregion

        /// <summary>
        /// Any state change of a watched node republishes the whole node list.
        /// </summary>
        private void Node_StateChanged(Object sender, EventArgs e)
        {
            OnNodeListChanged();
        }

        /// <summary>
        /// Runs on the worker thread after each scan step and decides whether to continue.
        /// Responding nodes are added, timeouts and other errors just move on, and a missing
        /// connection ends the scan. Each continuation queues exactly one new scan transaction.
        /// </summary>
        private void ScanNode_Callback(TransactionInfo tinfo)
        {
            CanScanNodeTransactionInfo info = tinfo as CanScanNodeTransactionInfo;
            if (null != info)
            {
                bool scancompleted = true;
                // do we need to go further? 
                if (info.CommError != CWBaseDefinitions.COMMUNICATION_ERROR.ERROR_NODEVICE)
                {
                    // Ids 1 to 126 continue to the next id, 127 is the last step, and 255
                    // continues with id 1. E.g. an answer from 127 gives 127 > 126, so the scan
                    // completes.
                    scancompleted = info.NodeId > 126 && info.NodeId != 255;
                    if (info.CommError == CWBaseDefinitions.COMMUNICATION_ERROR.ERROR_OK)
                    {
                        bool triggerNodeListChanged = false;
                        lock (m_CommLock)
                        {
                            if(info.NodeId == 255)
                            {
                                // Nodes from the LSS search are listed as returned, without a
                                // state-change subscription or new-node transactions.
                                foreach(CanDeviceInfo newnode in info.UnconfiguredNodeList)
                                {
                                    this.m_NodeList.Add(newnode);
                                }
                                triggerNodeListChanged = true;
                            }
                            else if (!m_NodeList.Exists(node => node.NodeId == info.NodeId))
                            {
                                // A newly answering node is watched for state changes, queued for
                                // its new-node transactions, put under heartbeat monitoring, and
                                // the worker woken.
                                CanDeviceInfo devinfo = new CanDeviceInfo(info.NodeId);
                                m_NodeList.Add(devinfo);
                                triggerNodeListChanged = true;
                                devinfo.StateChanged += m_NodeStateChangedCallback;
                                m_NewNodeList.Add(devinfo);
                                if (null != m_Can)
                                {
                                    m_Can.HBCheckStart(devinfo.NodeId);
                                }
                                m_CommThreadEvent.Set(); 
                
                            }
                        }
                        if (triggerNodeListChanged)
                        {
                            this.OnNodeListChanged();
                        }
                    }                    
                }
                if(!scancompleted)
                {
                    // A StopScan request is honoured only between steps, after the current id has
                    // been handled.
                    scancompleted = this.m_ScanStopped;
                }
                if (!scancompleted)
                {
                    byte nextnodeid = 1;
                    if(info.NodeId != 255)
                    {
                        nextnodeid = (byte)(info.NodeId + 1);
                    }
                    this.m_Comm.ScanLog(CSCANNODESTR.Replace("%s1", nextnodeid.ToString()));
                    // If the next request cannot be queued because the connection is gone, the
                    // scan is treated as finished.
                    scancompleted = !TransactionRequest(new CanScanNodeTransactionInfo(nextnodeid), m_ScanNodeCallback);
                }
                if (scancompleted)
                {
                    // Clears the running flag so StartScan can be called again, and tells the comm
                    // object the scan ended with an empty log line.
                    m_ScanStopped = true;
                    m_Comm.ScanStateChanged(false);
                    m_Comm.ScanLog("");
                }
            }
        }
    }
}
