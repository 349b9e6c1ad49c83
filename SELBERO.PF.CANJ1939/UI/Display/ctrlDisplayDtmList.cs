/*
 * Shows a list of devices in a grid and lets the user start a node-address change for the selected
 * row. The constructor builds the columns and routes both the grid's button click and its
 * double-click to ChangeAddress. OnInitialised subscribes UIDataItem_Update through the
 * DisplayManager: the list variable for its value, and the label variables for the column
 * captions. It then writes an empty string to VarDtmList. Updates may come from another thread;
 * they are posted back to the UI thread, where they either rebuild the rows from newline-separated
 * text or rename one column. m_DtmListValue keeps the last list text, so a repeated value does not
 * reset the grid.
 */
namespace SELBERO.PF.CANJ1939.UI.Display
{
    using System;
    using System.Collections.Generic;
    using SELBERO.PF.CANJ1939.UI.Controls;

    partial class ctrlDisplayDtmList
    {
        /// <summary>
        /// The base control is built with the MenuDTMList name as text, and OnInitialised later
        /// writes VarDtmList under that same name.
        /// </summary>
        public ctrlDisplayDtmList() : base(SELBERO.PF.CANJ1939.DTM.VAR.MenuDTMList.ToString())
        {
            // This has to run before the AddColumn calls below, because InitializeComponent is
            // what creates gridData.
            this.InitializeComponent();

            this.HelpContextId = @"html\DtmList.html";

            // Column for the node address change button
            this.gridData.AddColumn(new Classes.DataGrid.clsGridControlColumnDescription("AdressButton")
            {
                Caption = " ",
                Width = 30,
                CellType = Classes.DataGrid.enumGridCellType.Button,
                ButtonImage = Properties.Resources.ChangeNodeId, 
                HorizontalAlignment = DevExpress.Utils.HorzAlignment.Near,
                ReadOnly = false
            });

            // Each column name here should equal a label variable name minus its first five
            // characters, because UIDataItem_Update looks up columns with
            // VariableName.Substring(5). For example, LabelIdentityNumber becomes IdentityNumber.
            // The captions set here only last until a label update replaces them.
            this.gridData.AddColumn(new Classes.DataGrid.clsGridControlColumnDescription("IdentityNumber")
            {
                Caption = "Identity",
                Width = 80,
                HorizontalAlignment = DevExpress.Utils.HorzAlignment.Near,
                ReadOnly = true
            });

            this.gridData.AddColumn(new Classes.DataGrid.clsGridControlColumnDescription("ManufacturerCode")
            {
                Caption = "Manufacturer",
                Width = 80,
                HorizontalAlignment = DevExpress.Utils.HorzAlignment.Near,
                ReadOnly = true
            });

            this.gridData.AddColumn(new Classes.DataGrid.clsGridControlColumnDescription("ArbitraryAddressCapable")
            {
                Caption = "AAC",
                Width = 70,
                HorizontalAlignment = DevExpress.Utils.HorzAlignment.Near,
                ReadOnly = true
            });

            this.gridData.AddColumn(new Classes.DataGrid.clsGridControlColumnDescription("IndustryGroup")
            {
                Caption = "Ind.-grp.",
                Width = 70,
                HorizontalAlignment = DevExpress.Utils.HorzAlignment.Near,
                ReadOnly = true
            });

            this.gridData.AddColumn(new Classes.DataGrid.clsGridControlColumnDescription("VehicleSystemInstance")
            {
                Caption = "V.-Sys.-Inst.",
                Width = 70,
                HorizontalAlignment = DevExpress.Utils.HorzAlignment.Near,
                ReadOnly = true
            });

            this.gridData.AddColumn(new Classes.DataGrid.clsGridControlColumnDescription("VehicleSystem")
            {
                Caption = "Veh.-Sysem",
                Width = 70,
                HorizontalAlignment = DevExpress.Utils.HorzAlignment.Near,
                ReadOnly = true
            });

            this.gridData.AddColumn(new Classes.DataGrid.clsGridControlColumnDescription("Function")
            {
                Caption = "Function",
                Width = 70,
                HorizontalAlignment = DevExpress.Utils.HorzAlignment.Near,
                ReadOnly = true
            });

            this.gridData.AddColumn(new Classes.DataGrid.clsGridControlColumnDescription("FunctionInstance")
            {
                Caption = "Func.-Inst.",
                Width = 70,
                HorizontalAlignment = DevExpress.Utils.HorzAlignment.Near,
                ReadOnly = true
            });

            this.gridData.AddColumn(new Classes.DataGrid.clsGridControlColumnDescription("ECUInstance")
            {
                Caption = "ECU-Inst.",
                Width = 70,
                HorizontalAlignment = DevExpress.Utils.HorzAlignment.Near,
                ReadOnly = true
            });

            this.gridData.AddColumn(new Classes.DataGrid.clsGridControlColumnDescription("Tag")
            {
                Caption = "Tag",
                Width = 150,
                HorizontalAlignment = DevExpress.Utils.HorzAlignment.Near,
                ReadOnly = true
            });

            this.gridData.AddColumn(new Classes.DataGrid.clsGridControlColumnDescription("Device")
            {
                Caption = "Device",
                Width = 150,
                HorizontalAlignment = DevExpress.Utils.HorzAlignment.Near,
                ReadOnly = true
            });

            // Vendor is the only column without a Width, so it keeps the grid's default width.
            this.gridData.AddColumn(new Classes.DataGrid.clsGridControlColumnDescription("Vendor")
            {
                Caption = "Vendor",
                HorizontalAlignment = DevExpress.Utils.HorzAlignment.Near,
                ReadOnly = true
            });

            // Both handlers call ChangeAddress, so the button and a double-click on a row do the
            // same thing.
            this.gridData.ButtonClick += gridData_ButtonClick;
            this.gridData.DoubleClick += gridData_DoubleClick;
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.gridData = new SELBERO.PF.CANJ1939.UI.Controls.ctrlGridControl();
            this.SuspendLayout();
            // 
            // gridData
            // 
            this.gridData.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.gridData.DataSource = null;
            this.gridData.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridData.FindPanelVisible = false;
            this.gridData.HighlightSelectedRow = false;
            this.gridData.Location = new System.Drawing.Point(0, 1);
            this.gridData.Name = "gridData";
            this.gridData.RowBackColor = System.Drawing.Color.Empty;
            this.gridData.Size = new System.Drawing.Size(517, 205);
            this.gridData.TabIndex = 152;
            // 
            // ctrlDisplayDtmList
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScroll = true;
            this.Controls.Add(this.gridData);
            this.Name = "ctrlDisplayDtmList";
            this.Size = new System.Drawing.Size(517, 206);
            this.Controls.SetChildIndex(this.gridData, 0);
            this.ResumeLayout(false);
        }

