/*
 * Integer data item that drives the device scan. A change made in the UI to Start or Stop calls
 * DtmComm.StartScan or StopScan. Any change of the value, from the UI or from persisted data,
 * shows either the start control or the stop control by toggling the visibility of two other data
 * items, which the constructor looks up through the module.
 */
using System;

namespace SELBERO.PF.CanOpen.Dtm.DataItems
{
    using SELBERO.DTM.Communication;
    using SELBERO.DTM.DataItems;
    using SELBERO.PF.CanOpen.DTM;
    using SELBERO.PF.CANJ1939.DTM.DataItems;

    internal class DataItemSearchDevices : DataItem<int>
    {
        private DtmComm m_Comm;
        private DataItem m_StartItem;
        private DataItem m_StopItem;

        public DataItemSearchDevices(DtmComm comm, VAR variable, VAR startvariable, VAR stopvariable)
            : base(variable, 0, false)
        {
            m_Comm = comm;
            m_StartItem = comm.BOModule.GetDataItem(startvariable);
            m_StopItem = comm.BOModule.GetDataItem(stopvariable);
        }

        public override void OnUIItemChanged()
        {
            base.OnUIItemChanged();

            // Only Stop and Start act on the scan here, and any other value, such as Init, changes
            // nothing.
            switch ((enumSearchType)Value)
            {
                case enumSearchType.Stop:
                    m_Comm.StopScan();
                    break;
                case enumSearchType.Start:
                    m_Comm.StartScan();
                    break;
            }
        }

        public override void OnItemChanged(bool frompersistentdata)
        {
            base.OnItemChanged(frompersistentdata);

            // Init is treated like a running scan, so only the stop control is visible. Every
            // other value, including Stop, shows only the start control.
            switch ((enumSearchType)Value)
            {
                case enumSearchType.Start:
                case enumSearchType.Init:
                    m_StartItem.IsVisible = false;
                    m_StopItem.IsVisible = true;
                    break;
                default:
                    m_StartItem.IsVisible = true;
                    m_StopItem.IsVisible = false;
                    break;
            }
        }
    }
}
