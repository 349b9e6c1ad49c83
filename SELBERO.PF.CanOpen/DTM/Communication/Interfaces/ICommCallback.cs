using SELBERO.PF.CANJ1939.Dtm.Communication.Interfaces;

namespace SELBERO.PF.CanOpen.Dtm.Communication.Interfaces
{
    /// <summary>
    /// Lets the DTM follow the CANopen communication: log lines, scan progress and bus state.
    /// </summary>
    public interface ICommCallback
    {
        void Log(string logstr);

        void ScanLog(string logstr);

        /// <summary>
        /// A scan started (true) or ended (false).
        /// </summary>
        void ScanStateChanged(bool active);

        void BusStateChanged(enumBusState busstate);
    }
}
