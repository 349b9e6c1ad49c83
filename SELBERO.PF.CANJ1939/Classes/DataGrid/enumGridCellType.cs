/*
 * Chooses whether a grid cell shows plain text or a button.
 */
namespace SELBERO.PF.CANJ1939.Classes.DataGrid
{
    public enum enumGridCellType
    {
        Text,
        Button
    }
}
