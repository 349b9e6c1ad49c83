/*
 * Loads the CANopen DTM through frame command lines and checks its screens by acting on their
 * controls and on the frame's printed output. Each test first writes a temp bus description and
 * names it in the CANOPEN_SIM environment variable. It then hands Run a command script together
 * with callbacks that receive the forms to act on. Most tests store what they read in locals and
 * assert once Run returns. A modal dialog opened from inside a callback is reached through
 * WithDialog, which polls the open forms from a timer while the dialog's own message loop runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using SELBERO.BaseUI.Container;
using SELBERO.BaseUI.GenericControl;
using Xunit;
using static Tests.UiDriver;

namespace Tests
{
    /// <summary>
    /// The CANopen DTM's screens opened by the frame, driven through their controls against a simulated bus
    /// of two nodes (5, 7) and one unconfigured node.
    /// </summary>
    public class CanOpenUiTests
    {
        /// <summary>
        /// Prefix of the load command; each test appends its own instance tag, which the later
        /// online, open, params and offline commands name.
        /// </summary>
        private const string CLoad = "load PFCanOpenDtm.DtmMain ";

        #region Helpers

        /// <summary>
        /// Each call writes a new file under a unique name. CANOPEN_SIM is process-wide, so the
        /// simulation reads the path from the most recent call.
        /// </summary>
        private static void UseBus()
        {
            string path = Path.Combine(Path.GetTempPath(), "canopen-ui-" + Guid.NewGuid().ToString("N") + ".txt");
            // One adapter and three node lines, which is why Scan waits for exactly three rows.
            File.WriteAllLines(path, new[] { "adapter 4711", "node 5 0x2381 0x100 1 0x1001", "node 7 0x2381 0x200 2 0x1002", "node 255 0x2381 0x300 3 0x1003" });
            Environment.SetEnvironmentVariable("CANOPEN_SIM", path);
        }

        /// <summary>
        /// Runs open, which shows a modal dialog of the type; drive gets the dialog from within its loop.
        /// </summary>
        private static void WithDialog(string typeName, Action<Form> drive, Action open)
        {
            // drive may open another modal dialog whose loop lets timers tick again. Stopping the
            // timer and setting this flag make sure that only the first dialog found is driven.
            bool driven = false;
            // A Windows Forms timer ticks on the UI thread's message loop, so its ticks run while
            // open is blocked inside the modal dialog's loop.
            using (var timer = new System.Windows.Forms.Timer { Interval = 100 })
            {
                timer.Tick += (s, e) =>
                {
                    // Matches on the simple type name, ignoring the namespace, and only on visible
                    // forms, so a form created but not yet shown is picked up on a later tick.
                    Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == typeName && f.Visible);
                    if (dialog != null && !driven)
                    {
                        driven = true;
                        timer.Stop();
                        drive(dialog);
                    }
                };
                timer.Start();
                // Returns only when the dialog has closed, so drive has to close it.
                open();
            }
            // Fails when open returned without a matching dialog ever becoming visible, for
            // example when the click opened nothing.
            Assert.True(driven);
        }

        private static List<string> Column(DataGridView grid, string column)
        {
            // Reads one cell per row by column name. Convert.ToString turns a null cell value into
            // an empty string, so every row yields an entry.
            return grid.Rows.Cast<DataGridViewRow>().Select(r => Convert.ToString(r.Cells[column].Value)).ToList();
        }

        private static void ClickIcon(DataGridView grid, string column, string value)
        {
            // Clicks the row whose cell in the given column shows value. When no row matches,
            // IndexOf gives -1, and that is the index ClickCell receives.
            ClickCell(grid, "OnCellClick", Column(grid, column).IndexOf(value));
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
            List<string> devices = null;
            List<string> ids = null;
            bool closeShown = false;
            // Both children are added while online, with node ids 3 and 4. The first callback
            // works on the DTM list page and the second on the dialog holding the node id editor.
            // params c7b then prints the child's stored parameters.
            string output = Run(new[] { CLoad + "c7", "online c7", "addchild c7 c7a 3", "addchild c7 c7b 4", "open c7 100", "params c7b", "offline c7" },
                form =>
                {
                    ShowPage(form, "MenuDTMList");
                    DataGridView grid = Grid(form);
                    WaitFor(() => grid.RowCount == 2);
                    // Tags and devices are read before the click, so they show the list as it was
                    // first filled.
                    tags = Column(grid, "gridDeviceTag");
                    devices = Column(grid, "gridDevice");
                    // Clicking the c7b row in the tag column is what opens the address dialog,
                    // shown as function 400 in the output assert.
                    ClickIcon(grid, "gridDeviceTag", "c7b");
                    // Read after ClickIcon returns, so the grid must already show the id chosen in
                    // the dialog.
                    ids = Column(grid, "gridNodeId");
                },
                dialog =>
                {
                    Choose(Editor(dialog, "ctrlVarNodeId"), "9");
                    BaseButton close = Get<BaseButton>(dialog, "btClose");
                    // Maps the button's bounds to screen coordinates and back into the dialog's
                    // client area. Rectangle.Contains with a rectangle requires full containment,
                    // so a Close button that is partly cut off counts as not shown.
                    closeShown = dialog.ClientRectangle.Contains(dialog.RectangleToClient(close.RectangleToScreen(close.ClientRectangle)));
                    close.PerformClick();
                });
            Assert.Equal(new[] { "c7a", "c7b" }, tags);
            Assert.Equal(new[] { "CANopen device", "CANopen device" }, devices);
            Assert.True(closeShown);
            // Row order stays c7a, c7b; only c7b's id changes, from 4 to 9.
            Assert.Equal(new[] { "3", "9" }, ids);
            Assert.Contains("function 400 shows SELBERO.PF.CanOpen.UI.Container.ctrlSetDTMAddress", output);
            // This comes from params c7b, so the new id must be stored in the child's parameters
            // and not only shown in the grid.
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
                    // The expected order is 255, 5, 7, not ascending by value, so any change in
                    // how scan results are ordered breaks this line.
                    Assert.Equal(new[] { "255", "5", "7" }, Column(grid, "gridNodeId"));
                    // Given that order, index 1 is node 5's row.
                    Assert.Equal("9089", Column(grid, "gridVendorId")[1]);
                    BaseButton start = Get<BaseButton>(form, "btSearchDevices");
                    Assert.Equal("Search devices", start.Text);
                    // While the scan runs, the start button keeps its caption but is hidden.
                    // Stopping the scan makes it visible again, which the wait below relies on.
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
                    // The first scan is stopped before the dialog opens. Later, the start button
                    // must be visible again before the rescan is started.
                    Get<BaseButton>(form, "btStopSearchDevices").PerformClick();
                    // The dialog opens from node 7's id cell. Its id list holds bytes, so the
                    // value is boxed as a byte; a boxed int 9 does not Equal a boxed byte 9 and
                    // would match no item.
                    WithDialog("frmDeviceAddress", dialog =>
                    {
                        ((ComboBox)Get<ComboBox>(dialog, "cmbNodeID")).SelectedItem = (byte)9;
                        Get<Button>(dialog, "btOK").PerformClick();
                    }, () => ClickIcon(grid, "gridNodeId", "7"));
                    // Read right after the dialog closes, so the grid is expected to show 9 in
                    // place of 7 before any rescan.
                    ids = Column(grid, "gridNodeId");
                    WaitFor(() => Get<BaseButton>(form, "btSearchDevices").Visible);
                    Get<BaseButton>(form, "btSearchDevices").PerformClick();
                    // The rescan only counts as finished once 9 is present and 7 is gone, so the
                    // new id is confirmed by the bus itself.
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
                        // Choosing a different baud rate brings up a question box. Setting
                        // DialogResult on a modal form closes it, here with the answer No.
                        WithDialog("MessageBoxForm", question => question.DialogResult = DialogResult.No, () => Choose(baud, "500"));
                        // Read after the question has closed. The expected 250 shows that No
                        // leaves the current rate in place.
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
                    // The dialog opens from the device list page before any scan. The scan that
                    // follows must then list id 20.
                    WithDialog("frmUnconfiguredNode", dialog =>
                    {
                        var ids = Get<ComboBox>(dialog, "cmbNodeID");
                        // The vendor id is read only once the id box turns enabled, the point at
                        // which the test expects the dialog to be filled.
                        WaitFor(() => ids.Enabled);
                        vendor = Get<TextBox>(dialog, "txtVendorId").Text;
                        ids.SelectedItem = (byte)20;
                        Get<Button>(dialog, "btOK").PerformClick();
                    }, () => Get<BaseButton>(form, "btUnconfiguredNode").PerformClick());
                    // Scan still waits for three rows, so the node's new id 20 must appear among
                    // three entries rather than as a fourth.
                    DataGridView grid = Scan(form);
                    Assert.Contains("20", Column(grid, "gridNodeId"));
                });
            Assert.Equal("9089", vendor);
        }

        [Fact]
        public void C11_ConfigurationPageSetsPortNodeIdBaudRateTimeoutAndShowsBusState()
        {
            UseBus();
            // No online command comes before open, so port, master node id, baud rate and timeout
            // are set while offline. Going online happens inside the callback, after they have
            // been entered.
            string output = Run(new[] { CLoad + "c11", "open c11 100", "params c11", "offline c11" },
                form =>
                {
                    ShowPage(form, "DisplayConfiguration");
                    ((Button)Editor(form, "ctrlVarRefreshPorts")).PerformClick();
                    // The port list is refreshed and awaited before a port is chosen, so the
                    // adapter's entry is present; the expected item count is 2.
                    WaitFor(() => ((ComboBox)Editor(form, "ctrlVarUsbPort")).Items.Count == 2);
                    Choose(Editor(form, "ctrlVarUsbPort"), "VCI4 USB-to-CAN (4711)");
                    Enter(form, "ctrlVarMasterNodeId", "2");
                    Choose(Editor(form, "ctrlVarBaudrate"), "500");
                    Enter(form, "ctrlVarCanTimeOut", "2000");
                    // Running the command from inside the callback keeps the form open while the
                    // connection is made, so its bus state field can be watched.
                    Frame.Program.Execute("online c11");
                    // Besides the bus state, the timeout field must become read-only once the DTM
                    // is online.
                    WaitFor(() => Editor(form, "ctrlVarBusState").Text == "Bus on" && ((TextBox)Editor(form, "ctrlVarCanTimeOut")).ReadOnly);
                });
            Assert.Contains("online: True", output);
            // The port is checked by its adapter key, 4711, not by the display text that was
            // chosen.
            foreach (string value in new[] { "\"VarUSBPort\" value=\"4711\"", "\"VarCanMasterNodeID\" value=\"2\"", "\"VarCanBaudrate\" value=\"500\"", "\"VarCanTimeOut\" value=\"2000\"" })
            {
                Assert.Contains(value, output);
            }
        }

        [Fact]
        public void C12_ConfigurationInformationMonitorAboutHelpPrintAndDefaults()
        {
            UseBus();
            // Target path for the saved log; it is deleted after its contents are compared.
            string file = Path.Combine(Path.GetTempPath(), "canopen-log-" + Guid.NewGuid().ToString("N") + ".txt");
            string[] nodes = null;
            string vendor = null;
            string version = null;
            string timeout = null;
            string help = null;
            string[] shown = null;
            int cleared = -1;
            // The callbacks act in turn on a form with the page tree, a form with the log list and
            // a form with the version field.
            string output = Run(new[] { CLoad + "c12", "open c12 100", "open c12 190", "open c12 200", "open c12 300", "print c12", "offline c12" },
                form =>
                {
                    // Flattens the page tree into each top-level node followed by its direct
                    // children, so only two levels are listed.
                    nodes = Get<TreeView>(form, "treePages").Nodes.Cast<TreeNode>().SelectMany(n => new[] { n }.Concat(n.Nodes.Cast<TreeNode>())).Select(n => n.Text).ToArray();
                    vendor = Editor(form, "ctrlVarVendor").Text;
                    ShowPage(form, "DisplayInformationDtm");
                    version = Editor(form, "ctrlVarDTMVersion").Text;
                    ShowPage(form, "DisplayConfiguration");
                    Enter(form, "ctrlVarCanTimeOut", "2000");
                    // Entering 2000 first means the 1000 read afterwards comes from the reset and
                    // not from an untouched default.
                    Get<Button>(form, "btDefault").PerformClick();
                    timeout = Editor(form, "ctrlVarCanTimeOut").Text;
                    Get<Button>(form, "btHelp").PerformClick();
                    // The topic the help button produced is read back from the first GUI container
                    // among the form's controls.
                    help = All(form).OfType<FDTGuiContainerControl>().First().LastHelpTopic;
                },
                form =>
                {
                    var log = Get<BaseLogListBox>(form, "lstLog");
                    // Going online from inside the callback fills the log while its form is open.
                    Frame.Program.Execute("online c12");
                    WaitFor(() => log.Items.Count > 0);
                    shown = log.Items.Cast<object>().Select(i => i.ToString()).ToArray();
                    WithDialog("DialogForm", dialog =>
                    {
                        // Picks the file name box as the first box whose type is exactly ComboBox
                        // and whose text is empty. This skips derived combo boxes and boxes that
                        // already show a value.
                        All(dialog).OfType<ComboBox>().First(c => c.GetType() == typeof(ComboBox) && c.Text == "").Text = file;
                        All(dialog).OfType<Button>().First(b => b.Text == "Save").PerformClick();
                    }, () => Get<BaseButton>(form, "btSaveLog").PerformClick());
                    // Clearing runs after the save, so the saved file still holds the entries.
                    Get<BaseButton>(form, "btMonitorClear").PerformClick();
                    cleared = log.Items.Count;
                },
                about => Assert.Equal("1.1.0.3", Editor(about, "ctrlVarDTMVersion").Text));
            Assert.Equal(new[] { "Information", "Device", "DTM - 1.1.0.3", "Configuration", "DTM list", "Bus devices" }, nodes);
            Assert.Equal("Contoso Automation", vendor);
            Assert.Equal("1.1.0.3", version);
            Assert.Equal("1000", timeout);
            Assert.Contains("All settings were reset to their defaults.", output);
            Assert.EndsWith("#html\\Configuration.html", help);
            // The part before '#' is the help file path, which the frame must name in its output
            // when help is requested.
            Assert.Contains("help file '" + help.Split('#')[0] + "'", output);
            // Only as many leading lines as were captured are compared, so entries logged after
            // the capture do not fail the test.
            Assert.Equal(shown, File.ReadAllLines(file).Take(shown.Length));
            File.Delete(file);
            Assert.Equal(0, cleared);
            Assert.Contains("function 300 shows SELBERO.PF.CanOpen.UI.Container.ctrlAbout", output);
            // Searching only after the last function 300 line ties the vendor name to the about
            // screen's output.
            Assert.Contains("Contoso Automation", output.Substring(output.LastIndexOf("function 300")));
        }
    }
}
