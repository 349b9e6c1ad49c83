using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Fdt.Transformers;
using MelmeNix.DtmInterop;
using MelmeNix.Runtime;

namespace Frame
{
    public static partial class Program
    {
        private static Exception s_InteropStartError;

        /// <summary>The frame's runtime aspects; the interop module registers itself in them when the frame starts (I1).</summary>
        public static readonly BaseAspects Aspects = StartRuntime();

        private static BaseAspects StartRuntime()
        {
            var aspects = new BaseAspects(new IocContainer(), new EnvironmentSettings(), new ConsoleEventLog());
            aspects.IocContainer.RegisterInstance<IFdtTransformerManager>(new ScanSchemaTransformers(), false);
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

        [Command("match", "<scan-response.xml>  matches each scanned device to the DTM catalogue named by FDT_DTM_CATALOG (I5)")]
        private static void Match(string[] args)
        {
            XElement response = XElement.Load(args[0]);
            XElement identifications = response.Descendants().First(e => e.Name.LocalName == "ScanIdentifications");
            Guid schemaId = new Guid(identifications.Attributes().First(a => a.Name.LocalName == "busCategory").Value);
            IDeviceMatchingManager matching = DtmInteropFactory.CreateDeviceMatchingManager(Aspects, new DtmCatalog(Aspects.Settings.GetSetting("FDT_DTM_CATALOG", "examples/dtm-catalog.xml")));
            foreach (XElement scan in identifications.Elements().Where(e => e.Name.LocalName == "ScanIdentification"))
            {
                string address = scan.Elements().Where(e => e.Name.LocalName == "IdAddress").Select(e => e.Attributes().First().Value).FirstOrDefault();
                Console.WriteLine("device {0}:", address);
                foreach (MatchingDeviceResult result in matching.MatchDeviceScanInfo(new DeviceScanInfo(schemaId, scan.ToString())))
                {
                    Console.WriteLine("  {0} {1}", result.MatchResult.MatchLevel, (result as MatchingDeviceResultFdt1)?.CatalogEntry.DtmProgId ?? result.GetType().Name);
                }
            }
        }

        private sealed class ConsoleEventLog : IEventLoggingAspect
        {
            public void LogEvent(LogEvent logEvent)
            {
                Console.WriteLine("log {0} {1}: {2}", logEvent.Type, logEvent.Source, logEvent.Message);
            }
        }

        private sealed class ScanSchemaTransformers : IFdtTransformerManager
        {
            public FdtScanSchemaTransformer2 GetFdtScanSchemaTransformer2(Guid idOfSchema)
            {
                return new FdtScanSchemaTransformer2();
            }
        }

        /// <summary>The DTMs the frame knows, read from a catalogue file: one DeviceIdentification element per declared
        /// device identity, with the DTM's progId, fdt1, supportLevel and query attributes, and Manufacturer, DeviceType,
        /// SoftwareRevision, HardwareRevision children holding a value or a pattern.</summary>
        private sealed class DtmCatalog : IDTMCatalog
        {
            private readonly XElement[] entries;

            public DtmCatalog(string path)
            {
                entries = XElement.Load(path).Elements("DeviceIdentification").ToArray();
            }

            public IEnumerable<IDeviceIdentificationEntry> DeviceIdentificationQuery(string query, string protocolId)
            {
                Match[] conditions = Regex.Matches(query, "att-(\\w+)='([^']*)'").Cast<Match>().ToArray();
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

                public bool SupportsFdt1Versions => (bool?)element.Attribute("fdt1") ?? false;

                public SimpleIdentAttribute ManufacturerId => Ident("Manufacturer");

                public SimpleIdentAttribute DeviceTypeId => Ident("DeviceType");

                public SimpleIdentAttribute SoftwareRevision => Ident("SoftwareRevision");

                public SimpleIdentAttribute HardwareRevision => Ident("HardwareRevision");

                public SimpleIdentAttribute SupportLevel => new SimpleIdentAttribute((string)element.Attribute("supportLevel"), null);

                private SimpleIdentAttribute Ident(string name)
                {
                    XElement ident = element.Element(name);
                    return ident == null ? new SimpleIdentAttribute(String.Empty, Constant.RegexMatchAllZeroOrMore) : new SimpleIdentAttribute((string)ident.Attribute("value"), (string)ident.Attribute("pattern"));
                }
            }
        }
    }
}
