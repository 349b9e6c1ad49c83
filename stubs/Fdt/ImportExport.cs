// Stand-in for the FDT 2/3 common types (Fdt.*) of the FDT group's frame libraries:
// the topology import/export data that the frame imports.
using System;
using System.Collections.Generic;

namespace Fdt
{
    public partial class FdtList<T> : List<T>
    {
    }
}

namespace Fdt.Frame.ImportExport
{
    public class TopologyImportExport
    {
        public SourceInfo SourceInfo { get; set; }
        public FdtList<DtmNode> DtmNodes { get; set; }
    }

    public class SourceInfo
    {
        public string Id { get; set; }
        public string Label { get; set; }
    }

    public abstract class DtmNode
    {
        public string DtmSystemGuiLabel { get; set; }
        public Guid DtmSystemTag { get; set; }
        public string Dataset { get; set; }
        public FdtList<CommunicationChannelNode> ChannelNodes { get; set; }
    }

    public class Fdt1DtmNode : DtmNode
    {
        public string DtmInfoXml { get; set; }
    }

    public class CommunicationChannelNode
    {
        public string Id { get; set; }
        public string Label { get; set; }
        public string Descriptor { get; set; }
        public FdtList<DtmNode> ChildDtmNodes { get; set; }
    }
}
