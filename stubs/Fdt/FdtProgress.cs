// Stand-in for the FDT 2/3 common types (Fdt.*) of the FDT group's frame libraries: the progress report of an
// asynchronous frame operation and the physical layer of a bus.
namespace Fdt
{
    public class ProgressInfo
    {
        public ProgressInfo(int percent)
        {
            Percent = percent;
        }

        public int Percent { get; }
    }
}

namespace Fdt.Dtm.Network
{
    public class PhysicalLayer : FdtDatatype<PhysicalLayer>
    {
    }
}
