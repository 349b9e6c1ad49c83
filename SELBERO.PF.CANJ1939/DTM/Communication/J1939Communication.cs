using System;
using System.Collections.Generic;
using System.Threading;
using CodeWrights.JobManager;
using CWBaseDefinitions;
using CWGenericBase;
using FSCanCommunication;
using SELBERO.DTM.Communication;
using SELBERO.DTM.DataItems;
using SELBERO.DTM.Exceptions;
using SELBERO.DTM.General;
using SELBERO.PF.CANJ1939.DTM.Communication.CanMaster;
using SELBERO.PF.CANJ1939.DTM.DataItems;
using SELBERO.PF.CANJ1939.Dtm.Communication.Interfaces;
using nJ1939;

namespace SELBERO.PF.CANJ1939.DTM.Communication
{
    /// <summary>
    /// Joins DtmComm and DtmChannel to the adapter: connection, the queue of child transactions
    /// (cam21 read and write), node connect, and the address claim scan that fills the device list
    /// and answers FDT scan requests.
    /// </summary>
    internal class J1939Communication : BaseClass
    {
        #region variables

        private object m_CommLock = new object();
        private Thread m_CommThread;
        private EventWaitHandle m_CommThreadEvent;
        private bool m_CommThreadFlag;
        private Can m_Can;
        private int m_Connected;
        private clsJobManager m_JobManager;

        private List<TransactionItem> m_TransactionCol = new List<TransactionItem>();
        private string m_SelectedSerial = "";
        private int m_SelectedBitrate = 250;
        private int m_Timeout = 1000;

        private Dictionary<string, CanDeviceInfoList> m_DeviceInfoList = new Dictionary<string, CanDeviceInfoList>();
        private ICommCallback m_Comm;
        private DataItemDeviceList m_VarDeviceList;
        private DataItem<int> m_VarStartScan;

        private const string CSCANSTR = "Address claim request";

        #endregion

        #region construct, destruct

        public J1939Communication(DtmComm comm)
            : base((CWTracer)null)
        {
            m_JobManager = comm.DTMModule.JobManager;
            m_Comm = comm;
            m_VarDeviceList = (DataItemDeviceList)comm.BOModule.GetDataItem(VAR.VarDeviceList);
            m_VarStartScan = comm.BOModule.GetDataItem<int>(VAR.ButtonStartScan);
        }

        /// <summary>
        /// Close runs only on explicit dispose; the references are dropped in both cases.
        /// </summary>
        protected override bool Dispose(bool disposing)
        {
            if (disposing)
            {
                this.Close();
            }
            m_CommThread = null;
            m_JobManager = null;
            m_Comm = null;
            return true;
        }

        #endregion

        #region connection

        /// <summary>
        /// An empty serial selects the first adapter in the list. If no match is found the port
        /// list is refreshed once and searched again. Bitrate and timeout are stored even when no
        /// adapter is found.
        /// </summary>
        public bool SetPort(string serial, int bitrate, int timeout)
        {
            bool found = false;
            bool refresh = false;
            List<CanUSBDeviceInfo> lst = DataItemRefreshUSBPortItemList.FactoryGetList(false);
            do
            {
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
                    foreach (CanUSBDeviceInfo outp in lst)
                    {
                        if (outp.Serial == serial)
                        {
                            m_SelectedSerial = serial;
                            found = true;
                            break;
                        }
                    }
                }
                if (!found)
                {
                    if (refresh)
                    {
                        break;
                    }
                    lst = DataItemRefreshUSBPortItemList.FactoryGetList(true);
                    refresh = true;
                }
            } while (!found);
            m_SelectedBitrate = bitrate;
            m_Timeout = timeout;
            return found;
        }

