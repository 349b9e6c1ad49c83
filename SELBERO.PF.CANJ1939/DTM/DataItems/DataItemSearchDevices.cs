/*
 * Starts a bus scan when the item is set from the UI, switches offline editing off while the scan
 * runs, and switches it back on once the value returns to 0.
 */
using SELBERO.DTM.DataItems;
using SELBERO.DTM;
using CWGenericBase;

namespace SELBERO.PF.CANJ1939.DTM.DataItems
{
    internal class DataItemSearchDevices : DataItem<int>
    {
        DtmComm m_Comm;

        public DataItemSearchDevices(DtmComm comm, VAR variable)
            : base(variable, 0, false)
        {
            m_Comm = comm;
        }

        public override void OnUIItemChanged()
        {
            base.OnUIItemChanged();
            this.IsEnabledOffline = false;
            // StartScan does nothing until ConnectRequest has created the CAN link.
            m_Comm.StartScan();
        }

        public override void OnItemChanged(bool frompersistentdata)
        {
            base.OnItemChanged(frompersistentdata);
            if (Value == 0)
            {
                this.IsEnabledOffline = true;
            }
        }

    }

}
