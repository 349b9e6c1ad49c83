using System;
namespace SELBERO.PF.CANJ1939.Classes.DataGrid.Events
{
    /// <summary>
    /// Arg class containing the current row and the column name which was clicked
    /// </summary>
    public class clsGridControlButtonClickArgs : EventArgs
    {
        /// <summary>
        /// Only code in this assembly raises the event, so handlers cannot create these arguments.
        /// </summary>
        internal clsGridControlButtonClickArgs(Object row, string columnname)
        {
            Row = row;
            // Handlers can change ColumnName, while the row stays fixed.
            ColumnName = columnname;
        }
        /// <summary>
        /// Gets the current selected row
        /// </summary>
        public Object Row { get; private set; }
        /// <summary>
        /// Gets or sets the column name
        /// </summary>
        public string ColumnName { get; set; }
    }
}
