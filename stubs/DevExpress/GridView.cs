// Stand-in for the DevExpress XtraGrid GridView: column layout, focused row, sorting, row and cell
// clicks, row style and unbound cells, all carried out on the grid control's DataGridView.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

namespace DevExpress.XtraGrid.Views.Grid
{
    public enum DrawFocusRectStyle { RowFocus }

    public enum ScrollStyleFlags { LiveHorzScroll }

    public class GridOptionsBehavior
    {
        public bool Editable { get; set; } = true;
    }

    /// <summary>
    /// Only AllowColumnMoving, AllowColumnResizing and AllowSort reach the grid here; the filter,
    /// group and quick-hide settings are kept but have no effect, unlike DevExpress.
    /// </summary>
    public class GridOptionsCustomization
    {
        public bool AllowColumnMoving { get; set; } = true;

        public bool AllowColumnResizing { get; set; } = true;

        public bool AllowFilter { get; set; } = true;

        public bool AllowGroup { get; set; } = true;

        public bool AllowQuickHideColumns { get; set; } = true;

        public bool AllowSort { get; set; } = true;
    }

    /// <summary>
    /// Only ShowColumnHeaders is applied to the grid here; ShowGroupPanel and ShowIndicator are
    /// kept but have no effect, unlike DevExpress.
    /// </summary>
    public class GridOptionsView
    {
        public bool ShowGroupPanel { get; set; } = true;

        public bool ShowColumnHeaders { get; set; } = true;

        public bool ShowIndicator { get; set; } = true;
    }

    /// <summary>
    /// This option class and those below for selection, detail, menu and navigation are only stored
    /// in this stub; BuildColumns reads none of them.
    /// </summary>
    public class GridOptionsFind
    {
        public bool AlwaysVisible { get; set; }
    }

    public class GridOptionsSelection
    {
        public bool EnableAppearanceFocusedCell { get; set; } = true;

        public bool EnableAppearanceFocusedRow { get; set; } = true;

        public bool EnableAppearanceHideSelection { get; set; } = true;
    }

    public class GridOptionsDetail
    {
        public bool EnableMasterViewMode { get; set; } = true;
    }

    public class GridOptionsMenu
    {
        public bool EnableColumnMenu { get; set; } = true;
    }

    public class GridOptionsNavigation
    {
        public bool UseTabKey { get; set; } = true;
    }

    /// <summary>
    /// Of these appearances only Row's back color (applied per cell) and Empty's back color (as
    /// grid background) are used here; EvenRow, OddRow, FooterPanel and HeaderPanel are ignored.
    /// </summary>
    public class GridViewAppearances
    {
        public AppearanceObject Row { get; } = new AppearanceObject();

        public AppearanceObject Empty { get; } = new AppearanceObject();

        public AppearanceObject EvenRow { get; } = new AppearanceObject();

        public AppearanceObject OddRow { get; } = new AppearanceObject();

        public AppearanceObject FooterPanel { get; } = new AppearanceObject();

        public AppearanceObject HeaderPanel { get; } = new AppearanceObject();
    }

    public class RowCellClickEventArgs : MouseEventArgs
    {
        /// <summary>
        /// The button is always reported as left with one click at (0,0), and no row handle is
        /// carried; the view sets the focused row before raising the event.
        /// </summary>
        public RowCellClickEventArgs(GridColumn column)
            : base(MouseButtons.Left, 1, 0, 0, 0)
        {
            Column = column;
        }

        public GridColumn Column { get; }
    }

    public delegate void RowCellClickEventHandler(object sender, RowCellClickEventArgs e);

    public class RowStyleEventArgs : EventArgs
    {
        public RowStyleEventArgs(int rowHandle, AppearanceObject appearance)
        {
            RowHandle = rowHandle;
            Appearance = appearance;
        }

        public int RowHandle { get; }

        public AppearanceObject Appearance { get; }
    }

    public delegate void RowStyleEventHandler(object sender, RowStyleEventArgs e);

    /// <summary>
    /// The grid's view: its columns become the DataGridView's columns, its rows the data source's items.
    /// </summary>
    public class GridView : BaseView
    {
        private GridControl m_GridControl;
        private List<object> m_Rows = new List<object>();
        private int m_FocusedRow = GridControl.InvalidRowHandle;
        private bool m_Building;

