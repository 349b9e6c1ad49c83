/*
 * Shows a grid of CAN devices, rebuilt from a newline-separated text value that arrives through a
 * bound data item, with column captions and a tooltip text also supplied by bound label items. The
 * constructor links the scan label and buttons to their variables and hooks the grid events.
 * OnInitialised runs after the base's asynchronous initialisation and registers UIDataItem_Update
 * for the device list, the baud rate, the tooltip text and the eight column captions.
 * UIDataItem_Update moves onto the UI thread and dispatches by attribute and variable name.
 * Clicking the icon column or double-clicking the grid opens an address dialog for the focused
 * row, and any changed value is written back as a CSV line, while the search buttons write 1 or 0
 * to the scan state variable.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using SELBERO.PF.CanOpen.Dtm.DataItems;
using SELBERO.PF.CanOpen.UI.Forms;
using SELBERO.PF.BaseUi.UI.Display;
using SELBERO.BaseUI.Classes;
using SELBERO.PF.CanOpen.Properties;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.Utils;

namespace SELBERO.PF.CanOpen.UI.Display
{
    using DTM = SELBERO.PF.CanOpen.DTM;

    /// <summary>
    /// Control zur Anzeige von Display "DeviceList".
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class ctrlDisplayDeviceList : ctrlBaseDisplayControl
    {
        // Zeichenfolge von Device-Liste in csv-Format.
        private string m_DeviceListValue = "";
        // Beschriftung für des ChangeNodeId-Button
        private string m_ChangeNodeIdTooltip = "";
        // Baudraten DataItem
        private UIDataItem m_BaudrateItem;

        #region Designer Generated Code

        /// <summary>
        /// Owns the tooltip controller, which is created with this container, so disposing the
        /// container also releases it.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView;
        private DevExpress.XtraGrid.Columns.GridColumn gridNodeId;
        private DevExpress.XtraGrid.Columns.GridColumn gridDevice;
        private DevExpress.XtraGrid.Columns.GridColumn gridProductCode;
        private DevExpress.XtraGrid.GridControl gridData;
        private DevExpress.Utils.ToolTipController toolTipController;
        private DevExpress.XtraGrid.Columns.GridColumn gridSerial;
        private DevExpress.XtraGrid.Columns.GridColumn gridVendorId;
        private DevExpress.XtraGrid.Columns.GridColumn gridHeartbeat;
        private DevExpress.XtraGrid.Columns.GridColumn gridCodNMTState;
        private DevExpress.XtraGrid.Columns.GridColumn gridRevision;
        private BaseUI.GenericControl.BaseButton btUnconfiguredNode;
        private BaseUI.GenericControl.BaseButton btSearchDevices;
        private BaseUI.GenericControl.BaseLabel lblScanState;
        private BaseUI.GenericControl.BaseButton btStopSearchDevices;
        /// <summary>
        /// Unbound object column that holds the change icon; several handlers identify it only by
        /// AbsoluteIndex 0, so its position in the Columns.AddRange call must stay first.
        /// </summary>
        private DevExpress.XtraGrid.Columns.GridColumn gridChangeNodeId;
        private DevExpress.XtraEditors.Repository.RepositoryItemPictureEdit repositoryItemPictureEdit1;

        /// <summary>
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The container exists only after InitializeComponent has run, hence the null check;
            // managed children are released only on an explicit Dispose, not from a finaliser.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The view is read-only and forbids sorting, filtering, grouping and column moving, so
        /// rows stay in the order of the device list text and column 0 keeps its index.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ctrlDisplayDeviceList));
            this.gridData = new DevExpress.XtraGrid.GridControl();
            this.gridView = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridChangeNodeId = new DevExpress.XtraGrid.Columns.GridColumn();
            this.repositoryItemPictureEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemPictureEdit();
            this.gridNodeId = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridDevice = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridSerial = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridProductCode = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridRevision = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridVendorId = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridCodNMTState = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridHeartbeat = new DevExpress.XtraGrid.Columns.GridColumn();
            this.toolTipController = new DevExpress.Utils.ToolTipController(this.components);
            this.btUnconfiguredNode = new SELBERO.BaseUI.GenericControl.BaseButton();
            this.btSearchDevices = new SELBERO.BaseUI.GenericControl.BaseButton();
            this.lblScanState = new SELBERO.BaseUI.GenericControl.BaseLabel();
            this.btStopSearchDevices = new SELBERO.BaseUI.GenericControl.BaseButton();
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
            this.gridData.Size = new System.Drawing.Size(725, 179);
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
            this.gridDevice,
            this.gridSerial,
            this.gridProductCode,
            this.gridRevision,
            this.gridVendorId,
            this.gridCodNMTState,
            this.gridHeartbeat});
            this.gridView.GridControl = this.gridData;
            this.gridView.Name = "gridView";
            this.gridView.OptionsBehavior.Editable = false;
            this.gridView.OptionsCustomization.AllowColumnMoving = false;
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
            this.gridChangeNodeId.FieldName = "ChangeNodeId";
            this.gridChangeNodeId.ImageAlignment = System.Drawing.StringAlignment.Center;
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
            this.repositoryItemPictureEdit1.InitialImage = ((System.Drawing.Image)(resources.GetObject("repositoryItemPictureEdit1.InitialImage")));
            this.repositoryItemPictureEdit1.Name = "repositoryItemPictureEdit1";
            // 
            // gridNodeId
            // 
            this.gridNodeId.AppearanceCell.Options.UseTextOptions = true;
            this.gridNodeId.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.gridNodeId.Caption = "Node id";
            this.gridNodeId.FieldName = "NodeId";
            this.gridNodeId.Name = "gridNodeId";
            this.gridNodeId.OptionsColumn.AllowEdit = false;
            this.gridNodeId.OptionsColumn.AllowFocus = false;
            this.gridNodeId.OptionsColumn.FixedWidth = true;
            this.gridNodeId.Visible = true;
            this.gridNodeId.VisibleIndex = 1;
            this.gridNodeId.Width = 47;
            // 
            // gridDevice
            // 
            this.gridDevice.Caption = "Device";
            this.gridDevice.FieldName = "DeviceName";
            this.gridDevice.Name = "gridDevice";
            this.gridDevice.OptionsColumn.AllowEdit = false;
            this.gridDevice.OptionsColumn.AllowFocus = false;
            this.gridDevice.OptionsColumn.FixedWidth = true;
            this.gridDevice.Visible = true;
            this.gridDevice.VisibleIndex = 2;
            this.gridDevice.Width = 165;
            // 
            // gridSerial
            // 
            this.gridSerial.Caption = "Serial";
            this.gridSerial.FieldName = "Serial";
            this.gridSerial.Name = "gridSerial";
            this.gridSerial.OptionsColumn.AllowEdit = false;
            this.gridSerial.OptionsColumn.AllowFocus = false;
            this.gridSerial.OptionsColumn.FixedWidth = true;
            this.gridSerial.Visible = true;
            this.gridSerial.VisibleIndex = 3;
            this.gridSerial.Width = 77;
            // 
            // gridProductCode
            // 
            this.gridProductCode.Caption = "Productcode";
            this.gridProductCode.FieldName = "ProductCode";
            this.gridProductCode.Name = "gridProductCode";
            this.gridProductCode.OptionsColumn.AllowEdit = false;
            this.gridProductCode.OptionsColumn.AllowFocus = false;
            this.gridProductCode.OptionsColumn.FixedWidth = true;
            this.gridProductCode.Visible = true;
            this.gridProductCode.VisibleIndex = 4;
            this.gridProductCode.Width = 93;
            // 
            // gridRevision
            // 
            this.gridRevision.Caption = "Revision";
            this.gridRevision.FieldName = "RevisionId";
            this.gridRevision.Name = "gridRevision";
            this.gridRevision.OptionsColumn.AllowEdit = false;
            this.gridRevision.OptionsColumn.AllowFocus = false;
            this.gridRevision.OptionsColumn.FixedWidth = true;
            this.gridRevision.Visible = true;
            this.gridRevision.VisibleIndex = 5;
            // 
            // gridVendorId
            // 
            this.gridVendorId.Caption = "Vendor id";
            this.gridVendorId.FieldName = "VendorId";
            this.gridVendorId.Name = "gridVendorId";
            this.gridVendorId.OptionsColumn.AllowEdit = false;
            this.gridVendorId.OptionsColumn.AllowFocus = false;
            this.gridVendorId.OptionsColumn.FixedWidth = true;
            this.gridVendorId.Visible = true;
            this.gridVendorId.VisibleIndex = 6;
            this.gridVendorId.Width = 73;
            // 
            // gridCodNMTState
            // 
            this.gridCodNMTState.Caption = "NMT state";
            this.gridCodNMTState.FieldName = "NMTState";
            this.gridCodNMTState.Name = "gridCodNMTState";
            this.gridCodNMTState.OptionsColumn.AllowEdit = false;
            this.gridCodNMTState.OptionsColumn.AllowFocus = false;
            this.gridCodNMTState.OptionsColumn.FixedWidth = true;
            this.gridCodNMTState.Visible = true;
            this.gridCodNMTState.VisibleIndex = 7;
            // 
            // gridHeartbeat
            // 
            this.gridHeartbeat.Caption = "Heartbeat";
            this.gridHeartbeat.FieldName = "Heartbeat";
            this.gridHeartbeat.Name = "gridHeartbeat";
            this.gridHeartbeat.OptionsColumn.AllowEdit = false;
            this.gridHeartbeat.OptionsColumn.AllowFocus = false;
            this.gridHeartbeat.Visible = true;
            this.gridHeartbeat.VisibleIndex = 8;
            this.gridHeartbeat.Width = 260;
            // 
            // toolTipController
            // 
            this.toolTipController.GetActiveObjectInfo += new DevExpress.Utils.ToolTipControllerGetActiveObjectInfoEventHandler(this.toolTipController_GetActiveObjectInfo);
            // 
            // btUnconfiguredNode
            // 
            this.btUnconfiguredNode.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btUnconfiguredNode.Location = new System.Drawing.Point(498, 185);
            this.btUnconfiguredNode.Name = "btUnconfiguredNode";
            this.btUnconfiguredNode.OnlyLabelObserver = true;
            this.btUnconfiguredNode.ReadOnlyColor = System.Drawing.Color.Empty;
            this.btUnconfiguredNode.Size = new System.Drawing.Size(227, 26);
            this.btUnconfiguredNode.TabIndex = 147;
            this.btUnconfiguredNode.Text = "#nicht konfigurierte Knoten suchen#";
            this.btUnconfiguredNode.UseValueColor = true;
            this.btUnconfiguredNode.UseVisualStyleBackColor = true;
            this.btUnconfiguredNode.ValueColor = System.Drawing.Color.Empty;
            this.btUnconfiguredNode.Visible = false;
            this.btUnconfiguredNode.Click += new System.EventHandler(this.btUnconfiguredNode_Click);
            // 
            // btSearchDevices
            // 
            this.btSearchDevices.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btSearchDevices.Location = new System.Drawing.Point(589, 184);
            this.btSearchDevices.Name = "btSearchDevices";
            this.btSearchDevices.ReadOnlyColor = System.Drawing.Color.Empty;
            this.btSearchDevices.Size = new System.Drawing.Size(136, 26);
            this.btSearchDevices.TabIndex = 148;
            this.btSearchDevices.Text = "#Geräte suchen#";
            this.btSearchDevices.UseValueColor = true;
            this.btSearchDevices.UseVisualStyleBackColor = true;
            this.btSearchDevices.ValueColor = System.Drawing.Color.Empty;
            this.btSearchDevices.Click += new System.EventHandler(this.btSearchDevices_Click);
            // 
            // lblScanState
            // 
            this.lblScanState.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblScanState.LabelType = SELBERO.BaseUI.GenericControl.EnumBaseLabelType.WarningFatal;
            this.lblScanState.Location = new System.Drawing.Point(3, 186);
            this.lblScanState.Name = "lblScanState";
            this.lblScanState.Size = new System.Drawing.Size(451, 24);
            this.lblScanState.TabIndex = 149;
            this.lblScanState.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblScanState.UseMnemonic = false;
            // 
            // btStopSearchDevices
            // 
            this.btStopSearchDevices.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btStopSearchDevices.Location = new System.Drawing.Point(551, 184);
            this.btStopSearchDevices.Name = "btStopSearchDevices";
            this.btStopSearchDevices.ReadOnlyColor = System.Drawing.Color.Empty;
            this.btStopSearchDevices.Size = new System.Drawing.Size(136, 26);
            this.btStopSearchDevices.TabIndex = 150;
            this.btStopSearchDevices.Text = "#Suche stoppen#";
            this.btStopSearchDevices.UseValueColor = true;
            this.btStopSearchDevices.UseVisualStyleBackColor = true;
            this.btStopSearchDevices.ValueColor = System.Drawing.Color.Empty;
            this.btStopSearchDevices.Click += new System.EventHandler(this.btStopSearchDevices_Click);
            // 
            // ctrlDisplayDeviceList
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScroll = true;
            this.Controls.Add(this.lblScanState);
            this.Controls.Add(this.gridData);
            this.Controls.Add(this.btSearchDevices);
            this.Controls.Add(this.btStopSearchDevices);
            this.Controls.Add(this.btUnconfiguredNode);
            this.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "ctrlDisplayDeviceList";
            this.Size = new System.Drawing.Size(728, 214);
            this.Controls.SetChildIndex(this.btUnconfiguredNode, 0);
            this.Controls.SetChildIndex(this.btStopSearchDevices, 0);
            this.Controls.SetChildIndex(this.btSearchDevices, 0);
            this.Controls.SetChildIndex(this.gridData, 0);
            this.Controls.SetChildIndex(this.lblScanState, 0);
            ((System.ComponentModel.ISupportInitialize)(this.gridData)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemPictureEdit1)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
        #region Constructor

        /// <summary>
        /// Konstruktor mit Festlegung der Instanzen für die Variablen und Labels.
        /// </summary>
        public ctrlDisplayDeviceList() : base(DTM.VAR.MenuDeviceList.ToString())
        {
            // Must run first, because the lines below dereference the controls it creates.
            InitializeComponent();
            HelpContextId = @"html\DeviceList.html";

            // Each child is linked to its variable through the enum member's name string, the same
            // spelling that UIDataItem_Update compares against.
            lblScanState.VariableName = DTM.VAR.VarScanLog.ToString();
            btUnconfiguredNode.VariableName = DTM.VAR.ButtonFindUnconfiguredNode.ToString();
            btStopSearchDevices.VariableName = DTM.VAR.ButtonStopScan.ToString();
            btSearchDevices.VariableName = DTM.VAR.ButtonStartScan.ToString();

            // Grid-Ereignisse anbinden
            gridView.CustomUnboundColumnData += new CustomColumnDataEventHandler(gridView_CustomUnboundColumnData);
            // Both handlers end in btChangeAddress_Click; the cell click does so only for column
            // 0, while a double click acts from anywhere in the view.
            gridView.RowCellClick += new RowCellClickEventHandler(gridView_RowCellClick);
            gridView.DoubleClick += new EventHandler(gridView_DoubleClick);
        }
        #endregion
        #region Protected Members

        /// <summary>
        /// Wird nach der asynchronen Initialisierung aufgerufen.
        /// </summary>
        protected override void OnInitialised()
        {
            // Aufruf Original Methode
            base.OnInitialised();

            // Variable anbinden
            DisplayManager.AddUIDataItem(Dataset, DTM.VAR.VarDeviceList.ToString(), UIDataItem_Update, enumVarAttribute.Varin);

            // Variable anbinden
            m_BaudrateItem = DisplayManager.AddUIDataItem(Dataset, DTM.VAR.VarCanBaudrate.ToString(), UIDataItem_Update,
                                                          enumVarAttribute.Varin, enumVarAttribute.Enumvar);

            // Button-Text anbinden
            DisplayManager.AddUIDataItem(Dataset, DTM.VAR.ButtonSetDeviceAddress.ToString(), UIDataItem_Update, enumVarAttribute.Label);

            // Spalten-Texte anbinden
            DisplayManager.AddUIDataItem(Dataset, DTM.VAR.LabelNodeId.ToString(), UIDataItem_Update, enumVarAttribute.Label);
            // Each caption item reports back through UIDataItem_Update with the Label attribute,
            // where its variable name selects the one column whose Caption it replaces.
            DisplayManager.AddUIDataItem(Dataset, DTM.VAR.LabelDevice.ToString(), UIDataItem_Update, enumVarAttribute.Label);
            DisplayManager.AddUIDataItem(Dataset, DTM.VAR.LabelSerial.ToString(), UIDataItem_Update, enumVarAttribute.Label);
            DisplayManager.AddUIDataItem(Dataset, DTM.VAR.LabelProductcode.ToString(), UIDataItem_Update, enumVarAttribute.Label);
            DisplayManager.AddUIDataItem(Dataset, DTM.VAR.LabelRevision.ToString(), UIDataItem_Update, enumVarAttribute.Label);
            DisplayManager.AddUIDataItem(Dataset, DTM.VAR.LabelVendorId.ToString(), UIDataItem_Update, enumVarAttribute.Label);
            DisplayManager.AddUIDataItem(Dataset, DTM.VAR.LabelNMTState.ToString(), UIDataItem_Update, enumVarAttribute.Label);
            DisplayManager.AddUIDataItem(Dataset, DTM.VAR.LabelHeartbeat.ToString(), UIDataItem_Update, enumVarAttribute.Label);
        }

        /// <summary>
        /// Bei Änderung des Verbindungsstatus den Button "nicht konfigurierte Knoten suchen" freigeben/sperren.
        /// </summary>
        /// <param name="connected">"true", if connection</param>
        protected override void OnConnectionStatusChange(bool connected)
        {
            // Aufruf Original-Methode
            base.OnConnectionStatusChange(connected);

            // Buttons für die Deviceslist aktivieren/deaktivieren
            btUnconfiguredNode.Enabled = connected;
        }

        /// <summary>
        /// Aktualisierungsmethode, wenn Variablenwert oder Attribut geändert wird.
        /// </summary>
        /// <param name="item">UIDataItem der Variablen.</param>
        /// <param name="attribute">Attribut des Datenelements.</param>
        private void UIDataItem_Update(UIDataItem item, enumVarAttribute attribute)
        {
            // Wenn Control noch nicht freigegeben ist ...
            if (!IsDisposed)
            {
                // Wenn Aufruf nicht aus UI-Thread, Update im richtigen Thread veranlassen	.
                if (InvokeRequired)
                {
                    // Queues the same call on the UI thread and returns at once; the queued call
                    // passes the InvokeRequired test and re-checks IsDisposed, so controls are
                    // never touched from a worker thread.
                    BeginInvoke(new Action<UIDataItem, enumVarAttribute>(UIDataItem_Update), item, attribute);
                    return;
                }

                // Wertänderung ...
                switch (attribute)
                {
                    // Only the device list reacts to value changes here; the baud rate item is
                    // also registered as Varin but is ignored, because its current value is read
                    // straight from m_BaudrateItem when the dialog opens.
                    case enumVarAttribute.Varin:
                        // Deviceliste
                        if (item.VariableName == DTM.VAR.VarDeviceList.ToString() &&
                            m_DeviceListValue != item.Value.ToString())
                        {
                            // Caching the text lets an identical repeated value skip rebuilding
                            // the data source.
                            m_DeviceListValue = item.Value.ToString();
                            List<DeviceInfo> pDeviceInfos = new List<DeviceInfo>();
                            // An empty value yields an empty list and clears the grid; without
                            // this test, Split would return one empty string and create a row from
                            // it.
                            if (m_DeviceListValue != "")
                            {
                                // Each line becomes one row in order: "A\nB" gives two rows, while
                                // "A\nB\n" gives three, the last built from an empty string.
                                foreach (string sDeviceValue in m_DeviceListValue.Split('\n'))
                                {
                                    pDeviceInfos.Add(new DeviceInfo(sDeviceValue));
                                }
                            }
                            // A new list replaces the previous data source as a whole, so rows
                            // edited in place by the address dialog are discarded on the next
                            // change.
                            gridData.DataSource = pDeviceInfos;
                        }
                        break;
                    // Label updates are matched by variable name; the first match sets its target
                    // and leaves the switch.
                    case enumVarAttribute.Label:
                        // Button-Text, falls Tooltip
                        if (item.VariableName == DTM.VAR.ButtonSetDeviceAddress.ToString())
                        {
                            // Stored rather than displayed; the tooltip handler reads it whenever
                            // the pointer is over the icon column, and it stays empty until this
                            // label arrives.
                            m_ChangeNodeIdTooltip = item.Label;
                            break;
                        }
                        // Spaltennamen setzen
                        if (item.VariableName == DTM.VAR.LabelNodeId.ToString())
                        {
                            gridNodeId.Caption = item.Label;
                            break;
                        }
                        if (item.VariableName == DTM.VAR.LabelDevice.ToString())
                        {
                            gridDevice.Caption = item.Label;
                            break;
                        }
                        if (item.VariableName == DTM.VAR.LabelSerial.ToString())
                        {
                            gridSerial.Caption = item.Label;
                            break;
                        }
                        if (item.VariableName == DTM.VAR.LabelProductcode.ToString())
                        {
                            gridProductCode.Caption = item.Label;
                            break;
                        }
                        if (item.VariableName == DTM.VAR.LabelRevision.ToString())
                        {
                            gridRevision.Caption = item.Label;
                            break;
                        }
                        if (item.VariableName == DTM.VAR.LabelVendorId.ToString())
                        {
                            gridVendorId.Caption = item.Label;
                            break;
                        }
                        if (item.VariableName == DTM.VAR.LabelNMTState.ToString())
                        {
                            gridCodNMTState.Caption = item.Label;
                            break;
                        }
                        if (item.VariableName == DTM.VAR.LabelHeartbeat.ToString())
                        {
                            gridHeartbeat.Caption = item.Label;
                            break;
                        }
                        // Label names not listed above are ignored.
                        break;
                }
            }
        }
        #endregion
        #region Event Methods

        /// <summary>
        /// Aufruf beim Klick auf Button "Suche stoppen"
        /// </summary>
        private void btStopSearchDevices_Click(object sender, EventArgs e)
        {
            // Writing 0 to the scan state variable under the DisplayConfiguration display is the
            // stop request; the start button writes 1 to the same variable.
            WriteVariable(Dataset, DTM.VAR.DisplayConfiguration.ToString(),
                         DTM.VAR.VarScanState.ToString(), 0);
        }

        /// <summary>
        /// Aufruf beim Klick auf Button "Geräte suchen"
        /// </summary>
        private void btSearchDevices_Click(object sender, EventArgs e)
        {
            // Same target as the stop button, with value 1.
            WriteVariable(Dataset, DTM.VAR.DisplayConfiguration.ToString(),
                          DTM.VAR.VarScanState.ToString(), 1);
        }

        /// <summary>
        /// Aufruf beim Klick auf Button "btChangeNodeId"
        /// </summary>
        private void btChangeAddress_Click(object sender, EventArgs e)
        {
            // nur wenn aktuelles Object
            if( gridView.FocusedRowHandle != int.MinValue)
            {
                // ausgewählter Knoten?
                DeviceInfo devinfo = gridView.GetRow(gridView.FocusedRowHandle) as DeviceInfo;
                // GetRow gives no DeviceInfo for rows that are not data rows, and then nothing
                // happens.
                if (devinfo != null)
                {
                    // neuer Dialog mit aktueller Adresse
                    AddressInfo addrinfo = new AddressInfo(devinfo.NodeId, (int)m_BaudrateItem.Value);
                    // Needs m_BaudrateItem, which is assigned only in OnInitialised, and its Value
                    // must be castable to int. The dialog receives the baud rate choices from the
                    // item's enum list; the code reads addrinfo's fields afterwards, so edits come
                    // back through that object, and only a true result applies them.
                    if (frmDeviceAddress.FactoryShowDialog(this, m_BaudrateItem.EnumItemList, addrinfo))
                    {
                        // Node-Adresse geändert?
                        if (devinfo.NodeId != addrinfo.NodeId)
                        {
                            // Knotenadresse in Variable schreiben
                            devinfo.NodeId = addrinfo.NodeId;
                            // The row object is updated before serialising, so the CSV line
                            // carries the new node id: changing node 5 to 7 with the baud rate
                            // unchanged produces this single write to ButtonSetDeviceAddress.
                            WriteVariable(Dataset, DTM.VAR.DisplayConfiguration.ToString(),
                                          DTM.VAR.ButtonSetDeviceAddress.ToString(), DeviceInfo.ConvertToCSVLine(devinfo));
                        }
                        // Baudrate geändert?
                        if (addrinfo.Baudrate != (int)m_BaudrateItem.Value)
                        {
                            // Baudrate in Variable schreiben
                            devinfo.Baudrate = addrinfo.Baudrate;
                            // When both values change, two separate writes happen, and this second
                            // line already carries the new node id set above.
                            WriteVariable(Dataset, DTM.VAR.DisplayConfiguration.ToString(),
                                          DTM.VAR.ButtonSetDeviceBaudrate.ToString(), DeviceInfo.ConvertToCSVLine(devinfo));
                        }
                        // Tabelle aktualisieren
                        gridView.RefreshData();
                    }
                }
            }
        }

        /// <summary>
        /// Aufruf beim Klick auf Button "#nicht konfigurierte Knoten suchen#"
        /// </summary>
        private void btUnconfiguredNode_Click(object sender, EventArgs e)
        {
            // Opens the modal search dialog; the button's Enabled state follows the connection
            // status from OnConnectionStatusChange.
            frmUnconfiguredNode.FactoryShowDialog(this);
        }

        /// <summary>
        /// Wenn Wert einer nicht gebundenen Spalte (ChangeNodeId) benötigt wird.
        /// </summary>
        private void gridView_CustomUnboundColumnData(object sender, CustomColumnDataEventArgs e)
        {
            // Spalte "ChangeNodeId"?
            if (e.Column.AbsoluteIndex == 0)
            {
                // Every row in column 0 gets the same resource image, which makes that column act
                // as a per-row button.
                e.Value = Resources.ChangeNodeId;
            }
        }

        /// <summary>
        /// Aufruf beim Doppelklick im Grid
        /// </summary>
        private void gridView_DoubleClick(object sender, EventArgs e)
        {
            // Acts on the focused row, not on the point that was clicked, so a double click
            // outside the rows still edits the focused device.
            btChangeAddress_Click(sender, e);
        }

        /// <summary>
        /// Aufruf beim Klick in ein Zelle
        /// </summary>
        private void gridView_RowCellClick(object sender, RowCellClickEventArgs e)
        {
            // Spalte "ChangeNodeId"?
            if (e.Column.AbsoluteIndex == 0)
            {
                // Reuses the double-click path, so it also edits whatever row is focused.
                btChangeAddress_Click(sender, e);
            }
        }

        /// <summary>
        /// Aufruf bei Anfrage an ToolTip-Controller, ob für angegebene Koordinaten ein ToolTip angezeigt werden soll.
        /// </summary>
        private void toolTipController_GetActiveObjectInfo(object sender, ToolTipControllerGetActiveObjectInfoEventArgs e)
        {
            // wenn ToolTip nicht gesetzt und Control aktiv isr ...
            if (e.Info == null && e.SelectedControl == gridData)
            {
                // Zelle unter Position ermitteln
                GridHitInfo info = (gridData.FocusedView as GridView).CalcHitInfo(e.ControlMousePosition);
                // Spezielle Columns...
                if (info.InRowCell && info.Column.AbsoluteIndex == 0)
                {
                    // Infos zusammenstellen
                    string sKey = info.RowHandle.ToString() + " - " + info.Column.ToString();
                    // The key joins row handle and column, so moving to another row counts as a
                    // new object and the tooltip is refreshed. Because e.Info must be null first,
                    // tooltips supplied elsewhere are left alone.
                    e.Info = new ToolTipControlInfo(sKey, m_ChangeNodeIdTooltip);
                }
            }
        }

        #endregion
    }
}