        #region Methods

        protected override void OnInitialised()
        {
            // The base initialisation runs first, and only then are the subscriptions below
            // registered.
            base.OnInitialised();

            // Only the list is subscribed for its Value attribute; every other registration here
            // asks for Label. The switch in UIDataItem_Update relies on that split to tell list
            // data apart from caption text.
            this.DisplayManager.AddUIDataItem(BaseUI.enumDataset.Process, SELBERO.PF.CANJ1939.DTM.VAR.VarDtmList.ToString(),
                this.UIDataItem_Update, BaseUI.Classes.enumVarAttribute.Value);

            this.DisplayManager.AddUIDataItem(BaseUI.enumDataset.Process, SELBERO.PF.CANJ1939.DTM.VAR.ButtonSetDtmNodeId.ToString(),
                this.UIDataItem_Update, BaseUI.Classes.enumVarAttribute.Label);

            this.DisplayManager.AddUIDataItem(BaseUI.enumDataset.Process, SELBERO.PF.CANJ1939.DTM.VAR.LabelIdentityNumber.ToString(),
                this.UIDataItem_Update, BaseUI.Classes.enumVarAttribute.Label);

            this.DisplayManager.AddUIDataItem(BaseUI.enumDataset.Process, SELBERO.PF.CANJ1939.DTM.VAR.LabelManufacturerCode.ToString(),
                this.UIDataItem_Update, BaseUI.Classes.enumVarAttribute.Label);

            this.DisplayManager.AddUIDataItem(BaseUI.enumDataset.Process, SELBERO.PF.CANJ1939.DTM.VAR.LabelArbitraryAddressCapable.ToString(),
                this.UIDataItem_Update, BaseUI.Classes.enumVarAttribute.Label);

            this.DisplayManager.AddUIDataItem(BaseUI.enumDataset.Process, SELBERO.PF.CANJ1939.DTM.VAR.LabelIndustryGroup.ToString(),
                this.UIDataItem_Update, BaseUI.Classes.enumVarAttribute.Label);

            this.DisplayManager.AddUIDataItem(BaseUI.enumDataset.Process, SELBERO.PF.CANJ1939.DTM.VAR.LabelVehicleSystemInstance.ToString(),
                this.UIDataItem_Update, BaseUI.Classes.enumVarAttribute.Label);

            this.DisplayManager.AddUIDataItem(BaseUI.enumDataset.Process, SELBERO.PF.CANJ1939.DTM.VAR.LabelVehicleSystem.ToString(),
                this.UIDataItem_Update, BaseUI.Classes.enumVarAttribute.Label);

            this.DisplayManager.AddUIDataItem(BaseUI.enumDataset.Process, SELBERO.PF.CANJ1939.DTM.VAR.LabelFunction.ToString(),
                this.UIDataItem_Update, BaseUI.Classes.enumVarAttribute.Label);

            this.DisplayManager.AddUIDataItem(BaseUI.enumDataset.Process, SELBERO.PF.CANJ1939.DTM.VAR.LabelFunctionInstance.ToString(),
                this.UIDataItem_Update, BaseUI.Classes.enumVarAttribute.Label);

            this.DisplayManager.AddUIDataItem(BaseUI.enumDataset.Process, SELBERO.PF.CANJ1939.DTM.VAR.LabelECUInstance.ToString(),
                this.UIDataItem_Update, BaseUI.Classes.enumVarAttribute.Label);

            this.DisplayManager.AddUIDataItem(BaseUI.enumDataset.Process, SELBERO.PF.CANJ1939.DTM.VAR.LabelDevice.ToString(),
                this.UIDataItem_Update, BaseUI.Classes.enumVarAttribute.Label);

            this.DisplayManager.AddUIDataItem(BaseUI.enumDataset.Process, SELBERO.PF.CANJ1939.DTM.VAR.LabelTag.ToString(),
                this.UIDataItem_Update, BaseUI.Classes.enumVarAttribute.Label);

            this.DisplayManager.AddUIDataItem(BaseUI.enumDataset.Process, SELBERO.PF.CANJ1939.DTM.VAR.LabelVendor.ToString(),
                this.UIDataItem_Update, BaseUI.Classes.enumVarAttribute.Label);

            // This write comes after all the subscriptions, so any update it causes already finds
            // UIDataItem_Update registered.
            this.WriteVariable(BaseUI.enumDataset.Process, SELBERO.PF.CANJ1939.DTM.VAR.MenuDTMList.ToString(),
                SELBERO.PF.CANJ1939.DTM.VAR.VarDtmList.ToString(), "");
        }

