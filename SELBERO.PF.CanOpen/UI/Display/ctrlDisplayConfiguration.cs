/*
 * Shows the CAN configuration page: the USB port selector and its refresh button, the master node
 * id, the baud rate, the CAN timeout, and a read-only bus state. The constructor builds the fixed
 * layout, then binds each child control to a DTM variable by name, under the base display name
 * DisplayConfiguration.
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
    public class ctrlDisplayConfiguration : ctrlBaseDisplayControl
    {
        private System.ComponentModel.Container components = null;
        private ctrlDTMVariableControl ctrlVarMasterNodeId;
        private ctrlDTMVariableControl ctrlVarBaudrate;
        private ctrlDTMVariableControl ctrlVarCanTimeOut;
        private ctrlDTMVariableControl ctrlVarBusState;
        private ctrlDTMVariableControl ctrlVarRefreshPorts;
        private ctrlDTMVariableControl ctrlVarUsbPort;
        

        public ctrlDisplayConfiguration()
            : base(VAR.DisplayConfiguration.ToString())
        {
            // InitializeComponent creates the child controls, so it must run before the
            // VariableName assignments below. Otherwise those fields are still null.
            InitializeComponent();
            
            this.HelpContextId = "html\\Configuration.html";

            this.ctrlVarRefreshPorts.VariableName = VAR.ButtonRefreshUSBPorts.ToString();

            this.ctrlVarUsbPort.VariableName = VAR.VarUSBPort.ToString();
            // The combo's entries come from VarUSBPortItems, while the selected entry is read and
            // written through VarUSBPort.
            this.ctrlVarUsbPort.ComboBoxItemVariable = VAR.VarUSBPortItems.ToString();

            this.ctrlVarMasterNodeId.VariableName   = VAR.VarCanMasterNodeID.ToString();
            
            this.ctrlVarBaudrate.VariableName       = VAR.VarCanBaudrate.ToString();
            
            this.ctrlVarCanTimeOut.VariableName     = VAR.VarCanTimeOut.ToString();
            
            this.ctrlVarBusState.VariableName       = VAR.VarCanBusState.ToString();
        }

        /// <summary>
        /// InitializeComponent never assigns components, so here only the base class releases
        /// resources.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// Rows are stacked top to bottom at y = 4, 36, 69, 101, 135 and 167. Each SetChildIndex(x,
        /// 0) brings that control to the front, so the refresh button, moved last, ends up
        /// frontmost.
        /// </summary>
        private void InitializeComponent()
        {
            this.ctrlVarUsbPort = new SELBERO.PF.CanOpen.UI.Controls.ctrlDTMVariableControl();
            this.ctrlVarMasterNodeId = new SELBERO.PF.CanOpen.UI.Controls.ctrlDTMVariableControl();
            this.ctrlVarBaudrate = new SELBERO.PF.CanOpen.UI.Controls.ctrlDTMVariableControl();
            this.ctrlVarCanTimeOut = new SELBERO.PF.CanOpen.UI.Controls.ctrlDTMVariableControl();
            this.ctrlVarBusState = new SELBERO.PF.CanOpen.UI.Controls.ctrlDTMVariableControl();
            this.ctrlVarRefreshPorts = new SELBERO.PF.CanOpen.UI.Controls.ctrlDTMVariableControl();
            this.SuspendLayout();
            
            // ctrlVarUsbPort
            this.ctrlVarUsbPort.DropDownStyle      = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ctrlVarUsbPort.Font               = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.ctrlVarUsbPort.LabelTextAlign     = System.Drawing.ContentAlignment.MiddleCenter;
            this.ctrlVarUsbPort.Location           = new System.Drawing.Point(0, 4);
            this.ctrlVarUsbPort.Name               = "ctrlVarUsbPort";
            this.ctrlVarUsbPort.ShowEnumItems      = SELBERO.BaseUI.GenericControl.enumSDKShowEnumItems.VALUE;
            this.ctrlVarUsbPort.ShowToBeWrittenState = false;
            this.ctrlVarUsbPort.Size               = new System.Drawing.Size(474, 26);
            this.ctrlVarUsbPort.StatusVisible      = SELBERO.BaseUI.GenericControl.enumStatusVisibilty.LABEL;
            this.ctrlVarUsbPort.TabIndex           = 138;
            this.ctrlVarUsbPort.Text               = "#USB Port#";
            this.ctrlVarUsbPort.VariableControlType = SELBERO.BaseUI.GenericControl.enumVariableControlType.EDIT;
            this.ctrlVarUsbPort.WriteValueMode = SELBERO.BaseUI.enumWriteValueMode.FSDTM;
            
            // ctrlVarMasterNodeId
            this.ctrlVarMasterNodeId.DropDownStyle      = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ctrlVarMasterNodeId.Font               = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.ctrlVarMasterNodeId.LabelTextAlign     = System.Drawing.ContentAlignment.MiddleCenter;
            this.ctrlVarMasterNodeId.Location           = new System.Drawing.Point(0, 69);
            this.ctrlVarMasterNodeId.Name               = "ctrlVarMasterNodeId";
            this.ctrlVarMasterNodeId.ShowEnumItems      = SELBERO.BaseUI.GenericControl.enumSDKShowEnumItems.NAME;
            this.ctrlVarMasterNodeId.ShowToBeWrittenState = false;
            this.ctrlVarMasterNodeId.Size               = new System.Drawing.Size(361, 26);
            this.ctrlVarMasterNodeId.StatusVisible      = SELBERO.BaseUI.GenericControl.enumStatusVisibilty.LABEL;
            this.ctrlVarMasterNodeId.TabIndex           = 140;
            this.ctrlVarMasterNodeId.Text               = "#Master Node Id#";
            this.ctrlVarMasterNodeId.VariableControlType = SELBERO.BaseUI.GenericControl.enumVariableControlType.EDIT;
            this.ctrlVarMasterNodeId.WriteValueMode = SELBERO.BaseUI.enumWriteValueMode.FSDTM;

            // ctrlVarBaudrate
            this.ctrlVarBaudrate.DropDownStyle      = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ctrlVarBaudrate.Font               = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.ctrlVarBaudrate.LabelTextAlign     = System.Drawing.ContentAlignment.MiddleCenter;
            this.ctrlVarBaudrate.Location           = new System.Drawing.Point(0, 101);
            this.ctrlVarBaudrate.Name               = "ctrlVarBaudrate";
            this.ctrlVarBaudrate.ShowEnumItems      = SELBERO.BaseUI.GenericControl.enumSDKShowEnumItems.NAME;      
            this.ctrlVarBaudrate.ShowToBeWrittenState = false;
            this.ctrlVarBaudrate.Size               = new System.Drawing.Size(361, 26);
            this.ctrlVarBaudrate.StatusVisible      = SELBERO.BaseUI.GenericControl.enumStatusVisibilty.LABEL;
            this.ctrlVarBaudrate.TabIndex           = 141;
            this.ctrlVarBaudrate.Text               = "#Baudrate#";
            this.ctrlVarBaudrate.VariableControlType = SELBERO.BaseUI.GenericControl.enumVariableControlType.EDIT;
            this.ctrlVarBaudrate.WriteValueMode = SELBERO.BaseUI.enumWriteValueMode.FSDTM;
            
            // ctrlVarCanTimeOut
            this.ctrlVarCanTimeOut.Font                 = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.ctrlVarCanTimeOut.LabelTextAlign       = System.Drawing.ContentAlignment.MiddleCenter;
            this.ctrlVarCanTimeOut.Location             = new System.Drawing.Point(0, 135);
            this.ctrlVarCanTimeOut.Name                 = "ctrlVarCanTimeOut";
            this.ctrlVarCanTimeOut.ShowToBeWrittenState = false;
            this.ctrlVarCanTimeOut.Size                 = new System.Drawing.Size(318, 26);
            this.ctrlVarCanTimeOut.StatusVisible        = SELBERO.BaseUI.GenericControl.enumStatusVisibilty.LABEL;
            this.ctrlVarCanTimeOut.TabIndex             = 144;
            this.ctrlVarCanTimeOut.Text                 = "#Timeout#";
            this.ctrlVarCanTimeOut.UnitsVisible         = true;
            this.ctrlVarCanTimeOut.VariableControlType  = SELBERO.BaseUI.GenericControl.enumVariableControlType.AUTO;
            this.ctrlVarCanTimeOut.WriteValueMode       = SELBERO.BaseUI.enumWriteValueMode.FSDTM;
            
            // ctrlVarBusState
            this.ctrlVarBusState.Font                   = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.ctrlVarBusState.LabelTextAlign         = System.Drawing.ContentAlignment.MiddleCenter;
            this.ctrlVarBusState.LabelType              = SELBERO.BaseUI.GenericControl.EnumBaseLabelType.LABEL_LEFTALIGN_BOLD;
            this.ctrlVarBusState.Location               = new System.Drawing.Point(0, 167);
            this.ctrlVarBusState.Name                   = "ctrlVarBusState";
            this.ctrlVarBusState.ShowToBeWrittenState   = false;
            this.ctrlVarBusState.Size                   = new System.Drawing.Size(515, 26);
            this.ctrlVarBusState.StatusVisible          = SELBERO.BaseUI.GenericControl.enumStatusVisibilty.LABEL;
            this.ctrlVarBusState.TabIndex               = 145;
            this.ctrlVarBusState.Text                   = "#Bus state#";
            this.ctrlVarBusState.UnitsVisible           = true;
            this.ctrlVarBusState.VariableControlType    = SELBERO.BaseUI.GenericControl.enumVariableControlType.READONLY_LABEL;
            this.ctrlVarBusState.WriteValueMode = SELBERO.BaseUI.enumWriteValueMode.FSDTM;

            // ctrlVarRefreshPorts
            this.ctrlVarRefreshPorts.DropDownStyle      = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ctrlVarRefreshPorts.Font               = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.ctrlVarRefreshPorts.LabelTextAlign     = System.Drawing.ContentAlignment.MiddleCenter;
            this.ctrlVarRefreshPorts.LabelVisible       = false;
            this.ctrlVarRefreshPorts.Location           = new System.Drawing.Point(0, 36);
            this.ctrlVarRefreshPorts.Name               = "ctrlVarRefreshPorts";
            this.ctrlVarRefreshPorts.ShowToBeWrittenState = false;
            this.ctrlVarRefreshPorts.Size               = new System.Drawing.Size(474, 26);
            this.ctrlVarRefreshPorts.StatusVisible      = SELBERO.BaseUI.GenericControl.enumStatusVisibilty.LABEL;
            this.ctrlVarRefreshPorts.TabIndex           = 157;
            this.ctrlVarRefreshPorts.Text               = "#USB Port#";
            this.ctrlVarRefreshPorts.VariableControlType = SELBERO.BaseUI.GenericControl.enumVariableControlType.BUTTON;
            this.ctrlVarRefreshPorts.WriteValueMode = SELBERO.BaseUI.enumWriteValueMode.FSDTM;
            
            // ctrlDisplayConfiguration
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScroll = true;
            this.Controls.Add(this.ctrlVarRefreshPorts);
            this.Controls.Add(this.ctrlVarBusState);
            this.Controls.Add(this.ctrlVarCanTimeOut);
            this.Controls.Add(this.ctrlVarBaudrate);
            this.Controls.Add(this.ctrlVarMasterNodeId);
            this.Controls.Add(this.ctrlVarUsbPort);
            this.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.Name = "ctrlDisplayConfiguration";
            this.Size = new System.Drawing.Size(522, 198);
            this.Controls.SetChildIndex(this.ctrlVarUsbPort, 0);
            this.Controls.SetChildIndex(this.ctrlVarMasterNodeId, 0);
            this.Controls.SetChildIndex(this.ctrlVarBaudrate, 0);
            this.Controls.SetChildIndex(this.ctrlVarCanTimeOut, 0);
            this.Controls.SetChildIndex(this.ctrlVarBusState, 0);
            this.Controls.SetChildIndex(this.ctrlVarRefreshPorts, 0);
            this.ResumeLayout(false);
        }
    }
}
