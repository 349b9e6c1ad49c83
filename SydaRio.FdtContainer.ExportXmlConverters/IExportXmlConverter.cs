/*
 * Contract for turning exported XML text into topology import data, reporting success.
 */
using Fdt.Frame.ImportExport;

namespace SydaRio.FdtContainer.ExportXmlConverters
{
    public interface IExportXmlConverter
    {
        TopologyImportExport ImportData { get; }

        bool ConvertFdt1ExportXmlToFdt3ImportData(string fdt1ExportContent);
    }
}
