using System;
using System.Linq;
using Fdt.Frame.ImportExport;
using SydaRio.FdtContainer.ExportXmlConverters;
using Xunit;

namespace Tests
{
    public class ExportXmlConverterTests
    {
        private const string Export =
            "<Export><Fdt1RootNode Id='P1' Label='Plant'/>" +
            "<Device Id='00000000-0000-0000-0000-000000000001' Label='Master'><Content><DtmInfo/></Content><xfc><DataSet a='1'/></xfc>" +
            "<Channels><Channel Id='C1' Label='Bus' Descriptor='CAN'><SubDevices>" +
            "<Device Id='00000000-0000-0000-0000-000000000003' Label='Child'><Content><Device/></Content></Device>" +
            "</SubDevices></Channel></Channels></Device>" +
            "<Device Id='00000000-0000-0000-0000-000000000002' Label='Sensor'><Content><DtmInfo/></Content></Device></Export>";

        [Fact]
        public void X1_ConvertsDevicesChannelsAndChildrenOnce()
        {
            var converter = new ExportXmlConverter();
            Assert.True(converter.ConvertFdt1ExportXmlToFdt3ImportData(Export));
            TopologyImportExport data = converter.ImportData;
            Assert.Equal("Plant", data.SourceInfo.Label);
            Assert.Equal(new[] { "Master", "Sensor" }, data.DtmNodes.Select(n => n.DtmSystemGuiLabel));
            var master = (Fdt1DtmNode)data.DtmNodes[0];
            Assert.Equal("<DataSet a=\"1\" />", master.Dataset);
            CommunicationChannelNode channel = master.ChannelNodes.Single();
            Assert.Equal("CAN", channel.Descriptor);
            var child = (Fdt1DtmNode)channel.ChildDtmNodes.Single();
            Assert.Equal(new Guid("00000000-0000-0000-0000-000000000003"), child.DtmSystemTag);
            Assert.Equal("<Device />", child.DtmInfoXml);
        }

        [Fact]
        public void X1_MalformedOrRootlessExportGivesFalse()
        {
            var converter = new ExportXmlConverter();
            Assert.False(converter.ConvertFdt1ExportXmlToFdt3ImportData("<Export><Device"));
            Assert.False(converter.ConvertFdt1ExportXmlToFdt3ImportData("<Export><Device Id='1' Label='x'><Content><DtmInfo/></Content></Device></Export>"));
        }

        [Fact]
        public void X1_FrameCommandPrintsTheNodes()
        {
            string path = System.IO.Path.GetTempFileName();
            System.IO.File.WriteAllText(path, Export);
            string output = FrameRun.Commands("convert-export " + path);
            System.IO.File.Delete(path);
            Assert.Contains("source P1 'Plant'", output);
            Assert.Contains("channel 'Bus' id 'C1' CAN", output);
            Assert.Equal(1, output.Split('\n').Count(l => l.Contains("'Child'")));
        }
    }
}
