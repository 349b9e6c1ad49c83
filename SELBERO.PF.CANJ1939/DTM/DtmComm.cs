/*
 * Communication component of the DTM that runs a J1939 link over a CAN USB interface.
 * ConnectRequest creates the link on first use, applies port, baud rate and timeout from the
 * business-object items, opens the link and steps the online state up to Online. DisconnectRequest
 * closes the link, and OnRelease disposes it. Transactions are forwarded to the link, and the link
 * reports log text, scan output and bus state back through ICommCallback into three data items
 * cached on the first connect.
 */
using System;
using SELBERO.PF.CANJ1939.DTM.Communication;
using FSCanCommunication;
using CWBaseDefinitions;
using SELBERO.PF.CANJ1939.DTM.DataItems;
using SELBERO.DTM.DataItems;
using SELBERO.PF.CANJ1939.Dtm.Communication.Interfaces;

namespace SELBERO.PF.CANJ1939.DTM
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public class DtmComm : SELBERO.DTM.Communication.CommunicationComm, ICommCallback
    {
        private J1939Communication m_CanComm;
        private string m_LogToggleStr = "";

        private DataItem<string> m_LogItem;
        private DataItem<string> m_ScanItem;
        private DataItem<int> m_BusState;

        public DtmComm()
            : base()
        {
            this.Configuration.DirectConnect = true;
        }

        internal J1939Communication CanComm
        {
            get { return m_CanComm; }
        }

        protected override void OnRelease()
        {
            // The link is disposed before the base release and then nulled, so later calls see no
            // link.
            if (m_CanComm != null)
            {
                m_CanComm.Dispose();
                m_CanComm = null;
            }
            base.OnRelease();
        }

        public override bool ConnectRequest()
        {
            bool ret = false;

            // The data items and the link are created only once, and later connects reuse them and
            // just reapply the port settings.
            if (m_CanComm == null)
            {
                m_LogItem=(DataItem<string>) BOModule.GetDataItem(VAR.VarLogLine);
                m_ScanItem=(DataItem<string>) BOModule.GetDataItem(VAR.VarScanLog);
                m_BusState=(DataItem<int>)BOModule.GetDataItem(VAR.VarCanBusState);
                m_CanComm = new J1939Communication(this);
            }
            string usbportvalue = BOModule.GetDataItem(VAR.VarUSBPort).ValueString;
            ret = m_CanComm.SetPort(usbportvalue, BOModule.GetDataItem<int>(VAR.VarCanBaudrate).Value, BOModule.GetDataItem<int>(VAR.VarCanTimeOut).Value);
            if (!ret)
            {
                // An empty port value means the first available port, so the error message differs
                // between a named port that is missing and no device at all.
                if (usbportvalue!="") {
                    ((DtmBo)BOModule).ErrorMessage(VAR.MsgCommunicatonDeviceNotFound.ToString(), BOModule.GetDataItem(VAR.VarUSBPortName).ValueString);
                } else {
                    ((DtmBo)BOModule).ErrorMessage(VAR.MsgNoCommunicatonDeviceAvailable.ToString(), "");
                }
                
            }
            if (ret)
            {
                this.SetOnlineState(SELBERO.DTM.Communication.enumOnlineState.Connecting);
                // Open returns an Exception on failure, and in that case the state goes back to
                // Offline and the error message shows the exception's text.
                Exception error = m_CanComm.Open();
                if (error!=null) {
                    ret = false;
                    this.SetOnlineState(SELBERO.DTM.Communication.enumOnlineState.Offline);
                    ((DtmBo)this.BOModule).ErrorMessage(VAR.MsgOpenPortError.ToString(),error.Message);
                }
            }
            if (ret) {
                // A successful open passes through WaitForConnect straight to Online in this one
                // call.
                this.SetOnlineState(SELBERO.DTM.Communication.enumOnlineState.WaitForConnect);
                this.SetOnlineState(SELBERO.DTM.Communication.enumOnlineState.Online);
            }
            return ret;
        }

        public override bool DisconnectRequest()
        {
            if (m_CanComm != null)
            {
                // PrepareClose runs before the Disconnecting state is set, and Close runs after
                // it. The method returns true even when there is no link.
                m_CanComm.PrepareClose();
                this.SetOnlineState(SELBERO.DTM.Communication.enumOnlineState.Disconnecting);
                m_CanComm.Close();
                this.SetOnlineState(SELBERO.DTM.Communication.enumOnlineState.Offline);
            }
            return true;
        }

        public void StartScan()
        {
            if (m_CanComm != null)
            {
                m_CanComm.RefreshLifeList();
            }
        }



        public override bool TransactionRequest(SELBERO.DTM.Communication.TransactionInfo transinfo, Action<SELBERO.DTM.Communication.TransactionInfo> responsedelegate)
        {
            bool ret = false;

            CanTransactionInfo caninfo = transinfo as CanTransactionInfo;
            if (caninfo != null && m_CanComm != null)
            {
                // Only CanTransactionInfo requests are forwarded, and only once a link exists.
                ret = m_CanComm.TransactionRequest(caninfo, responsedelegate);
            }
            // When nothing was forwarded, the caller still receives its response delegate with a
            // general error set, invoked on a thread-pool thread through BeginInvoke.
            if (!ret)
            {
                transinfo.CommError = COMMUNICATION_ERROR.COMM_ERROR_GENERAL;
                responsedelegate.BeginInvoke(transinfo, null, null);
            }

            return ret;
        }

        internal void DoLog(string text)
        {
            
        }

        void ICommCallback.Log(string logstr)
        {
            // The prefix alternates between '-' and '|' so that two identical log lines in a row
            // still change the item's value, for example '-text' and then '|text'.
            if (m_LogToggleStr == "-")
            {
                m_LogToggleStr = "|";
            }
            else
            {
                m_LogToggleStr = "-";
            }
            m_LogItem.Value = m_LogToggleStr + logstr;
        }

        void ICommCallback.ScanLog(string logstr)
        {
            m_ScanItem.Value = logstr;
        }

        void ICommCallback.BusStateChanged(enumBusState busstate)
        {
            // The bus state enum is stored as its integer value.
            m_BusState.Value = (int) busstate;
        }
    }
}