        public GridView()
        {
            Columns = new GridColumnCollection(this);
        }

        public GridColumnCollection Columns { get; }

        public List<GridColumnSortInfo> SortInfo { get; } = new List<GridColumnSortInfo>();

        public GridOptionsBehavior OptionsBehavior { get; } = new GridOptionsBehavior();

        public GridOptionsCustomization OptionsCustomization { get; } = new GridOptionsCustomization();

        public GridOptionsView OptionsView { get; } = new GridOptionsView();

        public GridOptionsFind OptionsFind { get; } = new GridOptionsFind();

        public GridOptionsSelection OptionsSelection { get; } = new GridOptionsSelection();

        public GridOptionsDetail OptionsDetail { get; } = new GridOptionsDetail();

        public GridOptionsMenu OptionsMenu { get; } = new GridOptionsMenu();

        public GridOptionsNavigation OptionsNavigation { get; } = new GridOptionsNavigation();

        public GridViewAppearances Appearance { get; } = new GridViewAppearances();

        public BorderStyles BorderStyle { get; set; }

        public int ColumnPanelRowHeight { get; set; }

        public int FixedLineWidth { get; set; }

        public DrawFocusRectStyle FocusRectStyle { get; set; }

        public ScrollVisibility HorzScrollVisibility { get; set; }

        public ScrollStyleFlags ScrollStyle { get; set; }

        public ShowButtonModeEnum ShowButtonMode { get; set; }

        public int RowHeight { get; set; }

        public ViewFilter ActiveFilter { get; } = new ViewFilter();

        public bool ActiveFilterEnabled { get; set; }

        public event CustomColumnDataEventHandler CustomUnboundColumnData;

        public event RowCellClickEventHandler RowCellClick;

        public event EventHandler DoubleClick;

        public event RowStyleEventHandler RowStyle;

        public event CellValueChangedEventHandler CellValueChanging;

        public event FocusedRowChangedEventHandler FocusedRowChanged;

        public GridControl GridControl
        {
            get { return m_GridControl; }
            set { Attach(value); }
        }

        public object DataSource => m_GridControl?.DataSource;

        public int DataRowCount => m_Rows.Count;

        /// <summary>
        /// No grouping or filtering is done in this stub, so RowCount, DataRowCount and each row's
        /// handle all match the data source's item count and positions.
        /// </summary>
        public int RowCount => m_Rows.Count;

        public List<GridColumn> VisibleColumns => Columns.Where(c => c.Visible).OrderBy(c => c.VisibleIndex).ToList();

        public int FocusedRowHandle
        {
            get { return m_FocusedRow; }
            set { SetFocusedRow(value, true); }
        }

        private DataGridView Grid => m_GridControl?.Grid;

        internal void Attach(GridControl control)
        {
            if (control == null || m_GridControl == control)
            {
                return;
            }
            m_GridControl = control;
            DataGridView grid = control.Grid;
            grid.CellValueNeeded += Grid_CellValueNeeded;
            grid.CellValuePushed += Grid_CellValuePushed;
            grid.CellFormatting += Grid_CellFormatting;
            grid.CellClick += Grid_CellClick;
            grid.CellDoubleClick += Grid_CellDoubleClick;
            grid.CellContentClick += Grid_CellContentClick;
            grid.CurrentCellChanged += Grid_CurrentCellChanged;
            grid.CellToolTipTextNeeded += Grid_CellToolTipTextNeeded;
            grid.ColumnWidthChanged += Grid_ColumnWidthChanged;
            grid.ColumnHeaderMouseClick += Grid_ColumnHeaderMouseClick;
            BuildColumns();
        }

        public override void EndInit()
        {
            BuildColumns();
        }

