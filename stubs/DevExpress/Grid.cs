// Stand-in for the DevExpress XtraGrid (GridControl, GridView, GridColumn and their events) that 002's
// and 003's screens use, doing the work on a WinForms DataGridView in virtual mode: rows come from the
// data source's properties by field name, unbound cells from CustomUnboundColumnData.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;

namespace DevExpress.XtraGrid
{
    public class GridLevelNode
    {
        public string RelationName { get; set; }
    }

    public class GridLevelTree
    {
        public List<GridLevelNode> Nodes { get; } = new List<GridLevelNode>();
    }

    public class GridColumnSortInfo
    {
        public GridColumnSortInfo(GridColumn column, ColumnSortOrder sortOrder)
        {
            Column = column;
            SortOrder = sortOrder;
        }

        public GridColumn Column { get; }

        public ColumnSortOrder SortOrder { get; }
    }

    /// <summary>
    /// The grid control: hosts the DataGridView that its main view fills.
    /// </summary>
    public class GridControl : UserControl, ISupportInitialize
    {
        internal const int InvalidRowHandle = int.MinValue;

        private BaseView m_MainView;
        private object m_DataSource;

        public GridControl()
        {
            Grid = new DataGridView
            {
                Dock = DockStyle.Fill,
                VirtualMode = true,
                AutoGenerateColumns = false,
                AllowUserToAddRows = false,
                AllowUserToDeleteRows = false,
                RowHeadersVisible = false,
                SelectionMode = DataGridViewSelectionMode.FullRowSelect,
                MultiSelect = false,
                ShowCellToolTips = true
            };
            Controls.Add(Grid);
        }

        internal DataGridView Grid { get; }

        public BaseView MainView
        {
            get { return m_MainView; }
            set
            {
                m_MainView = value;
                (value as GridView)?.Attach(this);
            }
        }

        /// <summary>
        /// Always the main view in this stub, while in DevExpress this is the view that has focus,
        /// which can be a detail view.
        /// </summary>
        public BaseView FocusedView => m_MainView;

        public RepositoryItemCollection RepositoryItems { get; } = new RepositoryItemCollection();

        public List<BaseView> ViewCollection { get; } = new List<BaseView>();

        public GridLevelTree LevelTree { get; } = new GridLevelTree();

        public ToolTipController ToolTipController { get; set; }

        public object DataSource
        {
            get { return m_DataSource; }
            set
            {
                if (m_DataSource is IBindingList old)
                {
                    old.ListChanged -= DataSource_ListChanged;
                }
                m_DataSource = value;
                if (m_DataSource is IBindingList list)
                {
                    list.ListChanged += DataSource_ListChanged;
                }
                (m_MainView as GridView)?.RefreshData();
            }
        }

        private void DataSource_ListChanged(object sender, ListChangedEventArgs e)
        {
            (m_MainView as GridView)?.RefreshData();
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
            (m_MainView as GridView)?.BuildColumns();
        }
    }
}

namespace DevExpress.XtraGrid.Columns
{
    public class OptionsColumn
    {
        public bool AllowEdit { get; set; } = true;

        public bool AllowSize { get; set; } = true;

        public bool AllowFocus { get; set; } = true;

        public bool FixedWidth { get; set; }

        public bool ReadOnly { get; set; }
    }

    /// <summary>
    /// One grid column; its settings go straight to the DataGridView column it is shown in.
    /// </summary>
    public class GridColumn
    {
        private string m_Caption = "";
        private bool m_Visible;
        private int m_Width = 75;
        private ColumnSortOrder m_SortOrder;

        internal GridView View { get; set; }

        internal DataGridViewColumn GridViewColumn { get; set; }

        public string Name { get; set; }

        public string FieldName { get; set; } = "";

        public string ToolTip { get; set; }

        public RepositoryItem ColumnEdit { get; set; }

        public StringAlignment ImageAlignment { get; set; }

        public int MaxWidth { get; set; }

        public int MinWidth { get; set; }

        public UnboundColumnType UnboundType { get; set; }

        public int VisibleIndex { get; set; } = -1;

        public OptionsColumn OptionsColumn { get; } = new OptionsColumn();

        public AppearanceObject AppearanceCell { get; } = new AppearanceObject();

        public int AbsoluteIndex => View == null ? -1 : View.Columns.IndexOf(this);

        public string Caption
        {
            get { return m_Caption; }
            set
            {
                m_Caption = value;
                if (GridViewColumn != null)
                {
                    GridViewColumn.HeaderText = value;
                }
            }
        }

