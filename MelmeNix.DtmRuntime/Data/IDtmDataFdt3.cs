/*
 * Extends stored DTM data with locking, flushing, customizing and disposal, plus an FDT3 bus
 * address stored per protocol ID.
 */
using System;
using Fdt.Dtm.Network;

namespace MelmeNix.DtmRuntime.Data
{
  public interface IDtmDataFdt3 : MelmeNix.DtmRuntime.Data.IDtmData, ILockable, IFlushable, ICustomizable, IDisposable
  {
    void SetFdt3BusAddress(Guid protocolId, AddressInfo addressInfo);
    AddressInfo GetFdt3BusAddress(Guid protocolId);
  }
}