        /// <summary>
        /// Lays out the DataGridView's columns from this view's columns and options, then shows the rows.
        /// </summary>
        internal void BuildColumns()
        {
            DataGridView grid = Grid;
            if (grid == null)
            {
                return;
            }
            m_Building = true;
            grid.Columns.Clear();
            foreach (GridColumn column in Columns)
            {
                DataGridViewColumn gridColumn;
                if (column.ColumnEdit is RepositoryItemPictureEdit)
                {
                    gridColumn = new DataGridViewImageColumn { ImageLayout = DataGridViewImageCellLayout.Zoom };
                    gridColumn.DefaultCellStyle.NullValue = null;
                }
                else if (column.ColumnEdit is RepositoryItemButtonEdit)
                {
                    gridColumn = new DataGridViewButtonColumn();
                }
                else
                {
                    gridColumn = new DataGridViewTextBoxColumn();
                }
                gridColumn.Name = column.Name ?? column.FieldName;
                gridColumn.HeaderText = column.Caption;
                gridColumn.ToolTipText = column.ToolTip ?? "";
                gridColumn.Tag = column;
                gridColumn.Visible = column.Visible;
                gridColumn.Width = column.Width > 0 ? column.Width : 75;
                gridColumn.MinimumWidth = Math.Max(2, column.MinWidth);
                gridColumn.Resizable = column.OptionsColumn.AllowSize && !column.OptionsColumn.FixedWidth
                    && OptionsCustomization.AllowColumnResizing ? DataGridViewTriState.True : DataGridViewTriState.False;
                gridColumn.ReadOnly = !OptionsBehavior.Editable || !column.OptionsColumn.AllowEdit || column.OptionsColumn.ReadOnly;
                gridColumn.SortMode = OptionsCustomization.AllowSort ? DataGridViewColumnSortMode.Programmatic : DataGridViewColumnSortMode.NotSortable;
                if (column.AppearanceCell.TextOptions.HAlignment == HorzAlignment.Center)
                {
                    gridColumn.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
                }
                column.GridViewColumn = gridColumn;
                grid.Columns.Add(gridColumn);
            }
            int displayIndex = 0;
            foreach (GridColumn column in VisibleColumns)
            {
                column.GridViewColumn.DisplayIndex = displayIndex++;
            }
            grid.ReadOnly = !OptionsBehavior.Editable;
            grid.AllowUserToOrderColumns = OptionsCustomization.AllowColumnMoving;
            grid.AllowUserToResizeColumns = OptionsCustomization.AllowColumnResizing;
            grid.ColumnHeadersVisible = OptionsView.ShowColumnHeaders;
            if (RowHeight > 0)
            {
                grid.RowTemplate.Height = RowHeight;
            }
            if (!Appearance.Empty.BackColor.IsEmpty)
            {
                grid.BackgroundColor = Appearance.Empty.BackColor;
            }
            m_Building = false;
            RefreshData();
        }

        /// <summary>
        /// Reads the rows again from the data source, in the sort order set, keeping the focused row.
        /// </summary>
        public void RefreshData()
        {
            DataGridView grid = Grid;
            // A source that is not IEnumerable, such as a DataTable, gives no rows in this stub,
            // whereas DevExpress binds a DataTable through its IListSource.
            IEnumerable source = m_GridControl?.DataSource as IEnumerable;
            List<object> rows = source == null ? new List<object>() : source.Cast<object>().ToList();
            if (SortInfo.Count > 0)
            {
                rows.Sort((a, b) => CompareRows(a, b));
            }
            m_Rows = rows;
            if (grid == null)
            {
                return;
            }
            m_Building = true;
            grid.RowCount = 0;
            grid.RowCount = rows.Count;
            m_Building = false;
            int focused = m_FocusedRow;
            m_FocusedRow = GridControl.InvalidRowHandle;
            SetFocusedRow(rows.Count == 0 ? GridControl.InvalidRowHandle : Math.Max(0, Math.Min(focused, rows.Count - 1)), true);
            grid.Invalidate();
        }

        public void RefreshRow(int rowHandle)
        {
            if (Grid != null && rowHandle >= 0 && rowHandle < Grid.RowCount)
            {
                Grid.InvalidateRow(rowHandle);
            }
        }

        public object GetRow(int rowHandle)
        {
            return rowHandle >= 0 && rowHandle < m_Rows.Count ? m_Rows[rowHandle] : null;
        }

        public object GetFocusedRow()
        {
            return GetRow(m_FocusedRow);
        }

        public int GetRowHandle(int visibleIndex)
        {
            return visibleIndex >= 0 && visibleIndex < m_Rows.Count ? visibleIndex : GridControl.InvalidRowHandle;
        }

        public void PostEditor()
        {
            Grid?.EndEdit();
        }

