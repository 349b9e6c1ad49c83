using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.Win32;
using SELBERO.BaseUI.GenericControl;
using SELBERO.BaseUI.GenericControl.BaseData;
using SELBERO.PF.BaseUi.UI.Display;

namespace SELBERO.BaseUI.Container
{
    /// <summary>
    /// The GUI a DTM function opens in the frame: connected to the DTM's variables by Init, it binds the
    /// controls it holds and shows the write menu (defaults, help).
    /// </summary>
    public class FDTGuiContainerControl : BaseControl
    {
        private string m_WriteMenu;
        private Panel m_WriteMenuPanel;

        #region COM registration

        /// <summary>
        /// Registers a GUI control class for COM: its ProgId and CLSID with the "Control" mark.
        /// </summary>
        public static void ComRegisterGui(Type t)
        {
            string clsid = "{" + t.GUID.ToString().ToUpper() + "}";
            string progId = Marshal.GenerateProgIdForType(t);
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\Classes\CLSID\" + clsid))
            {
                key.SetValue("", t.FullName);
                key.CreateSubKey("Control").Close();
                key.CreateSubKey("ProgID").SetValue("", progId);
            }
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\Classes\" + progId + @"\CLSID"))
            {
                key.SetValue("", clsid);
            }
        }

        public static void ComUnregisterGui(Type t)
        {
            Registry.CurrentUser.DeleteSubKeyTree(@"Software\Classes\CLSID\{" + t.GUID.ToString().ToUpper() + "}", false);
            Registry.CurrentUser.DeleteSubKeyTree(@"Software\Classes\" + Marshal.GenerateProgIdForType(t), false);
        }

        #endregion

        /// <summary>
        /// The variable holding the help file name.
        /// </summary>
        public string VariableHelpfile { get; set; } = "";

        /// <summary>
        /// The help file and page of the display shown, "file#page", once the help button was pressed.
        /// </summary>
        public string LastHelpTopic { get; private set; }

        /// <summary>
        /// Shows the write menu for the named display.
        /// </summary>
        public void SetWriteMenu(string displayName)
        {
            m_WriteMenu = displayName;
        }

        /// <summary>
        /// Connects the GUI with the DTM's variables and sets its displays going.
        /// </summary>
        public void Init(DtmVariableSource source)
        {
            var manager = new DisplayManager(source);
            manager.CloseRequested += (s, e) => OnUiThread(this, CloseForm);
            SetDisplayManager(manager);
            if (m_WriteMenu != null)
            {
                CreateWriteMenu();
            }
            foreach (Control child in new System.Collections.ArrayList(Controls))
            {
                if (child.Dock == DockStyle.Fill)
                {
                    child.BringToFront();
                }
            }
            BindChildren(this, manager);
            OnContainerInitialised();
        }

        protected virtual void OnContainerInitialised()
        {
        }

        /// <summary>
        /// The display shown, whose help page the help button opens.
        /// </summary>
        private static ctrlBaseDisplayControl FindDisplay(Control control)
        {
            foreach (Control child in control.Controls)
            {
                ctrlBaseDisplayControl display = child as ctrlBaseDisplayControl ?? FindDisplay(child);
                if (display != null && display.Visible)
                {
                    return display;
                }
            }
            return null;
        }

        private void CreateWriteMenu()
        {
            m_WriteMenuPanel = new Panel { Dock = DockStyle.Bottom, Height = 34, Name = "panelWriteMenu" };
            m_WriteMenuPanel.Controls.Add(CreateMenuButton("btHelp", "#Help#", "MenuHelp", (s, e) => ShowHelp()));
            m_WriteMenuPanel.Controls.Add(CreateMenuButton("btDefault", "#Default#", "ButtonDefault",
                (s, e) => WriteVariable(enumDataset.DefaultDataSet, m_WriteMenu, "ButtonDefault", 1)));
            // The bar adds its height to the GUI's, so the displays keep the room they were designed with.
            Height += m_WriteMenuPanel.Height;
            Controls.Add(m_WriteMenuPanel);
        }

        private static Button CreateMenuButton(string name, string text, string variableName, EventHandler click)
        {
            var button = new BaseButton { Name = name, Text = text, VariableName = variableName, OnlyLabelObserver = true, Dock = DockStyle.Right, Width = 100 };
            button.Click += click;
            return button;
        }

        /// <summary>
        /// Opens the help file the help variable names at the page of the display shown.
        /// </summary>
        private void ShowHelp()
        {
            string file = Convert.ToString(DisplayManager.Source.Exists(VariableHelpfile) ? DisplayManager.Source.GetValue(VariableHelpfile) : "");
            string topic = FindDisplay(this)?.HelpContextId ?? "";
            LastHelpTopic = file + "#" + topic;
            Help.ShowHelp(this, file, HelpNavigator.Topic, topic);
        }

        private void CloseForm()
        {
            Form form = FindForm();
            if (form != null)
            {
                form.DialogResult = DialogResult.OK;
                form.Close();
            }
        }
    }

    /// <summary>
    /// A GUI container with an optional status panel telling whether the DTM is online.
    /// </summary>
    public class FDTBaseContainerControl : FDTGuiContainerControl
    {
        private readonly Label m_StatusPanel;

        public FDTBaseContainerControl()
            : this(true)
        {
        }

        public FDTBaseContainerControl(bool statusPanel)
        {
            m_StatusPanel = new Label { Dock = DockStyle.Bottom, Height = 20, Name = "lblStatus", Visible = statusPanel, TextAlign = ContentAlignment.MiddleLeft };
            Controls.Add(m_StatusPanel);
        }

        public bool StatusPanelVisible
        {
            get { return m_StatusPanel.Visible; }
            set { m_StatusPanel.Visible = value; }
        }

        protected override void OnContainerInitialised()
        {
            base.OnContainerInitialised();
            ShowStatus(DisplayManager.Connected);
            DisplayManager.ConnectionChanged += connected => OnUiThread(this, () => ShowStatus(connected));
        }

        private void ShowStatus(bool connected)
        {
            m_StatusPanel.Text = connected ? "Online" : "Offline";
        }
    }
}
