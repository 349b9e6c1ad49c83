/*
 * Declares how device identification entries are added for a device and bus protocol, then
 * confirmed or discarded as one update, and how stored entries are queried, mapped to type GUIDs
 * and matched against scan results.
 */
using System;
using System.Collections.Generic;

using Fdt.Dtm;
using MelmeNix.Runtime;

namespace MelmeNix.DtmRuntime
{
  public interface IDeviceIdentInfoManagerFdt3
  {
    void AddDeviceIdents(IEnumerable<DeviceIdentInfo> deviceIdentInfos, Guid deviceId, BusProtocol busProtocol);
    void AddDeviceIdent(DeviceIdentInfo deviceIdentInfo, Guid deviceId, BusProtocol busProtocol);
    void ConfirmUpdate();
    void DiscardUpdate();

    
    /// <summary>
    /// Looks entries up by device ID together with the protocol the caller requires.
    /// </summary>
    List<DeviceIdentInfo> GetDeviceIdentInfoByCategory(Guid deviceId, BusProtocol requiredProtocol);
    
    /// <summary>
    /// Maps a device (type) ID to the corresponding GUID.
    /// </summary>
    Guid GetDeviceTypeId(DeviceIdentInfo deviceIdentInfo);
    List<MatchingDeviceResult> MatchDeviceScanInfo(DeviceScanInfo deviceScanInfo);

  }
}