        /// <summary>
        /// Acts on the row that is currently selected. If no row is selected, or the row is not a
        /// DtmInfo, the cast gives null and nothing is written.
        /// </summary>
        private void ChangeAddress()
        {
            var dtmInfo = this.gridData.SelectedRow as SELBERO.PF.CANJ1939.DTM.DataItems.DtmInfo;

            if (dtmInfo != null)
            {
                // The selected row's SystemTag is written before the ButtonSetDtmNodeId command
                // below. Both values go under DisplayConfiguration.
                this.WriteVariable(BaseUI.enumDataset.Process, SELBERO.PF.CANJ1939.DTM.VAR.DisplayConfiguration.ToString(),
                    SELBERO.PF.CANJ1939.DTM.VAR.VarChildSystemTag.ToString(), dtmInfo.SystemTag);

                // The command value is a fixed string, and it is written only after the system tag
                // has been set.
                this.WriteVariable(BaseUI.enumDataset.Process, SELBERO.PF.CANJ1939.DTM.VAR.DisplayConfiguration.ToString(),
                    SELBERO.PF.CANJ1939.DTM.VAR.ButtonSetDtmNodeId.ToString(), "CHANGENODEID_SHOWUI");
            }
        }

        #endregion  // Methods

        #region Event handling

        private void gridData_ButtonClick(object sender, Classes.DataGrid.Events.clsGridControlButtonClickArgs e)
        {
            this.ChangeAddress();
        }

