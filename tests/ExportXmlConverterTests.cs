/*
 * Converts an FDT1 export document. The converter must return false for malformed input or input
 * without a root node. The frame's convert-export command must print the source, then each device,
 * its channels and their sub-devices, as an indented tree.
 */
using System.IO;
using SydaRio.FdtContainer.ExportXmlConverters;
using Xunit;

namespace Tests
{
    public class ExportXmlConverterTests
    {
        /// <summary>
        /// Holds one top-level device with a data set and a channel containing a sub-device, plus a
        /// second top-level device without either.
        /// </summary>
        private const string Export =
            "<Export><Fdt1RootNode Id='P1' Label='Plant'/>" +
            "<Device Id='00000000-0000-0000-0000-000000000001' Label='Master'><Content><DtmInfo/></Content><xfc><DataSet a='1'/></xfc>" +
            "<Channels><Channel Id='C1' Label='Bus' Descriptor='CAN'><SubDevices>" +
            "<Device Id='00000000-0000-0000-0000-000000000003' Label='Child'><Content><Device/></Content></Device>" +
            "</SubDevices></Channel></Channels></Device>" +
            "<Device Id='00000000-0000-0000-0000-000000000002' Label='Sensor'><Content><DtmInfo/></Content></Device></Export>";

        [Fact]
        public void X1_MalformedOrRootlessExportGivesFalse()
        {
            var converter = new ExportXmlConverter();
            // XML that is never closed and an export lacking the Fdt1RootNode element both give
            // false.
            Assert.False(converter.ConvertFdt1ExportXmlToFdt3ImportData("<Export><Device"));
            Assert.False(converter.ConvertFdt1ExportXmlToFdt3ImportData("<Export><Device Id='1' Label='x'><Content><DtmInfo/></Content></Device></Export>"));
        }

        [Fact]
        public void X1_FrameConvertsDevicesChannelsAndChildrenOnce()
        {
            string path = Path.GetTempFileName();
            File.WriteAllText(path, Export);
            string output = FrameRun.Commands("convert-export " + path);
            File.Delete(path);
            Assert.Contains("source P1 'Plant'", output);
            // Carriage returns are stripped so the expected text matches either line ending.
            // Indentation grows by two spaces per level, and the child appears once, under its
            // channel.
            Assert.Contains("  device 'Master' 00000000-0000-0000-0000-000000000001 dtminfo:True dataset:True\n    channel 'Bus' id 'C1' CAN\n"
                + "      device 'Child' 00000000-0000-0000-0000-000000000003 dtminfo:True dataset:False\n"
                + "  device 'Sensor' 00000000-0000-0000-0000-000000000002 dtminfo:True dataset:False\n", output.Replace("\r", ""));
        }
    }
}
