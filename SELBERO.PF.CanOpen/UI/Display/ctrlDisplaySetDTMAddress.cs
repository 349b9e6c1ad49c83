/*
 * Lets the user pick a node id for a child device and shows that device's name as a read-only
 * label. The node id dropdown takes its choices from VarChildNodeEnumItems. Pressing Close writes
 * a node id change command, then closes the UI.
 */
using System;
using System.Windows.Forms;

using SELBERO.PF.BaseUi.UI.Display;
using SELBERO.PF.CanOpen.DTM;
using System.ComponentModel;
using System.Drawing;
using SELBERO.PF.CanOpen.UI.Controls;
using SELBERO.BaseUI.GenericControl;
using System.Runtime.InteropServices;

namespace SELBERO.PF.CanOpen.UI.Display
{
    [ComVisible(false)]
    public class ctrlDisplaySetDTMAddress : ctrlBaseDisplayControl
    {
        private System.ComponentModel.Container components = null;
        private ctrlDTMVariableControl ctrlVarNodeId;
        private BaseButton btClose;
        private ctrlDTMVariableControl ctrlVarDevice;

        public ctrlDisplaySetDTMAddress()
            : base(VAR.DisplayConfiguration.ToString())
        {
            InitializeComponent();
            this.ctrlVarDevice.VariableName = VAR.VarChildName.ToString();
            this.ctrlVarNodeId.VariableName = VAR.VarChildNodeId.ToString();
            this.ctrlVarNodeId.ComboBoxItemVariable = VAR.VarChildNodeEnumItems.ToString();

            this.btClose.VariableName = VAR.ButtonClose.ToString();
            // The handler is attached after InitializeComponent, because btClose does not exist
            // until then.
            this.btClose.Click += new System.EventHandler(this.btClose_Click);
        }

        protected override void Dispose( bool disposing )
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        private void InitializeComponent()
        {
            this.ctrlVarNodeId = new SELBERO.PF.CanOpen.UI.Controls.ctrlDTMVariableControl();
            this.ctrlVarDevice = new SELBERO.PF.CanOpen.UI.Controls.ctrlDTMVariableControl();
            this.btClose = new SELBERO.BaseUI.GenericControl.BaseButton();
            this.SuspendLayout();

            // ctrlVarNodeId
            this.ctrlVarNodeId.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ctrlVarNodeId.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.ctrlVarNodeId.LabelTextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.ctrlVarNodeId.LabelWidth = 120;
            this.ctrlVarNodeId.Location = new System.Drawing.Point(3, 35);
            this.ctrlVarNodeId.Name = "ctrlVarNodeId";
            this.ctrlVarNodeId.ShowEnumItems = SELBERO.BaseUI.GenericControl.enumSDKShowEnumItems.VALUE;
            this.ctrlVarNodeId.ShowToBeWrittenState = false;
            this.ctrlVarNodeId.Size = new System.Drawing.Size(207, 26);
            this.ctrlVarNodeId.StatusVisible = SELBERO.BaseUI.GenericControl.enumStatusVisibilty.LABEL;
            this.ctrlVarNodeId.TabIndex = 140;
            this.ctrlVarNodeId.Text = "#Node Id#";
            this.ctrlVarNodeId.VariableControlType = SELBERO.BaseUI.GenericControl.enumVariableControlType.EDIT;
            this.ctrlVarNodeId.WriteValueMode = SELBERO.BaseUI.enumWriteValueMode.FSDTM;

            // ctrlVarDevice
            this.ctrlVarDevice.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.ctrlVarDevice.LabelWidth = 120;
            this.ctrlVarDevice.Location = new System.Drawing.Point(3, 3);
            this.ctrlVarDevice.Name = "ctrlVarDevice";
            this.ctrlVarDevice.ShowToBeWrittenState = false;
            this.ctrlVarDevice.Size = new System.Drawing.Size(500, 26);
            this.ctrlVarDevice.StatusVisible = SELBERO.BaseUI.GenericControl.enumStatusVisibilty.LABEL;
            this.ctrlVarDevice.TabIndex = 145;
            this.ctrlVarDevice.Text = "#Device#";
            this.ctrlVarDevice.VariableControlType = SELBERO.BaseUI.GenericControl.enumVariableControlType.READONLY_LABEL;
            this.ctrlVarDevice.WriteValueMode = SELBERO.BaseUI.enumWriteValueMode.FSDTM;
         
            // btClose
            this.btClose.Location = new System.Drawing.Point(399, 67);
            this.btClose.Name = "btClose";
            this.btClose.OnlyLabelObserver = true;
            this.btClose.ReadOnlyColor = System.Drawing.Color.Empty;
            this.btClose.Size = new System.Drawing.Size(104, 26);
            this.btClose.TabIndex = 141;
            this.btClose.Text = "#Close#";
            this.btClose.UseValueColor = true;
            this.btClose.UseVisualStyleBackColor = true;
            this.btClose.ValueColor = System.Drawing.Color.Empty;

            // ctrlDisplaySetDTMAddress
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScroll = true;
            this.Controls.Add(this.btClose);
            this.Controls.Add(this.ctrlVarNodeId);
            this.Controls.Add(this.ctrlVarDevice);
            this.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.Name = "ctrlDisplaySetDTMAddress";
            this.Size = new System.Drawing.Size(514, 106);
            this.Controls.SetChildIndex(this.ctrlVarDevice, 0);
            this.Controls.SetChildIndex(this.ctrlVarNodeId, 0);
            this.Controls.SetChildIndex(this.btClose, 0);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// The button is bound to ButtonClose, but the handler writes "CHANGENODEID_UPDATENODEID"
        /// to ButtonSetDtmNodeId in the DEVICE dataset. The write is issued before CloseUI, while
        /// this display is still open.
        /// </summary>
        private void btClose_Click(object sender, EventArgs e)
        {
            WriteVariable(SELBERO.BaseUI.enumDataset.DEVICE, VAR.DisplayConfiguration.ToString(), VAR.ButtonSetDtmNodeId.ToString(), "CHANGENODEID_UPDATENODEID");
            DisplayManager.CloseUI();
        }
    }
}
