/*
 * Connects the DTM to a CANopen port and relays calls between the generic communication layer and
 * a CanOpenCommunication object. ConnectRequest creates that object on its first call, applies
 * port settings taken from data items and opens it while stepping the online state.
 * DisconnectRequest closes the object and OnRelease disposes it. Scan start, scan stop and
 * transactions are forwarded to it, and it is given this class as its ICommCallback, whose methods
 * write log text, scan log, scan state and bus state into data items cached at creation.
 */
using System;
using SELBERO.DTM.Communication;

namespace SELBERO.PF.CanOpen.DTM
{
    using SELBERO.DTM.DataItems;
    using SELBERO.PF.CanOpen.Dtm.Communication;
    using SELBERO.PF.CanOpen.Dtm.Communication.Interfaces;

    using FSCanCommunication;

    /// <summary>
    /// Implementation of a sample communication class derived from the CWGenericBase.CWBaseComm class.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class DtmComm : CommunicationComm, ICommCallback
    {
        /// <summary>
        /// This is null until ConnectRequest first runs and again after OnRelease. Each forwarding
        /// method checks it before use.
        /// </summary>
        private CanOpenCommunication m_CanComm;
        /// <summary>
        /// These four items are looked up just before m_CanComm is created with this object as its
        /// callback target.
        /// </summary>
        private DataItem<string> m_LogItem;
        private DataItem<string> m_ScanItem;
        private DataItem<int> m_ScanState;
        private DataItem<int> m_BusState;

        /// <summary>
        /// Alternates between "-" and "|" on each log line. It starts empty, so the first line gets
        /// "-".
        /// </summary>
        private string m_LogToggleStr = "";

        /// <summary>
        /// Initializes a new instance of the DtmComm class.
        /// </summary>
        public DtmComm()
            : base()
        {
            Configuration.DirectConnect = true;
        }

        internal CanOpenCommunication CanComm
        {
            get { return m_CanComm; }
        }

        /// <summary>
        /// Trigger on Communication object release.
        /// </summary>
        protected override void OnRelease()
        {
            if (m_CanComm != null)
            {
                // Nulled after disposal so that a later ConnectRequest builds a fresh object and
                // reloads the cached items.
                m_CanComm.Dispose();
                m_CanComm = null;
            }

            base.OnRelease();
        }

        /// <summary>
        /// Implementation of a request to open the communication port.
        /// </summary>
        /// <returns>result of connection establish</returns>
        public override bool ConnectRequest()
        {
            bool ok = false;

            // The object and cached items are built only once. Later connects reuse them and only
            // reapply the port settings.
            if (m_CanComm == null)
            {
                m_LogItem = (DataItem<string>)BOModule.GetDataItem(VAR.VarLogLine);
                m_ScanItem = (DataItem<string>)BOModule.GetDataItem(VAR.VarScanLog);
                m_ScanState = (DataItem<int>)BOModule.GetDataItem(VAR.VarScanState);
                m_BusState = (DataItem<int>)BOModule.GetDataItem(VAR.VarCanBusState);

                m_CanComm = new CanOpenCommunication(this);
            }

            String strport = BOModule.GetDataItem(VAR.VarUSBPort).ValueString;

            // Port name, baudrate, timeout and master node id are read from data items on every
            // connect. The node id is cast to byte, so in the default unchecked context 256
            // becomes 0.
            ok = m_CanComm.SetPort(strport,
                    BOModule.GetDataItem<int>(VAR.VarCanBaudrate).Value,
                    BOModule.GetDataItem<int>(VAR.VarCanTimeOut).Value,
                    (byte)BOModule.GetDataItem<int>(VAR.VarCanMasterNodeID).Value);

            if (!ok)
            {
                // An empty port string means no device was chosen, which gets a different message
                // from a named port that could not be set.
                if (strport != "")
                {
                    ((DtmBo)BOModule).ErrorMessage(VAR.MsgCommunicatonDeviceNotFound.ToString(), BOModule.GetDataItem(VAR.VarUSBPortName).ValueString);
                }
                else
                {
                    ((DtmBo)BOModule).ErrorMessage(VAR.MsgNoCommunicatonDeviceAvailable.ToString(), "");
                }
            }        

            if (ok)
            {
                // The online state goes Connecting, then Online and Ready on success. A non-null
                // exception returned by Open counts as failure, resets the state to Offline and
                // shows the exception's message.
                SetOnlineState(enumOnlineState.DeviceConnecting);
                Exception exc = m_CanComm.Open();
                if (exc != null)
                {
                    ok = false;
                    SetOnlineState(enumOnlineState.DeviceOffline);
                    ((DtmBo)BOModule).ErrorMessage(VAR.MsgOpenPortError.ToString(), exc.Message);
                }
            }
            if (ok)
            {
                SetOnlineState(enumOnlineState.DeviceOnline);
                SetOnlineState(enumOnlineState.DeviceReady);
            }            

            return ok;
        }

        /// <summary>
        /// Implementation of a request to close the communication port. 
        /// </summary>
        /// <returns>result of connection establish</returns>
        public override bool DisconnectRequest()
        {          
            if (m_CanComm != null)
            {
                // PrepareClose runs before the state changes to Disconnecting and Close follows.
                // The method returns true even when no port was ever opened.
                m_CanComm.PrepareClose();
                SetOnlineState(enumOnlineState.DeviceDisconnecting); 
                m_CanComm.Close();
                SetOnlineState(enumOnlineState.DeviceOffline); 
            }

            return true;
        }

        public void StartScan()
        {
            if (m_CanComm != null)
            {
                m_CanComm.StartScan(false);
            }
        }

        public void StopScan()
        {
            if (m_CanComm != null)
            {
                m_CanComm.StopScan();
            }
        }

        

        /// <summary>
        /// Workflow which belongs to the communication
        /// </summary>
        public override bool TransactionRequest(SELBERO.DTM.Communication.TransactionInfo transinfo, System.Action<SELBERO.DTM.Communication.TransactionInfo> responsedelegate)
        {
            bool ok = false;

            // Only CanTransactionInfo requests are forwarded. Any other type, a missing
            // CanOpenCommunication or a refused request is marked TRANSACTION_ERROR.
            CanTransactionInfo tx = transinfo as CanTransactionInfo;
            if (tx != null)
            {
                if (m_CanComm != null)
                {
                    ok = m_CanComm.TransactionRequest(tx, responsedelegate);
                }
            }
            if (!ok)
            {
                transinfo.CommError = CWBaseDefinitions.COMMUNICATION_ERROR.TRANSACTION_ERROR;
                // The callback is still raised, asynchronously through the delegate's BeginInvoke,
                // so callers such as the scanning data items receive the failure on their usual
                // callback path. The method also returns false.
                responsedelegate.BeginInvoke(transinfo, null, null);
            }

            return ok;
        }

        internal void DoLog(string text)
        {
        }

        #region CAN-Callback

        void ICommCallback.Log(string logstr)
        {
            // Kludge: Toggling a "-" and "|" character to indicate the log message is alive to the user
            if (m_LogToggleStr == "-")
            {
                m_LogToggleStr = "|";
            }
            else
            {
                m_LogToggleStr = "-";
            }
            // Successive lines "a" and "b" become "-a" and "|b", so the shown text changes even
            // when the same message repeats.
            m_LogItem.Value = m_LogToggleStr + logstr;
        }

        void ICommCallback.ScanLog(string logstr)
        {
            m_ScanItem.Value = logstr;
        }

        void ICommCallback.ScanStateChanged(bool active)
        {
            // Only the end of a scan is written, as 0. A start leaves the scan state value
            // unchanged.
            if (!active)
            {
                m_ScanState.Value = 0;
            }
        }

        void ICommCallback.BusStateChanged(SELBERO.PF.CANJ1939.Dtm.Communication.Interfaces.enumBusState busstate)
        {
            // The bus state enum is stored as its integer value in the int data item.
            m_BusState.Value = (int)busstate;
        }

        #endregion
    }
}
