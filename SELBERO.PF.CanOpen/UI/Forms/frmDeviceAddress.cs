/*
 * Shows a modal dialog for editing the node ID and baudrate held in an AddressInfo.
 * FactoryShowDialog fills the node list with 1 to 127 plus 255, preselects the current values and
 * writes the choices back only when the dialog closes with OK. Changing the baudrate asks for
 * confirmation and reverts the selection if the user declines. m_ChangeBlocked keeps that revert
 * from triggering a second prompt. The constructor localises the captions through DianavLoc.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using SELBERO.BaseUI.Classes;
using SELBERO.BaseUI.GenericControl;
using SELBERO.Language;
using SELBERO.PF.CanOpen.Dtm.DataItems;

namespace SELBERO.PF.CanOpen.UI.Forms {
  internal class frmDeviceAddress : Form {
    private AddressInfo m_AddressInfo;
    private BaseControl m_Parent;
    private bool m_ChangeBlocked;
    private IContainer components;
    private Panel panelButtons;
    private Button btOK;
    private Button btCancel;
    private Panel panel1;
    private ComboBox cmbBaudrate;
    private Label lblBaudrate;
    private ComboBox cmbNodeID;
    private Label lblNodeId;

    /// <summary>
    /// Returns true only on OK, and addressinfo is modified only in that case. Cancel leaves it
    /// untouched.
    /// </summary>
    public static bool FactoryShowDialog( BaseControl parent, List<EnumItem> baudrateitemlist, AddressInfo addressinfo ) {
      bool result = false;
      using ( frmDeviceAddress form = new frmDeviceAddress(parent) ) {
        // This must be set before the baudrate items are selected below, because selecting an item
        // raises SelectedIndexChanged, which compares against m_AddressInfo.
        form.m_AddressInfo = addressinfo;
        for ( byte nodeid = 1; nodeid <= 127; nodeid++ )
          form.cmbNodeID.Items.Add(nodeid);
        form.cmbNodeID.Items.Add((byte)255);
        form.cmbNodeID.SelectedItem = addressinfo.NodeId;
        foreach ( EnumItem item in baudrateitemlist ) {
          form.cmbBaudrate.Items.Add(item);
          // Preselecting the current baudrate fires the change handler, but the Ids are equal
          // there, so no prompt appears.
          if ( item.Id == addressinfo.Baudrate ) {
            form.cmbBaudrate.SelectedItem = item;
          }
        }
        if ( form.ShowDialog(parent) == DialogResult.OK ) {
          addressinfo.Baudrate = ( form.cmbBaudrate.SelectedItem as EnumItem ).Id;
          addressinfo.NodeId = (byte)form.cmbNodeID.SelectedItem;
          result = true;
        }
      }
      return result;
    }

    /// <summary>
    /// German default text, shown as the Yes/No prompt when a different baudrate is picked.
    /// </summary>
    private string m_BaudrateWarningStr = "Nach dem Ändern der Baudrate können Sie mit den aktuellen Kommunikations-Einstellungen nicht mehr mit dem Knoten kommunizieren. Wollen Sie die Baudrate wirklich ändern?";
    private frmDeviceAddress(BaseControl parent) {
      InitializeComponent();
      m_Parent = parent;
      DianavLoc dianav = parent.DisplayManager.DianavLoc;
      string lang = parent.DisplayManager.LanguageId;
      // Each caption is looked up by the control's name, the language and the form's Name, with
      // the designer text passed along.
      Text = dianav.GetLabel(Name, lang, Text, Name);
      lblNodeId.Text = dianav.GetLabel(lblNodeId.Name, lang, lblNodeId.Text, Name);
      lblBaudrate.Text = dianav.GetLabel(lblBaudrate.Name, lang, lblBaudrate.Text, Name);
      btOK.Text = dianav.GetLabel(btOK.Name, lang, btOK.Text, Name);
      btCancel.Text = dianav.GetLabel(btCancel.Name, lang, btCancel.Text, Name);
    }
    protected override void Dispose( bool disposing ) {
      if ( disposing && ( components != null ) ) components.Dispose();
      // The parent reference is released so the disposed form does not keep it alive.
      m_Parent = null;
      base.Dispose(disposing);
    }

    private void cmbBaudrate_SelectedIndexChanged(object sender, EventArgs e) {
      if ( !m_ChangeBlocked ) {
        m_ChangeBlocked = true;
        // Baudrate aktuell?
        if ( ( cmbBaudrate.SelectedItem as EnumItem ).Id != m_AddressInfo.Baudrate ) {
          // Button2 (No) is the default, so pressing Enter keeps the old baudrate.
          if ( MessageBox.Show(this, m_BaudrateWarningStr, Text, MessageBoxButtons.YesNo,
                  MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.No) {
            // Die Auswahl rückgängig machen.
            foreach ( EnumItem item in cmbBaudrate.Items ) {
              if ( item.Id == m_AddressInfo.Baudrate ) {
                // Setting SelectedItem raises this handler again; m_ChangeBlocked is still true at
                // that point, so that nested call does nothing.
                cmbBaudrate.SelectedItem = item;
                break;
              }
            }
          }
        }
        m_ChangeBlocked = false;
      }
    }

    /// <summary>
    /// Designer layout. The DialogResult values of btOK and btCancel decide what ShowDialog
    /// returns, and AcceptButton and CancelButton map the Enter and Esc keys to them.
    /// </summary>
    private void InitializeComponent() {
      panelButtons = new Panel();
      btCancel = new Button();
      btOK = new Button();
      panel1 = new Panel();
      cmbBaudrate = new ComboBox();
      lblBaudrate = new Label();
      cmbNodeID = new ComboBox();
      lblNodeId = new Label();
      panelButtons.SuspendLayout();
      panel1.SuspendLayout();
      SuspendLayout();
      // panelButtons
      panelButtons.Controls.Add(btCancel);
      panelButtons.Controls.Add(btOK);
      panelButtons.Dock = DockStyle.Bottom;
      panelButtons.Location = new Point(0, 85);
      panelButtons.Margin = new Padding(4, 4, 4, 4);
      panelButtons.Name = "panelButtons";
      panelButtons.Size = new Size(371, 52);
      panelButtons.TabIndex = 0;
      // btCancel
      btCancel.DialogResult = DialogResult.Cancel;
      btCancel.Location = new Point(229, 8);
      btCancel.Margin = new Padding(4, 4, 4, 4);
      btCancel.Name = "btCancel";
      btCancel.Size = new Size(127, 32);
      btCancel.TabIndex = 3;
      btCancel.Text = "Abbruch";
      btCancel.UseVisualStyleBackColor = true;
      // btOK
      btOK.DialogResult = DialogResult.OK;
      btOK.Location = new Point(90, 8);
      btOK.Margin = new Padding(4, 4, 4, 4);
      btOK.Name = "btOK";
      btOK.Size = new Size(127, 32);
      btOK.TabIndex = 2;
      btOK.Text = "OK";
      btOK.UseVisualStyleBackColor = true;
      // panel1
      panel1.Controls.Add(cmbBaudrate);
      panel1.Controls.Add(lblBaudrate);
      panel1.Controls.Add(cmbNodeID);
      panel1.Controls.Add(lblNodeId);
      panel1.Dock = DockStyle.Bottom;
      panel1.Location = new Point(0, 0);
      panel1.Margin = new Padding(4, 4, 4, 4);
      panel1.Name = "panel1";
      panel1.Size = new Size(371, 85);
      panel1.TabIndex = 158;
      // cmbBaudrate
      cmbBaudrate.DropDownStyle = ComboBoxStyle.DropDownList;
      cmbBaudrate.FormattingEnabled = true;
      cmbBaudrate.Location = new Point(164, 49);
      cmbBaudrate.Margin = new Padding(4, 4, 4, 4);
      cmbBaudrate.Name = "cmbBaudrate";
      cmbBaudrate.Size = new Size(192, 24);
      cmbBaudrate.TabIndex = 159;
      cmbBaudrate.SelectedIndexChanged += new EventHandler(cmbBaudrate_SelectedIndexChanged);
      // lblBaudrate
      lblBaudrate.Location = new Point(19, 49);
      lblBaudrate.Margin = new Padding(4, 0, 4, 0);
      lblBaudrate.Name = "lblBaudrate";
      lblBaudrate.Size = new Size(137, 27);
      lblBaudrate.TabIndex = 161;
      lblBaudrate.Text = "Baudrate";
      lblBaudrate.TextAlign = ContentAlignment.MiddleLeft;
      // cmbNodeID
      cmbNodeID.DropDownStyle = ComboBoxStyle.DropDownList;
      cmbNodeID.FormattingEnabled = true;
      cmbNodeID.Location = new Point(164, 16);
      cmbNodeID.Margin = new Padding(4, 4, 4, 4);
      cmbNodeID.Name = "cmbNodeID";
      cmbNodeID.Size = new Size(192, 24);
      cmbNodeID.TabIndex = 158;
      // lblNodeId
      lblNodeId.Location = new Point(19, 16);
      lblNodeId.Margin = new Padding(4, 0, 4, 0);
      lblNodeId.Name = "lblNodeId";
      lblNodeId.Size = new Size(137, 27);
      lblNodeId.TabIndex = 160;
      lblNodeId.Text = "Knoten-ID";
      lblNodeId.TextAlign = ContentAlignment.MiddleLeft;
      // frmDeviceAddress
      AcceptButton = btOK;
      AutoScaleDimensions = new SizeF(8F, 16F);
      AutoScaleMode = AutoScaleMode.Font;
      AutoSize = true;
      CancelButton = btCancel;
      ClientSize = new Size(371, 137);
      ControlBox = false;
      Controls.Add(panel1);
      Controls.Add(panelButtons);
      FormBorderStyle = FormBorderStyle.FixedDialog;
      Margin = new Padding(4, 4, 4, 4);
      Name = "frmDeviceAddress";
      StartPosition = FormStartPosition.CenterParent;
      Text = "Geräte Parameter   ";
      panelButtons.ResumeLayout(false);
      panel1.ResumeLayout(false);
      ResumeLayout(false);
    }
  }
}
