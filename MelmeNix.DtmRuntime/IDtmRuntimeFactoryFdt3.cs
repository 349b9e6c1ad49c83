/*
 * Adds FDT3 factory methods to the runtime factory: a DTM proxy for a container and owner system
 * tag, UI manifest entries built from rows, and a custom bus address provider built from an
 * external one.
 */
using System;

using Fdt.Frame;
using MelmeNix.Runtime;
using MelmeNix.Runtime.Callbacks;
using MelmeNix.DtmRuntime.Data;

namespace MelmeNix.DtmRuntime
{
  public interface IDtmRuntimeFactoryFdt3 : IDtmRuntimeFactory, IRuntimeFactoryFdt3
  {
    IDtmProxy CreateDtmProxy(IDtmContainerFdt3 dtmContainerFdt3, Guid ownerDtmSystemTag);

    
    IUiManifestEntryFdt3[] CreateUiManifestInfos(DTMCatalogDataset.UiManifestRow[] rows);
    ICustomBusAddressProviderFdt3 CreateCustomBusAddressProvider(ICustomBusAddressProviderFdt3 externalAddressProvider);
  }
}
