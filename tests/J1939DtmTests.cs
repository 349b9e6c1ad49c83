/*
 * Checks the J1939 DTM through the frame. Registration, loading, online state, child
 * communication, bus scans and address assignment are checked through printed command output. The
 * configuration, DTM list, device list and monitor screens are checked through UI callbacks. The
 * constructor writes a fresh simulated bus file for every test and points J1939_SIM at it, so a
 * test that appends to that file changes only its own bus. Grid columns are looked up by the field
 * name held in each column's Tag.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraGrid.Columns;
using Frame;
using SELBERO.BaseUI.Container;
using SELBERO.BaseUI.GenericControl;
using SELBERO.DTM.Dtm;
using SELBERO.PF.CANJ1939.DTM;
using SELBERO.PF.CANJ1939.UI.Controls;
using Xunit;
using static Tests.UiDriver;

namespace Tests
{
    /// <summary>
    /// The J1939 DTM loaded by the frame on a simulated bus of two nodes (addresses 128 and 129), its screens
    /// driven through their controls.
    /// </summary>
    public class J1939DtmTests
    {
        private const string CLoad = "load PFJ1939Dtm.DtmMain ";

        /// <summary>
        /// xUnit builds a new instance for every test, so this runs before each one. The file lists
        /// one adapter, two nodes and, for the first node, a string object and a 16-bit object.
        /// </summary>
        public J1939DtmTests()
        {
            string path = Path.Combine(Path.GetTempPath(), "j1939-" + Guid.NewGuid().ToString("N") + ".txt");
            File.WriteAllLines(path, new[] { "adapter J-1", "node 0x80 0x8000FF0001234567", "obj 0x4200 0 str Engine ECU", "obj 0x2000 1 u16 1500",
                "node 0x81 0xA0120C0000600123" });
            Environment.SetEnvironmentVariable("J1939_SIM", path);
        }

        #region Helpers

        private static List<string> Column(DataGridView grid, string field)
        {
            // Every column's Tag must hold a GridColumn, and First throws when no column has the
            // requested field name.
            DataGridViewColumn column = grid.Columns.Cast<DataGridViewColumn>().First(c => ((GridColumn)c.Tag).FieldName == field);
            return grid.Rows.Cast<DataGridViewRow>().Select(r => Convert.ToString(r.Cells[column.Index].Value)).ToList();
        }

        #endregion

        [Fact]
        public void J1_RegisterWritesDtmAndGuisAndUnregisterRemovesThem()
        {
            // Register and unregister run in one capture, so the text holds both the written
            // entries and the removal.
            string text = FrameRun.Commands("register PFJ1939Dtm.DtmMain", "unregister PFJ1939Dtm.DtmMain");
            Assert.Contains("ClassId = D84B7E99-2B7E-4F7B-B28D-13B1C40F81C7", text);
            Assert.Contains("(default) = PFJ1939Dtm.SetAddressControl", text);
            Assert.Contains("{D84B7E99-2B7E-4F7B-B28D-13B1C40F81C7} removed", text);
        }

        [Fact]
        public void J2_LoadPrintsInformationFunctionsChannelAndAdapters()
        {
            string text = FrameRun.Commands(CLoad + "j2");
            Assert.Contains("name=\"J1939 Communication\" vendor=\"Dordevel+Quadalio\"", text);
            Assert.Contains("busCategory=\"DFD23F87-1FFD-445E-90E0-E0BDB6E480D2\"", text);
            Assert.Contains("functionId=\"200\" label=\"Monitor\" progId=\"PFJ1939Dtm.MonitorControl\"", text);
            Assert.Contains("channelPath=\"CANJ1939\"", text);
            Assert.Contains("J-1=VCI4 USB-to-CAN (J-1)", text);
        }

        [Fact]
        public void J3_OnlineAndOfflinePrintStatesAndBusState()
        {
            // Appended before load, so the extra node is on the bus when going online. According
            // to the assert's message, the 1500 ms bound is about the address claim moving on to
            // the next address.
            File.AppendAllText(Environment.GetEnvironmentVariable("J1939_SIM"), "node 0xF9 0x10\n");
            FrameRun.Commands(CLoad + "j3");
            var watch = System.Diagnostics.Stopwatch.StartNew();
            string text = FrameRun.Commands("online j3");
            long claimed = watch.ElapsedMilliseconds;
            text += FrameRun.Commands("offline j3");
            Assert.True(claimed < 1500, "the address claim was not retried at the next address");
            Assert.Contains("[j3] online state: online", text);
            Assert.Contains("[j3] VarCanBusState = 1", text);
            Assert.Contains("[j3] online state: offline", text);
            Assert.Contains("[j3] VarCanBusState = 0", text);
        }

        [Fact]
        public void J3_MissingAdapterGivesTheMessageAndStaysOffline()
        {
            // After loading, the port setting in the offline data set is overwritten with an
            // adapter key the simulated file does not list, so going online must fail.
            FrameRun.Commands(CLoad + "j3none");
            ((CommDTM)FdtProject.Find("j3none").Fdt12XDtmObject).BOModule.WriteGUIValue(CWBaseDefinitions.DATASET.Offline, (int)VAR.VarUSBPort, "J-9");
            string text = FrameRun.Commands("online j3none");
            Assert.Contains("was not found.", text);
            Assert.Contains("online: False", text);
        }

        [Fact]
        public void J4_ChildReadsAndWritesItsNodeOverCam21()
        {
            // The child at 128 is the node whose objects the simulated file defines. The write
            // sends two bytes to index 0x2000 sub 1, and the read that follows must return them.
            string text = FrameRun.Commands(CLoad + "j4", "online j4", "addchild j4 j4ecu 128", "child j4ecu connect", "child j4ecu read 0x4200 0",
                "child j4ecu write 0x2000 1 0A0B", "child j4ecu read 0x2000 1", "offline j4");
            Assert.Contains("CONNECTNODE: 128", text);
            Assert.Contains("nodeID=\"128\" result=\"true\"", text);
            Assert.Contains("Read Text: Engine ECU", text);
            Assert.Contains("SDODownload: NodeId: 128 Index: 0x2000 Sub: 1 Write: 0A 0B-> Done", text);
            Assert.Contains("commError=\"ERROR_OK\" errorInfo=\"\" data=\"0A 0B\"", text);
        }

        [Fact]
        public void J4_MissingObjectAnswersTheAbortAndMissingNodeTimesOut()
        {
            // 0x2001 is not among node 128's objects, which yields the abort text. 140 has no node
            // line at all, which yields the timeout.
            string text = FrameRun.Commands(CLoad + "j4x", "online j4x", "addchild j4x j4xa 128", "addchild j4x j4xb 140", "child j4xa connect",
                "child j4xb connect", "child j4xa read 0x2001 0", "child j4xb read 0x2000 1", "offline j4x");
            Assert.Contains("commError=\"ERROR_UNDEFINED\"", text);
            Assert.Contains("Object does not exist", text);
            Assert.Contains("commError=\"ERROR_TIMEOUT\"", text);
        }

        [Fact]
        public void J5_ScanListsBothNodesWithTheirNameFields()
        {
            // The bus category passed to scan is the one the load output reports for this DTM.
            string text = FrameRun.Commands(CLoad + "j5", "online j5", "scan j5 DFD23F87-1FFD-445E-90E0-E0BDB6E480D2", "offline j5");
            Assert.Contains("resultState=\"final\"", text);
            Assert.Contains("<IdIdentityNumber ident:identityNumber=\"214375\" />", text);
            // The embedded \n separators require the printed XML to use bare line feeds with
            // exactly this indentation.
            Assert.Contains("<IdManufacturer fdt:manufacturerId=\"3\" />\n     <IdVehicleSystemInstance ident:vehicleSystemInstance=\"0\" />\n     <IdVehicleSystem ident:vehicleSystem=\"9\" />", text);
            Assert.Contains("<IdFunction ident:function=\"255\" />", text);
        }

        [Fact]
        public void J5_ScanWhileOfflineDoesNotStart()
        {
            // No online command runs before scan.
            Assert.Contains("the scan did not start", FrameRun.Commands(CLoad + "j5off", "scan j5off"));
        }

        [Fact]
        public void J6_ChildrenGetFreeIdentityNumbersAndTheirBusAddresses()
        {
            // params D3 runs before the addresses file is applied, and params D1 and D2 run after
            // it, which fixes the order of the extracted numbers. The relative path resolves
            // against the current directory.
            string text = FrameRun.Commands(CLoad + "j6", "online j6", "addchild j6 D1 128", "addchild j6 D2 129", "addchild j6 D3 129", "params D3",
                "setaddresses j6 ../../../examples/j1939-addresses.xml", "params D1", "params D2", "offline j6");
            // Keeps the NetworkManagement lines and cuts out the identityNumber value. 16 is the
            // length of identityNumber=" including the quote, and Split('"')[0] stops at the
            // closing quote.
            string[] numbers = text.Split('\n').Where(l => l.Contains("cop:NetworkManagement"))
                .Select(l => l.Substring(l.IndexOf("identityNumber=\"") + 16).Split('"')[0]).ToArray();
            // In params order: D3 first, then D1 and D2.
            Assert.Equal(new[] { "129", "200", "201" }, numbers);
            Assert.Contains("addresses applied", text);
        }

        [Fact]
        public void J7_DtmListSetIdentityDialogOffersFreeNumbersAndWritesTheChoice()
        {
            List<string> before = null;
            List<string> tags = null;
            List<string> devices = null;
            List<string> after = null;
            List<string> offered = null;
            // Builds a dialog callback that picks the given identity number and then closes the
            // dialog.
            Func<string, Action<Form>> choose = number => dialog =>
            {
                Choose(Editor(dialog, "ctrlVarIdentityNumber"), number);
                Get<BaseButton>(dialog, "btClose").PerformClick();
            };
            // The children are added before online and open. The first two callbacks answer the
            // dialogs these additions are expected to show, giving j7a 130 and j7b 131.
            string output = Run(new[] { CLoad + "j7", "addchild j7 j7a 128", "addchild j7 j7b 129", "online j7", "open j7 100", "params j7b", "offline j7" },
                choose("130"), choose("131"),
                form =>
                {
                    ShowPage(form, "MenuDTMList");
                    DataGridView grid = Grid(form);
                    WaitFor(() => grid.RowCount == 2);
                    before = Column(grid, "IdentityNumber");
                    tags = Column(grid, "Tag");
                    devices = Column(grid, "Device");
                    // A content click on row 1, j7b, opens the identity dialog, shown as function
                    // 400 in the output assert.
                    ClickCell(grid, "OnCellContentClick", 1);
                    after = Column(grid, "IdentityNumber");
                },
                dialog =>
                {
                    // The offered list must start with the child's own 131, leave out 130, which
                    // j7a holds, and include 128.
                    offered = ((ComboBox)Editor(dialog, "ctrlVarIdentityNumber")).Items.Cast<object>().Select(i => i.ToString()).ToList();
                    choose("128")(dialog);
                });
            Assert.Equal(new[] { "130", "131" }, before);
            Assert.Equal(new[] { "j7a", "j7b" }, tags);
            Assert.Equal(new[] { "J1939 device", "J1939 device" }, devices);
            Assert.Equal("131", offered[0]);
            Assert.DoesNotContain("130", offered);
            Assert.Contains("128", offered);
            // The expected order puts j7b's new 128 ahead of j7a's 130.
            Assert.Equal(new[] { "128", "130" }, after);
            Assert.Contains("function 400 shows SELBERO.PF.CANJ1939.UI.Container.ctrlSetDTMAddress", output);
            Assert.Contains("identityNumber=\"128\"", output);
        }

        [Fact]
        public void J8_DeviceListScanFillsTheGridAndFreesTheButton()
        {
            List<string> addresses = null;
            List<string> functions = null;
            Run(new[] { CLoad + "j8", "online j8", "open j8 100", "offline j8" },
                form =>
                {
                    ShowPage(form, "MenuDeviceList");
                    DataGridView grid = Grid(form);
                    BaseButton start = Get<BaseButton>(form, "btSearchDevices");
                    BaseLabel state = Get<BaseLabel>(form, "lblScanState");
                    // The grid fills after open without the start button being pressed.
                    WaitFor(() => grid.RowCount == 2);
                    Frame.Program.Execute("offline j8");
                    // Going offline must empty the grid and disable the start button; going online
                    // must restore both, with the state text empty.
                    WaitFor(() => grid.RowCount == 0 && !start.Enabled);
                    Frame.Program.Execute("online j8");
                    WaitFor(() => start.Enabled && grid.RowCount == 2 && state.Text == "");
                    start.PerformClick();
                    // The state label shows its claim-request text while the scan runs and is
                    // empty again once both nodes are listed.
                    WaitFor(() => state.Text == "Address claim request");
                    WaitFor(() => grid.RowCount == 2 && state.Text == "");
                    addresses = Column(grid, "Address");
                    functions = Column(grid, "Function");
                });
            Assert.Equal(new[] { "128", "129" }, addresses);
            Assert.Equal(new[] { "255", "12" }, functions);
        }

        [Fact]
        public void J9_UsbAdapterListIsRefreshedAndTheChosenAdapterConnects()
        {
            string output = Run(new[] { CLoad + "j9", "open j9 100", "params j9", "offline j9" },
                form =>
                {
                    ShowPage(form, "DisplayConfiguration");
                    // An adapter line appended after the screen opened shows up only through the
                    // refresh; the expected item count becomes 3.
                    File.AppendAllText(Environment.GetEnvironmentVariable("J1939_SIM"), "adapter J-2\n");
                    ((Button)Editor(form, "ctrlVarRefreshPorts")).PerformClick();
                    WaitFor(() => ((ComboBox)Editor(form, "ctrlVarUsbPort")).Items.Count == 3);
                    Choose(Editor(form, "ctrlVarUsbPort"), "VCI4 USB-to-CAN (J-2)");
                    Frame.Program.Execute("online j9");
                    WaitFor(() => Editor(form, "ctrlVarBusState").Text == "Bus on");
                });
            Assert.Contains("online: True", output);
            // The port is stored by its adapter key, J-2, not by the display text that was chosen.
            Assert.Contains("\"VarUSBPort\" value=\"J-2\"", output);
        }

        [Fact]
        public void J10_ConfigurationInformationMonitorHelpPrintAndDefaults()
        {
            string[] nodes = null;
            string version = null;
            string timeout = null;
            string help = null;
            int cleared = -1;
            string output = Run(new[] { CLoad + "j10", "open j10 100", "open j10 200", "open j10 190", "print j10", "language j10 0x407", "open j10 190", "offline j10" },
                form =>
                {
                    // Unlike the CANopen test, only the top level of the page tree is read.
                    nodes = Get<TreeView>(form, "treePages").Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray();
                    ShowPage(form, "DisplayInformationDtm");
                    version = Editor(form, "ctrlVarDTMVersion").Text;
                    ShowPage(form, "DisplayConfiguration");
                    Enter(form, "ctrlVarCanTimeOut", "2000");
                    // Printing from inside the callback shows that the entered 2000 has reached
                    // the DTM's data before the defaults reset it; the script's own print later
                    // reports 1000.
                    Assert.Contains("2000", FrameRun.Commands("print j10"));
                    Get<Button>(form, "btDefault").PerformClick();
                    timeout = Editor(form, "ctrlVarCanTimeOut").Text;
                    Get<Button>(form, "btHelp").PerformClick();
                    help = All(form).OfType<FDTGuiContainerControl>().First().LastHelpTopic;
                },
                form =>
                {
                    var log = Get<BaseLogListBox>(form, "lstLog");
                    // The monitor log fills by going online and connecting a child from inside the
                    // callback; the wait ends once the connect line appears.
                    Frame.Program.Execute("online j10");
                    Frame.Program.Execute("addchild j10 j10ecu 128");
                    Frame.Program.Execute("child j10ecu connect");
                    WaitFor(() => log.Items.Cast<object>().Any(i => i.ToString().Contains("CONNECTNODE: 128")));
                    Get<BaseButton>(form, "btMonitorClear").PerformClick();
                    cleared = log.Items.Count;
                });
            Assert.Equal(new[] { "Information", "Configuration", "DTM list", "Bus devices" }, nodes);
            Assert.Equal("0.1.0.3", version);
            Assert.Equal("1000", timeout);
            Assert.EndsWith("#html\\Configuration.html", help);
            Assert.Equal(0, cleared);
            // Exactly two help-file lines naming a file that ends in _409.chm are expected across
            // the whole output.
            Assert.Equal(2, System.Text.RegularExpressions.Regex.Matches(output, "help file '.*_409\\.chm'").Count);
            Assert.Contains("Timeout: 1000", output);
            Assert.Contains("All settings were reset to their defaults.", output);
        }

        [Fact]
        public void J11_GridSortsKeepsColumnWidthsAndRaisesRowAndButtonEvents()
        {
            var focused = new List<object>();
            var clicked = new List<string>();
            int restored = 0;
            string doubleClicked = null;
            Run(new[] { CLoad + "j11", "online j11", "addchild j11 j11a 128", "addchild j11 j11b 129", "addchild j11 j11c 129", "open j11 100", "offline j11" },
                form =>
                {
                    ShowPage(form, "MenuDTMList");
                    DataGridView grid = Grid(form);
                    WaitFor(() => grid.RowCount == 3);
                    ctrlGridControl control = All(form).OfType<ctrlGridControl>().First(g => g.Visible);
                    // The handlers are attached after the grid has filled, so focus changes during
                    // loading are not recorded.
                    control.FocusedRowChanged += (s, e) => focused.Add(e.Row);
                    control.ButtonClick += (s, e) => clicked.Add(e.ColumnName);
                    // After SetSort(1, false), the identity numbers read 129, 128, 0.
                    control.SetSort(1, false);
                    Assert.Equal(new[] { "129", "128", "0" }, Column(grid, "IdentityNumber"));
                    control.SelectRow(2);
                    DataGridViewColumn tag = grid.Columns.Cast<DataGridViewColumn>().First(c => ((GridColumn)c.Tag).FieldName == "Tag");
                    // Columns 2 and 3 are hidden before saving, so widths must be saved and
                    // restored while hidden columns are present.
                    grid.Columns.Cast<DataGridViewColumn>().Where(c => c.Index == 2 || c.Index == 3).ToList().ForEach(c => ((GridColumn)c.Tag).Visible = false);
                    tag.Width = 222;
                    // Saved at 222, set to 50, then restored; reading 222 back shows the restore
                    // reapplied the saved width.
                    control.SaveColumnWidth("Software\\J1939DtmTests");
                    tag.Width = 50;
                    control.RestoreColumnWidth("Software\\J1939DtmTests");
                    restored = tag.Width;
                    // Row 0's content click is expected to raise ButtonClick for the address
                    // button column and to open a dialog handled by the empty callback. The double
                    // click on row 1 opens a dialog showing that row's identity number, 128 after
                    // the sort.
                    ClickCell(grid, "OnCellContentClick", 0);
                    ClickCell(grid, "OnCellDoubleClick", 1);
                },
                dialog => { },
                dialog => doubleClicked = Editor(dialog, "ctrlVarIdentityNumber").Text);
            // Distinct keeps first occurrences in their order, so repeated focus events on the
            // same row do not alter the expected 0, 129, 128.
            Assert.Equal(new uint[] { 0, 129, 128 }, focused.Select(r => ((SELBERO.PF.CANJ1939.DTM.DataItems.DtmInfo)r).IdentityNumber).Distinct());
            Assert.Equal(new[] { "AdressButton" }, clicked);
            Assert.Equal(222, restored);
            Assert.Equal("128", doubleClicked);
        }

        [Fact]
        public void F35_CanWithoutCallbacksSurvivesTheNodeScanAfterConnect()
        {
            // Creates the CAN master on its own, outside any DTM and with no callbacks set. The
            // test expects connect to return null. It passes as long as nothing throws during the
            // one-second wait after connecting or during the disconnect.
            var can = new SELBERO.PF.CANJ1939.DTM.Communication.CanMaster.Can();
            Assert.Null(can.CanHardwareConnect("J-1", 250, 1000));
            System.Threading.Thread.Sleep(1000);
            can.CanHardwareDisconnect();
        }
    }
}
