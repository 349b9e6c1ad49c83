using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using SELBERO.BaseUI;
using SELBERO.BaseUI.GenericControl;
using SELBERO.PF.CANJ1939.DTM;
using SELBERO.PF.CANJ1939.UI.Controls;

namespace SELBERO.PF.CANJ1939.UI.Display
{
    partial class ctrlDisplaySetDTMAddress
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;
        private SELBERO.PF.CANJ1939.UI.Controls.ctrlDTMVariableControl ctrlVarChildIdentityNumber;
        private SELBERO.BaseUI.GenericControl.BaseButton btClose;
        private SELBERO.PF.CANJ1939.UI.Controls.ctrlDTMVariableControl ctrlVarChildName;


        #region Windows Form Designer generated code

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.
        ///	</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.ctrlVarChildIdentityNumber = new SELBERO.PF.CANJ1939.UI.Controls.ctrlDTMVariableControl();
            this.ctrlVarChildName = new SELBERO.PF.CANJ1939.UI.Controls.ctrlDTMVariableControl();
            this.btClose = new SELBERO.BaseUI.GenericControl.BaseButton();
            this.SuspendLayout();
            // 
            // ctrlVarChildIdentityNumber
            // 
            this.ctrlVarChildIdentityNumber.DropDownStyle = ComboBoxStyle.DropDownList;
            this.ctrlVarChildIdentityNumber.Font = new Font("Arial", 9.75F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.ctrlVarChildIdentityNumber.LabelTextAlign = ContentAlignment.MiddleCenter;
            this.ctrlVarChildIdentityNumber.LabelWidth = 120;
            this.ctrlVarChildIdentityNumber.Location = new Point(3, 35);
            this.ctrlVarChildIdentityNumber.Name = "ctrlVarIdentityNumber";
            this.ctrlVarChildIdentityNumber.ShowEnumItems = enumSDKShowEnumItems.ValueAndTag;
            this.ctrlVarChildIdentityNumber.ShowToBeWrittenState = false;
            this.ctrlVarChildIdentityNumber.Size = new Size(207, 26);
            this.ctrlVarChildIdentityNumber.StatusVisible = enumStatusVisibilty.Never;
            this.ctrlVarChildIdentityNumber.TabIndex = 140;
            this.ctrlVarChildIdentityNumber.Text = "#Identity number#";
            this.ctrlVarChildIdentityNumber.ValidCharacters = "0123456789";
            this.ctrlVarChildIdentityNumber.VariableControlType = enumVariableControlType.ComboBox;
            this.ctrlVarChildIdentityNumber.WriteValueMode = SELBERO.BaseUI.enumWriteValueMode.WriteOnLostFocus;
            // 
            // ctrlVarChildName
            // 
            this.ctrlVarChildName.Font = new Font("Arial", 9.75F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.ctrlVarChildName.LabelWidth = 120;
            this.ctrlVarChildName.Location = new Point(3, 3);
            this.ctrlVarChildName.Name = "ctrlVarDevice";
            this.ctrlVarChildName.ShowToBeWrittenState = false;
            this.ctrlVarChildName.Size = new Size(500, 26);
            this.ctrlVarChildName.StatusVisible = enumStatusVisibilty.Never;
            this.ctrlVarChildName.TabIndex = 145;
            this.ctrlVarChildName.Text = "#Device#";
            this.ctrlVarChildName.VariableControlType = enumVariableControlType.TextBox;
            this.ctrlVarChildName.WriteValueMode = SELBERO.BaseUI.enumWriteValueMode.WriteOnLostFocus;
            // 
            // btClose
            // 
            this.btClose.Location = new Point(399, 67);
            this.btClose.Name = "btClose";
            this.btClose.OnlyLabelObserver = true;
            this.btClose.ReadOnlyColor = Color.Empty;
            this.btClose.Size = new Size(104, 26);
            this.btClose.TabIndex = 141;
            this.btClose.Text = "#Close#";
            this.btClose.UseValueColor = true;
            this.btClose.UseVisualStyleBackColor = true;
            this.btClose.ValueColor = Color.Empty;
            // 
            // ctrlDisplaySetDTMAddress
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScroll = true;
            this.Controls.Add(this.btClose);
            this.Controls.Add(this.ctrlVarChildIdentityNumber);
            this.Controls.Add(this.ctrlVarChildName);
            this.Margin = new Padding(3, 4, 3, 4);
            this.Name = "ctrlDisplaySetDTMAddress";
            this.Size = new Size(514, 106);
            this.Controls.SetChildIndex(this.ctrlVarChildName, 0);
            this.Controls.SetChildIndex(this.ctrlVarChildIdentityNumber, 0);
            this.Controls.SetChildIndex(this.btClose, 0);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
