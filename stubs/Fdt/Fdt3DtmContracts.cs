// Stand-in for the FDT 2/3 common types (Fdt.*) of the FDT group's frame libraries: the types that appear only
// in the signatures of the DTM runtime contracts.
namespace Fdt
{
    public struct InvokeId
    {
    }

    public delegate void ProgressCallback(ProgressInfo progressInfo, object state);
}

namespace Fdt.Frame
{
    public interface IFrame
    {
    }

    public interface IDtmProxy
    {
    }

    public interface ICommunicationChannelProxy
    {
    }
}

namespace Fdt.Dtm
{
    public interface IDtm3
    {
    }

    public enum OnlineState
    {
    }

    public enum ConnectMode
    {
    }

    public enum DeviceTypeCheckMode
    {
    }

    public class SupportedTransfer
    {
    }

    public class TypeInfo
    {
    }

    public class DeviceIdentInfo
    {
    }
}

namespace Fdt.Dtm.Functions
{
    public class FunctionResult
    {
    }

    public class UiFunction
    {
    }

    public class CommandFunction
    {
    }

    public class DocumentFunction
    {
    }

    public class FunctionArgument
    {
    }

    public class FunctionInfo
    {
    }
}

namespace Fdt.Dtm.Reporting
{
    public class ReportInfo
    {
    }
}

namespace Fdt.Dtm.IO
{
    public class ProcessDataInfo
    {
    }
}

namespace Fdt.Dtm.Network
{
    public class AddressInfo
    {
    }
}

namespace Fdt.Communication
{
    public interface ICommunicationChannel
    {
    }
}

namespace Fdt.Deployment
{
    public class DtmWebUiManifest
    {
    }

    public class UiManifestRef
    {
    }

    public interface IDtmInfoBuilder2
    {
    }
}
