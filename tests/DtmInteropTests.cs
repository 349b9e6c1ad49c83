using System;
using System.IO;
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

        private const string Blocked = "blocked: InteropManager's constructor stops at StringLookup.bc (InteropFileLogger.FromAspects), whose encoded resource is not in the sources";

        [Fact(Skip = Blocked)]
        public void I2_LoadedFdt1DtmSeenAsFdt1AndFdt3()
        {
            string output = FrameRun.Commands("load PFCanOpenDtm.DtmMain i2", "interop i2 1", "interop i2 3");
            Assert.Contains("SELBERO.PF.CanOpen.DTM.DtmMain forwards to SELBERO.PF.CanOpen.DTM.DtmMain", output);
            Assert.Contains("MelmeNix.DtmRuntime.DtmProxyView forwards to SELBERO.PF.CanOpen.DTM.DtmMain", output);
        }

        [Fact(Skip = Blocked)]
        public void I3_Fdt3TypeInfoOfAProjectDtm()
        {
            Assert.Contains("Fdt.Dtm.TypeInfo PFCanOpenDtm.DtmMain", FrameRun.Commands("load PFCanOpenDtm.DtmMain i3", "typeinfo i3 3"));
        }

        [Fact(Skip = Blocked)]
        public void I4_DatasetReplaceableOnlyBySameFormat()
        {
            string output = FrameRun.Commands("load PFCanOpenDtm.DtmMain i4a", "load PFCanOpenDtm.DtmMain i4b", "replace-format i4a i4b", "addchild i4a i4c 5", "replace-format i4a i4c");
            Assert.Contains("replaceable \n", output.Replace("\r", ""));
            Assert.Contains("not replaceable dataset format 'PFCanOpenDtm.DtmMain' is not 'CanOpenDevice.DeviceDtm'", output);
        }

        [Fact]
        public void I5_ScannedDevicesMatchTheCatalogueDtms()
        {
            Environment.SetEnvironmentVariable("FDT_DTM_CATALOG", Example("dtm-catalog.xml"));
            string output = FrameRun.Commands("match " + Example("scan-response.xml"));
            string[] devices = output.Replace("\r", "").Split(new[] { "device 7:" }, StringSplitOptions.None);
            Assert.Contains("  Good CanOpenDevice.DeviceDtm\n", devices[0]);
            Assert.Contains("  Perfect Example.GenericCanOpen.Dtm\n", devices[0]);
            Assert.Equal("\n  Perfect Example.GenericCanOpen.Dtm\n", devices[1]);
        }
    }
}
