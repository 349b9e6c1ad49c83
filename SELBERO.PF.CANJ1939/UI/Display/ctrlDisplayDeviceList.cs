/*
 * A device-list display that shows J1939 nodes in a read-only grid and keeps it in step with
 * values pushed by the DisplayManager. The constructor defines one grid column per node field.
 * OnInitialised registers the device-list, baud-rate and column-label variables, all routed to
 * UIDataItem_Update. That handler moves onto the UI thread, rebuilds the grid from
 * newline-separated text when the device-list value changes, and renames columns when a label
 * arrives. m_DeviceListValue holds the last text applied, so an unchanged value leaves the grid
 * alone.
 */
using DevExpress.Utils;
using SELBERO.BaseUI;
using SELBERO.BaseUI.Classes;
using SELBERO.BaseUI.General;
using SELBERO.BaseUI.GenericControl;
using SELBERO.PF.BaseUi.UI.Display;
using SELBERO.PF.CANJ1939.Classes.DataGrid;
using SELBERO.PF.CANJ1939.Classes.DataGrid.Events;
using SELBERO.PF.CANJ1939.DTM;
using SELBERO.PF.CANJ1939.DTM.Communication;
using SELBERO.PF.CANJ1939.UI.Controls;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace SELBERO.PF.CANJ1939.UI.Display
{
    [ComVisible(false)]
    public class  ctrlDisplayDeviceList : ctrlBaseDisplayControl
    {
        private BaseButton btSearchDevices;
        private BaseLabel lblScanState;
        private ctrlGridControl gridData;

        /// <summary>
        /// Holds the item returned when the baud-rate variable is registered for both its Value and
        /// Variant attributes.
        /// </summary>
        private SELBERO.BaseUI.Classes.UIDataItem m_BaudrateItem = null;


        /// <summary>
        /// Starts empty, so a first device-list value of "" matches it and leaves the grid's
        /// DataSource at null rather than binding an empty list.
        /// </summary>
        private string m_DeviceListValue = "";

        public ctrlDisplayDeviceList() : base(SELBERO.PF.CANJ1939.DTM.VAR.MenuDeviceList.ToString())
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            this.HelpContextId = @"html\DeviceList.html";
            // The scan-state label and search button are tied to the scan-log and start-scan
            // variables by name.
            lblScanState.VariableName = SELBERO.PF.CANJ1939.DTM.VAR.VarScanLog.ToString();
            btSearchDevices.VariableName = SELBERO.PF.CANJ1939.DTM.VAR.ButtonStartScan.ToString();

            // Each column's field name equals a Label variable name minus its five-character
            // "Label" prefix. UIDataItem_Update relies on this to find the column whose caption to
            // replace. The captions given here stay until a label update arrives.
            this.gridData.AddColumn(new clsGridControlColumnDescription("IdentityNumber") { Caption = "Identity", Width = 80, HorizontalAlignment = HorzAlignment.Center, ReadOnly = true });
            this.gridData.AddColumn(new clsGridControlColumnDescription("ManufacturerCode") { Caption = "Manufacturer", Width = 80, HorizontalAlignment = HorzAlignment.Center, ReadOnly = true });
            this.gridData.AddColumn(new clsGridControlColumnDescription("ArbitraryAddressCapable") { Caption = "AAC", Width = 70, HorizontalAlignment = HorzAlignment.Center, ReadOnly = true });
            this.gridData.AddColumn(new clsGridControlColumnDescription("IndustryGroup") { Caption = "Ind.-grp.", Width = 70, HorizontalAlignment = HorzAlignment.Center, ReadOnly = true });
            this.gridData.AddColumn(new clsGridControlColumnDescription("VehicleSystemInstance") { Caption = "V.-Sys.-Inst.", Width = 70, HorizontalAlignment = HorzAlignment.Center, ReadOnly = true });
            this.gridData.AddColumn(new clsGridControlColumnDescription("VehicleSystem") { Caption = "Veh.-Sysem", Width = 70, HorizontalAlignment = HorzAlignment.Center, ReadOnly = true });
            this.gridData.AddColumn(new clsGridControlColumnDescription("Function") { Caption = "Function", Width = 70, HorizontalAlignment = HorzAlignment.Center, ReadOnly = true });
            this.gridData.AddColumn(new clsGridControlColumnDescription("FunctionInstance") { Caption = "Func.-Inst.", Width = 70, HorizontalAlignment = HorzAlignment.Center, ReadOnly = true });
            this.gridData.AddColumn(new clsGridControlColumnDescription("ECUInstance") { Caption = "ECU-Inst.", Width = 70, HorizontalAlignment = HorzAlignment.Center, ReadOnly = true });
            this.gridData.AddColumn(new clsGridControlColumnDescription("ProductCode") { Caption = "Product code", Width = 70, HorizontalAlignment = HorzAlignment.Center, ReadOnly = true });
            this.gridData.AddColumn(new clsGridControlColumnDescription("RevisionNumber") { Caption = "Revision number", Width = 70, HorizontalAlignment = HorzAlignment.Center, ReadOnly = true });
            // No width is given here, so this column keeps the grid's default width.
            this.gridData.AddColumn(new clsGridControlColumnDescription("Address") { Caption = "Address", HorizontalAlignment = HorzAlignment.Center, ReadOnly = true });
        }

        #region Designer Code
        private void InitializeComponent()
        {
            this.btSearchDevices = new SELBERO.BaseUI.GenericControl.BaseButton();
            this.lblScanState = new SELBERO.BaseUI.GenericControl.BaseLabel();
            this.gridData = new SELBERO.PF.CANJ1939.UI.Controls.ctrlGridControl();
            this.SuspendLayout();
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
            // 
            // lblScanState
            // 
            this.lblScanState.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblScanState.LabelType = SELBERO.BaseUI.GenericControl.EnumBaseLabelType.Output;
            this.lblScanState.Location = new System.Drawing.Point(3, 186);
            this.lblScanState.Name = "lblScanState";
            this.lblScanState.Size = new System.Drawing.Size(451, 24);
            this.lblScanState.TabIndex = 149;
            this.lblScanState.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblScanState.UseMnemonic = false;
            // 
            // gridData
            // 
            this.gridData.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gridData.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.gridData.DataSource = null;
            this.gridData.FindPanelVisible = false;
            this.gridData.HighlightSelectedRow = false;
            this.gridData.Location = new System.Drawing.Point(0, 3);
            this.gridData.Name = "gridData";
            this.gridData.RowBackColor = System.Drawing.Color.Empty;
            this.gridData.Size = new System.Drawing.Size(725, 175);
            this.gridData.TabIndex = 151;
            // 
            // ctrlDisplayDeviceList
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScroll = true;
            this.Controls.Add(this.gridData);
            this.Controls.Add(this.lblScanState);
            this.Controls.Add(this.btSearchDevices);
            this.Name = "ctrlDisplayDeviceList";
            this.Size = new System.Drawing.Size(728, 214);
            this.Controls.SetChildIndex(this.btSearchDevices, 0);
            this.Controls.SetChildIndex(this.lblScanState, 0);
            this.Controls.SetChildIndex(this.gridData, 0);
            this.ResumeLayout(false);

        }
        #endregion
        /// <summary>
        /// The base initialisation runs first, then the items are registered. Every item shares one
        /// callback, and the attribute passed to it tells the handler what changed. The device list
        /// and baud rate are registered for values. The twelve label variables, one per grid
        /// column, are registered for captions.
        /// </summary>
        protected override void OnInitialised()
        {
            base.OnInitialised();
            this.DisplayManager.AddUIDataItem(enumDataset.DefaultDataSet, VAR.VarDeviceList.ToString(), new SELBERO.BaseUI.General.Action<UIDataItem, enumVarAttribute>(UIDataItem_Update), enumVarAttribute.Value);
            // Value updates for the baud rate reach the handler but match no branch that acts on
            // them, because the Value case checks for the device-list name. The handler's switch
            // has no Variant case.
            this.m_BaudrateItem = this.DisplayManager.AddUIDataItem(enumDataset.DefaultDataSet, VAR.VarCanBaudrate.ToString(), new SELBERO.BaseUI.General.Action<UIDataItem, enumVarAttribute>(UIDataItem_Update), enumVarAttribute.Value, enumVarAttribute.Variant);
            this.DisplayManager.AddUIDataItem(enumDataset.DefaultDataSet, VAR.LabelIdentityNumber.ToString(), new SELBERO.BaseUI.General.Action<UIDataItem, enumVarAttribute>(UIDataItem_Update), enumVarAttribute.Label);
            this.DisplayManager.AddUIDataItem(enumDataset.DefaultDataSet, VAR.LabelManufacturerCode.ToString(), new SELBERO.BaseUI.General.Action<UIDataItem, enumVarAttribute>(UIDataItem_Update), enumVarAttribute.Label);
            this.DisplayManager.AddUIDataItem(enumDataset.DefaultDataSet, VAR.LabelArbitraryAddressCapable.ToString(), new SELBERO.BaseUI.General.Action<UIDataItem, enumVarAttribute>(UIDataItem_Update), enumVarAttribute.Label);
            this.DisplayManager.AddUIDataItem(enumDataset.DefaultDataSet, VAR.LabelIndustryGroup.ToString(), new SELBERO.BaseUI.General.Action<UIDataItem, enumVarAttribute>(UIDataItem_Update), enumVarAttribute.Label);
            this.DisplayManager.AddUIDataItem(enumDataset.DefaultDataSet, VAR.LabelVehicleSystemInstance.ToString(), new SELBERO.BaseUI.General.Action<UIDataItem, enumVarAttribute>(UIDataItem_Update), enumVarAttribute.Label);
            this.DisplayManager.AddUIDataItem(enumDataset.DefaultDataSet, VAR.LabelVehicleSystem.ToString(), new SELBERO.BaseUI.General.Action<UIDataItem, enumVarAttribute>(UIDataItem_Update), enumVarAttribute.Label);
            this.DisplayManager.AddUIDataItem(enumDataset.DefaultDataSet, VAR.LabelFunction.ToString(), new SELBERO.BaseUI.General.Action<UIDataItem, enumVarAttribute>(UIDataItem_Update), enumVarAttribute.Label);
            this.DisplayManager.AddUIDataItem(enumDataset.DefaultDataSet, VAR.LabelFunctionInstance.ToString(), new SELBERO.BaseUI.General.Action<UIDataItem, enumVarAttribute>(UIDataItem_Update), enumVarAttribute.Label);
            this.DisplayManager.AddUIDataItem(enumDataset.DefaultDataSet, VAR.LabelECUInstance.ToString(), new SELBERO.BaseUI.General.Action<UIDataItem, enumVarAttribute>(UIDataItem_Update), enumVarAttribute.Label);
            this.DisplayManager.AddUIDataItem(enumDataset.DefaultDataSet, VAR.LabelAddress.ToString(), new SELBERO.BaseUI.General.Action<UIDataItem, enumVarAttribute>(UIDataItem_Update), enumVarAttribute.Label);
            this.DisplayManager.AddUIDataItem(enumDataset.DefaultDataSet, VAR.LabelProductCode.ToString(), new SELBERO.BaseUI.General.Action<UIDataItem, enumVarAttribute>(UIDataItem_Update), enumVarAttribute.Label);
            this.DisplayManager.AddUIDataItem(enumDataset.DefaultDataSet, VAR.LabelRevisionNumber.ToString(), new SELBERO.BaseUI.General.Action<UIDataItem, enumVarAttribute>(UIDataItem_Update), enumVarAttribute.Label);
        }

        /// <summary>
        /// May be called from any thread. It queues itself onto the UI thread before touching the
        /// grid.
        /// </summary>
        private void UIDataItem_Update(UIDataItem item, enumVarAttribute attribute)
        {
            // Updates that arrive after the control is disposed are dropped, so no invoke or grid
            // access is attempted on a dead handle.
            if (!this.IsDisposed)
            {
                if (this.InvokeRequired)
                {
                    // BeginInvoke returns at once. The queued call runs on the UI thread, where
                    // InvokeRequired is false, so it takes the else branch.
                    this.BeginInvoke(new System.Action<UIDataItem, enumVarAttribute>(this.UIDataItem_Update), new object[] { item, attribute });
                }
                else
                {
                    switch (attribute)
                    {
                        case enumVarAttribute.Value:
                            // Only a changed device-list text rebuilds the grid. Sending the same
                            // text twice causes one rebuild.
                            if (item.VariableName == VAR.VarDeviceList.ToString() && this.m_DeviceListValue != item.Value.ToString())
                            {
                                this.m_DeviceListValue = item.Value.ToString();
                                System.Collections.Generic.List<J1939NodeInfo> nodes = new System.Collections.Generic.List<J1939NodeInfo>();
                                   
                                // Empty text yields an empty list, which clears the grid.
                                // Otherwise each '\n'-separated segment becomes one node, for
                                // example "a\nb" gives two rows. A trailing newline leaves an
                                // empty final segment, which is still passed to J1939NodeInfo.
                                if (this.m_DeviceListValue != "")
                                {
                                    foreach (string strNode in this.m_DeviceListValue.Split(new char[] { '\n' }))
                                    {
                                        nodes.Add(new J1939NodeInfo(strNode));
                                    }
                                }
                                // Assigning a newly built list replaces the whole binding, so the
                                // previous rows are discarded rather than merged.
                                this.gridData.DataSource = nodes;

                              
                            }
                            break;
                        case enumVarAttribute.Label:
                          
                            // Strips the "Label" prefix to reach the column name. For example,
                            // "LabelIdentityNumber" becomes "IdentityNumber", and that column's
                            // caption is set to the item's label text.
                            this.gridData.SetColumnCaption(item.VariableName.Substring(5), item.Label);
                            break;
                    }
                    
                }
            }
        }



    }
}
