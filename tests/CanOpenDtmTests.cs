/*
 * Runs the CANopen communication DTM inside the frame, mostly through FrameRun.Commands, whose
 * printed text the asserts search, and partly through FdtProject, FdtContainer and the DTM's own
 * modules. The constructor points CANOPEN_SIM at examples/canopen-bus.txt, which most tests use;
 * F4 swaps in a bus of its own. Containers are found by the tag given in the load command, and Dtm
 * casts the DTM object of such a container to CommDTM to reach its BOModule and CommModule. Tests
 * that go online also send offline before they end.
 */
using System;
using System.IO;
using CWBaseDefinitions;
using Frame;
using SELBERO.BaseUI.GenericControl;
using SELBERO.DTM.DataItems;
using SELBERO.DTM.Dtm;
using SELBERO.PF.CanOpen.Dtm.Communication;
using SELBERO.PF.CanOpen.DTM;
using Xunit;
using static Tests.UiDriver;

namespace Tests
{
    /// <summary>
    /// The CANopen DTM loaded by the frame, on the example bus (nodes 5 and 7, one unconfigured node).
    /// </summary>
    public class CanOpenDtmTests
    {
        public CanOpenDtmTests()
        {
            // Set again for every test instance, so a test such as F4 that replaces the variable
            // changes the bus only for itself.
            string bus = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "examples", "canopen-bus.txt");
            Environment.SetEnvironmentVariable("CANOPEN_SIM", Path.GetFullPath(bus));
        }

        private static CommDTM Dtm(string tag)
        {
            // The cast throws InvalidCastException if the DTM loaded under the tag is not a
            // CommDTM.
            return (CommDTM)FdtProject.Find(tag).Fdt12XDtmObject;
        }

        [Fact]
        public void C1_RegisterWritesTheDtmCategoryAndUnregisterRemovesIt()
        {
            string text = FrameRun.Commands("register PFCanOpenDtm.DtmMain", "unregister PFCanOpenDtm.DtmMain");
            Assert.Contains("ClassId = 336835D4-D00B-45ED-B624-403185777ACA", text);
            // Compared in lower case so the match does not depend on the letter case in which the
            // category GUID is printed.
            Assert.Contains("{036d1490-387b-11d4-86e1-00e0987270b9}", text.ToLowerInvariant());
            Assert.Contains("{336835D4-D00B-45ED-B624-403185777ACA} removed", text);
        }

        [Fact]
        public void C2_LoadPrintsInformationFunctionsAndChannel()
        {
            string text = FrameRun.Commands("load PFCanOpenDtm.DtmMain c2");
            Assert.Contains("name=\"CANopen Communication\" vendor=\"Contoso Automation\"", text);
            Assert.Contains("busCategory=\"5ACF9421-8950-4d76-845D-0DBA019A4944\" name=\"CANopen\"", text);
            Assert.Contains("functionId=\"200\" label=\"Monitor\" progId=\"PFCanOpenDtm.MonitorControl\"", text);
            Assert.Contains("channelPath=\"CANOPEN\"", text);
            // The port list prints each adapter as id=label.
            Assert.Contains("SIM-0001=VCI4 USB-to-CAN (SIM-0001)", text);
        }

        [Fact]
        public void C2_SavedDataSetIsLoadedBack()
        {
            FrameRun.Commands("load PFCanOpenDtm.DtmMain c2save");
            FdtContainer saved = FdtProject.Find("c2save");
            // Node id 3 is written to the offline data set before DtmParameterXml is read, so the
            // 3 can only reach c2load through the saved parameters.
            Dtm("c2save").BOModule.WriteGUIValue(DATASET.Offline, (int)VAR.VarCanMasterNodeID, "3");
            var loaded = new FdtContainer("PFCanOpenDtm.DtmMain", "c2load") { DtmParameterXml = saved.DtmParameterXml };
            loaded.LoadDtm(null);
            Assert.Equal(3, ((CommDTM)loaded.Fdt12XDtmObject).BOModule.GetDataItem<int>(VAR.VarCanMasterNodeID).Value);
        }

