/*
 * Shows a read-only grid of DTM devices and lets the user ask for a node-ID change on one of them.
 * OnInitialised registers UIDataItem_Update for the list value and for five event variables: the
 * change-button label and four column captions. It then writes an empty list value.
 * UIDataItem_Update runs on the UI thread and either rebuilds the rows from the '\n'-separated
 * list string or updates captions and the tooltip text. A single click on the icon column, or a
 * double-click on the grid, writes the focused row's system tag and then a request value.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

namespace SELBERO.PF.CanOpen.UI.Display {
    /// <summary>
    /// ComVisible(false) hides this control type from COM even when the assembly as a whole is
    /// COM-visible.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class ctrlDisplayDtmList : SELBERO.PF.BaseUi.UI.Display.ctrlBaseDisplayControl
    {
        /// <summary>
        /// Starts as "", so an initial empty list value causes no rebind, and the grid keeps its
        /// designer state.
        /// </summary>
        private string m_DtmListValue = "";
        /// <summary>
        /// Stays "" until the ButtonSetDtmNodeId event label arrives, so icon tooltips are empty
        /// text until then.
        /// </summary>
        private string m_ChangeNodeIdTooltip = "";

        #region "Constructor"

        /// <summary>
        /// The name given to the base is the same one used as the second argument when
        /// OnInitialised clears the list value.
        /// </summary>
        public ctrlDisplayDtmList() : base(DTM.VAR.MenuDTMList.ToString()) {

            InitializeComponent();

            HelpContextId = "html\\DtmList.html";

            // These grid handlers are attached after InitializeComponent, because gridView exists
            // only from then on. The tooltip handler is wired inside InitializeComponent instead.
            gridView.CustomUnboundColumnData += gridView_CustomUnboundColumnData;
            gridView.RowCellClick += gridView_RowCellClick;
            gridView.DoubleClick += gridView_DoubleClick;
        }

        #endregion

        #region "Events Function"
        /// <summary>
        /// Shared by the icon-cell click and the double-click handlers. It takes the row from
        /// FocusedRowHandle, not from the event arguments.
        /// </summary>
        private void btChangeAddress_Click(object sender, EventArgs e)
        {
            // Int32.MinValue is the grid's invalid row handle, meaning no row is focused.
            if (gridView.FocusedRowHandle != Int32.MinValue)
            {
                // Non-data rows give no DtmInfo, and nothing is sent for them.
                var dtmInfo = gridView.GetRow(gridView.FocusedRowHandle) as Dtm.DataItems.DtmInfo;
                if (dtmInfo != null)
                {
                    // The device tag is written before the request below, so it is already set
                    // when the request is handled.
                    WriteVariable(SELBERO.BaseUI.enumDataset.LocalParameter_SettingUI, DTM.VAR.DisplayConfiguration.ToString(), DTM.VAR.VarChildSystemTag.ToString(), dtmInfo.SystemTag);
                    // ButtonSetDtmNodeId is also registered as an event variable in OnInitialised,
                    // and the label that arrives through that registration becomes the icon
                    // tooltip.
                    WriteVariable(SELBERO.BaseUI.enumDataset.LocalParameter_SettingUI, DTM.VAR.DisplayConfiguration.ToString(), DTM.VAR.ButtonSetDtmNodeId.ToString(), "CHANGENODEID_SHOWUI");
                }
            }
        }
        #endregion
        #region "Override"
        protected override void Dispose(bool disposing)
        {
            // Contained components, here the tooltip controller, are disposed only on explicit
            // disposal. A finalizer call passes false and skips them.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion
        #region "Private Method"
        protected override void OnInitialised()
        {
            base.OnInitialised();

            // Only this registration uses enValue, so it alone reaches the list-rebinding branch.
            // The five enEvent registrations below deliver labels.
            DisplayManager.AddUIDataItem(SELBERO.BaseUI.enumDataset.LocalParameter_SettingUI, DTM.VAR.VarDtmList.ToString(),
                UIDataItem_Update, SELBERO.BaseUI.Classes.enumVarAttribute.enValue);
            DisplayManager.AddUIDataItem(SELBERO.BaseUI.enumDataset.LocalParameter_SettingUI, DTM.VAR.ButtonSetDtmNodeId.ToString(),
                UIDataItem_Update, SELBERO.BaseUI.Classes.enumVarAttribute.enEvent);
            DisplayManager.AddUIDataItem(SELBERO.BaseUI.enumDataset.LocalParameter_SettingUI, DTM.VAR.LabelNodeId.ToString(),
                UIDataItem_Update, SELBERO.BaseUI.Classes.enumVarAttribute.enEvent);
            DisplayManager.AddUIDataItem(SELBERO.BaseUI.enumDataset.LocalParameter_SettingUI, DTM.VAR.LabelDevice.ToString(),
                UIDataItem_Update, SELBERO.BaseUI.Classes.enumVarAttribute.enEvent);
            DisplayManager.AddUIDataItem(SELBERO.BaseUI.enumDataset.LocalParameter_SettingUI, DTM.VAR.LabelTag.ToString(),
                UIDataItem_Update, SELBERO.BaseUI.Classes.enumVarAttribute.enEvent);
            DisplayManager.AddUIDataItem(SELBERO.BaseUI.enumDataset.LocalParameter_SettingUI, DTM.VAR.LabelVendor.ToString(),
                UIDataItem_Update, SELBERO.BaseUI.Classes.enumVarAttribute.enEvent);
            
            // Runs after all registrations. Because m_DtmListValue already starts as "", an empty
            // value reaching UIDataItem_Update leaves the grid untouched.
            WriteVariable(SELBERO.BaseUI.enumDataset.LocalParameter_SettingUI, DTM.VAR.MenuDTMList.ToString(), DTM.VAR.VarDtmList.ToString(), "");
        }
        #endregion
        #region "Variable Events"
        void gridView_CustomUnboundColumnData(object sender, CustomColumnDataEventArgs e)
        {
            // AbsoluteIndex 0 is gridChangeNodeId, the first column added in InitializeComponent.
            // It is unbound, so every row shows the same icon. Reordering the Columns collection
            // breaks this check and those in the click and tooltip handlers.
            if (e.Column.AbsoluteIndex == 0)
            {
                e.Value = CanOpen.Properties.Resources.ChangeNodeId;
            }
        }        
        #endregion
        #region "Grid Events"
        void gridView_DoubleClick(object sender, EventArgs e)
        {
            // Acts on whichever row is focused, so a double-click on the header or on empty grid
            // space still targets the previously focused row.
            btChangeAddress_Click(sender, e);
        }
        void gridView_RowCellClick(object sender, DevExpress.XtraGrid.Views.Grid.RowCellClickEventArgs e)
        {
            // Only the icon cell reacts to a single click. Other cells need a double-click.
            if (e.Column.AbsoluteIndex == 0)
            {
                // Only the sender and arguments are forwarded. The target row is still read from
                // FocusedRowHandle.
                btChangeAddress_Click(sender, e);
            }
        } 
        #endregion
        #region "UIDataItem Events"
        /// <summary>
        /// One handler serves all six registrations. It branches first on the attribute and then,
        /// for events, on the variable name.
        /// </summary>
        void UIDataItem_Update(SELBERO.BaseUI.Classes.UIDataItem item, SELBERO.BaseUI.Classes.enumVarAttribute attribute)
        {

            // Updates can still arrive after the panel is disposed. BeginInvoke or grid access
            // would then throw.
            if (!IsDisposed)
            {
                // Updates may come from a non-UI thread. The call is re-posted to the UI thread,
                // and the return stops the body from also running here.
                if (InvokeRequired)
                {
                    // BeginInvoke does not wait, so the caller returns before the grid changes.
                    // The item is read only when the posted call runs.
                    BeginInvoke(new Action<SELBERO.BaseUI.Classes.UIDataItem, SELBERO.BaseUI.Classes.enumVarAttribute>(UIDataItem_Update), item, attribute);
                    return;
                }

                switch (attribute)
                {
                    case SELBERO.BaseUI.Classes.enumVarAttribute.enValue:
                        // The list arrives as one string. An unchanged string is skipped, so the
                        // grid is rebound only when the list really changes, and focus and scroll
                        // position survive repeated identical updates.
                        if (m_DtmListValue != item.Value.ToString())
                        {
                            m_DtmListValue = item.Value.ToString();
                            // A new list is built on every change, and assigning it as DataSource
                            // is what replaces the shown rows.
                            List<Dtm.DataItems.DtmInfo> lst = new List<SELBERO.PF.CanOpen.Dtm.DataItems.DtmInfo>();
                            // "".Split would return one empty element and so one blank row. An
                            // empty value therefore binds an empty list instead.
                            if (m_DtmListValue != "")
                            {
                                // Each '\n'-separated entry becomes one row, in the order
                                // received. A trailing '\n' yields a final empty entry that is
                                // still passed to DtmInfo.
                                string[] csvLines = m_DtmListValue.Split('\n');

                                // For example, "A\nB" gives the entries {"A","B"} and two rows,
                                // while "A\n" gives {"A",""}, which still produces two rows.
                                foreach (string csvLine in csvLines)
                                {
                                    lst.Add(new Dtm.DataItems.DtmInfo(csvLine));
                                }
                            }

                            // Any new list, including an empty one, replaces all rows currently
                            // shown.
                            gridData.DataSource = lst;
                        }
                        break;
                    case SELBERO.BaseUI.Classes.enumVarAttribute.enEvent:
                        // Names are matched as strings against the five registered variables. An
                        // unmatched event name changes nothing.
                        if (item.VariableName == DTM.VAR.ButtonSetDtmNodeId.ToString())
                        {
                            // This label is used only as the icon column's tooltip text.
                            m_ChangeNodeIdTooltip = item.Label;
                        }
                        else if (item.VariableName == DTM.VAR.LabelNodeId.ToString())
                        {
                            // Only the four data columns get captions from labels. The icon column
                            // keeps its designer caption " ".
                            gridNodeId.Caption = item.Label;
                        }
                        else if (item.VariableName == DTM.VAR.LabelDevice.ToString())
                        {
                            gridDevice.Caption = item.Label;
                        }
                        else if (item.VariableName == DTM.VAR.LabelTag.ToString())
                        {
                            gridDeviceTag.Caption = item.Label;
                        }
                        else if (item.VariableName == DTM.VAR.LabelVendor.ToString())
                        {
                            gridVendor.Caption = item.Label;
                        }
                        break;
                }
            }

        }
        #endregion
        #region "Tooltip"
        /// <summary>
        /// Wired to toolTipController in InitializeComponent, and gridData uses that controller. It
        /// runs when the pointer rests over the grid.
        /// </summary>
        void toolTipController_GetActiveObjectInfo(object sender, DevExpress.Utils.ToolTipControllerGetActiveObjectInfoEventArgs e)
        {
            // A tooltip already supplied by another handler is left alone.
            if (e.Info == null && e.SelectedControl == gridData)
            {
                // gridData's only view is gridView, so this cast yields that view.
                var view = gridData.FocusedView as DevExpress.XtraGrid.Views.Grid.GridView;
                // Hit-tests the pointer position in grid-control coordinates to find the row and
                // column under it.
                var hitinfo = view.CalcHitInfo(e.ControlMousePosition);
                // InRowCell rules out headers and empty space, so the column check applies only to
                // data cells of the icon column.
                if (hitinfo.InRowCell && hitinfo.Column.AbsoluteIndex == 0)
                {
                    // The key differs per row, so the tooltip controller treats each icon cell as
                    // a separate object.
                    string key = hitinfo.RowHandle.ToString() + " - " + hitinfo.Column.ToString();
                    // For row handle 3, the key starts with "3 - ", followed by the column's text.
                    // The tooltip text is the label last received for ButtonSetDtmNodeId.
                    e.Info = new DevExpress.Utils.ToolTipControlInfo(key, m_ChangeNodeIdTooltip);
                }
            }
        } 
        #endregion

        #region Windows Form Designer generated code

        private DevExpress.XtraGrid.Views.Grid.GridView gridView;
        private GridColumn gridNodeId;
        private GridColumn gridDeviceTag;
        private GridColumn gridDevice;
        private GridColumn gridVendor;
        private DevExpress.XtraGrid.GridControl gridData;
        private DevExpress.Utils.ToolTipController toolTipController;
        /// <summary>
        /// Added first to gridView.Columns, which gives it AbsoluteIndex 0.
        /// </summary>
        private DevExpress.XtraGrid.Columns.GridColumn gridChangeNodeId;
        /// <summary>
        /// Set as the ColumnEdit of gridChangeNodeId, so each cell shows the image object returned
        /// for that column as a picture.
        /// </summary>
        private DevExpress.XtraEditors.Repository.RepositoryItemPictureEdit repositoryItemPictureEdit1;

        /// <summary>
        /// Owns the tooltip controller created in InitializeComponent, and is released by
        /// Dispose(true).
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary> 
        /// 디자이너 지원에 필요한 메서드입니다. 
        /// 이 메서드의 내용을 코드 편집기로 수정하지 마십시오.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.gridData = new DevExpress.XtraGrid.GridControl();
            this.gridView = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridChangeNodeId = new DevExpress.XtraGrid.Columns.GridColumn();
            this.repositoryItemPictureEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemPictureEdit();
            this.gridNodeId = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridDeviceTag = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridDevice = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridVendor = new DevExpress.XtraGrid.Columns.GridColumn();
            this.toolTipController = new DevExpress.Utils.ToolTipController(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.gridData)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemPictureEdit1)).BeginInit();
            this.SuspendLayout();
            // 
            // gridData
            // 
            this.gridData.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gridData.Location = new System.Drawing.Point(0, 0);
            this.gridData.MainView = this.gridView;
            this.gridData.Name = "gridData";
            this.gridData.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemPictureEdit1});
            this.gridData.Size = new System.Drawing.Size(514, 203);
            this.gridData.TabIndex = 87;
            this.gridData.ToolTipController = this.toolTipController;
            this.gridData.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridView});
            // 
            // gridView
            // 
            this.gridView.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.gridChangeNodeId,
            this.gridNodeId,
            this.gridDeviceTag,
            this.gridDevice,
            this.gridVendor});
            this.gridView.GridControl = this.gridData;
            this.gridView.Name = "gridView";
            this.gridView.OptionsBehavior.Editable = false;
            this.gridView.OptionsCustomization.AllowColumnMoving = false;
            this.gridView.OptionsCustomization.AllowColumnResizing = false;
            this.gridView.OptionsCustomization.AllowFilter = false;
            this.gridView.OptionsCustomization.AllowGroup = false;
            this.gridView.OptionsCustomization.AllowQuickHideColumns = false;
            this.gridView.OptionsCustomization.AllowSort = false;
            this.gridView.OptionsView.ShowGroupPanel = false;
            this.gridView.RowHeight = 22;
            // 
            // gridChangeNodeId
            // 
            this.gridChangeNodeId.Caption = " ";
            this.gridChangeNodeId.ColumnEdit = this.repositoryItemPictureEdit1;
            this.gridChangeNodeId.FieldName = "gridChangeNodeId";
            this.gridChangeNodeId.MaxWidth = 22;
            this.gridChangeNodeId.MinWidth = 22;
            this.gridChangeNodeId.Name = "gridChangeNodeId";
            this.gridChangeNodeId.OptionsColumn.AllowEdit = false;
            this.gridChangeNodeId.OptionsColumn.AllowSize = false;
            this.gridChangeNodeId.UnboundType = DevExpress.Data.UnboundColumnType.Object;
            this.gridChangeNodeId.Visible = true;
            this.gridChangeNodeId.VisibleIndex = 0;
            this.gridChangeNodeId.Width = 22;
            // 
            // repositoryItemPictureEdit1
            // 
            this.repositoryItemPictureEdit1.Name = "repositoryItemPictureEdit1";
            // 
            // gridNodeId
            // 
            this.gridNodeId.Caption = "Node id";
            this.gridNodeId.FieldName = "NodeId";
            this.gridNodeId.Name = "gridNodeId";
            this.gridNodeId.OptionsColumn.AllowEdit = false;
            this.gridNodeId.OptionsColumn.AllowFocus = false;
            this.gridNodeId.Visible = true;
            this.gridNodeId.VisibleIndex = 1;
            this.gridNodeId.Width = 47;
            // 
            // gridDeviceTag
            // 
            this.gridDeviceTag.Caption = "Tag";
            this.gridDeviceTag.FieldName = "Tag";
            this.gridDeviceTag.Name = "gridDeviceTag";
            this.gridDeviceTag.OptionsColumn.AllowEdit = false;
            this.gridDeviceTag.OptionsColumn.AllowFocus = false;
            this.gridDeviceTag.Visible = true;
            this.gridDeviceTag.VisibleIndex = 2;
            this.gridDeviceTag.Width = 128;
            // 
            // gridDevice
            // 
            this.gridDevice.Caption = "Device";
            this.gridDevice.FieldName = "Name";
            this.gridDevice.Name = "gridDevice";
            this.gridDevice.OptionsColumn.AllowEdit = false;
            this.gridDevice.OptionsColumn.AllowFocus = false;
            this.gridDevice.Visible = true;
            this.gridDevice.VisibleIndex = 3;
            this.gridDevice.Width = 128;
            // 
            // gridVendor
            // 
            this.gridVendor.Caption = "Vendor";
            this.gridVendor.FieldName = "Vendor";
            this.gridVendor.Name = "gridVendor";
            this.gridVendor.OptionsColumn.AllowEdit = false;
            this.gridVendor.OptionsColumn.AllowFocus = false;
            this.gridVendor.Visible = true;
            this.gridVendor.VisibleIndex = 4;
            this.gridVendor.Width = 133;
            // 
            // toolTipController
            // 
            this.toolTipController.GetActiveObjectInfo += new DevExpress.Utils.ToolTipControllerGetActiveObjectInfoEventHandler(this.toolTipController_GetActiveObjectInfo);
            // 
            // ctrlDisplayDtmList
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScroll = true;
            this.Controls.Add(this.gridData);
            this.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "ctrlDisplayDtmList";
            this.Size = new System.Drawing.Size(517, 206);
            this.Controls.SetChildIndex(this.gridData, 0);
            ((System.ComponentModel.ISupportInitialize)(this.gridData)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemPictureEdit1)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

    }
}
