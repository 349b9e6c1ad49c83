/*
 * Static helpers for DevExpress GridView: they widen the last column, find a row by object, return
 * the rows a filter lets through, and store and restore column widths and sort order in
 * HKEY_CURRENT_USER. Widths and sorting are each written as one string of "name=value;" pairs. The
 * Control overloads build the registry section and value name, then hand off to the section-based
 * overloads. Save and Restore therefore meet at the same registry value only when they get the
 * same control, view and name arguments. Restore calls can only match columns that already exist
 * in the view.
 */
namespace SELBERO.PF.CANJ1939.Classes.DataGrid
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows.Forms;
    using DevExpress.Data;
    using DevExpress.XtraGrid;
    using DevExpress.XtraGrid.Columns;
    using DevExpress.XtraGrid.Views.Base;
    using DevExpress.XtraGrid.Views.Grid;
    using DevExpress.XtraGrid.Views.Grid.ViewInfo;
    using SELBERO;
    using Microsoft.Win32;
    /// <summary>
    /// Provides methods to restore and save column width and sorting
    /// </summary>
    public static class clsGridControlUtils
    {
        /// <summary>
        /// Extends the last visible column up to the width of the entire GridView
        /// </summary>
        [Obsolete("GridControl ColumnAutoWidth und Column->FixedWidth stattdessen verwenden.")]
        public static void ExtendLastColum(GridView view)
        {
            // Any exception is caught and dropped, so this layout call does not throw to the
            // caller.
            try
            {
                if (view != null)
                {
                    GridViewInfo info = view.GetViewInfo() as GridViewInfo;
                    if (info != null)
                    {
                        // Adds the gap between the column panel width and the summed column widths
                        // to the last visible column; e.g. panel 500 and columns 460 gives +40,
                        // and a negative gap shrinks the column.
                        view.VisibleColumns[view.VisibleColumns.Count - 1].Width += info.ViewRects.ColumnPanelWidth - info.ViewRects.ColumnTotalWidth;
                    }
                }
            }
            catch
            {
            }
        }


        /// <summary>
        /// Scans the data rows in order and returns the index of the first one whose object equals
        /// row, so an Equals override on the row type decides what counts as a match.
        /// </summary>
        public static int FindRowHandleByRowObject(GridView view, Object row)
        {
            // Stays int.MinValue when row is null or no data row matches; callers must test for
            // this value.
            int iReturn = int.MinValue;
            if (row != null)
            {
                for (int i = 0; i < view.DataRowCount; i++)
                {
                    if (row.Equals(view.GetRow(i)))
                    {
                        iReturn = i;
                        break;
                    }
                }
            }
            return iReturn;
        }

        /// <summary>
        /// Returns the rows that pass the view's active filter, or the bound list itself when no
        /// filter applies; returns null when grid is null.
        /// </summary>
        public static BindingList<T> GetFilteredBindingList<T>(GridView grid) where T : class
        {
            BindingList<T> bindList = null;
            if (grid != null)
            {
                // With no filter, a disabled filter or an empty filter expression, the DataSource
                // reference itself is returned, so changes to the result change the bound list; a
                // source that is not a BindingList<T> gives null.
                if (grid.ActiveFilter == null || !grid.ActiveFilterEnabled || grid.ActiveFilter.Expression == "")
                {
                    bindList = grid.DataSource as BindingList<T>;
                }
                else
                {
                    // Otherwise a new list is filled in the view's current row order; a row that
                    // is not a T is added as a null entry.
                    BindingList<T> newList = new BindingList<T>();
                    for (int i = 0; i < grid.RowCount; i ++ )
                    {
                        newList.Add(grid.GetRow(i) as T);
                    }
                    bindList = newList;
                }


            }
            return bindList;
        }

        /// <summary>
        /// Restores the width of all columns from the windows registry
        /// </summary>
        /// <param name="section"></param>
        /// <param name="view"></param>
        /// <param name="viewname"></param>
        public static void RestoreColumnWidth(string section, GridView view, string viewname = "")
        {
            // Without an explicit viewname, the view's Name is used as the registry value name.
            if (string.IsNullOrEmpty(viewname))
            {
                viewname = view.Name;
            }

            string reg_value = SELBERO.DTM.General.ToolFunctions.GetRegValue(Registry.CurrentUser, section, viewname, "");
            // An empty value, including the passed default, restores nothing.
            if (reg_value != "" )
            {
                string[] reg_sections = reg_value.Split(';');
                // Stored names are matched against visible columns, or against all columns when
                // none are visible.
                ICollection cols = view.VisibleColumns;
                if (cols.Count == 0)
                {
                    cols = view.Columns;
                }
                foreach (string reg_section in reg_sections)
                {
                    // Pieces without exactly one '=' are skipped, including the empty piece after
                    // the trailing ';'.
                    string[] sec_parameters = reg_section.Split('=');
                    if (sec_parameters.Length == 2)
                    {
                        foreach (GridColumn gc in cols)
                        {
                            // Matching is by column Name; stored names with no matching column are
                            // ignored.
                            if (gc.Name == sec_parameters[0])
                            {
                                // The last column and fixed-size columns keep
                                // their width; an unparsable width leaves the current width in
                                // place.
                                if (gc != cols.Cast<GridColumn>().Last() && gc.OptionsColumn.AllowSize)
                                {
                                    gc.Width = SELBERO.DTM.General.ToolFunctions.ToInt(sec_parameters[1], gc.Width);                                    
                                }
                                // Only the first column with that name is considered.
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Restores the width of all columns from the windows registry
        /// </summary>
        /// <param name="ctrl"></param>
        /// <param name="view"></param>
        /// <param name="name"></param>
        public static void RestoreColumnWidth(Control ctrl, GridView view, string name = "")
        {
            string viewname = view.Name;
            // With no name, section is "Windows\<ctrl>" and value name "<ctrl>_<view>"; e.g. ctrl
            // "frmMain" and view "gvData" give "Windows\frmMain" and "frmMain_gvData". With a
            // name, section is "Windows\<name>" and the value name is the view's Name.
            if (name == "")
            {
                name = ctrl.Name;
                viewname = ctrl.Name + "_" + viewname;
            }

            string section = "Windows\\" + name;
            RestoreColumnWidth(section, view, viewname);

        }

        /// <summary>
        /// Restores the sorting from the windows registry
        /// </summary>
        /// <param name="section"></param>
        /// <param name="view"></param>
        /// <param name="viewname"></param>
        public static void RestoreSort(string section, GridView view, string viewname = "")
        {
            if (string.IsNullOrEmpty(viewname))
            {
                viewname = view.Name;
            }
            // Sorting uses its own value with "_ColumnSort" appended, e.g. "gvData_ColumnSort", so
            // it does not collide with the width value.
            viewname += "_ColumnSort";
            string reg_value = SELBERO.DTM.General.ToolFunctions.GetRegValue(Registry.CurrentUser, section, viewname, "");
            if (reg_value != "")
            {
                string[] reg_sections = reg_value.Split(';');
                ICollection cols = view.VisibleColumns;
                if (cols.Count == 0)
                {
                    cols = view.Columns;
                }
                // Current sorting is cleared only when a stored value exists, so a missing value
                // keeps the view's present sort.
                view.SortInfo.Clear();
                foreach (string reg_section in reg_sections)
                {
                    string[] sec_parameters = reg_section.Split('=');
                    if (sec_parameters.Length == 2)
                    {
                        foreach (GridColumn gc in cols)
                        {
                            if (gc.Name == sec_parameters[0])
                            {
                                // Text that does not parse falls back to None; None entries add no
                                // sort column.
                                ColumnSortOrder cso = SELBERO.DTM.General.ToolFunctions.ParseEnum(sec_parameters[1], ColumnSortOrder.None);
                                if (cso == ColumnSortOrder.None)
                                {
                                    break;
                                }
                                // Entries are added in stored order, which SaveSort wrote in
                                // SortInfo order, so sort priority is kept.
                                view.SortInfo.Add(new GridColumnSortInfo(gc, cso));
                                break;
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Restores the sorting from the windows registry
        /// </summary>
        /// <param name="ctrl"></param>
        /// <param name="view"></param>
        /// <param name="name"></param>
        public static void RestoreSort(Control ctrl, GridView view, string name = "")
        {
            string viewname = view.Name;
            // Builds the same section and value name as the RestoreColumnWidth Control overload,
            // then RestoreSort adds the sort suffix.
            if (name == "")
            {
                name = ctrl.Name;
                viewname = ctrl.Name + "_" + viewname;
            }

            string section = "Windows\\" + name;
            RestoreSort(section, view, viewname);

        }

        /// <summary>
        /// Saves the width of all columns to the windows registry
        /// </summary>
        /// <param name="section"></param>
        /// <param name="view"></param>
        /// <param name="viewname"></param>
        public static void SaveColumnWidth(string section, GridView view, string viewname = "")
        {
            if (string.IsNullOrEmpty(viewname))
            {
                viewname = view.Name;
            }
            string reg_value = "";
            // Writes every column, hidden ones too, e.g. "colA=120;colB=80;"; RestoreColumnWidth
            // matches these only against visible columns when any are visible.
            foreach (GridColumn gc in view.Columns)
            {
                reg_value += gc.Name + "=" + gc.Width.ToString() + ";";
            }
            // Replaces the whole stored value on each call.
            SELBERO.DTM.General.ToolFunctions.SetRegValue(Registry.CurrentUser, section, viewname, reg_value);
        }

        /// <summary>
        /// Saves the width of all columns to the windows registry
        /// </summary>
        /// <param name="ctrl"></param>
        /// <param name="view"></param>
        /// <param name="name"></param>
        public static void SaveColumnWidth(Control ctrl, GridView view, string name = "")
        {
            string viewname = view.Name;
            // Uses the same key naming as the Restore overloads, so matching arguments read back
            // this value.
            if (name == "")
            {
                name = ctrl.Name;
                viewname = ctrl.Name + "_" + viewname;
            }
            string section = "Windows\\" + name;
            SaveColumnWidth(section, view, viewname);
        }

        /// <summary>
        /// Saves the sorting to the windows registry
        /// </summary>
        /// <param name="section"></param>
        /// <param name="view"></param>
        /// <param name="viewname"></param>
        public static void SaveSort(string section, GridView view, string viewname = "")
        {
            if (string.IsNullOrEmpty(viewname))
            {
                viewname = view.Name;
            }
            string reg_value = "";
            viewname += "_ColumnSort";
            // Writes SortOrder enum names in SortInfo order, e.g. "colDate=Descending;";
            // RestoreSort parses them back by name.
            foreach (GridColumnSortInfo info in view.SortInfo)
            {
                reg_value += info.Column.Name + "=" + info.SortOrder.ToString() + ";";
            }
            SELBERO.DTM.General.ToolFunctions.SetRegValue(Registry.CurrentUser, section, viewname, reg_value);
        }

        /// <summary>
        /// Saves the sorting to the windows registry
        /// </summary>
        /// <param name="ctrl"></param>
        /// <param name="view"></param>
        /// <param name="name"></param>
        public static void SaveSort(Control ctrl, GridView view, string name = "")
        {
            string viewname = view.Name;
            // Same section and value-name rules as the other Control overloads; the "_ColumnSort"
            // suffix is added later by SaveSort.
            if (name == "")
            {
                name = ctrl.Name;
                viewname = ctrl.Name + "_" + viewname;
            }
            string section = "Windows\\" + name;
            SaveSort(section, view, viewname);

        }
    }
}