        private void gridData_DoubleClick(object sender, EventArgs e)
        {
            this.ChangeAddress();
        }

        /// <summary>
        /// May be called on any thread. The same method is reused as the BeginInvoke target, so it
        /// runs a second time on the UI thread.
        /// </summary>
        void UIDataItem_Update(BaseUI.Classes.UIDataItem item, BaseUI.Classes.enumVarAttribute attribute)
        {
            // Stops here once the control is disposed. Calling BeginInvoke on a disposed control
            // would throw.
            if (this.IsDisposed == true)
            {
                return;
            }

            // Posts the same call to the UI thread without waiting, then returns. On the posted
            // run InvokeRequired is false, so the grid is touched only on the UI thread.
            if (this.InvokeRequired == true)
            {
                BeginInvoke(new Action<BaseUI.Classes.UIDataItem, BaseUI.Classes.enumVarAttribute>(
                    this.UIDataItem_Update), item, attribute);

                return;
            }

            switch (attribute)
            {
                case BaseUI.Classes.enumVarAttribute.Value:
                    {
                        // Update the value only when it really has changed
                        if (this.m_DtmListValue != item.Value.ToString())
                        {
                            // The cache is updated before the rows are built, so the same text
                            // arriving again is skipped.
                            this.m_DtmListValue = item.Value.ToString();

                            List<SELBERO.PF.CANJ1939.DTM.DataItems.DtmInfo> list = new List<SELBERO.PF.CANJ1939.DTM.DataItems.DtmInfo>();

                            // An empty string gives an empty list instead of one row, because
                            // "".Split would return a single empty element. For "a\nb" two DtmInfo
                            // rows are built. A trailing newline would add one more row built from
                            // an empty string.
                            if (this.m_DtmListValue != "")
                            {
                                foreach (string str in this.m_DtmListValue.Split('\n'))
                                {
                                    list.Add(new SELBERO.PF.CANJ1939.DTM.DataItems.DtmInfo(str));
                                }
                            }

                            // A new list is assigned on every change, so the rows are replaced
                            // instead of merged.
                            this.gridData.DataSource = list;
                        }
                    }

                    break;

                case BaseUI.Classes.enumVarAttribute.Label:
                    {
                        // The first five characters of the variable name are cut off to get the
                        // column name, so "LabelTag" sets the caption of the "Tag" column.
                        gridData.SetColumnCaption(item.VariableName.Substring(5), item.Label);
                    }

                    break;

                // Any other attribute is ignored.
                default:

                    break;
            }
        }

        #endregion  // Event handling
    }

    [System.Runtime.InteropServices.ComVisible(false)]
    public partial class ctrlDisplayDtmList : BaseUi.UI.Display.ctrlBaseDisplayControl
    {          
        #region Members

        private Controls.ctrlGridControl gridData;

        /// <summary>
        /// Starts empty. If the first list value is also empty, it matches this cache, so
        /// DataSource stays null from InitializeComponent instead of becoming an empty list.
        /// </summary>
        private string m_DtmListValue = "";
        private string m_ChangeNodeIdTooltip = "";

        #endregion  // Members
    }
}
