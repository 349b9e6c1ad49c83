/*
 * A COM-visible container control that shows a log list with buttons to clear it or save it as a
 * text file. The constructor runs the designer layout first, then gives the list and both buttons
 * their VAR-derived variable names and sets the help-file and write-menu variables. Clicking clear
 * empties the list. Clicking save asks for a path and writes each list item on its own line.
 * Errors from either action are shown in a message box rather than thrown out of the click
 * handler.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.Runtime.InteropServices;
using SELBERO.BaseUI.GenericControl;
using SELBERO.BaseUI.Container;
using SELBERO.PF.BaseUi;

using SELBERO.PF.CANJ1939.DTM;

namespace SELBERO.PF.CANJ1939.UI.Container
{
	[ComVisible(true)]
	[Guid("80A51E9B-C159-427B-9B13-A7C77BE764D0")]
	[ProgId("PFJ1939Dtm.MonitorControl")]
	public class ctrlMonitor : FDTBaseContainerControl
	{
		private Panel panelBottom;
		private BaseLogListBox lstLog;
		private BaseButton btMonitorClear;
		private BaseButton btSaveLog;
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

		public ctrlMonitor() : base()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			this.BackColor = DtmConsts.CCOLOR_DEFBACKCOLOR;
			this.VariableHelpfile = VAR.VarHelpFile.ToString();
			this.SetWriteMenu(VAR.DisplayConfiguration.ToString());
			// These assignments need InitializeComponent to have run, because before that the
			// button and list fields are null.
			btMonitorClear.VariableName = VAR.ButtonClear.ToString();
			btSaveLog.VariableName = VAR.ButtonSaveLog.ToString();
			lstLog.VariableName = VAR.VarLogLine.ToString();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// InitializeComponent never assigns components, so without this check the call would
			// throw.
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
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
			this.panelBottom.Location = new System.Drawing.Point( 0, 282 );
			this.panelBottom.Name = "panelBottom";
			this.panelBottom.Size = new System.Drawing.Size( 522, 40 );
			this.panelBottom.TabIndex = 0;
			// 
			// btSaveLog
			// 
			this.btSaveLog.Location = new System.Drawing.Point( 3, 8 );
			this.btSaveLog.Name = "btSaveLog";
			this.btSaveLog.ReadOnlyColor = System.Drawing.Color.Empty;
			this.btSaveLog.Size = new System.Drawing.Size( 92, 26 );
			this.btSaveLog.TabIndex = 3;
			this.btSaveLog.Text = "#SaveLog#";
			this.btSaveLog.ValueColor = System.Drawing.Color.Empty;
			this.btSaveLog.Click += new System.EventHandler(this.btSaveLog_Click);
			// 
			// btMonitorClear
			// 
			this.btMonitorClear.Anchor = (System.Windows.Forms.AnchorStyles)( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right ) );
			this.btMonitorClear.Location = new System.Drawing.Point( 426, 8 );
			this.btMonitorClear.Name = "btMonitorClear";
			this.btMonitorClear.ReadOnlyColor = System.Drawing.Color.Empty;
			this.btMonitorClear.Size = new System.Drawing.Size( 92, 26 );
			this.btMonitorClear.TabIndex = 2;
			this.btMonitorClear.Text = "#Clear#";
			this.btMonitorClear.ValueColor = System.Drawing.Color.Empty;
			this.btMonitorClear.Click += new System.EventHandler(this.btMonitorClear_Click);
			// 
			// lstLog
			// 
			this.lstLog.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lstLog.Font = new System.Drawing.Font( "Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( (System.Byte)( 0 ) ) );
			this.lstLog.IntegralHeight = false;
			this.lstLog.ItemHeight = 14;
			this.lstLog.LabelUsage = SELBERO.BaseUI.enumLabelUsage.enumleft;
			this.lstLog.Location = new System.Drawing.Point( 0, 0 );
			this.lstLog.Name = "lstLog";
			this.lstLog.Size = new System.Drawing.Size( 522, 282 );
			this.lstLog.TabIndex = 1;
			this.lstLog.UseValidity = true;
			this.lstLog.VariableName = "";
			this.lstLog.WriteValueMode = SELBERO.BaseUI.enumWriteValueMode.enumOnEnterOrLeave;
			// 
			// ctrlMonitor
			// 
			this.Controls.Add( this.lstLog );
			this.Controls.Add( this.panelBottom );
			this.Name = "ctrlMonitor";
			this.Size = new System.Drawing.Size( 522, 322 );
			this.panelBottom.ResumeLayout( false );
			this.ResumeLayout( false );

		}
		#endregion

		private void btMonitorClear_Click(object sender, System.EventArgs e)
		{
			try
			{
				lstLog.Items.Clear();
			}
			catch(Exception m)
			{
				MessageBox.Show( "Log clear error: " + m.Message );
			}
		}

		private void btSaveLog_Click(object sender, System.EventArgs e)
		{
			try
			{
				string _path = "";
				using ( SaveFileDialog dlgSaveLog = new SaveFileDialog() )
				{
					dlgSaveLog.Filter = "Text (*.txt)|*.txt";
					dlgSaveLog.FilterIndex = 1;
					dlgSaveLog.DefaultExt = "txt";
					dlgSaveLog.OverwritePrompt = true;
					dlgSaveLog.ValidateNames = true;
					dlgSaveLog.RestoreDirectory = true;
					if ( dlgSaveLog.ShowDialog() == System.Windows.Forms.DialogResult.OK )
					{
						_path = dlgSaveLog.FileName;
					} 
				}

				// A cancelled dialog leaves _path empty, so the method returns before any file is
				// created.
				if ( _path.Length == 0 )
				{
					return;
				}

				// FileMode.Create truncates an existing file. OverwritePrompt has already asked
				// the user before replacing it.
				using ( Stream stream = new FileStream( _path, System.IO.FileMode.Create, System.IO.FileAccess.Write ) )
				{
					using ( StreamWriter writer = new StreamWriter( stream ) )
					{
						foreach ( object s in lstLog.Items )
						{
							// Items are written in list order, each as its ToString text on one
							// line.
							writer.WriteLine( s.ToString() );
						}
						writer.Close();
					}
					stream.Close();

				}
			}
			catch(Exception m)
			{
				MessageBox.Show( "Log save error: " + m.Message );
			}	
		}
	}
}
