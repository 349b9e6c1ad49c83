/*
 * Converts an FDT 1.x export XML into FDT3 import data and prints the resulting device tree. Each
 * device is shown with its tag and whether it carries DTM info and a data set, followed by its
 * channels and, indented below each, that channel's child devices.
 */
using System;
using System.IO;
using Fdt.Frame.ImportExport;
using SydaRio.FdtContainer.ExportXmlConverters;

namespace Frame
{
    public static partial class Program
    {
        [Command("convert-export", "<file>  converts an FDT 1.x export XML into FDT3 import data (X1)")]
        private static void ConvertExport(string[] args)
        {
            var converter = new ExportXmlConverter();
            // A false result means the text is not an FDT 1.x export, and nothing else is printed.
            if (!converter.ConvertFdt1ExportXmlToFdt3ImportData(File.ReadAllText(args[0])))
            {
                Console.WriteLine("error: the file is no FDT 1.x export");
                return;
            }
            TopologyImportExport data = converter.ImportData;
            Console.WriteLine("source {0} '{1}'", data.SourceInfo.Id, data.SourceInfo.Label);
            PrintNodes(data.DtmNodes, "  ");
        }

        private static void PrintNodes(Fdt.FdtList<DtmNode> nodes, string indent)
        {
            if (nodes == null)
            {
                return;
            }
            // Each node is cast to Fdt1DtmNode, so any other node type throws. Each channel level
            // indents its children four more spaces.
            foreach (Fdt1DtmNode node in nodes)
            {
                Console.WriteLine("{0}device '{1}' {2} dtminfo:{3} dataset:{4}", indent, node.DtmSystemGuiLabel, node.DtmSystemTag,
                    !string.IsNullOrEmpty(node.DtmInfoXml), !string.IsNullOrEmpty(node.Dataset));
                if (node.ChannelNodes == null)
                {
                    continue;
                }
                foreach (CommunicationChannelNode channel in node.ChannelNodes)
                {
                    Console.WriteLine("{0}  channel '{1}' id '{2}' {3}", indent, channel.Label, channel.Id, channel.Descriptor);
                    PrintNodes(channel.ChildDtmNodes, indent + "    ");
                }
            }
        }
    }
}
