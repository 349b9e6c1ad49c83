using System;
using Fdt.Dtm;
using Fdt.Frame;
using MelmeNix.Runtime;

namespace MelmeNix.DtmRuntime
{
  /// <summary>
  /// Interface for factory methods creating interop data structures.
  /// Do not use directly, since it contains lots of Fdt3 specific types, 
  /// use adapters, which contain Fdt3′s methods as well
  /// </summary>
  public interface IDtmInteropFactoryFdt3 : IDtmInteropFactory
  {
    /// <summary>
    /// Wraps a container as a proxy; the owner tag names the DTM that will use the proxy.
    /// </summary>
    IDtmProxy Adapt(IDtmContainer dtmContainer, Guid ownerDtmSystemTag);
    ICommunicationChannelProxy Adapt(ICommChannelContainer commChannelContainer, Guid childSystemTag);
    /// <summary>
    /// Reads the FDT 3 type information from the given provider.
    /// </summary>
    TypeInfo GetTypeInfo(ITypeInfoProvider typeInfoProvider);

  }
}