        public void ClearSorting()
        {
            foreach (GridColumn column in Columns)
            {
                column.ResetSortOrder();
            }
            SortInfo.Clear();
            RefreshData();
        }

        public GridHitInfo CalcHitInfo(Point point)
        {
            var info = new GridHitInfo();
            if (Grid != null)
            {
                DataGridView.HitTestInfo hit = Grid.HitTest(point.X, point.Y);
                if (hit.Type == DataGridViewHitTestType.Cell)
                {
                    info.InRowCell = true;
                    info.RowHandle = hit.RowIndex;
                    info.Column = Grid.Columns[hit.ColumnIndex].Tag as GridColumn;
                }
            }
            return info;
        }

        public GridViewInfo GetViewInfo()
        {
            var info = new GridViewInfo();
            if (Grid != null)
            {
                info.ViewRects.ColumnPanelWidth = Grid.ClientSize.Width;
                info.ViewRects.ColumnTotalWidth = VisibleColumns.Sum(c => c.Width);
            }
            return info;
        }

        internal void SetSortOrder(GridColumn column, ColumnSortOrder order)
        {
            SortInfo.RemoveAll(s => s.Column == column);
            if (order != ColumnSortOrder.None)
            {
                SortInfo.Add(new GridColumnSortInfo(column, order));
            }
            if (column.GridViewColumn != null)
            {
                column.GridViewColumn.HeaderCell.SortGlyphDirection = order == ColumnSortOrder.Ascending ? SortOrder.Ascending
                    : order == ColumnSortOrder.Descending ? SortOrder.Descending : SortOrder.None;
            }
            RefreshData();
        }

        private int CompareRows(object a, object b)
        {
            foreach (GridColumnSortInfo sort in SortInfo)
            {
                int result = Comparer.Default.Compare(GetFieldValue(a, sort.Column), GetFieldValue(b, sort.Column));
                if (result != 0)
                {
                    return sort.SortOrder == ColumnSortOrder.Descending ? -result : result;
                }
            }
            return 0;
        }

        private static object GetFieldValue(object row, GridColumn column)
        {
            PropertyDescriptor property = row == null ? null : TypeDescriptor.GetProperties(row).Find(column.FieldName, false);
            return property?.GetValue(row);
        }

        private object GetCellValue(int rowHandle, GridColumn column)
        {
            if (column.UnboundType != UnboundColumnType.Bound)
            {
                var e = new CustomColumnDataEventArgs(column);
                CustomUnboundColumnData?.Invoke(this, e);
                return e.Value;
            }
            object value = GetFieldValue(GetRow(rowHandle), column);
            if (value == null && column.ColumnEdit is RepositoryItemPictureEdit picture)
            {
                return picture.InitialImage;
            }
            return value;
        }

        private void SetFocusedRow(int rowHandle, bool moveGridCell)
        {
            if (rowHandle != GridControl.InvalidRowHandle && (rowHandle < 0 || rowHandle >= m_Rows.Count))
            {
                return;
            }
            int previous = m_FocusedRow;
            m_FocusedRow = rowHandle;
            DataGridView grid = Grid;
            if (moveGridCell && grid != null && rowHandle >= 0)
            {
                DataGridViewColumn first = grid.Columns.GetFirstColumn(DataGridViewElementStates.Visible);
                if (first != null && (grid.CurrentCell == null || grid.CurrentCell.RowIndex != rowHandle))
                {
                    m_Building = true;
                    grid.CurrentCell = grid.Rows[rowHandle].Cells[first.Index];
                    m_Building = false;
                }
            }
            if (previous != rowHandle)
            {
                FocusedRowChanged?.Invoke(this, new FocusedRowChangedEventArgs(rowHandle));
                grid?.Invalidate();
            }
        }

        private void Grid_CurrentCellChanged(object sender, EventArgs e)
        {
            if (!m_Building && Grid.CurrentCell != null)
            {
                SetFocusedRow(Grid.CurrentCell.RowIndex, false);
            }
        }

        private void Grid_CellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
        {
            if (Grid.Columns[e.ColumnIndex].Tag is GridColumn column)
            {
                e.Value = GetCellValue(e.RowIndex, column);
            }
        }

