using MelmeNix.DtmInterop;
using MelmeNix.DtmRuntime;
using Xunit;

namespace Tests
{
    public class DtmInteropTests
    {
        [Fact]
        public void I1_FrameStartRegistersTheInteropManagers()
        {
            // The frame's start registers the interop manager; resolving IDtmInteropManager must
            // give a non-null instance.
            Assert.NotNull(Frame.Program.Aspects.IocContainer.Resolve<IDtmInteropManager>(false));
            // Both interfaces resolve to the very same object, so one manager serves FDT 1 and FDT
            // 3 callers alike.
            Assert.Same(Frame.Program.Aspects.IocContainer.Resolve<IDtmInteropManager>(false), Frame.Program.Aspects.IocContainer.Resolve<IDtmInteropManagerFdt3>(false));
            // No child event dispatcher is registered, so this resolve yields null.
            Assert.Null(Frame.Program.Aspects.IocContainer.Resolve<IChildDtmEventDispatcher>(true));
        }
    }
}
