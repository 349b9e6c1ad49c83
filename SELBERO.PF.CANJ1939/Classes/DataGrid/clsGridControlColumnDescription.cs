/*
 * Describes one grid column. The bound field name is fixed at construction, and grid setup code
 * can set the caption, cell type, alignment, tooltip, width and a button image or text.
 */
using System.Drawing;
using DevExpress.Utils;

namespace SELBERO.PF.CANJ1939.Classes.DataGrid
{
    public class clsGridControlColumnDescription
    {
        public clsGridControlColumnDescription(string fieldname)
        {
            //Columnwidth auf Automatisch
            Width = 0;
            //
            FieldName = fieldname;
        }
        public Image ButtonImage
        {
            get;
            set;
        }
   
        /// <summary>
        /// Defaults to an empty string, not null.
        /// </summary>
        public string ButtonText { 
            get;
            set; 
        } = "";

        public string Caption
        {
            get;
            set;
        }
        public enumGridCellType CellType
        {
            get;
            set;
        }
        /// <summary>
        /// Only the constructor assigns this, so a description stays bound to one field.
        /// </summary>
        public string FieldName
        {
            get;
            private set;
        }
        public HorzAlignment HorizontalAlignment
        {
            get;
            set;
        }
        /// <summary>
        /// Columns start read-only unless a caller sets this to false.
        /// </summary>
        public bool ReadOnly
        {
            get;
            set;
        } = true;

        public string Tooltip
        {
            get;
            set;
        }
        public int Width
        {
            get;
            set;
        }
    }
}
