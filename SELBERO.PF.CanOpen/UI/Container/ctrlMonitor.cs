/*
 * Shows a log panel with a list filling the space above a bottom strip that holds two buttons.
 * After layout, the constructor binds the list and both buttons to VAR variable names and sets the
 * help file and write menu. Clear empties the displayed list. Save asks for a .txt path and writes
 * one line per list entry. Both handlers catch every exception and report it in a message box
 * instead of passing it on.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using SELBERO.BaseUI.Container;
using SELBERO.BaseUI.GenericControl;
using SELBERO.DTM.General;
using SELBERO.PF.CanOpen.DTM;
using Microsoft.Win32;

namespace SELBERO.PF.CanOpen.UI.Container
{
    /// <summary>
    /// COM-visible so the FDT frame can create this panel by ProgId; the Guid must stay fixed for
    /// registrations to keep matching.
    /// </summary>
    [Guid("CE40F69A-2D72-47D4-A85F-EE6162DFC2FF"), ComVisible(true), ProgId("PFCanOpenDtm.MonitorControl")]
    public class ctrlMonitor : FDTBaseContainerControl
    {

        #region Constructor/Destructor

        [ComRegisterFunction]
        static void ComRegister(Type t)
        {
            FDTGuiContainerControl.ComRegisterGui(t);
        }

        [ComUnregisterFunction]
        static void ComUnregister(Type t)
        {
            FDTGuiContainerControl.ComUnregisterGui(t);
        }

        public ctrlMonitor()
        {
            // Must come before the VariableName assignments below, which use the fields it
            // creates.
            InitializeComponent();

            BackColor = DtmConsts.CCOLOR_DEFBACKCOLOR;

            // The help file is given as a variable name, not as a path.
            VariableHelpfile = VAR.VarHelpFile.ToString();

            SetWriteMenu(VAR.DisplayConfiguration.ToString());

            // InitializeComponent leaves lstLog.VariableName empty, so these bindings exist only
            // after the lines below.
            btMonitorClear.VariableName = VAR.ButtonClear.ToString();
            btSaveLog.VariableName = VAR.ButtonSaveLog.ToString();
            lstLog.VariableName = VAR.VarLogLine.ToString();
        }

        #endregion

        #region Protected overrides

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();

            base.Dispose(disposing);
        }

        #endregion

     

        #region Component Designer generated code

        #region align_Implementations

        /// <summary>
        /// Empties only the on-screen list. Any error is shown in a message box instead of reaching
        /// the hosting frame.
        /// </summary>
        private void btMonitorClear_Click(object sender, EventArgs e)
        {
            try
            {
                lstLog.Items.Clear();
            }
            catch (Exception ex)
            {
                MessageBox.Show(@"Log clear error: " + ex.Message);
            }
        }

        private void btSaveLog_Click(object sender, EventArgs e)
        {
            try
            {
                // Stays empty when the dialog is cancelled, so the check below returns without
                // touching any file.
                string filename = "";
                // The dialog is disposed before the file is opened, so only the chosen path
                // outlives it.
                using (SaveFileDialog sfd = new SaveFileDialog())
                {
                    sfd.Filter = @"Text (*.txt)|*.txt";
                    // FilterIndex is 1-based, so 1 selects the single .txt filter.
                    sfd.FilterIndex = 1;
                    // A name typed without an extension gets one added, so "log" is saved as
                    // "log.txt".
                    sfd.DefaultExt = @"txt";
                    // Asks before replacing a file, because FileMode.Create below truncates an
                    // existing one.
                    sfd.OverwritePrompt = true;
                    sfd.ValidateNames = true;
                    // Puts back the process's current directory after the dialog closes, so
                    // relative paths used elsewhere do not move.
                    sfd.RestoreDirectory = true;

                    // Blocks until the dialog closes. Only OK sets filename.
                    DialogResult res = sfd.ShowDialog();
                    if (res == DialogResult.OK)
                        filename = sfd.FileName;
                }

                if (string.IsNullOrEmpty(filename))
                    return;

                // Create makes a new file or truncates an existing one to zero length.
                using (Stream stream = new FileStream(filename, FileMode.Create, FileAccess.Write))
                {
                    // Without an explicit encoding, the writer uses UTF-8 with no byte order mark.
                    StreamWriter sw = new StreamWriter(stream);

                    // Writes one line per list entry in display order, using each item's ToString.
                    // An empty list gives an empty file.
                    foreach (object item in lstLog.Items)
                    {
                        sw.WriteLine(item.ToString());
                    }

                    // Closing the writer first flushes its buffered lines into the stream before
                    // the stream is closed.
                    sw.Close();
                    stream.Close();
                }
            }
            catch (Exception ex)
            {
                // Catches failures such as access denied while opening or writing the file. A
                // write that fails partway can leave a truncated or partial file behind.
                MessageBox.Show(@"Log save error: " + ex.Message);
            }
        }

        #endregion

        #region align_Attributes

        /// <summary>
        /// panelBottom holds both buttons. lstLog fills the space above it.
        /// </summary>
        Panel panelBottom;
        BaseLogListBox lstLog;
        BaseButton btMonitorClear;
        BaseButton btSaveLog;
        private System.ComponentModel.Container components = null;

        #endregion

        #region align_Properties

        /// <summary>
        /// lstLog is added before panelBottom, so the panel docks first and takes the bottom 40 px,
        /// and the list fills the remaining 322 − 40 = 282 px. The Clear button is anchored to the
        /// top right, so it follows the right edge when the panel widens, while Save stays at the
        /// left.
        /// </summary>
        private void InitializeComponent()
        {
            this.panelBottom = new System.Windows.Forms.Panel();
            this.btSaveLog = new SELBERO.BaseUI.GenericControl.BaseButton();
            this.btMonitorClear = new SELBERO.BaseUI.GenericControl.BaseButton();
            this.lstLog = new SELBERO.BaseUI.GenericControl.BaseLogListBox();
            this.panelBottom.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelBottom
            // 
            this.panelBottom.Controls.Add(this.btSaveLog);
            this.panelBottom.Controls.Add(this.btMonitorClear);
            this.panelBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelBottom.Location = new System.Drawing.Point(0, 282);
            this.panelBottom.Name = "panelBottom";
            this.panelBottom.Size = new System.Drawing.Size(522, 40);
            this.panelBottom.TabIndex = 0;
            // 
            // btSaveLog
            // 
            this.btSaveLog.Location = new System.Drawing.Point(3, 8);
            this.btSaveLog.Name = "btSaveLog";
            this.btSaveLog.ReadOnlyColor = new System.Drawing.Color();
            this.btSaveLog.Size = new System.Drawing.Size(92, 26);
            this.btSaveLog.TabIndex = 3;
            this.btSaveLog.Text = "#SaveLog#";
            this.btSaveLog.ValueColor = new System.Drawing.Color();
            this.btSaveLog.Click += new System.EventHandler(this.btSaveLog_Click);
            // 
            // btMonitorClear
            // 
            this.btMonitorClear.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btMonitorClear.Location = new System.Drawing.Point(426, 8);
            this.btMonitorClear.Name = "btMonitorClear";
            this.btMonitorClear.ReadOnlyColor = new System.Drawing.Color();
            this.btMonitorClear.Size = new System.Drawing.Size(92, 26);
            this.btMonitorClear.TabIndex = 2;
            this.btMonitorClear.Text = "#Clear#";
            this.btMonitorClear.ValueColor = new System.Drawing.Color();
            this.btMonitorClear.Click += new System.EventHandler(this.btMonitorClear_Click);
            // 
            // lstLog
            // 
            this.lstLog.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lstLog.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lstLog.IntegralHeight = false;
            this.lstLog.ItemHeight = 14;
            this.lstLog.LabelUsage = SELBERO.BaseUI.enumLabelUsage.LABEL;
            this.lstLog.Location = new System.Drawing.Point(0, 0);
            this.lstLog.Name = "lstLog";
            this.lstLog.Size = new System.Drawing.Size(522, 282);
            this.lstLog.TabIndex = 1;
            this.lstLog.UseValidity = true;
            this.lstLog.VariableName = "";
            this.lstLog.WriteValueMode = SELBERO.BaseUI.enumWriteValueMode.WRITE_AND_HIGHLIGHT;
            // 
            // ctrlMonitor
            // 
            this.Controls.Add(this.lstLog);
            this.Controls.Add(this.panelBottom);
            this.Name = "ctrlMonitor";
            this.Size = new System.Drawing.Size(522, 322);
            this.panelBottom.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
        #endregion
    }
}
