/*
 * Exposes the interop module's managers as console commands. StartRuntime builds the shared
 * runtime aspects and registers this frame's runtime project and scan-schema transformers before
 * the module registers itself; if registration fails, the error is stored instead of thrown.
 * Interop<T> resolves managers from the aspects' container, or reports that stored error.
 * RuntimeProject hands out one ListItem per project container, which serves as both runtime list
 * item and FDT 1.x type info. DtmCatalog answers the device matching manager's queries from an XML
 * catalogue file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Fdt.Transformers;
using MelmeNix.DtmInterop;
using MelmeNix.DtmRuntime;
using MelmeNix.Runtime;

namespace Frame
{
    public static partial class Program
    {
        /// <summary>
        /// Set only by StartRuntime when module registration throws; once non-null, every
        /// Interop&lt;T&gt; call throws instead of resolving.
        /// </summary>
        private static Exception s_InteropStartError;

        /// <summary>The frame's runtime aspects; the interop module registers itself in them when the frame starts (I1).</summary>
        public static readonly BaseAspects Aspects = StartRuntime();

        /// <summary>
        /// The exception is caught because Aspects is a static field initializer: a throw here
        /// would fail Program's type initializer, so no command would run, not even help.
        /// </summary>
        private static BaseAspects StartRuntime()
        {
            var aspects = new BaseAspects(new IocContainer(), new EnvironmentSettings(), new ConsoleLog());
            // Both registrations run before the module registers, so they are already in the
            // container by then; the false argument is passed as the library's own flag.
            aspects.IocContainer.RegisterInstance<IFdtTransformerManager>(new ScanSchemaTransformers(), false);
            aspects.IocContainer.RegisterInstance<IDtmRuntimeProject>(new RuntimeProject(), false);
            try
            {
                DtmInteropFactory.RegisterTypeInModule(aspects);
            }
            catch (Exception ex)
            {
                s_InteropStartError = ex;
            }
            return aspects;
        }

        /// <summary>A manager of the interop module; when the module could not register, the reason.</summary>
        private static T Interop<T>()
        {
            if (s_InteropStartError != null)
            {
                MethodBase failed = s_InteropStartError.TargetSite;
                // The message names the exception type and the method that threw it, as
                // DeclaringType.Name, so a failure can be traced without a stack trace.
                throw new InvalidOperationException(String.Format("the interop module did not register: {0} in {1}.{2}", s_InteropStartError.GetType().Name, failed.DeclaringType, failed.Name));
            }
            return Aspects.IocContainer.Resolve<T>(false);
        }

        [Command("interop", "<systemTag> <1|2|3>  the loaded DTM seen as a DTM of FDT generation 1, 2 or 3 (I2)")]
        private static void InteropView(string[] args)
        {
            FdtContainer container = FdtProject.Find(args[0]);
            // Any second word other than "1" or "2" selects FDT 3, so "interop T1 3" and "interop
            // T1 x" give the same view; Guid.Empty is passed as the second argument in every case.
            object view = args[1] == "1" ? Interop<IDtmInteropManagerFdt1>().GetFdt1Dtm(container, Guid.Empty)
                : args[1] == "2" ? Interop<IDtmInteropManagerFdt2>().GetFdt2Dtm(container, Guid.Empty)
                : (object)Interop<IDtmInteropManagerFdt3>().GetFdt3Dtm(container, Guid.Empty);
            // When the view implements IInteropView, the type of its Source is printed; otherwise
            // the view's own type appears on both sides.
            Console.WriteLine("{0} forwards to {1}", view.GetType().FullName, ((view as IInteropView)?.Source ?? view).GetType().FullName);
        }

        [Command("typeinfo", "<systemTag> <2|3>  FDT 2 or FDT 3 type info of a DTM of the project (I3)")]
        private static void TypeInfo(string[] args)
        {
            // The Id comes from the container's ListItem, which the weak table keeps per
            // container, so the same tag yields the same Id on every call.
            Guid id = RuntimeProject.Item(FdtProject.Find(args[0])).Id;
            // Like interop, any value other than "2" selects FDT 3.
            Fdt.Dtm.TypeInfo typeInfo = args[1] == "2" ? Interop<IDtmInteropManagerFdt2>().GetFdt2TypeInfo(id) : Interop<IDtmInteropManagerFdt3>().GetFdt3TypeInfo(id);
            Console.WriteLine("{0} {1}", typeInfo.GetType().FullName, typeInfo.Id);
        }

        [Command("replace-format", "<tagOld> <tagNew>  can the old DTM's data set be replaced by the new DTM's format (I4)")]
        private static void ReplaceFormat(string[] args)
        {
            string info;
            bool valid = Interop<IDtmInteropManager>().ValidateReplaceOnDatasetFormat(RuntimeProject.Item(FdtProject.Find(args[0])), RuntimeProject.Item(FdtProject.Find(args[1])), out info);
            Console.WriteLine("{0} {1}", valid ? "replaceable" : "not replaceable", info);
        }

        [Command("match", "<scan-response.xml>  matches each scanned device to the DTM catalogue named by FDT_DTM_CATALOG (I5)")]
        private static void Match(string[] args)
        {
            XElement response = XElement.Load(args[0]);
            // Elements and attributes are matched by local name, so the file may use any XML
            // namespace; First throws when no ScanIdentifications element exists, and the command
            // then reports that error.
            XElement identifications = response.Descendants().First(e => e.Name.LocalName == "ScanIdentifications");
            Guid schemaId = new Guid(identifications.Attributes().First(a => a.Name.LocalName == "busCategory").Value);
            // The catalogue file is read once per match command, from the FDT_DTM_CATALOG setting
            // or the examples path when the setting is unset.
            IDeviceMatchingManager matching = DtmInteropFactory.CreateDeviceMatchingManager(Aspects, new DtmCatalog(Aspects.Settings.GetSetting("FDT_DTM_CATALOG", "examples/dtm-catalog.xml")));
            foreach (XElement scan in identifications.Elements().Where(e => e.Name.LocalName == "ScanIdentification"))
            {
                // The address is the value of the first attribute of the first IdAddress child;
                // with no IdAddress child it is null and prints as empty.
                string address = scan.Elements().Where(e => e.Name.LocalName == "IdAddress").Select(e => e.Attributes().First().Value).FirstOrDefault();
                Console.WriteLine("device {0}:", address);
                // Each scan is passed on as its own XML text, together with the bus category Guid
                // shared by all scans of the response.
                foreach (MatchingDeviceResult result in matching.MatchDeviceScanInfo(new DeviceScanInfo(schemaId, scan.ToString())))
                {
                    // FDT 1.x results show the catalogue entry's ProgId; results of any other kind
                    // show their type name instead.
                    Console.WriteLine("  {0} {1}", result.MatchResult.MatchLevel, (result as MatchingDeviceResultFdt1)?.CatalogEntry.DtmProgId ?? result.GetType().Name);
                }
            }
        }

        private sealed class ConsoleLog : IEventLoggingAspect
        {
            public void LogEvent(LogEvent logEvent)
            {
                Console.WriteLine("log {0} {1}: {2}", logEvent.Type, logEvent.Source, logEvent.Message);
            }
        }

        /// <summary>The project's DTMs as runtime list items; each is its own FDT 1.x type info.</summary>
        private sealed class RuntimeProject : IDtmRuntimeProject
        {
            /// <summary>
            /// Keyed by container reference and held weakly, so an item lives only as long as its
            /// container and is never created twice for it.
            /// </summary>
            private static readonly ConditionalWeakTable<FdtContainer, ListItem> s_Items = new ConditionalWeakTable<FdtContainer, ListItem>();

            public static ListItem Item(FdtContainer container)
            {
                return s_Items.GetValue(container, c => new ListItem(c));
            }

            public IReadOnlyDictionary<Guid, IDtmRuntimeListItem> RuntimeDtmList
            {
                // A new dictionary is built on each read, keyed by each item's Id.
                get { return FdtProject.All.Select(Item).ToDictionary(i => i.Id, i => (IDtmRuntimeListItem)i); }
            }
        }

        private sealed class ListItem : IDtmRuntimeListItemFdt1, ITypeInfoProviderFdt1
        {
            private readonly FdtContainer container;

            public ListItem(FdtContainer container)
            {
                this.container = container;
            }

            /// <summary>
            /// A fresh Guid per item; it stays stable only because Item returns the cached
            /// instance.
            /// </summary>
            public Guid Id { get; } = Guid.NewGuid();

            public IEventLoggingAspect EventLoggingAspect => Aspects.EventLoggingAspect;

            /// <summary>
            /// The item serves as its own type info provider, which is why it also implements
            /// ITypeInfoProviderFdt1.
            /// </summary>
            public ITypeInfoProvider DTMTypeInfo => this;

            public string DtmProgId => ProgId;

            /// <summary>
            /// Read from the ProgIdAttribute on the runtime type of the container's FDT 1.2 DTM
            /// object.
            /// </summary>
            public string ProgId => container.Fdt12XDtmObject.GetType().GetCustomAttribute<ProgIdAttribute>().Value;

            public void RequestTagFromDtm()
            {
                // Writes the current tag back through SetDtmTag with true as its second argument.
                container.SetDtmTag(container.GetDtmTag(), true);
            }

            public void RequestBusAddressFromDtm()
            {
                container.GetBusAddress(false, true);
            }
        }

        private sealed class ScanSchemaTransformers : IFdtTransformerManager
        {
            public FdtScanSchemaTransformer2 GetFdtScanSchemaTransformer2(Guid idOfSchema)
            {
                // The schema id is ignored; each call returns a new transformer.
                return new FdtScanSchemaTransformer2();
            }
        }

        /// <summary>The DTMs the frame knows, read from a catalogue file: one DeviceIdentification element per declared
        /// device identity, with the DTM's progId, fdt1, supportLevel and query attributes, and Manufacturer, DeviceType,
        /// SoftwareRevision, HardwareRevision children holding a value or a pattern.</summary>
        private sealed class DtmCatalog : IDTMCatalog
        {
            /// <summary>
            /// Only direct DeviceIdentification children of the root, loaded once when the
            /// catalogue is constructed.
            /// </summary>
            private readonly XElement[] entries;

            public DtmCatalog(string path)
            {
                entries = XElement.Load(path).Elements("DeviceIdentification").ToArray();
            }

            public IEnumerable<IDeviceIdentificationEntry> DeviceIdentificationQuery(string query, string protocolId)
            {
                // Each att-name='value' pair in the query becomes one condition; a query with no
                // such pairs has no conditions, so All is true and every entry matching the
                // protocol is returned.
                Match[] conditions = Regex.Matches(query, "att-(\\w+)='([^']*)'").Cast<Match>().ToArray();
                // An empty protocolId matches every entry; otherwise the protocolId attribute must
                // match exactly, case included. Conditions compare case-insensitively, so
                // att-vendor='abc' matches vendor="ABC", while an entry lacking the attribute
                // never matches.
                return entries.Where(e => (protocolId.Length == 0 || (string)e.Attribute("protocolId") == protocolId)
                        && conditions.All(c => String.Equals((string)e.Attribute(c.Groups[1].Value), c.Groups[2].Value, StringComparison.OrdinalIgnoreCase)))
                    .Select(e => new Entry(e)).ToList();
            }

            private sealed class Entry : IDeviceIdentificationEntry
            {
                private readonly XElement element;

                public Entry(XElement element)
                {
                    this.element = element;
                }

                public string DtmProgId => (string)element.Attribute("progId");

                /// <summary>
                /// An entry without an fdt1 attribute counts as not supporting FDT 1.x.
                /// </summary>
                public bool SupportsFdt1Versions => (bool?)element.Attribute("fdt1") ?? false;

                public SimpleIdentAttribute ManufacturerId => Ident("Manufacturer");

                public SimpleIdentAttribute DeviceTypeId => Ident("DeviceType");

                public SimpleIdentAttribute SoftwareRevision => Ident("SoftwareRevision");

                public SimpleIdentAttribute HardwareRevision => Ident("HardwareRevision");

                /// <summary>
                /// Support level carries only a value, never a pattern.
                /// </summary>
                public SimpleIdentAttribute SupportLevel => new SimpleIdentAttribute((string)element.Attribute("supportLevel"), null);

                private SimpleIdentAttribute Ident(string name)
                {
                    XElement ident = element.Element(name);
                    // A missing child becomes an empty value with the
                    // Constant.RegexMatchAllZeroOrMore pattern; a present child gives its value
                    // and pattern attributes, each null when absent.
                    return ident == null ? new SimpleIdentAttribute(String.Empty, Constant.RegexMatchAllZeroOrMore) : new SimpleIdentAttribute((string)ident.Attribute("value"), (string)ident.Attribute("pattern"));
                }
            }
        }
    }
}
