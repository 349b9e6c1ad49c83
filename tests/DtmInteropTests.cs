using System;
using System.IO;
using System.Linq;
using MelmeNix.DtmInterop;
using MelmeNix.DtmRuntime;
using Xunit;

namespace Tests
{
    public class DtmInteropTests
    {
        private static string Example(string name)
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "examples", name);
        }

        [Fact]
        public void I1_FrameStartRegistersTheInteropManagers()
        {
            Assert.NotNull(Frame.Program.Aspects.IocContainer.Resolve<IDtmInteropManager>(false));
            Assert.Same(Frame.Program.Aspects.IocContainer.Resolve<IDtmInteropManager>(false), Frame.Program.Aspects.IocContainer.Resolve<IDtmInteropManagerFdt3>(false));
            Assert.Null(Frame.Program.Aspects.IocContainer.Resolve<IChildDtmEventDispatcher>(true));
        }

        [Fact]
        public void I5_ScannedDevicesMatchTheCatalogueDtms()
        {
            Environment.SetEnvironmentVariable("FDT_DTM_CATALOG", Example("dtm-catalog.xml"));
            string output = FrameRun.Commands("match " + Example("scan-response.xml"));
            string[] lines = output.Replace("\r", "").Split('\n').Where(l => l.StartsWith("device ") || l.StartsWith("  ") && !l.StartsWith("  [")).ToArray();
            Assert.Equal(new[] { "device 5:", "  Good CanOpenDevice.DeviceDtm", "  Perfect Example.GenericCanOpen.Dtm", "device 7:", "  Perfect Example.GenericCanOpen.Dtm" }, lines);
        }
    }
}
