/*
 * A COM-visible container control that stacks a header strip above a docked address-setting
 * display. The constructor builds the layout and hides the status panel. It also sets the
 * write-menu and help-file variables and binds the header's device family and device name labels
 * to VAR variable names. After the base load logic has run, OnLoad makes both child controls
 * visible.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using DevExpress.XtraEditors;
using DevExpress.XtraEditors.DXErrorProvider;
using DevExpress.XtraEditors.Controls;

using SELBERO.BaseUI;
using SELBERO.BaseUI.GenericControl;
using SELBERO.BaseUI.Container;
using SELBERO.PF.BaseUi;
using SELBERO.PF.BaseUi.UI.Controls;
using SELBERO.PF.CANJ1939.DTM;
using SELBERO.PF.CANJ1939.UI.Display;

namespace SELBERO.PF.CANJ1939.UI.Container
{
    [ComVisible(true)]
    [Guid("67BBD1C6-29EE-4382-A88B-34A8F901B92D")]
    [ProgId("PFJ1939Dtm.SetAddressControl")]
    public class ctrlSetDTMAddress : FDTBaseContainerControl
    {
        private SELBERO.PF.BaseUi.UI.Controls.ctrlHeaderControl ctrlHeaderControl;
        private SELBERO.PF.CANJ1939.UI.Display.ctrlDisplaySetDTMAddress ctrlDisplaySetAddress;
        private System.ComponentModel.Container components;

        /// <summary>
        /// COM registration and unregistration hand this type to the shared GUI container routines.
        /// </summary>
        [ComRegisterFunction]
        private static void ComRegister(System.Type t)
        {
            FDTGuiContainerControl.ComRegisterGui(t);
        }

        [ComUnregisterFunction]
        private static void ComUnregister(System.Type t)
        {
            FDTGuiContainerControl.ComUnregisterGui(t);
        }

        public ctrlSetDTMAddress() : base(false)
        {
            InitializeComponent();

            SetWriteMenu(VAR.DisplayConfiguration.ToString());
            VariableHelpfile = VAR.VarHelpFile.ToString();
            StatusPanelVisible = false;

            this.BackColor = DtmConsts.CCOLOR_DEFBACKCOLOR;
            // These bindings must follow InitializeComponent, which creates ctrlHeaderControl.
            this.ctrlHeaderControl.VariableDeviceFamily = VAR.LabelDeviceDescription.ToString();
            this.ctrlHeaderControl.VariableDeviceName = VAR.VarDeviceName.ToString();
        }

        protected override void Dispose(bool disposing)
        {
            // InitializeComponent never assigns components, so the null check is what keeps
            // Dispose from throwing.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        private void InitializeComponent()
        {
            this.ctrlHeaderControl = new SELBERO.PF.BaseUi.UI.Controls.ctrlHeaderControl();
            this.ctrlDisplaySetAddress = new SELBERO.PF.CANJ1939.UI.Display.ctrlDisplaySetDTMAddress();
            this.SuspendLayout();
            // 
            // ctrlHeaderControl
            // 
            this.ctrlHeaderControl.BackColor = System.Drawing.Color.FromArgb(181, 192, 203);
            this.ctrlHeaderControl.Dock = System.Windows.Forms.DockStyle.Top;
            this.ctrlHeaderControl.Location = new System.Drawing.Point(0, 0);
            this.ctrlHeaderControl.Name = "ctrlHeaderControl";
            this.ctrlHeaderControl.ShowBorder = false;
            this.ctrlHeaderControl.Size = new System.Drawing.Size(516, 30);
            this.ctrlHeaderControl.TabIndex = 0;
            this.ctrlHeaderControl.TabStop = false;
            // 
            // ctrlDisplaySetAddress
            // 
            this.ctrlDisplaySetAddress.AutoScroll = true;
            this.ctrlDisplaySetAddress.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ctrlDisplaySetAddress.Font = new System.Drawing.Font("Arial Narrow", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ctrlDisplaySetAddress.Location = new System.Drawing.Point(0, 30);
            this.ctrlDisplaySetAddress.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.ctrlDisplaySetAddress.Name = "ctrlDisplaySetAddress";
            this.ctrlDisplaySetAddress.ShowBorder = false;
            this.ctrlDisplaySetAddress.Size = new System.Drawing.Size(516, 104);
            this.ctrlDisplaySetAddress.SupportDifferentStateIcon = true;
            this.ctrlDisplaySetAddress.TabIndex = 3;
            this.ctrlDisplaySetAddress.TabStop = false;
            // 
            // ctrlSetDTMAddress
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.ctrlDisplaySetAddress);
            this.Controls.Add(this.ctrlHeaderControl);
            this.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "ctrlSetDTMAddress";
            this.Size = new System.Drawing.Size(516, 134);
            this.ResumeLayout(false);
        }
        #endregion

        /// <summary>
        /// Visibility is set after base.OnLoad, so whatever the base load logic does to the two
        /// children, they end loading visible.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            this.ctrlHeaderControl.Visible = true;
            this.ctrlDisplaySetAddress.Visible = true;
        }
    }
}
