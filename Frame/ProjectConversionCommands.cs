using System;
using System.IO;
using System.Linq;
using MelmeNix.Runtime;
using MelmeNix.Runtime.BackwardCompatible;
using MelmeNix.Runtime.Callbacks;
using MelmeNix.Runtime.Persistence;
using MelmeNix.Runtime.Persistence.ProjectConversion;
using MelmeNix.Runtime.Persistence.Version400;

namespace Frame
{
    public static partial class Program
    {
        [Command("convert-project", "<source-folder> <projectId> <dest-folder>  converts a stored project to 4.00: old database (P1) or callback database (P2)")]
        private static void ConvertProject(string[] args)
        {
            ProjectStore source = ProjectStore.Open(args[0]);
            ProjectStore destination = File.Exists(Path.Combine(args[2], "store.kind")) ? ProjectStore.Open(args[2]) : new ProjectStore(args[2], ProjectStoreKind.Callback);
            IDbAdapterConverter converter = new DbAdapterConverterFactory().CreateDbAdapterConverter(new ConversionFrame());
            converter.Initialize(args[1], destination);
            Fdt.ProgressCallback progress = (info, state) => Console.WriteLine("progress {0}", info.Percent);
            IAsyncResult result = source.Kind == ProjectStoreKind.Fdt1
                ? converter.BeginConvertFdt1DbAdapter(args[1], source, progress, null, null)
                : converter.BeginConvertFdt2DbAdapter(new[] { args[1] }, source, progress, null, null);
            Console.WriteLine("result {0}", converter.EndConvert(result));
            PrintProject(destination, args[1]);
        }

        [Command("blob-version", "<file>  the stored format version of an engineering data blob, read as project, topology node and DTM data (P3)")]
        private static void BlobVersion(string[] args)
        {
            byte[] blob = File.ReadAllBytes(args[0]);
            var factory = new DbAdapterConverterFactory();
            PrintVersion("project", () => factory.GetProjectEngineeringDataVersion(blob));
            PrintVersion("topology-node", () => factory.GetTopologyNodeEngineeringDataVersion(blob));
            PrintVersion("dtm", () => factory.GetDtmEngineeringDataVersion(blob));
        }

        private static void PrintVersion(string kind, Func<EngineeringDataVersions> version)
        {
            try
            {
                Console.WriteLine("{0} {1}", kind, version());
            }
            catch (NotSupportedException ex)
            {
                Console.WriteLine("{0} unknown: {1}", kind, ex.Message);
            }
        }

        private static void PrintProject(IDBAdapter2 store, string projectId)
        {
            using (IProjectRecord2 project = store.GetProjectRecord(projectId, new UserInformation(), DataAccessModeEnum.Read, out _))
            {
                for (int i = 0; i < project.DTMTable.Count(); i++)
                {
                    IDTMRecord2 dtm = project.DTMTable[i];
                    IInstanceData instance = dtm.InstanceData;
                    Console.WriteLine("dtm {0} instance records {1} format '{2}' custom {3}", dtm.DTMID, instance.Count(), instance.FormatId, dtm.LoadCustomAttributes()?.Length);
                    PrintData(dtm.LoadEngineeringData(), data =>
                    {
                        DtmEngineeringData v400 = DtmEngineeringData.Deserialize(data);
                        return string.Format("4.00 dtm '{0}' parameters '{1}' addresses {2} type info {3}", v400.DtmId, v400.XmlParameterTag,
                            v400.BusAddressesFdt1?.Length, v400.DeviceTypeInfo?.GetType().Name);
                    });
                }
                for (int i = 0; i < project.TopologyTable.Count(); i++)
                {
                    ITopologyNodeRecord2 node = project.TopologyTable[i];
                    Console.WriteLine("node {0} custom {1}", node.NodeID, node.LoadCustomAttributes()?.Length);
                    PrintData(node.LoadEngineeringData(), data =>
                    {
                        TopologyNodeEngineeringData v400 = TopologyNodeEngineeringData.Deserialize(data);
                        return string.Format("4.00 {0} node '{1}' channel '{2}' caption '{3}' channels [{4}] children [{5}] parents [{6}] protocols [{7}]",
                            v400.Type, v400.NodeId, v400.ChannelId, v400.ChannelCaption, string.Join(",", v400.ChannelIDs), string.Join(",", v400.ChildNodes),
                            string.Join(",", v400.ParentNodes), string.Join(",", (v400.SupportedProtocols ?? new BusProtocol[0]).Select(p => p.ProtocolName)));
                    });
                }
                Console.WriteLine("project {0} custom {1}", projectId, project.LoadCustomAttributes()?.Length);
                PrintData(project.LoadEngineeringData(), data =>
                {
                    ProjectEngineeringData v400 = ProjectEngineeringData.Deserialize(data);
                    return string.Format("4.00 project roots [{0}] icons {1}", string.Join(",", v400.RootNodes), v400.DeviceIcons?.Count);
                });
            }
        }

        private static void PrintData(byte[] data, Func<byte[], string> describe)
        {
            Console.WriteLine("  {0}", data == null ? "no engineering data" : describe(data));
        }

        /// <summary>
        /// The frame toward the project converter: its event log on the console and its FDT 1.x runtime factory,
        /// which makes the device type info of an FDT 1.x DTM from the DTM's ProgId and information XML.
        /// </summary>
        private sealed class ConversionFrame : IRuntimeFrameFdt1, IBaseAspects, IEventLoggingAspect, IRuntimeFactoryFdt1
        {
            public IRuntimeFactoryFdt1 RuntimeFactoryFdt1
            {
                get { return this; }
            }

            public IEventLoggingAspect EventLoggingAspect
            {
                get { return this; }
            }

            public void LogEvent(LogEvent logEvent)
            {
                string[] lines = logEvent.Message.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
                Console.WriteLine("log {0}: {1}", logEvent.Type, string.Join(" | ", lines.Where(l => !l.TrimStart().StartsWith("at "))));
            }

            public ITypeInfoProvider CreateTypeInfoProvider(DTMType dtmType, string progId, string fdtDtmXmlInfo, FDTVersion supportedVersion)
            {
                return new Fdt1TypeInfoProvider(dtmType, progId, fdtDtmXmlInfo, supportedVersion);
            }
        }
    }
}
