/*
 * Shows identification data for the device: vendor, device type, function and tag. After building
 * the layout, the constructor binds each field to its DTM variable. The display is registered
 * under DisplayInformationDevice and opens the Information help page.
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
    public class ctrlDisplayDeviceInformation : ctrlBaseDisplayControl
    {
        private System.ComponentModel.Container components = null;
        private ctrlDTMVariableControl ctrlVarDeviceName;
        private ctrlDTMVariableControl ctrlVarFunction;
        private ctrlDTMVariableControl ctrlVarTag;
        private ctrlDTMVariableControl ctrlVarVendor;

        public ctrlDisplayDeviceInformation()
            : base(VAR.DisplayInformationDevice.ToString())
        {
            // This call must come first, because it creates the four controls that the following
            // lines bind.
            InitializeComponent();

            this.HelpContextId = "html\\Information.html";

            this.ctrlVarVendor.VariableName      = VAR.VarDeviceManufacturer.ToString();
            this.ctrlVarDeviceName.VariableName  = VAR.VarDeviceType.ToString();
            this.ctrlVarFunction.VariableName    = VAR.VarDeviceFunction.ToString();
            this.ctrlVarTag.VariableName         = VAR.VarTag.ToString();
        }

        protected override void Dispose( bool disposing )
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// Vendor, device name and function have TabStop off, so the tag field, capped at 100
        /// characters, is the only one reached by tabbing.
        /// </summary>
        private void InitializeComponent()
        {
            this.ctrlVarVendor = new ctrlDTMVariableControl();
            this.ctrlVarDeviceName = new ctrlDTMVariableControl();
            this.ctrlVarFunction = new ctrlDTMVariableControl();
            this.ctrlVarTag = new ctrlDTMVariableControl();
            this.SuspendLayout();
            
            // ctrlVarVendor
            this.ctrlVarVendor.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((Byte)(0)));
            this.ctrlVarVendor.Location = new System.Drawing.Point(0, 4);
            this.ctrlVarVendor.Name = "ctrlVarVendor";
            this.ctrlVarVendor.ShowToBeWrittenState = false;
            this.ctrlVarVendor.Size = new System.Drawing.Size(416, 24);
            this.ctrlVarVendor.StatusVisible = enumStatusVisibilty.LABEL;
            this.ctrlVarVendor.TabIndex = 138;
            this.ctrlVarVendor.TabStop = false;
            this.ctrlVarVendor.Text = "#Vendor#";
            this.ctrlVarVendor.UnitsValue = "Units";
            this.ctrlVarVendor.VariableControlType = enumVariableControlType.AUTO;
            this.ctrlVarVendor.WriteValueMode = SELBERO.BaseUI.enumWriteValueMode.FSDTM;
            
            // ctrlVarDeviceName
            this.ctrlVarDeviceName.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((Byte)(0)));
            this.ctrlVarDeviceName.Location = new System.Drawing.Point(0, 32);
            this.ctrlVarDeviceName.Name = "ctrlVarDeviceName";
            this.ctrlVarDeviceName.ShowToBeWrittenState = false;
            this.ctrlVarDeviceName.Size = new System.Drawing.Size(416, 24);
            this.ctrlVarDeviceName.StatusVisible = enumStatusVisibilty.LABEL;
            this.ctrlVarDeviceName.TabIndex = 139;
            this.ctrlVarDeviceName.TabStop = false;
            this.ctrlVarDeviceName.Text = "#DeviceName#";
            this.ctrlVarDeviceName.UnitsValue = "Units";
            this.ctrlVarDeviceName.VariableControlType = enumVariableControlType.AUTO;
            this.ctrlVarDeviceName.WriteValueMode = SELBERO.BaseUI.enumWriteValueMode.FSDTM;
            
            // ctrlVarFunction
            this.ctrlVarFunction.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((Byte)(0)));
            this.ctrlVarFunction.Location = new System.Drawing.Point(0, 60);
            this.ctrlVarFunction.Name = "ctrlVarFunction";
            this.ctrlVarFunction.ShowToBeWrittenState = false;
            this.ctrlVarFunction.Size = new System.Drawing.Size(416, 24);
            this.ctrlVarFunction.StatusVisible = enumStatusVisibilty.LABEL;
            this.ctrlVarFunction.TabIndex = 140;
            this.ctrlVarFunction.TabStop = false;
            this.ctrlVarFunction.Text = "#DeviceFunction#";
            this.ctrlVarFunction.UnitsValue = "Units";
            this.ctrlVarFunction.VariableControlType = enumVariableControlType.AUTO;
            this.ctrlVarFunction.WriteValueMode = SELBERO.BaseUI.enumWriteValueMode.FSDTM;
            
            // ctrlVarTag
            this.ctrlVarTag.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((Byte)(0)));
            this.ctrlVarTag.Location = new System.Drawing.Point(0, 101);
            this.ctrlVarTag.MaxLength = 100;
            this.ctrlVarTag.Name = "ctrlVarTag";
            this.ctrlVarTag.ShowToBeWrittenState = false;
            this.ctrlVarTag.Size = new System.Drawing.Size(416, 32);
            this.ctrlVarTag.StatusVisible = enumStatusVisibilty.LABEL;
            this.ctrlVarTag.TabIndex = 1;
            this.ctrlVarTag.Text = "#Tag#";
            this.ctrlVarTag.UnitsValue = "Units";
            this.ctrlVarTag.VariableControlType = enumVariableControlType.AUTO;
            this.ctrlVarTag.WriteValueMode = SELBERO.BaseUI.enumWriteValueMode.FSDTM;
            
            // ctrlDisplayDeviceInformation
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScroll = true;
            this.Controls.Add(this.ctrlVarTag);
            this.Controls.Add(this.ctrlVarFunction);
            this.Controls.Add(this.ctrlVarDeviceName);
            this.Controls.Add(this.ctrlVarVendor);
            this.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((Byte)(0)));
            this.Name = "ctrlDisplayDeviceInformation";
            this.Size = new System.Drawing.Size(430, 139);
            this.Controls.SetChildIndex(this.ctrlVarVendor, 0);
            this.Controls.SetChildIndex(this.ctrlVarDeviceName, 0);
            this.Controls.SetChildIndex(this.ctrlVarFunction, 0);
            this.Controls.SetChildIndex(this.ctrlVarTag, 0);
            this.ResumeLayout(false);
        }
    }
}
