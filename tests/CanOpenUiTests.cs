using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using SELBERO.BaseUI.Container;
using SELBERO.BaseUI.GenericControl;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The CANopen DTM's screens opened by the frame, driven through their controls against a simulated bus
    /// of two nodes (5, 7) and one unconfigured node.
    /// </summary>
    public class CanOpenUiTests
    {
        private const string CLoad = "load PFCanOpenDtm.DtmMain ";

        #region Helpers

        private static void UseBus()
        {
            string path = Path.Combine(Path.GetTempPath(), "canopen-ui-" + Guid.NewGuid().ToString("N") + ".txt");
            File.WriteAllLines(path, new[] { "adapter 4711", "node 5 0x2381 0x100 1 0x1001", "node 7 0x2381 0x200 2 0x1002", "node 255 0x2381 0x300 3 0x1003" });
            Environment.SetEnvironmentVariable("CANOPEN_SIM", path);
        }

        /// <summary>
        /// Runs frame commands; each window the frame shows goes to the next driver, then closes.
        /// </summary>
        private static string Run(string[] lines, params Action<Form>[] drivers)
        {
            var queue = new Queue<Action<Form>>(drivers);
            Exception failure = null;
            Action<Form> saved = Frame.Program.ModalWindowShown;
            Frame.Program.ModalWindowShown = form =>
            {
                try
                {
                    if (queue.Count > 0)
                    {
                        queue.Dequeue()(form);
                    }
                }
                catch (Exception ex)
                {
                    failure = failure ?? ex;
                }
                form.Close();
            };
            string output;
            try
            {
                output = FrameRun.Commands(lines);
            }
            finally
            {
                Frame.Program.ModalWindowShown = saved;
            }
            if (failure != null)
            {
                ExceptionDispatchInfo.Capture(failure).Throw();
            }
            Assert.Empty(queue);
            return output;
        }

        private static IEnumerable<Control> All(Control root)
        {
            foreach (Control control in root.Controls)
            {
                yield return control;
                foreach (Control child in All(control))
                {
                    yield return child;
                }
            }
        }

        private static T Get<T>(Control root, string name) where T : Control
        {
            return All(root).OfType<T>().First(c => c.Name == name && c.Parent.Visible);
        }

        private static void WaitFor(Func<bool> condition)
        {
            DateTime end = DateTime.Now.AddSeconds(30);
            while (!condition())
            {
                Assert.True(DateTime.Now < end, "timed out");
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        /// <summary>
        /// Runs open, which shows a modal dialog of the type; drive gets the dialog from within its loop.
        /// </summary>
        private static void WithDialog(string typeName, Action<Form> drive, Action open)
        {
            bool driven = false;
            using (var timer = new System.Windows.Forms.Timer { Interval = 100 })
            {
                timer.Tick += (s, e) =>
                {
                    Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == typeName && f.Visible);
                    if (dialog != null && !driven)
                    {
                        driven = true;
                        timer.Stop();
                        drive(dialog);
                    }
                };
                timer.Start();
                open();
            }
            Assert.True(driven);
        }

        private static void ShowPage(Form form, string key)
        {
            TreeView tree = Get<TreeView>(form, "treePages");
            tree.SelectedNode = tree.Nodes.Find(key, true)[0];
        }

        private static DataGridView Grid(Form form)
        {
            return All(form).OfType<DataGridView>().First(g => g.Visible);
        }

        private static List<string> Column(DataGridView grid, string column)
        {
            return grid.Rows.Cast<DataGridViewRow>().Select(r => Convert.ToString(r.Cells[column].Value)).ToList();
        }

        private static void ClickIcon(DataGridView grid, string column, string value)
        {
            typeof(DataGridView).GetMethod("OnCellClick", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(grid, new object[] { new DataGridViewCellEventArgs(0, Column(grid, column).IndexOf(value)) });
        }

        private static Control Editor(Form form, string name)
        {
            return Get<ctrlVariableControl>(form, name).Editor;
        }

        private static void Choose(Control combo, string text)
        {
            var box = (ComboBox)combo;
            box.SelectedItem = box.Items.Cast<object>().First(i => i.ToString() == text);
        }

        private static void Type(Form form, string name, string text)
        {
            Control editor = Editor(form, name);
            editor.Focus();
            editor.Text = text;
            Get<TreeView>(form, "treePages").Focus();
            Application.DoEvents();
        }

        /// <summary>
        /// Starts the bus scan on the device list page and waits until the grid holds the three nodes.
        /// </summary>
        private static DataGridView Scan(Form form)
        {
            ShowPage(form, "MenuDeviceList");
            DataGridView grid = Grid(form);
            Get<BaseButton>(form, "btSearchDevices").PerformClick();
            WaitFor(() => grid.RowCount == 3);
            return grid;
        }

        #endregion

        [Fact]
        public void C7_DtmListChangesChildNodeIdThroughSetAddressDialog()
        {
            UseBus();
            List<string> tags = null;
            List<string> ids = null;
            string output = Run(new[] { CLoad + "c7", "online c7", "addchild c7 c7a 3", "addchild c7 c7b 4", "open c7 100", "params c7b", "offline c7" },
                form =>
                {
                    ShowPage(form, "MenuDTMList");
                    DataGridView grid = Grid(form);
                    WaitFor(() => grid.RowCount == 2);
                    tags = Column(grid, "gridDeviceTag");
                    ClickIcon(grid, "gridDeviceTag", "c7b");
                    ids = Column(grid, "gridNodeId");
                },
                dialog =>
                {
                    Choose(Editor(dialog, "ctrlVarNodeId"), "9");
                    Get<BaseButton>(dialog, "btClose").PerformClick();
                });
            Assert.Equal(new[] { "c7a", "c7b" }, tags);
            Assert.Equal(new[] { "3", "9" }, ids);
            Assert.Contains("function 400 shows SELBERO.PF.CanOpen.UI.Container.ctrlSetDTMAddress", output);
            Assert.Contains("canNodeID=\"9\"", output);
        }

        [Fact]
        public void C8_ScanFillsDeviceGridAndStops()
        {
            UseBus();
            string output = Run(new[] { CLoad + "c8", "online c8", "open c8 100", "offline c8" },
                form =>
                {
                    DataGridView grid = Scan(form);
                    Assert.Equal(new[] { "255", "5", "7" }, Column(grid, "gridNodeId"));
                    Assert.Equal("9089", Column(grid, "gridVendorId")[1]);
                    BaseButton start = Get<BaseButton>(form, "btSearchDevices");
                    Assert.False(start.Visible);
                    Get<BaseButton>(form, "btStopSearchDevices").PerformClick();
                    WaitFor(() => start.Visible);
                });
            Assert.Contains("function 100 shows SELBERO.PF.CanOpen.UI.Container.ctrlConfiguration", output);
        }

        [Fact]
        public void C9_DeviceAddressDialogGivesBusNodeNewId()
        {
            UseBus();
            List<string> ids = null;
            List<string> rescanned = null;
            Run(new[] { CLoad + "c9", "online c9", "open c9 100", "offline c9" },
                form =>
                {
                    DataGridView grid = Scan(form);
                    Get<BaseButton>(form, "btStopSearchDevices").PerformClick();
                    WithDialog("frmDeviceAddress", dialog =>
                    {
                        ((ComboBox)Get<ComboBox>(dialog, "cmbNodeID")).SelectedItem = (byte)9;
                        Get<Button>(dialog, "btOK").PerformClick();
                    }, () => ClickIcon(grid, "gridNodeId", "7"));
                    ids = Column(grid, "gridNodeId");
                    WaitFor(() => Get<BaseButton>(form, "btSearchDevices").Visible);
                    Get<BaseButton>(form, "btSearchDevices").PerformClick();
                    WaitFor(() => Column(grid, "gridNodeId").Contains("9") && !Column(grid, "gridNodeId").Contains("7"));
                    rescanned = Column(grid, "gridNodeId");
                });
            Assert.Equal(new[] { "255", "5", "9" }, ids);
            Assert.Contains("9", rescanned);
        }

        [Fact]
        public void C9_OtherBaudRateAsksAndNoKeepsTheCurrentOne()
        {
            UseBus();
            string kept = null;
            Run(new[] { CLoad + "c9b", "online c9b", "open c9b 100", "offline c9b" },
                form =>
                {
                    DataGridView grid = Scan(form);
                    Get<BaseButton>(form, "btStopSearchDevices").PerformClick();
                    WithDialog("frmDeviceAddress", dialog =>
                    {
                        var baud = Get<ComboBox>(dialog, "cmbBaudrate");
                        WithDialog("MessageBoxForm", question => question.DialogResult = DialogResult.No, () => Choose(baud, "500"));
                        kept = baud.Text;
                        Get<Button>(dialog, "btCancel").PerformClick();
                    }, () => ClickIcon(grid, "gridNodeId", "5"));
                });
            Assert.Equal("250", kept);
        }

        [Fact]
        public void C10_UnconfiguredNodeFoundOverLssGetsNodeId()
        {
            UseBus();
            string vendor = null;
            Run(new[] { CLoad + "c10", "online c10", "open c10 100", "offline c10" },
                form =>
                {
                    ShowPage(form, "MenuDeviceList");
                    WithDialog("frmUnconfiguredNode", dialog =>
                    {
                        var ids = Get<ComboBox>(dialog, "cmbNodeID");
                        WaitFor(() => ids.Enabled);
                        vendor = Get<TextBox>(dialog, "txtVendorId").Text;
                        ids.SelectedItem = (byte)20;
                        Get<Button>(dialog, "btOK").PerformClick();
                    }, () => Get<BaseButton>(form, "btUnconfiguredNode").PerformClick());
                    DataGridView grid = Scan(form);
                    Assert.Contains("20", Column(grid, "gridNodeId"));
                });
            Assert.Equal("9089", vendor);
        }

        [Fact]
        public void C11_ConfigurationPageSetsPortNodeIdBaudRateTimeoutAndShowsBusState()
        {
            UseBus();
            string busState = null;
            string output = Run(new[] { CLoad + "c11", "open c11 100", "params c11", "offline c11" },
                form =>
                {
                    ShowPage(form, "DisplayConfiguration");
                    ((Button)Editor(form, "ctrlVarRefreshPorts")).PerformClick();
                    WaitFor(() => ((ComboBox)Editor(form, "ctrlVarUsbPort")).Items.Count == 2);
                    Choose(Editor(form, "ctrlVarUsbPort"), "VCI4 USB-to-CAN (4711)");
                    Type(form, "ctrlVarMasterNodeId", "2");
                    Choose(Editor(form, "ctrlVarBaudrate"), "500");
                    Type(form, "ctrlVarCanTimeOut", "2000");
                    Frame.Program.Execute("online c11");
                    WaitFor(() => Editor(form, "ctrlVarBusState").Text == "Bus on");
                    busState = Editor(form, "ctrlVarBusState").Text;
                    Assert.True(((TextBox)Editor(form, "ctrlVarCanTimeOut")).ReadOnly);
                });
            Assert.Contains("online: True", output);
            Assert.Equal("Bus on", busState);
            foreach (string value in new[] { "\"VarUSBPort\" value=\"4711\"", "\"VarCanMasterNodeID\" value=\"2\"", "\"VarCanBaudrate\" value=\"500\"", "\"VarCanTimeOut\" value=\"2000\"" })
            {
                Assert.Contains(value, output);
            }
        }

        [Fact]
        public void C12_ConfigurationTreeInformationPagesHelpAndDefaults()
        {
            UseBus();
            string[] nodes = null;
            string vendor = null;
            string version = null;
            string timeout = null;
            string help = null;
            string output = Run(new[] { CLoad + "c12", "open c12 100", "open c12 190", "print c12" },
                form =>
                {
                    var tree = Get<TreeView>(form, "treePages");
                    nodes = tree.Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray();
                    vendor = Editor(form, "ctrlVarVendor").Text;
                    ShowPage(form, "DisplayInformationDtm");
                    version = Editor(form, "ctrlVarDTMVersion").Text;
                    ShowPage(form, "DisplayConfiguration");
                    Type(form, "ctrlVarCanTimeOut", "2000");
                    Get<Button>(form, "btDefault").PerformClick();
                    timeout = Editor(form, "ctrlVarCanTimeOut").Text;
                    Get<Button>(form, "btHelp").PerformClick();
                    help = All(form).OfType<FDTGuiContainerControl>().First().LastHelpTopic;
                });
            Assert.Equal(new[] { "Information", "Configuration", "DTM list", "Bus devices" }, nodes);
            Assert.Equal("Contoso Automation", vendor);
            Assert.Equal("1.1.0.3", version);
            Assert.Equal("1000", timeout);
            Assert.Contains("All settings were reset to their defaults.", output);
            Assert.EndsWith("#html\\Configuration.html", help);
            Assert.Contains("help file '" + help.Split('#')[0] + "'", output);
            Assert.Contains("Contoso Automation", output);
        }

        [Fact]
        public void C12_MonitorShowsLogLinesClearsAndSavesThem()
        {
            UseBus();
            string file = Path.Combine(Path.GetTempPath(), "canopen-log-" + Guid.NewGuid().ToString("N") + ".txt");
            string[] shown = null;
            int cleared = -1;
            string output = Run(new[] { CLoad + "c12m", "open c12m 200", "open c12m 300", "offline c12m" },
                form =>
                {
                    var log = Get<BaseLogListBox>(form, "lstLog");
                    Frame.Program.Execute("online c12m");
                    WaitFor(() => log.Items.Count > 0);
                    shown = log.Items.Cast<object>().Select(i => i.ToString()).ToArray();
                    WithDialog("DialogForm", dialog =>
                    {
                        All(dialog).OfType<ComboBox>().First(c => c.GetType() == typeof(ComboBox) && c.Text == "").Text = file;
                        All(dialog).OfType<Button>().First(b => b.Text == "Save").PerformClick();
                    }, () => Get<BaseButton>(form, "btSaveLog").PerformClick());
                    Get<BaseButton>(form, "btMonitorClear").PerformClick();
                    cleared = log.Items.Count;
                },
                about => Assert.Equal("1.1.0.3", Editor(about, "ctrlVarDTMVersion").Text));
            Assert.Equal(shown, File.ReadAllLines(file).Take(shown.Length));
            Assert.Equal(0, cleared);
            Assert.Contains("function 300 shows SELBERO.PF.CanOpen.UI.Container.ctrlAbout", output);
            File.Delete(file);
        }
    }
}