        /// <summary>
        /// Only the call that sets m_Connected from 0 to 1 connects; on any error it returns to 0
        /// so Open can be tried again.
        /// </summary>
        public Exception Open()
        {
            Exception err = null;
            if (1 == Interlocked.Exchange(ref m_Connected, 1))
                return null;

            try
            {
                if (string.IsNullOrEmpty(m_SelectedSerial))
                {
                    err = new Exception("No USB device selected.");
                }
                else
                {
                    Can lCan = new Can(Can_CommState, Can_LifeList, DoLog);
                    err = lCan.CanHardwareConnect(m_SelectedSerial, (ushort)m_SelectedBitrate, m_Timeout);
                    if (null == err)
                    {
                        m_Can = lCan;
                        m_CommThreadFlag = true;
                        m_CommThreadEvent = new EventWaitHandle(false, EventResetMode.AutoReset);
                        m_CommThread = new Thread(this.CommThreadExecutor);
                        m_CommThread.IsBackground = true;
                        m_CommThread.Start();
                    }
                }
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
        /// Only the caller that resets m_Connected from 1 tears the adapter down. Waiting scan
        /// requests are answered with an empty list, so their callers are not left waiting.
        /// </summary>
        public void Close()
        {
            Can lCan = null;
            if (0 != Interlocked.Exchange(ref m_Connected, 0))
            {
                lCan = m_Can;
                m_Can = null;
            }
            if (null != lCan)
            {
                if (null != m_CommThread)
                {
                    m_CommThreadFlag = false;
                    m_CommThreadEvent.Set();
                    if (!m_CommThread.Join(1000))
                    {
                        m_CommThread.Abort();
                    }
                    m_CommThreadEvent.Close();
                    m_CommThreadEvent = null;
                    m_CommThread = null;
                }
                try
                {
                    lCan.CanHardwareDisconnect();
                }
                catch
                {
                }
                lock (m_CommLock)
                {
                    m_TransactionCol.Clear();
                }
                AnswerDeviceLists(new List<J1939NodeInfo>());
                m_VarDeviceList.RefreshVariable(new List<J1939NodeInfo>());
            }
        }

        /// <summary>
        /// Child connections need nothing on the bus; the adapter only logs them.
        /// </summary>
        public bool ConnectNode(CanConnectInfo info)
        {
            Can lCan = m_Can;
            return null != lCan && null == lCan.NodeConnect(info.NodeId);
        }

        #endregion

        #region scan

        /// <summary>
        /// Sends the address claim request; the nodes that answer come back through Can_LifeList.
        /// </summary>
        public void RefreshLifeList()
        {
            Can lCan = m_Can;
            if (null != lCan)
            {
                m_Comm.ScanLog(CSCANSTR);
                lCan.RefreshLifeList();
            }
        }

        /// <summary>
        /// The request is answered with the next node list; the InvokeId must be unique, since
        /// Dictionary.Add throws on a duplicate key.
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
                    m_DeviceInfoList.Add(infolist.InvokeId, infolist);
                }
            }
            if (null == err)
            {
                RefreshLifeList();
            }
            return err;
        }

        /// <summary>
        /// Called by Can once the claims answering a request are in: the device list is shown, the
        /// scan trigger is released and waiting FDT scan requests are answered.
        /// </summary>
        private void Can_LifeList(List<J1939NodeInfo> list)
        {
            m_VarDeviceList.RefreshVariable(list);
            m_Comm.ScanLog("");
            m_VarStartScan.Value = 0;
            AnswerDeviceLists(list);
        }

        private void AnswerDeviceLists(List<J1939NodeInfo> list)
        {
            List<CanDeviceInfoList> lst = new List<CanDeviceInfoList>();
            lock (m_CommLock)
            {
                lst.AddRange(m_DeviceInfoList.Values);
                m_DeviceInfoList.Clear();
            }
            foreach (CanDeviceInfoList info in lst)
            {
                info.SetNodeList(list);
                AsyncScanResponseJob job = new AsyncScanResponseJob(new delAsyncJobExecute(this.ScanResponseExecutor), info);
                if (null == m_JobManager || !m_JobManager.QueueJob(job))
                {
                    this.ScanResponseExecutor(job, false);
                }
            }
        }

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

        #region transactions

        /// <summary>
        /// Returns false and queues nothing when not connected; otherwise the request runs on the
        /// worker thread in the order it was queued.
        /// </summary>
        public bool TransactionRequest(CanTransactionInfo transinfo, Action<TransactionInfo> responsedelegate)
        {
            bool success = false;
            lock (m_CommLock)
            {
                if (null != m_Can)
                {
                    m_TransactionCol.Add(new TransactionItem(transinfo, responsedelegate));
                    m_CommThreadEvent.Set();
                    success = true;
                }
            }
            return success;
        }

        /// <summary>
        /// Worker thread: waits for the event, then runs queued transactions until none is left.
        /// m_CommThreadFlag being false ends it.
        /// </summary>
        private void CommThreadExecutor()
        {
            while (true)
            {
                m_CommThreadEvent.WaitOne();
                if (!m_CommThreadFlag)
                {
                    break;
                }
                while (m_CommThreadFlag)
                {
                    TransactionItem send = null;
                    lock (m_CommLock)
                    {
                        if (m_TransactionCol.Count > 0)
                        {
                            send = m_TransactionCol[0];
                            m_TransactionCol.RemoveAt(0);
                        }
                    }
                    if (null == send)
                    {
                        break;
                    }
                    SendNextTransaction(send);
                    DoTransactionResponse(send);
                }
            }
        }

        /// <summary>
        /// Runs one cam21 read or write and stores the result in the transaction: a timeout gives
        /// ERROR_TIMEOUT, a missing connection ERROR_NODEVICE, anything else ERROR_UNDEFINED.
        /// </summary>
        private void SendNextTransaction(TransactionItem pendingdata)
        {
            Exception lerr = null;
            CanTransactionInfo dInfo = pendingdata.Info;
            try
            {
                Can lCan = m_Can;
                if (null == lCan)
                {
                    lerr = new ExceptionCommNoConnection();
                }
                else if (dInfo is CanSDOUploadTransactionInfo)
                {
                    CanSDOUploadTransactionInfo info = (CanSDOUploadTransactionInfo)dInfo;
                    byte[] datart;
                    lerr = lCan.SDOReadData(info.NodeId, info.Index, info.SubIndex, !info.CyclicTransaction, out datart);
                    if (null == lerr)
                    {
                        info.SetDataResponse(datart);
                    }
                }
                else if (dInfo is CanSDODownloadTransactionInfo)
                {
                    CanSDODownloadTransactionInfo info = (CanSDODownloadTransactionInfo)dInfo;
                    string dbgmsg = "SDODownload: NodeId: " + info.NodeId.ToString() + " Index: 0x" + info.Index.ToString("X4") + " Sub: " + info.SubIndex.ToString() + " Write: " + ToolFunctions.ByteToHexString(info.DataRequest);
                    lerr = lCan.SDOWriteData(info.NodeId, info.Index, info.SubIndex, info.DataRequest);
                    DoLog(dbgmsg + ((null == lerr) ? "-> Done" : "-> Error: " + lerr.Message));
                }
                else
                {
                    lerr = new Exception("J1939Communication: Transactiontype not supported");
                    DoLog(lerr.Message);
                }
            }
            catch (Exception ex)
            {
                lerr = ex;
                DoLog("Unexpected transaction error: " + ex.Message);
            }
            if (null != lerr)
            {
                if (lerr is ExceptionCommTimeout)
                {
                    dInfo.CommError = COMMUNICATION_ERROR.ERROR_TIMEOUT;
                }
                else if (lerr is ExceptionCommNoConnection)
                {
                    dInfo.CommError = COMMUNICATION_ERROR.ERROR_NODEVICE;
                }
                else
                {
                    dInfo.CommError = COMMUNICATION_ERROR.ERROR_UNDEFINED;
                }
                dInfo.ErrorInfo = lerr.Message;
            }
        }

        /// <summary>
        /// Responses run on the job manager, or at once if it refuses the job.
        /// </summary>
        private void DoTransactionResponse(TransactionItem respdata)
        {
            if (null != respdata.ResponseDelegate)
            {
                AsyncResponseJob job = new AsyncResponseJob(new delAsyncJobExecute(this.TransactionResponseExecutor), respdata);
                if (null == m_JobManager || !m_JobManager.QueueJob(job))
                {
                    this.TransactionResponseExecutor(job, false);
                }
            }
        }

        private bool TransactionResponseExecutor(clsAsyncJob job, bool bSynchronous)
        {
            AsyncResponseJob resp = job as AsyncResponseJob;
            if (null != resp)
            {
                resp.Item.ResponseDelegate.Invoke(resp.Item.Info);
            }
            return true;
        }

        #endregion

        #region helper functions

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
        /// Maps the adapter's bus state to enumBusState by name; a value not listed is Unknown.
        /// </summary>
        private void Can_CommState(J1939.CO_CAN_STATE_T newstate)
        {
            enumBusState state = enumBusState.Unknown;
            switch (newstate)
            {
                case J1939.CO_CAN_STATE_T.CO_CAN_STATE_BUS_OFF:
                    state = enumBusState.BusOff;
                    break;
                case J1939.CO_CAN_STATE_T.CO_CAN_STATE_BUS_ON:
                    state = enumBusState.BusOn;
                    break;
                case J1939.CO_CAN_STATE_T.CO_CAN_STATE_PASSIVE:
                    state = enumBusState.BusPassive;
                    break;
                case J1939.CO_CAN_STATE_T.CO_CAN_STATE_UNCHANGED:
                    state = enumBusState.Unchanged;
                    break;
            }
            m_Comm.BusStateChanged(state);
        }

        #endregion

        #region private classes

        /// <summary>
        /// A queued transaction and the delegate that receives it back.
        /// </summary>
        private class TransactionItem
        {
            public TransactionItem(CanTransactionInfo info, Action<TransactionInfo> responsedelegate)
            {
                Info = info;
                ResponseDelegate = responsedelegate;
            }

            public CanTransactionInfo Info { get; private set; }
            public Action<TransactionInfo> ResponseDelegate { get; private set; }
        }

        private class AsyncResponseJob : clsAsyncJob
        {
            public readonly TransactionItem Item;

            public AsyncResponseJob(delAsyncJobExecute jobexecutor, TransactionItem item)
                : base(0, "Execute response", jobexecutor)
            {
                Item = item;
            }
        }

        #endregion
    }
}
