/*
 * Builds project stores that hold engineering data in older formats and runs the frame's
 * blob-version and convert-project commands on them. The tests then check the text those commands
 * print. Each project record's using block ends before the command runs, and every run writes into
 * fresh temp folders. Cancellation is driven through the converter interface directly. Its
 * progress callback blocks on an event so the cancel request lands while the conversion is still
 * under way.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text.RegularExpressions;
using System.Threading;
using Fdt;
using Fdt.Dtm;
using MelmeNix.DtmRuntime.Data;
using MelmeNix.Runtime;
using MelmeNix.Runtime.BackwardCompatible;
using MelmeNix.Runtime.Callbacks;
using MelmeNix.Runtime.Persistence;
using MelmeNix.Runtime.Persistence.ProjectConversion;
using Xunit;
using V2x = MelmeNix.Runtime.Persistence.Version2x;
using V310 = MelmeNix.Runtime.Persistence.Version310;
using V320 = MelmeNix.Runtime.Persistence.Version320;

namespace Tests
{
    public class ProjectConversionTests
    {
        /// <summary>
        /// One shared bus category serves as every node's supported protocol, which is why the
        /// converted nodes print protocols [CANopen].
        /// </summary>
        private static readonly BusCategory s_CanOpen = new BusCategory(Guid.NewGuid(), "CANopen", BusCategory.CategoryType.Supported);

        private static string NewFolder()
        {
            // Gives the temp path plus "pc-" and 32 hex digits without hyphens; the folder itself
            // is not created here.
            return Path.Combine(Path.GetTempPath(), "pc-" + Guid.NewGuid().ToString("N"));
        }

        private static void AddNode(IProjectRecord2 project, string id, byte[] data)
        {
            // Adds a topology row under the id and stores the given bytes as that row's
            // engineering data.
            project.TopologyTable.Add(id).SaveEngineeringData(data);
        }

        private static int[] Progress(string output)
        {
            // Returns each number that follows "progress " in output order, e.g. "progress 40 ...
            // progress 100" gives [40, 100].
            return Regex.Matches(output, @"progress (\d+)").Cast<Match>().Select(m => int.Parse(m.Groups[1].Value)).ToArray();
        }

        /// <summary>
        /// Writes three BinaryFormatter objects one after another: two integer 1 values, then a
        /// string collection holding the single root node name.
        /// </summary>
        private static byte[] Version300ProjectBlob(string rootNode)
        {
            var formatter = new BinaryFormatter();
            using (var stream = new MemoryStream())
            {
                formatter.Serialize(stream, 1);
                formatter.Serialize(stream, 1);
                formatter.Serialize(stream, new StringCollection { rootNode });
                return stream.ToArray();
            }
        }

        [Fact]
        public void P3_BlobVersionOfStoredData()
        {
            // GetTempFileName creates an empty file, which the blob bytes then overwrite.
            string file = Path.GetTempFileName();
            File.WriteAllBytes(file, new V310.ProjectEngineeringData { RootNodes = new List<string> { "n1" }, DeviceIcons = new SortedList() }.Serialize());
            // The same blob is tried as each record kind: it parses as a 3.10 project, while the
            // topology-node and dtm readers report unknown.
            string output = FrameRun.Commands("blob-version " + file);
            Assert.Contains("project VostEdit_310", output);
            Assert.Contains("topology-node unknown: Unknown topology node engineering data version.", output);
            Assert.Contains("dtm unknown", output);

            // A 3.20 DTM blob is recognised as a dtm of that version.
            File.WriteAllBytes(file, new V320.DtmEngineeringData { DtmId = "d" }.Serialize());
            Assert.Contains("dtm VostEdit_320", FrameRun.Commands("blob-version " + file));
        }

        [Fact]
        public void P2_CallbackProjectConvertedTo400()
        {
            string source = NewFolder();
            var store = new ProjectStore(source, ProjectStoreKind.Callback);
            using (IProjectRecord2 project = store.CreateNewProjectRecord("plant", new UserInformation()))
            {
                // Project data in the 3.10 format with the single root "ch1", which reappears as
                // "roots [ch1]" after conversion.
                project.SaveEngineeringData(new V310.ProjectEngineeringData { RootNodes = new List<string> { "ch1" }, DeviceIcons = new SortedList() }.Serialize());
                project.SaveCustomAttributes(new byte[] { 1, 2 });
                IDTMRecord2 dtm = project.DTMTable.Add("dtm310");
                // A 3.10 DTM with one bus address and FDT 2.0 type info; the converted line
                // expects parameters 'p', one address and Fdt2TypeInfoProvider.
                dtm.SaveEngineeringData(new V310.DtmEngineeringData
                {
                    DtmId = "dtm310",
                    XmlParameterTag = "p",
                    DeviceBusAddress = new[] { new BusAddress("<bus/>", "5") },
                    DeviceTypeInfo = new V310.DeviceTypeInfo { DtmType = DtmCategory.Device, SupportedFdtVersion = new FDTVersion(2, 0, 0, 0), TypeInfoTypeName = typeof(TypeInfo).AssemblyQualifiedName, TypeInfoXml = "<TypeInfo/>" }
                }.Serialize());
                // Two instance records, one with data and one with only a descriptor, so the
                // output counts 2 records in format 'fmt'.
                dtm.InstanceData.FormatId = "fmt";
                dtm.InstanceData.AddRecord("a").WriteData(new byte[] { 7 });
                dtm.InstanceData.AddRecord("b").Descriptor = "empty";
                project.DTMTable.Add("dtm320").SaveEngineeringData(new V320.DtmEngineeringData { DtmId = "dtm320" }.Serialize());
                // Mixes a 3.10 channel node with a 3.20 DTM node; the two link to each other as
                // child and parent.
                AddNode(project, "ch1", new V310.TopologyNodeEngineeringData { Type = V310.TopologyNodeType.CommChannelNode, NodeId = "ch1", ChannelIDs = new List<string>(), ChildNodes = new List<string> { "dev" }, ParentNodes = new List<string>(), SupportedProtocols = new[] { s_CanOpen } }.Serialize());
                AddNode(project, "dev", new V320.TopologyNodeEngineeringData { Type = TopologyNodeType.Dtm, NodeId = "dev", ChannelIDs = new List<string> { "c" }, ChildNodes = new List<string>(), ParentNodes = new List<string> { "ch1" } }.Serialize());
            }

            // The target store goes into a second fresh folder, so converted data does not land in
            // the source.
            string output = FrameRun.Commands("convert-project " + source + " plant " + NewFolder());

            Assert.Contains("result True", output);
            // Progress must end at exactly 100 and never go above it.
            Assert.Equal(100, Progress(output).Last());
            Assert.True(Progress(output).Max() <= 100, output);
            Assert.Contains("dtm dtm310 instance records 2 format 'fmt'", output);
            Assert.Contains("4.00 dtm 'dtm310' parameters 'p' addresses 1 type info Fdt2TypeInfoProvider", output);
            Assert.Contains("4.00 dtm 'dtm320'", output);
            // The channel node's printed id is matched by [^']+ only, while its channel and
            // caption both become 'ch1'.
            Assert.Matches("4.00 Channel node '[^']+' channel 'ch1' caption 'ch1' channels \\[\\] children \\[dev\\] parents \\[\\] protocols \\[CANopen\\]", output);
            Assert.Contains("4.00 Dtm node 'dev' channel '' caption '' channels [c] children [] parents [ch1]", output);
            Assert.Contains("project plant custom 2", output);
            Assert.Contains("4.00 project roots [ch1]", output);
        }

        [Fact]
        public void P1_OldDatabaseProjectConvertsDtmsAndNodes()
        {
            string source = NewFolder();
            var store = new ProjectStore(source, ProjectStoreKind.Fdt1);
            using (IProjectRecord2 project = store.CreateNewProjectRecord("old", new UserInformation()))
            {
                // The project data is the hand-built 3.00 blob, which the run reports as
                // unreadable, making the result False even though the DTMs and nodes still
                // convert.
                project.SaveEngineeringData(Version300ProjectBlob("Channel 1 (CAN)"));
                IDTMRecord2 dtm = project.DTMTable.Add("dtm1");
                dtm.SaveEngineeringData(new V2x.DtmEngineeringData { DtmId = "dtm1", ProgId = "Vendor.Dtm.1", FdtDtmXmlInfo = "<DtmInfo/>", SupportedFdtVersion = new FDTVersion(1, 2, 0, 0), DeviceBusAddress = new BusAddress[0] }.Serialize());
                dtm.InstanceData.AddRecord("DTM").WriteData(new byte[] { 1, 2, 3 });
                // ChannelCaption is empty here, and the converted node shows the node id as both
                // channel and caption.
                AddNode(project, "Channel 1 (CAN)", new V2x.TopologyNodeEngineeringData { NodeType = V2x.TopologyNodeType.CommChannelNode, NodeId = "Channel 1 (CAN)", ChannelCaption = "", SupportedProtocols = new[] { s_CanOpen } }.Serialize());
            }

            string output = FrameRun.Commands("convert-project " + source + " old " + NewFolder());

            Assert.Contains("dtm dtm1 instance records 1", output);
            Assert.Contains("4.00 dtm 'dtm1' parameters '' addresses 0 type info Fdt1TypeInfoProvider", output);
            Assert.Matches("4.00 Channel node '[^']+' channel 'Channel 1 \\(CAN\\)' caption 'Channel 1 \\(CAN\\)'.*protocols \\[CANopen\\]", output);
            Assert.Contains("The project engineering data could not be read.", output);
            Assert.Contains("result False", output);
        }

        /// <summary>
        /// An empty IRuntimeFrame, only there to pass to the converter factory.
        /// </summary>
        private sealed class NoFrame : IRuntimeFrame
        {
        }

        [Fact]
        public void P2_CancelledConversionIsNoSuccess()
        {
            var store = new ProjectStore(NewFolder(), ProjectStoreKind.Callback);
            using (IProjectRecord2 project = store.CreateNewProjectRecord("p", new UserInformation()))
            {
                project.SaveEngineeringData(new V310.ProjectEngineeringData { RootNodes = new List<string>() }.Serialize());
            }
            IDbAdapterConverter converter = new DbAdapterConverterFactory().CreateDbAdapterConverter(new NoFrame());
            // The converter is initialized with a separate, empty target store.
            converter.Initialize("p", new ProjectStore(NewFolder(), ProjectStoreKind.Callback));
            var cancelled = new ManualResetEvent(false);
            // The callback waits on the event, so the conversion is held up until CancelConvert
            // has been called.
            IAsyncResult result = converter.BeginConvertFdt2DbAdapter(new[] { "p" }, store, (info, state) => cancelled.WaitOne(), null, null);
            converter.CancelConvert(result);
            // Releasing the event lets the held conversion finish, after which EndConvert must
            // report no success.
            cancelled.Set();
            Assert.False(converter.EndConvert(result));
        }
    }
}
