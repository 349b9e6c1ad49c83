/*
 * Runs a search for an unconfigured node and lets the user assign it a node ID. OnLoad clears the
 * ButtonFindUnconfiguredNode variable and subscribes to its updates. UIDataItem_Update then
 * handles the result: an "ERROR:" or "TIMEOUT" prefix shows a message, and any other non-empty
 * text is parsed into a DeviceInfo and displayed. A successful result enables the node list, and
 * picking a node enables OK. On OK, FactoryShowDialog stores the chosen node ID and writes the
 * device info as a CSV line to ButtonSetDeviceAddress.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using SELBERO.BaseUI;
using SELBERO.BaseUI.GenericControl;
using SELBERO.BaseUI.General;
using SELBERO.BaseUI.Classes;
using SELBERO.Language;
using SELBERO.PF.BaseUi.UI.Controls;
using SELBERO.PF.CanOpen.DTM;
using SELBERO.PF.CanOpen.Dtm.DataItems;

namespace SELBERO.PF.CanOpen.UI.Forms {
  internal class frmUnconfiguredNode : Form {
    private BaseControl m_Parent;
    private DeviceInfo m_DeviceInfo;
    private IContainer components;
    private Panel panelButtons;
    private Button btOK;
    private Button btCancel;
    private Label lblNodeId;
    private ComboBox cmbNodeID;
    private Label lblVendor;
    private TextBox txtVendorId;
    private TextBox txtProductCode;
    private Label lblProductCode;
    private TextBox txtRevision;
    private Label lblRevision;
    private TextBox txtSerialnumber;
    private Label lblSerial;
    private Label lblInfo;
    private ctrlProgressCircle ctrlProgressCircle;

    /// <summary>
    /// m_DeviceInfo is non-null when OK is clicked: OK starts disabled and is enabled only by a
    /// node selection, and the node list is enabled only after a successful result has set
    /// m_DeviceInfo.
    /// </summary>
    public static void FactoryShowDialog(BaseControl parent) {
      using ( frmUnconfiguredNode form = new frmUnconfiguredNode(parent) ) {
        for ( byte nodeid = 1; nodeid <= 127; nodeid++ )
          form.cmbNodeID.Items.Add(nodeid);
        if ( form.ShowDialog(parent) == DialogResult.OK ) {
          form.m_DeviceInfo.NodeId = (byte)form.cmbNodeID.SelectedItem;
          parent.WriteVariable(enumDataset.UserDataset,
            VAR.DisplayConfiguration.ToString(),
            VAR.ButtonSetDeviceAddress.ToString(),
            DeviceInfo.ConvertToCSVLine(form.m_DeviceInfo));
        }
      }
    }

    /// <summary>
    /// German defaults, replaced by localised texts in the constructor.
    /// </summary>
    private string m_NoNodeFoundStr = "Keinen Knoten gefunden.";
    private string m_LSSErrorStr = "LSS Scan-Fehler.";
    private frmUnconfiguredNode( BaseControl parent ) {
      InitializeComponent();
      m_Parent = parent;
      DianavLoc dianav = parent.DisplayManager.DianavLoc;
      string lang = parent.DisplayManager.LanguageId;
      Text = dianav.GetLabel(Name, lang, Text, Name);
      lblNodeId.Text = dianav.GetLabel(lblNodeId.Name, lang, lblNodeId.Text, Name);
      lblVendor.Text = dianav.GetLabel(lblVendor.Name, lang, lblVendor.Text, Name);
      lblProductCode.Text = dianav.GetLabel(lblProductCode.Name, lang, lblProductCode.Text, Name);
      lblRevision.Text = dianav.GetLabel(lblRevision.Name, lang, lblRevision.Text, Name);
      lblSerial.Text = dianav.GetLabel(lblSerial.Name, lang, lblSerial.Text, Name);
      lblInfo.Text = dianav.GetLabel(lblInfo.Name, lang, lblInfo.Text, Name);
      btOK.Text = dianav.GetLabel(btOK.Name, lang, btOK.Text, Name);
      btCancel.Text = dianav.GetLabel(btCancel.Name, lang, btCancel.Text, Name);
      // These messages belong to no control, so they are looked up by fixed keys.
      m_NoNodeFoundStr = dianav.GetLabel("lblNoNodeFound", lang, m_NoNodeFoundStr, Name);
      m_LSSErrorStr = dianav.GetLabel("lblLSSError", lang, m_LSSErrorStr, Name);
    }
    protected override void Dispose( bool disposing ) {
      if ( disposing && ( components != null ) ) components.Dispose();
      m_Parent = null;
      base.Dispose(disposing);
    }

    protected override void OnLoad(EventArgs e) {
      base.OnLoad(e);
      // The variable is cleared before subscribing, and the handler ignores empty values, so the
      // cleared value does not count as a result.
      m_Parent.WriteVariable(enumDataset.UserDataset, VAR.DisplayConfiguration.ToString(), VAR.ButtonFindUnconfiguredNode.ToString(), "");
      m_Parent.DisplayManager.AddUIDataItem(enumDataset.UserDataset, VAR.ButtonFindUnconfiguredNode.ToString(), UIDataItem_Update, enumVarAttribute.value);
    }
    private void UIDataItem_Update(UIDataItem item, enumVarAttribute attribute) {
      // Updates can still arrive after the form is disposed, and this check drops them.
      if ( IsDisposed) return;
      if ( InvokeRequired ) {
        // Updates may come from another thread, so they are re-posted to the UI thread.
        BeginInvoke(new System.Action<UIDataItem, enumVarAttribute>(UIDataItem_Update), item, attribute);
        return;
      }
      if ( attribute == enumVarAttribute.value ) {
        string str = item.Value.ToString();
        // An empty value means no result yet, so the progress circle keeps running.
        if ( str != "" ) {
          // On "ERROR:…" or "TIMEOUT…" only the message changes. The node list stays disabled, so
          // OK cannot be enabled and only Cancel remains.
          if ( str.StartsWith("ERROR:") ) {
            lblInfo.Text = m_LSSErrorStr;
          }
          else if ( str.StartsWith("TIMEOUT") ) {
            lblInfo.Text = m_NoNodeFoundStr;
          }
          else {
            // Any other text is taken as device data and parsed by DeviceInfo.
            m_DeviceInfo = new DeviceInfo(str);
            txtVendorId.Text = m_DeviceInfo.VendorId;
            txtProductCode.Text = m_DeviceInfo.ProductCode;
            txtSerialnumber.Text = m_DeviceInfo.Serial;
            txtRevision.Text = m_DeviceInfo.RevisionId;
            lblInfo.Visible = false;
            cmbNodeID.Enabled = true;
          }
          ctrlProgressCircle.Visible = false;
        }
      }
    }

    private void cmbNodeID_SelectedIndexChanged(object sender, EventArgs e) {
      // Any selection enables OK, and nothing disables it again.
      btOK.Enabled = true;
    }

    /// <summary>
    /// Designer layout. btOK and cmbNodeID start disabled and are enabled by the result and
    /// selection handlers.
    /// </summary>
    private void InitializeComponent() {
      panelButtons = new Panel();
      ctrlProgressCircle = new ctrlProgressCircle();
      btCancel = new Button();
      btOK = new Button();
      lblNodeId = new Label();
      cmbNodeID = new ComboBox();
      lblVendor = new Label();
      txtVendorId = new TextBox();
      txtProductCode = new TextBox();
      lblProductCode = new Label();
      txtRevision = new TextBox();
      lblRevision = new Label();
      txtSerialnumber = new TextBox();
      lblSerial = new Label();
      lblInfo = new Label();
      panelButtons.SuspendLayout();
      SuspendLayout();
      // panelButtons
      panelButtons.Controls.Add(ctrlProgressCircle);
      panelButtons.Controls.Add(btCancel);
      panelButtons.Controls.Add(btOK);
      panelButtons.Dock = DockStyle.Bottom;
      panelButtons.Location = new Point(0, 221);
      panelButtons.Margin = new Padding(4, 4, 4, 4);
      panelButtons.Name = "panelButtons";
      panelButtons.Size = new Size(437, 52);
      panelButtons.TabIndex = 0;
      // ctrlProgressCircle
      ctrlProgressCircle.Location = new Point(23, 10);
      ctrlProgressCircle.Margin = new Padding(4, 4, 4, 4);
      ctrlProgressCircle.Name = "ctrlProgressCircle";
      ctrlProgressCircle.NumberOfArcs = 12;
      ctrlProgressCircle.RingColor = Color.White;
      ctrlProgressCircle.RingThickness = 10;
      ctrlProgressCircle.Size = new Size(35, 32);
      ctrlProgressCircle.TabIndex = 4;
      ctrlProgressCircle.TabStop = false;
      // btCancel
      btCancel.DialogResult = DialogResult.Cancel;
      btCancel.Location = new Point(287, 10);
      btCancel.Margin = new Padding(4, 4, 4, 4);
      btCancel.Name = "btCancel";
      btCancel.Size = new Size(127, 32);
      btCancel.TabIndex = 3;
      btCancel.Text = "Abbruch";
      btCancel.UseVisualStyleBackColor = true;
      // btOK
      btOK.DialogResult = DialogResult.OK;
      btOK.Enabled = false;
      btOK.Location = new Point(148, 10);
      btOK.Margin = new Padding(4, 4, 4, 4);
      btOK.Name = "btOK";
      btOK.Size = new Size(127, 32);
      btOK.TabIndex = 2;
      btOK.Text = "OK";
      btOK.UseVisualStyleBackColor = true;
      // lblNodeId
      lblNodeId.Location = new Point(19, 16);
      lblNodeId.Margin = new Padding(4, 0, 4, 0);
      lblNodeId.Name = "lblNodeId";
      lblNodeId.Size = new Size(137, 27);
      lblNodeId.TabIndex = 1;
      lblNodeId.Text = "Knoten-ID";
      lblNodeId.TextAlign = ContentAlignment.MiddleLeft;
      // cmbNodeID
      cmbNodeID.DropDownStyle = ComboBoxStyle.DropDownList;
      cmbNodeID.Enabled = false;
      cmbNodeID.FormattingEnabled = true;
      cmbNodeID.Location = new Point(164, 16);
      cmbNodeID.Margin = new Padding(4, 4, 4, 4);
      cmbNodeID.Name = "cmbNodeID";
      cmbNodeID.Size = new Size(192, 24);
      cmbNodeID.TabIndex = 0;
      cmbNodeID.SelectedIndexChanged += new EventHandler(cmbNodeID_SelectedIndexChanged);
      // lblVendor
      lblVendor.Location = new Point(19, 49);
      lblVendor.Margin = new Padding(4, 0, 4, 0);
      lblVendor.Name = "lblVendor";
      lblVendor.Size = new Size(137, 27);
      lblVendor.TabIndex = 3;
      lblVendor.Text = "Hersteller-ID";
      lblVendor.TextAlign = ContentAlignment.MiddleLeft;
      // txtVendorId
      txtVendorId.Location = new Point(164, 52);
      txtVendorId.Margin = new Padding(4, 4, 4, 4);
      txtVendorId.Name = "txtVendorId";
      txtVendorId.ReadOnly = true;
      txtVendorId.Size = new Size(192, 22);
      txtVendorId.TabIndex = 158;
      // txtProductCode
      txtProductCode.Location = new Point(164, 84);
      txtProductCode.Margin = new Padding(4, 4, 4, 4);
      txtProductCode.Name = "txtProductCode";
      txtProductCode.ReadOnly = true;
      txtProductCode.Size = new Size(192, 22);
      txtProductCode.TabIndex = 160;
      // lblProductCode
      lblProductCode.Location = new Point(19, 81);
      lblProductCode.Margin = new Padding(4, 0, 4, 0);
      lblProductCode.Name = "lblProductCode";
      lblProductCode.Size = new Size(137, 27);
      lblProductCode.TabIndex = 159;
      lblProductCode.Text = "Produktkode";
      lblProductCode.TextAlign = ContentAlignment.MiddleLeft;
      // txtRevision
      txtRevision.Location = new Point(164, 116);
      txtRevision.Margin = new Padding(4, 4, 4, 4);
      txtRevision.Name = "txtRevision";
      txtRevision.ReadOnly = true;
      txtRevision.Size = new Size(192, 22);
      txtRevision.TabIndex = 162;
      // lblRevision
      lblRevision.Location = new Point(19, 113);
      lblRevision.Margin = new Padding(4, 0, 4, 0);
      lblRevision.Name = "lblRevision";
      lblRevision.Size = new Size(137, 27);
      lblRevision.TabIndex = 161;
      lblRevision.Text = "Revision";
      lblRevision.TextAlign = ContentAlignment.MiddleLeft;
      // txtSerialnumber
      txtSerialnumber.Location = new Point(164, 148);
      txtSerialnumber.Margin = new Padding(4, 4, 4, 4);
      txtSerialnumber.Name = "txtSerialnumber";
      txtSerialnumber.ReadOnly = true;
      txtSerialnumber.Size = new Size(192, 22);
      txtSerialnumber.TabIndex = 164;
      // lblSerial
      lblSerial.Location = new Point(19, 145);
      lblSerial.Margin = new Padding(4, 0, 4, 0);
      lblSerial.Name = "lblSerial";
      lblSerial.Size = new Size(137, 27);
      lblSerial.TabIndex = 163;
      lblSerial.Text = "Seriennummer";
      lblSerial.TextAlign = ContentAlignment.MiddleLeft;
      // lblInfo
      lblInfo.BackColor = SystemColors.Info;
      lblInfo.BorderStyle = BorderStyle.FixedSingle;
      lblInfo.Location = new Point(19, 185);
      lblInfo.Margin = new Padding(4, 0, 4, 0);
      lblInfo.Name = "lblInfo";
      lblInfo.Size = new Size(395, 27);
      lblInfo.TabIndex = 165;
      lblInfo.Text = "Suche aktiv. Einen Moment Geduld bitte.";
      lblInfo.TextAlign = ContentAlignment.MiddleCenter;
      // frmUnconfiguredNode
      AcceptButton = btOK;
      AutoScaleDimensions = new SizeF(8F, 16F);
      AutoScaleMode = AutoScaleMode.Font;
      AutoSize = true;
      CancelButton = btCancel;
      ClientSize = new Size(437, 273);
      ControlBox = false;
      Controls.Add(lblInfo);
      Controls.Add(txtSerialnumber);
      Controls.Add(lblSerial);
      Controls.Add(txtRevision);
      Controls.Add(lblRevision);
      Controls.Add(txtProductCode);
      Controls.Add(lblProductCode);
      Controls.Add(txtVendorId);
      Controls.Add(lblVendor);
      Controls.Add(cmbNodeID);
      Controls.Add(lblNodeId);
      Controls.Add(panelButtons);
      FormBorderStyle = FormBorderStyle.FixedDialog;
      Margin = new Padding(4, 4, 4, 4);
      Name = "frmUnconfiguredNode";
      StartPosition = FormStartPosition.CenterParent;
      Text = "Nicht konfigurierter Knoten";
      panelButtons.ResumeLayout(false);
      ResumeLayout(false);
      PerformLayout();
    }
  }
}
