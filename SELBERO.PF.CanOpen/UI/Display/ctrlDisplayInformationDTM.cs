/*
 * Shows a read-only information panel built on the base display control, which receives the
 * display's name through the constructor. InitializeComponent creates and lays out three variable
 * controls, which are then bound to the device-group, version and build-date variables by setting
 * their VariableName. That binding has to come after InitializeComponent. A link label starts
 * whatever its own text names when it is clicked.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CWJobManager.Jobs;

using SELBERO.BaseUI.GenericControl;
using SELBERO.BaseUI.GenericControl.BaseData;
using SELBERO.PF.CanOpen.UI.Controls;

namespace SELBERO.PF.CanOpen.UI.Display
{
    /// <summary>
    /// ctrlDisplayInformationDTM .
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class ctrlDisplayInformationDTM : SELBERO.PF.BaseUi.UI.Display.ctrlBaseDisplayControl
    {
        #region |Private Members|
        private System.ComponentModel.Container components = null;

        private SELBERO.PF.CanOpen.UI.Controls.ctrlDTMVariableControl ctrlVarDTMVersion;
        private SELBERO.PF.CanOpen.UI.Controls.ctrlDTMVariableControl ctrlVarBuildDate;
        private System.Windows.Forms.LinkLabel lblLinkPF;
        private SELBERO.BaseUI.GenericControl.BaseLabel lblCopyright;
        private SELBERO.PF.CanOpen.UI.Controls.ctrlDTMVariableControl ctrlVarDeviceInformation;
        #endregion |Private Members|

        #region |Constructors and Destructor|
        /// <summary>
        /// Initializes a new instance of the ctrlDisplayInformationDTM class.
        /// </summary>
        public ctrlDisplayInformationDTM()
            : base(SELBERO.PF.CanOpen.DTM.VAR.DisplayInformationDtm.ToString())
        {
            // Must run first, because the fields used below are null until this call creates the
            // controls.
            InitializeComponent();

            // Each name comes from the enum member's ToString, so renaming a member changes the
            // name each control is given.
            ctrlVarDeviceInformation.VariableName = SELBERO.PF.CanOpen.DTM.VAR.VarDeviceGroup.ToString();
            ctrlVarDTMVersion.VariableName = SELBERO.PF.CanOpen.DTM.VAR.VarDtmVersion.ToString();
            ctrlVarBuildDate.VariableName = SELBERO.PF.CanOpen.DTM.VAR.VarDtmBuildDate.ToString();

            // Replaces the text that InitializeComponent set on this label.
            this.lblCopyright.Text = "© 2023 Sample Automation";

            // The handler is attached once per instance, and only after the label exists.
            lblLinkPF.LinkClicked += new LinkLabelLinkClickedEventHandler(lblLinkPF_LinkClicked);

        }

        /// <summary>
        /// Releases the resources used by the control.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // The components container stays null unless designer code assigns it, so usually only
            // base disposal does any work.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion |Constructors and Destructor|

        #region |Component Designer generated code|
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.ctrlVarDeviceInformation = new SELBERO.PF.CanOpen.UI.Controls.ctrlDTMVariableControl();
            this.ctrlVarDTMVersion = new SELBERO.PF.CanOpen.UI.Controls.ctrlDTMVariableControl();
            this.ctrlVarBuildDate = new SELBERO.PF.CanOpen.UI.Controls.ctrlDTMVariableControl();
            this.lblLinkPF = new System.Windows.Forms.LinkLabel();
            this.lblCopyright = new SELBERO.BaseUI.GenericControl.BaseLabel();
            this.SuspendLayout();
            // 
            // ctrlVarDeviceInformation
            // 
            this.ctrlVarDeviceInformation.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ctrlVarDeviceInformation.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ctrlVarDeviceInformation.LabelTextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.ctrlVarDeviceInformation.Location = new System.Drawing.Point(0, 5);
            this.ctrlVarDeviceInformation.Margin = new System.Windows.Forms.Padding(4);
            this.ctrlVarDeviceInformation.Name = "ctrlVarDeviceInformation";
            this.ctrlVarDeviceInformation.ShowEnumItems = SELBERO.BaseUI.GenericControl.enumSDKShowEnumItems.ShowTextOnly;
            this.ctrlVarDeviceInformation.ShowToBeWrittenState = false;
            this.ctrlVarDeviceInformation.Size = new System.Drawing.Size(478, 32);
            this.ctrlVarDeviceInformation.StatusVisible = SELBERO.BaseUI.GenericControl.enumStatusVisibilty.ReadOnly;
            this.ctrlVarDeviceInformation.TabIndex = 138;
            this.ctrlVarDeviceInformation.Text = "#DeviceInformation#";
            this.ctrlVarDeviceInformation.UnitsValue = "Units";
            this.ctrlVarDeviceInformation.VariableControlType = SELBERO.BaseUI.GenericControl.enumVariableControlType.enumLabelWValue;
            this.ctrlVarDeviceInformation.WriteValueMode = SELBERO.BaseUI.enumWriteValueMode.OnValueChanged;
            // 
            // ctrlVarDTMVersion
            // 
            this.ctrlVarDTMVersion.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ctrlVarDTMVersion.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ctrlVarDTMVersion.LabelTextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.ctrlVarDTMVersion.Location = new System.Drawing.Point(0, 40);
            this.ctrlVarDTMVersion.Margin = new System.Windows.Forms.Padding(4);
            this.ctrlVarDTMVersion.Name = "ctrlVarDTMVersion";
            this.ctrlVarDTMVersion.ShowEnumItems = SELBERO.BaseUI.GenericControl.enumSDKShowEnumItems.ShowTextOnly;
            this.ctrlVarDTMVersion.ShowToBeWrittenState = false;
            this.ctrlVarDTMVersion.Size = new System.Drawing.Size(478, 32);
            this.ctrlVarDTMVersion.StatusVisible = SELBERO.BaseUI.GenericControl.enumStatusVisibilty.ReadOnly;
            this.ctrlVarDTMVersion.TabIndex = 139;
            this.ctrlVarDTMVersion.Text = "#DTMVersion#";
            this.ctrlVarDTMVersion.UnitsValue = "Units";
            this.ctrlVarDTMVersion.VariableControlType = SELBERO.BaseUI.GenericControl.enumVariableControlType.enumLabelWValue;
            this.ctrlVarDTMVersion.WriteValueMode = SELBERO.BaseUI.enumWriteValueMode.OnValueChanged;
            // 
            // ctrlVarBuildDate
            // 
            this.ctrlVarBuildDate.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ctrlVarBuildDate.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ctrlVarBuildDate.LabelTextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.ctrlVarBuildDate.Location = new System.Drawing.Point(0, 75);
            this.ctrlVarBuildDate.Margin = new System.Windows.Forms.Padding(4);
            this.ctrlVarBuildDate.Name = "ctrlVarBuildDate";
            this.ctrlVarBuildDate.ShowEnumItems = SELBERO.BaseUI.GenericControl.enumSDKShowEnumItems.ShowTextOnly;
            this.ctrlVarBuildDate.ShowToBeWrittenState = false;
            this.ctrlVarBuildDate.Size = new System.Drawing.Size(478, 32);
            this.ctrlVarBuildDate.StatusVisible = SELBERO.BaseUI.GenericControl.enumStatusVisibilty.ReadOnly;
            this.ctrlVarBuildDate.TabIndex = 140;
            this.ctrlVarBuildDate.Text = "#BuildDate#";
            this.ctrlVarBuildDate.UnitsValue = "Units";
            this.ctrlVarBuildDate.VariableControlType = SELBERO.BaseUI.GenericControl.enumVariableControlType.enumLabelWValue;
            this.ctrlVarBuildDate.WriteValueMode = SELBERO.BaseUI.enumWriteValueMode.OnValueChanged;
            // 
            // lblLinkPF
            // 
            this.lblLinkPF.BackColor = System.Drawing.Color.Transparent;
            this.lblLinkPF.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblLinkPF.Location = new System.Drawing.Point(30, 145);
            this.lblLinkPF.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblLinkPF.Name = "lblLinkPF";
            this.lblLinkPF.Size = new System.Drawing.Size(335, 28);
            this.lblLinkPF.TabIndex = 142;
            this.lblLinkPF.TabStop = true;
            this.lblLinkPF.Text = "http://www.sample-automation.example";
            this.lblLinkPF.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblCopyright
            // 
            this.lblCopyright.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblCopyright.Location = new System.Drawing.Point(30, 110);
            this.lblCopyright.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblCopyright.Name = "lblCopyright";
            this.lblCopyright.Size = new System.Drawing.Size(335, 28);
            this.lblCopyright.TabIndex = 141;
            this.lblCopyright.Text = "#© 2021 Sample Automation#";
            this.lblCopyright.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblCopyright.UseMnemonic = false;
            this.lblCopyright.WriteValueMode = SELBERO.BaseUI.enumWriteValueMode.OnValueChanged;
            // 
            // ctrlDisplayInformationDTM
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(120F, 120F);
            this.AutoScroll = true;
            this.Controls.Add(this.lblLinkPF);
            this.Controls.Add(this.lblCopyright);
            this.Controls.Add(this.ctrlVarBuildDate);
            this.Controls.Add(this.ctrlVarDTMVersion);
            this.Controls.Add(this.ctrlVarDeviceInformation);
            this.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.Name = "ctrlDisplayInformationDTM";
            this.Size = new System.Drawing.Size(492, 181);
            this.Controls.SetChildIndex(this.ctrlVarDeviceInformation, 0);
            this.Controls.SetChildIndex(this.ctrlVarDTMVersion, 0);
            this.Controls.SetChildIndex(this.ctrlVarBuildDate, 0);
            this.Controls.SetChildIndex(this.lblCopyright, 0);
            this.Controls.SetChildIndex(this.lblLinkPF, 0);
            this.ResumeLayout(false);

        }
        #endregion |Component Designer generated code|

        #region |Private Methods|

        private void lblLinkPF_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                // The label text is passed straight to Process.Start, and any exception it throws
                // is swallowed, so a failed launch shows nothing to the user.
                System.Diagnostics.Process.Start(lblLinkPF.Text);
            }
            catch
            { }
        }
        #endregion |Private Methods|

    }
}
