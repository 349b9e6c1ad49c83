/*
 * Builds an information panel with a header docked at the top and an information display filling
 * the space below it. The constructor creates the children, sets the write menu and binds the
 * header to two device variables. OnLoad shows the children once the base load has run. The static
 * ComRegister and ComUnregister pass this type to FDTGuiContainerControl when the assembly is
 * registered or unregistered for COM.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using SELBERO.BaseUI.Container;
using SELBERO.DTM.General;
using SELBERO.PF.BaseUi.UI.Container;
using SELBERO.PF.CanOpen.DTM;
using SELBERO.PF.CanOpen.UI.Display;
using Microsoft.Win32;

namespace SELBERO.PF.CanOpen.UI.Container
{
    /// <summary>
    /// COM-visible so the FDT frame can create this panel by ProgId; the Guid must stay fixed for
    /// registrations to keep matching.
    /// </summary>
    [Guid("49C87E3B-59AF-47B7-9849-05D4517AD5D3"), ComVisible(true), ProgId("PFCanOpenDtm.AboutControl")]
    public class ctrlAbout : FDTBaseContainerControl
    {
        #region Constructor/Destructor

        [ComRegisterFunction]
        static void ComRegister(Type t)
        {
            // Hands all GUI registration for this type to the shared container helper.
            // ComUnregister below is its counterpart and receives the same type.
            FDTGuiContainerControl.ComRegisterGui(t);
        }

        [ComUnregisterFunction]
        static void ComUnregister(Type t)
        {
            FDTGuiContainerControl.ComUnregisterGui(t);
        }

        public ctrlAbout()
            : base(false)
        {
            InitializeComponent();
            // The menu is bound to the variable name given by the enum member's ToString, so
            // renaming a VAR member changes the bound name.
            SetWriteMenu(VAR.DisplayConfiguration.ToString());
            BackColor = DtmConsts.CCOLOR_DEFBACKCOLOR;
            // The header shows the values found under these two variable names, one for the device
            // family and one for the device name.
            ctrlHeaderControl.VariableDeviceFamily = VAR.LabelDeviceDescription.ToString();
            ctrlHeaderControl.VariableDeviceName = VAR.VarDeviceName.ToString();
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            // Designer-owned components are released only on an explicit Dispose call, not during
            // finalization. The base call then disposes the child controls.
            if (disposing && (components != null))
                components.Dispose();

            base.Dispose(disposing);
        }

        #region Component Designer generated code

        #region align_Properties

        /// <summary>
        /// The SetChildIndex calls leave the display at index 0 and the header at 1, the same order
        /// the Add calls give. The header docks first and the display fills below it.
        /// </summary>
        private void InitializeComponent()
        {
            ctrlHeaderControl = new PF.BaseUi.UI.Controls.ctrlHeaderControl();
            ctrlDisplayAbout = new SELBERO.PF.CanOpen.UI.Display.ctrlDisplayInformationDTM();
            this.SuspendLayout();
            // 
            // ctrlHeaderControl
            // 
            this.ctrlHeaderControl.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(181)))), ((int)(((byte)(192)))), ((int)(((byte)(203)))));
            this.ctrlHeaderControl.Dock = System.Windows.Forms.DockStyle.Top;
            this.ctrlHeaderControl.Location = new System.Drawing.Point(0, 0);
            this.ctrlHeaderControl.Name = "ctrlHeaderControl";
            this.ctrlHeaderControl.ShowBorder = false;
            this.ctrlHeaderControl.Size = new System.Drawing.Size(621, 30);
            this.ctrlHeaderControl.TabIndex = 0;
            this.ctrlHeaderControl.TabStop = false;
            // 
            // ctrlDisplayAbout
            // 
            this.ctrlDisplayAbout.AutoScroll = true;
            this.ctrlDisplayAbout.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ctrlDisplayAbout.Font = new System.Drawing.Font("Arial Narrow", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ctrlDisplayAbout.Location = new System.Drawing.Point(0, 30);
            this.ctrlDisplayAbout.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.ctrlDisplayAbout.Name = "ctrlDisplayAbout";
            this.ctrlDisplayAbout.ShowBorder = false;
            this.ctrlDisplayAbout.Size = new System.Drawing.Size(621, 322);
            this.ctrlDisplayAbout.SupportDifferentStateIcon = true;
            this.ctrlDisplayAbout.TabIndex = 3;
            this.ctrlDisplayAbout.TabStop = false;
            // 
            // ctrlAbout
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.ctrlDisplayAbout);
            this.Controls.Add(this.ctrlHeaderControl);
            this.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "ctrlAbout";
            this.Size = new System.Drawing.Size(621, 372);
            this.Controls.SetChildIndex(this.ctrlHeaderControl, 0);
            this.Controls.SetChildIndex(this.ctrlDisplayAbout, 0);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Both children are shown only once the base load has run.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            ctrlHeaderControl.Visible = true;
            ctrlDisplayAbout.Visible = true;
        }

        #endregion

        #region align_Fields

        private System.ComponentModel.Container components = null;
        /// <summary>
        /// Both children are created in InitializeComponent and stay hidden until OnLoad makes them
        /// visible.
        /// </summary>
        private PF.BaseUi.UI.Controls.ctrlHeaderControl ctrlHeaderControl;
        private ctrlDisplayInformationDTM ctrlDisplayAbout;

        #endregion
        #endregion
    }
}
