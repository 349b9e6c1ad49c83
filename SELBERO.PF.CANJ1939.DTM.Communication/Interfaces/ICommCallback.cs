namespace SELBERO.PF.CANJ1939.Dtm.Communication.Interfaces
{
    /// <summary>
    /// Gives the opportunity to observe and control Read/Write comminucation functionality
    /// </summary>
    public interface ICommCallback
    {
        /// <summary>
        /// General communication log text.
        /// </summary>
        void Log(string logstr);
        /// <summary>
        /// Log text from device scans, kept separate from the general log.
        /// </summary>
        void ScanLog(string logstr);
        /// <summary>
        /// Reports a new CAN bus state; Unchanged is one of the values that can be passed.
        /// </summary>
        void BusStateChanged(enumBusState busstate);
    }
    /// <summary>
    /// CAN-bus state
    /// </summary>
    public enum enumBusState { Unknown, BusOn, BusOff, BusPassive, Unchanged }
}
