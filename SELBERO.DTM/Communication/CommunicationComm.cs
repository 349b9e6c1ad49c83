using System;
using SELBERO.DTM.BusinessObject;
using SELBERO.DTM.CommModules;
using SELBERO.DTM.Dtm;

namespace SELBERO.DTM.Communication
{
    /// <summary>
    /// Communication module of a DTM: connects to the hardware and runs the transactions.
    /// </summary>
    public abstract class CommunicationComm
    {
        protected CommunicationComm()
        {
            Configuration = new CommConfiguration();
        }

        /// <summary>The online state changed (the DTM's open GUIs follow it).</summary>
        public event Action<enumOnlineState> OnlineStateChanged;

        public CommConfiguration Configuration { get; private set; }

        public BaseBo BOModule { get; internal set; }

        public CommDTM DTMModule { get; internal set; }

        public enumOnlineState OnlineState { get; private set; }

        public bool IsOnline
        {
            get { return OnlineState == enumOnlineState.DeviceReady; }
        }

        public abstract bool ConnectRequest();

        public abstract bool DisconnectRequest();

        /// <summary>
        /// Queues a transaction; responsedelegate gets it back with its result.
        /// </summary>
        public abstract bool TransactionRequest(TransactionInfo transinfo, Action<TransactionInfo> responsedelegate);

        protected virtual void OnRelease()
        {
        }

        protected void SetOnlineState(enumOnlineState state)
        {
            OnlineState = state;
            if (state == enumOnlineState.DeviceOffline)
            {
                BOModule.ResetOfflineValues();
            }
            DTMModule.OnOnlineStateChanged(state);
            OnlineStateChanged?.Invoke(state);
        }

        internal void Release()
        {
            OnRelease();
        }
    }
}
