// Stand-in for the FDT 1.x COM interop interfaces (Jigfdt.Fdt100) of the FDT 1.x specification.
namespace Jigfdt.Fdt100
{
    public interface IDtm
    {
    }

    public interface IFdtCommunication
    {
    }

    public interface IFdtChannel
    {
    }
}
