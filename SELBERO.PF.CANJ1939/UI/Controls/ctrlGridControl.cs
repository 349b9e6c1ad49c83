/*
 * Wraps a DevExpress grid with a single view behind a smaller API for setting the data source,
 * adding columns from description objects, sorting, focusing and persisting column widths. Grid
 * view events are turned into this control's own events, which carry the row's data object rather
 * than a grid row handle. Each row paint first bolds the focused row when highlighting is on, then
 * lets RowStyle subscribers choose the back color. Each button column gets its own editor whose
 * button carries the column's field name, and ButtonClick reports that name together with the
 * focused row.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using SELBERO.PF.CANJ1939.Classes.DataGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.Utils;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Views.Grid;
using SELBERO.PF.CANJ1939.Classes.DataGrid.Events;
using DevExpress.XtraEditors.Controls;

namespace SELBERO.PF.CANJ1939.UI.Controls
{
    public partial class ctrlGridControl : UserControl
    {
        /// <summary>
        /// Read on every RowStyle paint, so a change only shows once rows are repainted.
        /// </summary>
        bool m_HighlightSelectedRow = true;
        /// <summary>
        /// Created on the first paint of the focused row and reused afterwards, so later changes to
        /// the row font's family or size are not picked up.
        /// </summary>
        Font m_BoldFont;

        /// <summary>
        /// Raised with the focused row object and the field name of the clicked button column.
        /// </summary>
        public event EventHandler<clsGridControlButtonClickArgs> ButtonClick;
        public event EventHandler<clsGridControlRowStyleEventArgs> RowStyle;
        public event EventHandler<clsGridControlFocusedRowChangedEventArgs> FocusedRowChanged;
        /// <summary>
        /// Raised from CellValueChanging, so it fires while a cell is being edited, before the
        /// value is posted.
        /// </summary>
        public event EventHandler Changed;
        public ctrlGridControl()
        {
            // Creates gridData and gridDataView, so it has to run before the handlers below are
            // attached to the view.
            InitializeComponent();

            //Add an event handler to highlight selected row:
            gridDataView.RowStyle += new RowStyleEventHandler(gridDataView_RowStyle);
            gridDataView.CellValueChanging += new DevExpress.XtraGrid.Views.Base.CellValueChangedEventHandler(gridDataView_CellValueChanging);
            gridDataView.FocusedRowChanged += new DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventHandler(gridDataView_FocusedRowChanged);
            // A double-click on a row is this control's DoubleClick.
            gridDataView.DoubleClick += (s, e) => OnDoubleClick(e);
        }

        /// <summary>
        /// Maps straight onto the view's find panel option, which the designer turns on.
        /// </summary>
        [System.ComponentModel.DefaultValue(true)]
        public bool FindPanelVisible
        {
            get
            {
                return gridDataView.OptionsFind.AlwaysVisible;
            }
            set
            {
                gridDataView.OptionsFind.AlwaysVisible = value;
            }
        }

        [System.ComponentModel.DefaultValue(true)]
        public bool HeaderVisible
        {
            get
            {
                return gridDataView.OptionsView.ShowColumnHeaders;
            }
            set
            {
                gridDataView.OptionsView.ShowColumnHeaders = value;
            }
        }

        /// <summary>
        /// Only stored here; gridDataView_RowStyle applies it.
        /// </summary>
        [System.ComponentModel.DefaultValue(true)]
        public bool HighlightSelectedRow
        {
            get
            {
                return m_HighlightSelectedRow;
            }
            set
            {
                m_HighlightSelectedRow = value;
            }
        }

        /// <summary>
        /// Base back color for all rows; a RowStyle subscriber can still replace it for a single
        /// row.
        /// </summary>
        [System.ComponentModel.DefaultValue(typeof(System.Drawing.Color), "Empty")]
        public System.Drawing.Color RowBackColor
        {
            get
            {
                return gridDataView.Appearance.Row.BackColor;
            }
            set
            {
                gridDataView.Appearance.Row.BackColor = value;
            }
        }

        public object DataSource
        {
            get
            {
                return gridData.DataSource;
            }
            set
            {
                gridData.DataSource = value;
            }
        }

        public object SelectedRow
        {
            get
            {
                return gridDataView.GetFocusedRow();
            }
        }

        /// <summary>
        /// Compares field names with ordinal equality, updates every column bound to that field,
        /// and does nothing when none matches.
        /// </summary>
        public void SetColumnCaption(string fieldname, string caption)
        {
            foreach (GridColumn existingcolumn in gridDataView.Columns)
            {
                if (existingcolumn.FieldName == fieldname)
                {
                    existingcolumn.Caption = caption;
                }
            }

        }

        public void AddColumn(clsGridControlColumnDescription columndesc)
        {
            GridColumn column = gridDataView.Columns.Add();
            // The name comes from the position after the add, so the third column added to an
            // empty view has Count 3 and is named gridCol2.
            column.Name = "gridCol" + (gridDataView.Columns.Count - 1).ToString();
            column.FieldName = columndesc.FieldName;
            // Falls back to the field name when no caption is given.
            if (columndesc.Caption != null)
            {
                column.Caption = columndesc.Caption;
            }
            else
            {
                column.Caption = columndesc.FieldName;
            }
            if (columndesc.Tooltip != null)
            {
                column.ToolTip = columndesc.Tooltip;
            }


            // A positive width also fixes the column so the user cannot resize it; zero or a
            // negative width leaves the grid's default, resizable width.
            if (columndesc.Width > 0)
            {
                column.Width = columndesc.Width;
                column.OptionsColumn.FixedWidth = true;
            }
            //***************************************************
            // Set column parameters
            //***************************************************
            if (columndesc.CellType == enumGridCellType.Button)
            {
                // One editor per button column, so each one's button Tag can carry its own field
                // name.
                RepositoryItemButtonEdit rpitemButton = new RepositoryItemButtonEdit();
                rpitemButton.TextEditStyle = TextEditStyles.Standard;
                rpitemButton.ButtonClick += new ButtonPressedEventHandler(RepositoryItemButtonEdit_ButtonClick);
                // Read back in RepositoryItemButtonEdit_ButtonClick to tell which column's button
                // was pressed.
                rpitemButton.Buttons[0].Tag = columndesc.FieldName;
                if (columndesc.ButtonImage != null)
                {
                    rpitemButton.Buttons[0].Kind = ButtonPredefines.Glyph;
                    rpitemButton.Buttons[0].Image = columndesc.ButtonImage;
                }

                gridData.RepositoryItems.Add(rpitemButton);
                // A view-wide setting, so once any button column exists every column shows its
                // editor buttons without entering edit mode.
                gridDataView.ShowButtonMode = DevExpress.XtraGrid.Views.Base.ShowButtonModeEnum.ShowAlways;
                column.ColumnEdit = rpitemButton;
            }

            // Blocking focus as well as editing keeps the cursor out of the column altogether.
            if (columndesc.ReadOnly)
            {
                column.OptionsColumn.AllowEdit = false;
                column.OptionsColumn.AllowFocus = false;
                column.OptionsColumn.ReadOnly = true;
            }

            column.AppearanceCell.TextOptions.HAlignment = columndesc.HorizontalAlignment;

            column.Visible = true;
        }

        protected override void OnBackColorChanged(EventArgs e)
        {
            base.OnBackColorChanged(e);
            // Paints the area below the last row in the control's color, replacing the color the
            // designer set.
            gridData.BackColor = this.BackColor;
            gridDataView.Appearance.Empty.BackColor = this.BackColor;
        }

        void gridDataView_RowStyle(object sender, RowStyleEventArgs e)
        {
            if (m_HighlightSelectedRow)
            {
                if (e.RowHandle == gridDataView.FocusedRowHandle)
                {
                    // Runs for every painted row, so only the focused one gets bold; the bold font is
                    // built once from the current family and size so the size stays unchanged.
                    if (m_BoldFont == null)
                        m_BoldFont = new Font(e.Appearance.Font.FontFamily, e.Appearance.Font.Size, FontStyle.Bold);
                    e.Appearance.Font = m_BoldFont;
                }
            }

            // The subscriber receives the color already chosen for the row, and whatever it leaves
            // in args is written back, so leaving it untouched keeps that color.
            if (RowStyle != null)
            {
                clsGridControlRowStyleEventArgs args = new clsGridControlRowStyleEventArgs(gridDataView.GetRow(e.RowHandle), e.Appearance.BackColor);
                RowStyle(this, args);
                e.Appearance.BackColor = args.BackColor;
            }
        }

        void RepositoryItemButtonEdit_ButtonClick(object sender, ButtonPressedEventArgs e)
        {
            if (ButtonClick!=null)
            {
                string fieldname = "";
                // The in-place editor's Tag is checked first, and the button Tag set in AddColumn
                // is the fallback; if neither is set the event carries an empty field name.
                ButtonEdit edit = sender as ButtonEdit;
                if (edit!=null)
                {
                    if (edit.Tag!=null)
                    {
                        fieldname = edit.Tag.ToString();
                    }
                }
                if (fieldname.Length == 0 && e.Button != null && e.Button.Tag != null)
                {
                    fieldname = e.Button.Tag.ToString();
                }
                ButtonClick(this, new clsGridControlButtonClickArgs(this.SelectedRow, fieldname));
            }
        }

        /// <summary>
        /// Write outstanding changes.
        /// </summary>
        public void WriteOutstandingChanges()
        {
            // Pushes the value from the open cell editor into the data source; call it before
            // reading DataSource, or an edit still in progress is not included.
            this.gridDataView.PostEditor();
        }
        
        /// <summary>
        /// Restores the column width.
        /// </summary>
        public void RestoreColumnWidth(string section)
        {
            // Pairs with SaveColumnWidth, which uses the same section and the same empty last
            // argument.
            clsGridControlUtils.RestoreColumnWidth(section, gridDataView, "");
        }

        /// <summary>
        /// Saves the column width.
        /// </summary>
        public void SaveColumnWidth(string section)
        {
            clsGridControlUtils.SaveColumnWidth(section, gridDataView, "");
        }

        /// <summary>
        /// Focuses the row at the given index.
        /// </summary>
        /// <param name="index">The index of the row.</param>
        public void SelectRow(int index)
        {
            // The index is converted to a grid row handle, so the call still reaches the right row
            // after sorting.
            gridDataView.FocusedRowHandle = gridDataView.GetRowHandle(index);
        }

        /// <summary>
        /// Sets the sort for the grid control
        /// </summary>
        /// <param name="columnindex">Index of the column.</param>
        /// <param name="ascending">if set to <c>true</c> [ascending].</param>
        public void SetSort(int columnindex, bool ascending)
        {
            // Clearing first means at most one column is sorted, and a negative or out-of-range
            // index leaves the grid unsorted.
            gridDataView.ClearSorting();
            if (columnindex >= 0)
            {
                if (columnindex < gridDataView.Columns.Count)
                {
                    // The index is a position in the view's Columns collection, which follows the
                    // order columns were added.
                    gridDataView.Columns[columnindex].SortOrder = ascending ? DevExpress.Data.ColumnSortOrder.Ascending : DevExpress.Data.ColumnSortOrder.Descending;
                }
            }
        }

        void gridDataView_CellValueChanging(object sender, DevExpress.XtraGrid.Views.Base.CellValueChangedEventArgs e)
        {
            if (Changed != null)
            {
                Changed(this, e);
            }
        }

        void gridDataView_FocusedRowChanged(object sender, DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventArgs e)
        {
            if (FocusedRowChanged != null)
            {
                // Subscribers get the newly focused row's data object instead of the grid's row
                // handle.
                FocusedRowChanged(this, new clsGridControlFocusedRowChangedEventArgs(gridDataView.GetRow(e.FocusedRowHandle)));
            }
        }

        /// <summary>
        /// Refreshes the selected row.
        /// </summary>
        public void RefreshRow()
        {
            // Repaints only the focused row, which helps after its object was changed in code.
            gridDataView.RefreshRow(gridDataView.FocusedRowHandle);
        }
    }
}
