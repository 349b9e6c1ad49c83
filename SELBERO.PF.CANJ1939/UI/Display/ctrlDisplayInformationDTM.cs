namespace SELBERO.PF.CANJ1939.UI.Display
{
    using SELBERO.PF.CANJ1939.DTM;

    partial class ctrlDisplayInformationDTM
    {
        public ctrlDisplayInformationDTM() : base(SELBERO.PF.CANJ1939.DTM.VAR.DisplayInformationDtm.ToString())
        {
            this.InitializeComponent();

            this.ctrlVarDeviceInformation.VariableName = SELBERO.PF.CANJ1939.DTM.VAR.VarDeviceGroup.ToString();
            this.ctrlVarDTMVersion.VariableName = SELBERO.PF.CANJ1939.DTM.VAR.VarDtmVersion.ToString();
            this.ctrlVarBuildDate.VariableName = SELBERO.PF.CANJ1939.DTM.VAR.VarDtmBuildDate.ToString();

            this.lblCopyright.Text = "© 2024 Example Devices";
            this.lblLinkPF.LinkClicked += lblLinkPF_LinkClicked;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
 	        if(disposing && (components != null) )
                    { components.Dispose(); }
            base.Dispose(disposing);
       }

        #region Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.ctrlVarDeviceInformation = new SELBERO.PF.CANJ1939.UI.Controls.ctrlDTMVariableControl();
            this.ctrlVarDTMVersion = new SELBERO.PF.CANJ1939.UI.Controls.ctrlDTMVariableControl();
            this.ctrlVarBuildDate = new SELBERO.PF.CANJ1939.UI.Controls.ctrlDTMVariableControl();
            this.lblLinkPF = new System.Windows.Forms.LinkLabel();
            this.lblCopyright = new BaseUI.GenericControl.BaseLabel();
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
            this.ctrlVarDeviceInformation.ShowEnumItems = BaseUI.GenericControl.enumSDKShowEnumItems.TextOnly;
            this.ctrlVarDeviceInformation.ShowToBeWrittenState = false;
            this.ctrlVarDeviceInformation.Size = new System.Drawing.Size(478, 32);
            this.ctrlVarDeviceInformation.StatusVisible = BaseUI.GenericControl.enumStatusVisibilty.VarLabel;
            this.ctrlVarDeviceInformation.TabIndex = 138;
            this.ctrlVarDeviceInformation.Text = "#DeviceInformation#";
            this.ctrlVarDeviceInformation.UnitsValue = "Units";
            this.ctrlVarDeviceInformation.VariableControlType = BaseUI.GenericControl.enumVariableControlType.Label;
            this.ctrlVarDeviceInformation.WriteValueMode = BaseUI.enumWriteValueMode.WriteOnFocusLost;
            // 
            // ctrlVarDTMVersion
            // 
            this.ctrlVarDTMVersion.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ctrlVarDTMVersion.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ctrlVarDTMVersion.LabelTextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.ctrlVarDTMVersion.Location = new System.Drawing.Point(0, 40);
            this.ctrlVarDTMVersion.Margin = new System.Windows.Forms.Padding(4);
            this.ctrlVarDTMVersion.Name = "ctrlVarDTMVersion";
            this.ctrlVarDTMVersion.ShowEnumItems = BaseUI.GenericControl.enumSDKShowEnumItems.TextOnly;
            this.ctrlVarDTMVersion.ShowToBeWrittenState = false;
            this.ctrlVarDTMVersion.Size = new System.Drawing.Size(478, 32);
            this.ctrlVarDTMVersion.StatusVisible = BaseUI.GenericControl.enumStatusVisibilty.VarLabel;
            this.ctrlVarDTMVersion.TabIndex = 139;
            this.ctrlVarDTMVersion.Text = "#DTMVersion#";
            this.ctrlVarDTMVersion.UnitsValue = "Units";
            this.ctrlVarDTMVersion.VariableControlType = BaseUI.GenericControl.enumVariableControlType.Label;
            this.ctrlVarDTMVersion.WriteValueMode = BaseUI.enumWriteValueMode.WriteOnFocusLost;
            // 
            // ctrlVarBuildDate
            // 
            this.ctrlVarBuildDate.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ctrlVarBuildDate.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ctrlVarBuildDate.LabelTextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.ctrlVarBuildDate.Location = new System.Drawing.Point(0, 75);
            this.ctrlVarBuildDate.Margin = new System.Windows.Forms.Padding(4);
            this.ctrlVarBuildDate.Name = "ctrlVarBuildDate";
            this.ctrlVarBuildDate.ShowEnumItems = BaseUI.GenericControl.enumSDKShowEnumItems.TextOnly;
            this.ctrlVarBuildDate.ShowToBeWrittenState = false;
            this.ctrlVarBuildDate.Size = new System.Drawing.Size(478, 32);
            this.ctrlVarBuildDate.StatusVisible = BaseUI.GenericControl.enumStatusVisibilty.VarLabel;
            this.ctrlVarBuildDate.TabIndex = 140;
            this.ctrlVarBuildDate.Text = "#BuildDate#";
            this.ctrlVarBuildDate.UnitsValue = "Units";
            this.ctrlVarBuildDate.VariableControlType = BaseUI.GenericControl.enumVariableControlType.Label;
            this.ctrlVarBuildDate.WriteValueMode = BaseUI.enumWriteValueMode.WriteOnFocusLost;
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
            this.lblLinkPF.Text = "http://www.example-devices.example";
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
            this.lblCopyright.Text = "#© 2021 Example Devices#";
            this.lblCopyright.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblCopyright.UseMnemonic = false;
            this.lblCopyright.WriteValueMode = BaseUI.enumWriteValueMode.WriteOnFocusLost;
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

        #endregion

        #region Event handling
        private void lblLinkPF_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                System.Diagnostics.Process.Start(this.lblLinkPF.Text);
            }
            catch
            {
            }
        }
        #endregion // Event handling
    }

    [System.Runtime.InteropServices.ComVisible(false)]
    public partial class ctrlDisplayInformationDTM : BaseUi.UI.Display.ctrlBaseDisplayControl
    {
        #region Member

        private System.ComponentModel.Container components = null;

        private SELBERO.PF.CANJ1939.UI.Controls.ctrlDTMVariableControl ctrlVarDTMVersion;
        private SELBERO.PF.CANJ1939.UI.Controls.ctrlDTMVariableControl ctrlVarBuildDate;
        private System.Windows.Forms.LinkLabel lblLinkPF;
        private BaseUI.GenericControl.BaseLabel lblCopyright;

        #endregion // Member

        private SELBERO.PF.CANJ1939.UI.Controls.ctrlDTMVariableControl ctrlVarDeviceInformation;
    }
}