        public bool Visible
        {
            get { return m_Visible; }
            set
            {
                m_Visible = value;
                // Hiding a column leaves VisibleIndex as it was in this stub, while DevExpress
                // sets it to -1 when a column is hidden.
                if (value && VisibleIndex < 0 && View != null)
                {
                    VisibleIndex = View.Columns.Max(c => c.VisibleIndex) + 1;
                }
                if (GridViewColumn != null)
                {
                    GridViewColumn.Visible = value;
                }
            }
        }

        public int Width
        {
            get { return m_Width; }
            set
            {
                m_Width = value;
                if (GridViewColumn != null && GridViewColumn.Width != value)
                {
                    GridViewColumn.Width = value;
                }
            }
        }

        public ColumnSortOrder SortOrder
        {
            get { return m_SortOrder; }
            set
            {
                m_SortOrder = value;
                View?.SetSortOrder(this, value);
            }
        }

        internal void SetWidthFromGrid(int width)
        {
            m_Width = width;
        }

        internal void ResetSortOrder()
        {
            m_SortOrder = ColumnSortOrder.None;
        }

        public override string ToString()
        {
            return string.IsNullOrEmpty(m_Caption) ? FieldName : m_Caption;
        }
    }

    public class GridColumnCollection : IEnumerable<GridColumn>, ICollection
    {
        private readonly List<GridColumn> m_Columns = new List<GridColumn>();
        private readonly GridView m_View;

        internal GridColumnCollection(GridView view)
        {
            m_View = view;
        }

        public int Count => m_Columns.Count;

        bool ICollection.IsSynchronized => false;

        object ICollection.SyncRoot => m_Columns;

        void ICollection.CopyTo(Array array, int index)
        {
            ((ICollection)m_Columns).CopyTo(array, index);
        }

        public GridColumn this[int index] => m_Columns[index];

        internal int IndexOf(GridColumn column)
        {
            return m_Columns.IndexOf(column);
        }

        public GridColumn Add()
        {
            var column = new GridColumn { View = m_View };
            m_Columns.Add(column);
            m_View.BuildColumns();
            return column;
        }

        public void AddRange(GridColumn[] columns)
        {
            foreach (GridColumn column in columns)
            {
                column.View = m_View;
                m_Columns.Add(column);
            }
            m_View.BuildColumns();
        }

        public IEnumerator<GridColumn> GetEnumerator()
        {
            return m_Columns.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return m_Columns.GetEnumerator();
        }
    }
}

namespace DevExpress.XtraGrid.Views.Base
{
    public enum ShowButtonModeEnum { ShowAlways }

    public enum ScrollVisibility { Never }

    public class BaseView : Component, ISupportInitialize
    {
        public string Name { get; set; }

        public virtual void BeginInit()
        {
        }

        public virtual void EndInit()
        {
        }
    }

    public class ViewFilter
    {
        /// <summary>
        /// Always empty in this stub, whatever filter is set, while DevExpress gives the text of
        /// the active filter.
        /// </summary>
        public string Expression => "";
    }

    /// <summary>
    /// Unlike DevExpress, these arguments carry no row handle, list index or row object, nor
    /// whether a value is read or written, so a handler cannot tell which row it serves.
    /// </summary>
    public class CustomColumnDataEventArgs : EventArgs
    {
        public CustomColumnDataEventArgs(GridColumn column)
        {
            Column = column;
        }

        public GridColumn Column { get; }

        public object Value { get; set; }
    }

    public delegate void CustomColumnDataEventHandler(object sender, CustomColumnDataEventArgs e);

    /// <summary>
    /// Empty in this stub, while DevExpress hands the row handle, column and new value to
    /// CellValueChanging handlers.
    /// </summary>
    public class CellValueChangedEventArgs : EventArgs
    {
    }

    public delegate void CellValueChangedEventHandler(object sender, CellValueChangedEventArgs e);

    public class FocusedRowChangedEventArgs : EventArgs
    {
        public FocusedRowChangedEventArgs(int focusedRowHandle)
        {
            FocusedRowHandle = focusedRowHandle;
        }

        public int FocusedRowHandle { get; }
    }

    public delegate void FocusedRowChangedEventHandler(object sender, FocusedRowChangedEventArgs e);
}

namespace DevExpress.XtraGrid.Views.Grid.ViewInfo
{
    public class GridHitInfo
    {
        public bool InRowCell { get; internal set; }

        /// <summary>
        /// Set only for points on a data cell in this stub, while DevExpress also gives the column
        /// for a hit on its header.
        /// </summary>
        public GridColumn Column { get; internal set; }

        public int RowHandle { get; internal set; } = GridControl.InvalidRowHandle;
    }

    public class GridViewRects
    {
        public int ColumnPanelWidth { get; internal set; }

        public int ColumnTotalWidth { get; internal set; }
    }

    public class GridViewInfo
    {
        public GridViewRects ViewRects { get; } = new GridViewRects();
    }
}
