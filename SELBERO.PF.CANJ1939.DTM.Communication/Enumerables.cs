/*
 * State enums for a device info list (public) and device info (internal).
 */
namespace SELBERO.PF.CANJ1939.DTM.Communication
{
    public enum enumDeviceInfoListState 
    {
        Init,
        Active,
        Canceld
    }

    enum enumDeviceInfoState
    {
        Init,
        Reading,
        Error,
        Active
    }
}
