using System;
using System.Drawing;
namespace SELBERO.PF.CANJ1939.Classes.DataGrid.Events
{
    /// <summary>
    /// Handlers receive the current back color and may set BackColor to restyle the row.
    /// </summary>
    public class clsGridControlRowStyleEventArgs : EventArgs
    {
        internal clsGridControlRowStyleEventArgs(Object row, Color backcolor)
        {
            Row = row;
            BackColor = backcolor;
        }

        /// <summary>
        /// Gets the current selected row
        /// </summary>
        public Object Row { get; private set; }

        /// <summary>
        /// Gets or sets the backcolor
        /// </summary>
        public Color BackColor { get; set; }
        
    }
}
