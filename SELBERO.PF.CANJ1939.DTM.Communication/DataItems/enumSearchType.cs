/*
 * Search states; Init shares Active's value, so the two compare equal.
 */
namespace SELBERO.PF.CANJ1939.DTM.DataItems
{
    public enum enumSearchType
    {
        Stop,
        Start,
        Active,
        Init = Active
    }
}