        [Fact]
        public void C3_OnlineAndOfflinePrintStatesBusStateAndLogLines()
        {
            string text = FrameRun.Commands("load PFCanOpenDtm.DtmMain c3", "online c3", "offline c3");
            Assert.Contains("[c3] online state: online", text);
            Assert.Contains("[c3] VarCanBusState = 1", text);
            // 23 01 00 00 is 0x123 = 291 in little-endian order, the same manufacturer id that C5
            // expects for node 7.
            Assert.Contains("SDOUpload: NodeId: 7 Index: 0x1018 Sub: 1 -> Read: 23 01 00 00", text);
            Assert.Contains("[c3] online state: offline", text);
            Assert.Contains("[c3] VarCanBusState = 0", text);
        }

        [Fact]
        public void C3_MissingAdapterGivesTheMessageAndStaysOffline()
        {
            FrameRun.Commands("load PFCanOpenDtm.DtmMain c3none");
            // A port that the bus does not have, so going online fails with the not-found message
            // and the DTM stays offline.
            Dtm("c3none").BOModule.WriteGUIValue(DATASET.Offline, (int)VAR.VarUSBPort, "SIM-0009");
            string text = FrameRun.Commands("online c3none");
            Assert.Contains("message: The USB-to-CAN adapter USB Port (SIM-0009) was not found.", text);
            Assert.Contains("online: False", text);
        }

        [Fact]
        public void C4_ChildReadsAndWritesItsNodeThroughTheParentChannel()
        {
            // The child on node 5 writes DC05 to 0x2000 sub 1 and reads it back as DC 05; 23 01 00
            // 00 answers its read of 0x1018 sub 1.
            string text = FrameRun.Commands("load PFCanOpenDtm.DtmMain c4", "online c4", "addchild c4 c4drive 5", "child c4drive connect",
                "child c4drive read 0x1018 1", "child c4drive write 0x2000 1 DC05", "child c4drive read 0x2000 1", "child c4drive disconnect", "offline c4");
            Assert.Contains("nodeID=\"5\" result=\"true\"", text);
            Assert.Contains("commError=\"ERROR_OK\" errorInfo=\"\" data=\"23 01 00 00\"", text);
            Assert.Contains("data=\"DC 05\"", text);
            Assert.Contains("<DisconnectResponse", text);
        }

        [Fact]
        public void C4_AbortedReadAndWriteAnswerTheAbortAndOfflineRequestIsRefused()
        {
            string text = FrameRun.Commands("load PFCanOpenDtm.DtmMain c4x", "online c4x", "addchild c4x c4xnode 7", "child c4xnode connect",
                "child c4xnode read 0x6000 0", "child c4xnode write 0x1018 1 01000000", "offline c4x", "child c4xnode read 0x1018 1");
            // 0x6020000 = 100794368 is the CANopen SDO abort code for an object that does not
            // exist, and 0x6010002 = 100728834 is the one for writing a read-only object; the read
            // sent after offline c4x is refused.
            Assert.Contains("commError=\"ERROR_UNDEFINED\" errorInfo=\"CANOpen Error: SDO comm error: 0x6020000/100794368 (Object does not exist)\"", text);
            Assert.Contains("commError=\"ERROR_UNDEFINED\" errorInfo=\"CANOpen Error: SDO comm error: 0x6010002/100728834 (Attempt to write a read only object)\"", text);
            Assert.Contains("request refused", text);
        }

        [Fact]
        public void C5_ScanListsBothConfiguredNodes()
        {
            // A scan sent while offline does not start; the second run goes online first.
            string text = FrameRun.Commands("load PFCanOpenDtm.DtmMain c5", "scan c5 5ACF9421-8950-4d76-845D-0DBA019A4944");
            Assert.Contains("the scan did not start", text);
            text = FrameRun.Commands("online c5", "scan c5 5ACF9421-8950-4d76-845D-0DBA019A4944", "offline c5");
            Assert.Contains("xmlns=\"x-schema:FDTCANopenScanIdentSchema.xml\"", text);
            Assert.Contains("resultState=\"final\"", text);
            Assert.Contains("<IdAddress ident:nodeID=\"5\" />", text);
            Assert.Contains("<IdAddress ident:nodeID=\"7\" />\n     <IdManufacturer fdt:manufacturerId=\"291\" />\n     <IdProductCode ident:productCode=\"131079\" />", text);
            // Node 255 of the example bus is not listed by the scan.
            Assert.DoesNotContain("nodeID=\"255\"", text);
        }

