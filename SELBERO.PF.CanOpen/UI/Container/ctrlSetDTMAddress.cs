/*
 * Builds a panel with a header docked at the top and an address display filling the rest. The
 * constructor creates the children, sets the write menu and help file, hides the status panel and
 * binds the header to two device variables. OnLoad shows both children after the base load. The
 * static ComRegister and ComUnregister register and remove this type's GUI entries through
 * FDTGuiContainerControl.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using SELBERO.BaseUI.Container;
using SELBERO.DTM.General;
using SELBERO.PF.BaseUi.UI.Controls;
using SELBERO.PF.CanOpen.DTM;
using SELBERO.PF.CanOpen.UI.Display;
using Microsoft.Win32;

namespace SELBERO.PF.CanOpen.UI.Container
{
    /// <summary>
    /// COM-visible so the FDT frame can create this panel by ProgId; keep the Guid fixed, or
    /// existing registrations no longer match.
    /// </summary>
    [Guid("784FCC9B-1BE0-4A37-ADEC-F0033EB2C688"), ComVisible(true), ProgId("PFCanOpenDtm.SetAddressControl")]
    public class ctrlSetDTMAddress : FDTBaseContainerControl
    {
        #region Constructor/Destructor

        /// <summary>
        /// Called during COM registration of the assembly to add this type's GUI entries.
        /// </summary>
        [ComRegisterFunction]
        static void ComRegister(Type t)
        {
            FDTGuiContainerControl.ComRegisterGui(t);
        }

        [ComUnregisterFunction]
        static void ComUnregister(Type t)
        {
            // Counterpart of ComRegister, removing the entries for the same type.
            FDTGuiContainerControl.ComUnregisterGui(t);
        }

        public ctrlSetDTMAddress()
            : base(false)
        {
            // Creates the header and display fields, which the later lines dereference, so it must
            // run first.
            InitializeComponent();
            SetWriteMenu(VAR.DisplayConfiguration.ToString());
            VariableHelpfile = VAR.VarHelpFile.ToString();
            // Of the three panels here, only this one hides the base container's status panel.
            StatusPanelVisible = false;
            BackColor = DtmConsts.CCOLOR_DEFBACKCOLOR;
            // The header shows the values under these two variable names, one for the device
            // family and one for the device name.
            ctrlHeaderControl.VariableDeviceFamily = VAR.LabelDeviceDescription.ToString();
            ctrlHeaderControl.VariableDeviceName = VAR.VarDeviceName.ToString();
        }

        #endregion

        #region Protected overrides

        protected override void Dispose(bool disposing)
        {
            // Designer-owned components are released only on an explicit Dispose call. The base
            // call then disposes the child controls.
            if (disposing && (components != null))
                components.Dispose();

            base.Dispose(disposing);
        }

        #endregion

        protected override void OnLoad(EventArgs e)
        {
            // The base load runs before both children are made visible, so they appear only once
            // it has finished.
            base.OnLoad(e);
            ctrlHeaderControl.Visible = true;
            ctrlDisplaySetAddress.Visible = true;
        }

        #region Component Designer generated code

        #region align_Properties
        /// <summary>
        /// The fill display is added before the header because docking starts from the last child
        /// added. The header takes the top 30 px and the display fills the rest, 134 − 30 = 104 px.
        /// </summary>
        private void InitializeComponent()
        {
            ctrlHeaderControl = new PF.BaseUi.UI.Controls.ctrlHeaderControl();
            ctrlDisplaySetAddress = new SELBERO.PF.CanOpen.UI.Display.ctrlDisplaySetDTMAddress();
            this.SuspendLayout();
            // 
            // ctrlHeaderControl
            // 
            this.ctrlHeaderControl.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(181)))), ((int)(((byte)(192)))), ((int)(((byte)(203)))));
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

        #region align_Fields

        private System.ComponentModel.Container components = null;
        /// <summary>
        /// Created in InitializeComponent and first shown in OnLoad.
        /// </summary>
        private PF.BaseUi.UI.Controls.ctrlHeaderControl ctrlHeaderControl;
        private ctrlDisplaySetDTMAddress ctrlDisplaySetAddress;

        #endregion
        #endregion
    }
}
