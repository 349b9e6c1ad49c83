/*
 * Adds looking up a catalog type info provider for a given TypeInfo.
 */
using Fdt.Dtm;
using MelmeNix.DtmRuntime.Domain;
using MelmeNix.Runtime;

namespace MelmeNix.DtmRuntime
{
  public interface IDtmRuntimeFactoryProjectScopeFdt3 : IDtmRuntimeFactoryProjectScope
  {
    ITypeInfoProvider GetTypeInfoProviderFromCatalog(TypeInfo typeInfo);
  }
}