        private void Grid_CellValuePushed(object sender, DataGridViewCellValueEventArgs e)
        {
            object row = GetRow(e.RowIndex);
            if (!(Grid.Columns[e.ColumnIndex].Tag is GridColumn column) || row == null)
            {
                return;
            }
            // Raised only when a value is committed to the cell, not while the editor's value
            // changes as in DevExpress.
            CellValueChanging?.Invoke(this, new CellValueChangedEventArgs());
            // Edits of unbound cells are not reported through CustomUnboundColumnData here, as
            // DevExpress does for written values; only a property named by FieldName is written.
            PropertyDescriptor property = TypeDescriptor.GetProperties(row).Find(column.FieldName, false);
            if (property != null && !property.IsReadOnly)
            {
                property.SetValue(row, e.Value == null ? null : Convert.ChangeType(e.Value, property.PropertyType));
            }
        }

        private void Grid_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            if (e.RowIndex < 0)
            {
                return;
            }
            var appearance = new AppearanceObject
            {
                BackColor = Appearance.Row.BackColor.IsEmpty ? e.CellStyle.BackColor : Appearance.Row.BackColor,
                Font = e.CellStyle.Font ?? Grid.Font
            };
            // RowStyle is raised for every cell of a row in this stub rather than once per row as
            // in DevExpress, and only the back color and font a handler sets reach the cell.
            RowStyle?.Invoke(this, new RowStyleEventArgs(e.RowIndex, appearance));
            e.CellStyle.BackColor = appearance.BackColor;
            e.CellStyle.Font = appearance.Font;
        }

        private void Grid_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex >= 0 && e.ColumnIndex >= 0)
            {
                SetFocusedRow(e.RowIndex, true);
                RowCellClick?.Invoke(this, new RowCellClickEventArgs(Grid.Columns[e.ColumnIndex].Tag as GridColumn));
            }
        }

        private void Grid_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex >= 0)
            {
                SetFocusedRow(e.RowIndex, true);
                // Only double clicks on a row raise DoubleClick in this stub, while DevExpress
                // raises it for a double click anywhere in the view.
                DoubleClick?.Invoke(this, EventArgs.Empty);
            }
        }

        private void Grid_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex >= 0 && e.ColumnIndex >= 0 && Grid.Columns[e.ColumnIndex].Tag is GridColumn column
                && column.ColumnEdit is RepositoryItemButtonEdit button)
            {
                SetFocusedRow(e.RowIndex, true);
                button.RaiseButtonClick();
            }
        }

        private void Grid_CellToolTipTextNeeded(object sender, DataGridViewCellToolTipTextNeededEventArgs e)
        {
            if (e.RowIndex < 0 || e.ColumnIndex < 0 || m_GridControl.ToolTipController == null)
            {
                return;
            }
            Rectangle cell = Grid.GetCellDisplayRectangle(e.ColumnIndex, e.RowIndex, false);
            Point center = new Point(cell.X + cell.Width / 2, cell.Y + cell.Height / 2);
            string text = m_GridControl.ToolTipController.GetToolTipText(m_GridControl, center);
            if (text != null)
            {
                e.ToolTipText = text;
            }
        }

        private void Grid_ColumnWidthChanged(object sender, DataGridViewColumnEventArgs e)
        {
            if (!m_Building && e.Column.Tag is GridColumn column)
            {
                column.SetWidthFromGrid(e.Column.Width);
            }
        }

        private void Grid_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (!OptionsCustomization.AllowSort || !(Grid.Columns[e.ColumnIndex].Tag is GridColumn column))
            {
                return;
            }
            // A header click sorts by this column alone, toggling ascending and descending; this
            // stub has no Shift-click multi-column sort or Ctrl-click to clear, unlike DevExpress.
            ColumnSortOrder order = column.SortOrder == ColumnSortOrder.Ascending ? ColumnSortOrder.Descending : ColumnSortOrder.Ascending;
            foreach (GridColumn other in Columns)
            {
                if (other != column && other.SortOrder != ColumnSortOrder.None)
                {
                    other.ResetSortOrder();
                    if (other.GridViewColumn != null)
                    {
                        other.GridViewColumn.HeaderCell.SortGlyphDirection = SortOrder.None;
                    }
                }
            }
            SortInfo.Clear();
            column.SortOrder = order;
        }
    }
}
