/*
 * Extends catalog data by turning UI manifest rows into FDT3 manifest entries.
 */
using MelmeNix.Runtime;

namespace MelmeNix.DtmRuntime
{
  public interface IDtmCatalogDataFdt3 : IDtmCatalogData
  {
    IUiManifestEntryFdt3[] CreateUiManifestInfos(DTMCatalogDataset.UiManifestRow[] rows);


  }
}
