using System;
namespace SELBERO.PF.CANJ1939.Classes.DataGrid.Events
{
    /// <summary>
    /// Provides the focused row to a clsGridControlFocusedRowChanged event
    /// </summary>
    public class clsGridControlFocusedRowChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Created only inside this assembly; the row is fixed once the event is raised.
        /// </summary>
        internal clsGridControlFocusedRowChangedEventArgs(Object row)
        {
            Row = row;
        }
        /// <summary>
        /// Gets the current selected row
        /// </summary>
        public Object Row { get; private set; }
    }
}