        [Fact]
        public void F4_DeviceListBeforeAnyNodeAnswersGetsOnlyTheFinalResponse()
        {
            // A bus with one adapter and no nodes, so the scan can only give an empty final
            // ScanIdentifications and no provisional responses; the constructor resets CANOPEN_SIM
            // for the next test.
            string bus = Path.GetTempFileName();
            File.WriteAllText(bus, "adapter SIM-0001\n");
            Environment.SetEnvironmentVariable("CANOPEN_SIM", bus);
            string text = FrameRun.Commands("load PFCanOpenDtm.DtmMain f4", "online f4", "scan f4 5ACF9421-8950-4d76-845D-0DBA019A4944", "offline f4");
            File.Delete(bus);
            Assert.Contains("resultState=\"final\">\n</ScanIdentifications>", text);
            Assert.Contains("\n0 provisional responses", text);
        }

        [Fact]
        public void F22_NodeReportingItsStateDuringAScanIsListedOnce()
        {
            FrameRun.Commands("load PFCanOpenDtm.DtmMain f22", "online f22");
            try
            {
                CanOpenCommunication comm = ((DtmComm)Dtm("f22").CommModule).CanComm;
                DataItem<string> log = Dtm("f22").BOModule.GetDataItem<string>(VAR.VarScanLog);
                // StartScan returns null on success. ConnectNode(7) during the scan has node 7
                // report its state while the scan runs; the wait lasts until the scan log reaches
                // node id 8, past node 7, and its result is not checked, leaving the decision to
                // the assert below.
                Assert.Null(comm.StartScan());
                comm.ConnectNode(7);
                WaitFor(() => log.Value == "Scan node id 8");
                comm.StopScan();
                // Node 7 must appear once, although both the scan and the connect report it.
                Assert.Single(comm.NodeList, node => node.NodeId == 7);
            }
            finally
            {
                FrameRun.Commands("offline f22");
            }
        }

        [Fact]
        public void C6_ChildrenGetFreeNodeIdsAndTheirAddresses()
        {
            // Run gets the commands and two dialog handlers: one picks 6 in ctrlVarNodeId and
            // closes, the other only closes.
            string text = Run(new[] { "load PFCanOpenDtm.DtmMain c6", "addchild c6 drive 5", "addchild c6 io 6" },
                dialog =>
                {
                    Choose(Editor(dialog, "ctrlVarNodeId"), "6");
                    Get<BaseButton>(dialog, "btClose").PerformClick();
                },
                dialog => Get<BaseButton>(dialog, "btClose").PerformClick());
            // Adding a child makes the DTM ask the frame to open the SetAddressControl dialog,
            // function 400.
            Assert.Contains("dialog requested: <FDT><FunctionCall functionId=\"400\" progId=\"PFCanOpenDtm.SetAddressControl\" /></FDT>", text);
            // setaddresses reads the example address file; the asserts below show it moves drive
            // to node id 10 and io to 11.
            text = FrameRun.Commands("params drive", "params io", "online c6", "addchild c6 extra 2", "setaddresses c6 ../../../examples/canopen-addresses.xml",
                "removechild extra", "offline c6");
            Assert.Contains("canNodeID=\"6\"", text);
            Assert.Contains("canNodeID=\"2\"", text);
            // extra asks for node id 2 but is added with 3.
            Assert.Contains("extra added, node id 3", text);
            Assert.Contains("drive node id 10", text);
            Assert.Contains("io node id 11", text);
            Assert.Contains("extra removed", text);
        }

        [Fact]
        public void C13_LanguageChangeRelabelsFunctionsAndPortList()
        {
            // 0x407, 1033 and 0x40C are the Windows language ids for German, US English and
            // French; "Help" is searched for only after the first "Hilfe", so it must come from
            // the later switch to 1033.
            string text = FrameRun.Commands("load PFCanOpenDtm.DtmMain c13", "language c13 0x407", "language c13 1033", "language c13 0x40C", "open c13 190");
            Assert.Contains("=ersten verfügbaren Anschluss verwenden|SIM-0001=", text);
            Assert.Contains("label=\"Hilfe\"", text);
            Assert.Contains("label=\"Help\"", text.Substring(text.IndexOf("Hilfe")));
            // After 0x40C, the last language set, the help opened by function 190 still names the
            // _409 file (0x409 = 1033).
            Assert.Contains("CANopen Communication_409.chm'", text);
        }
    }
}
