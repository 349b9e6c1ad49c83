/*
 * Reads one DTM's deployment manifest and exposes its info builder, supported types, device
 * identification per bus category, icons, bitmaps and web UI manifests; it raises FoundDtmCreated
 * and is disposable.
 */
using System;
using System.Drawing;
using Fdt;
using Fdt.Deployment;
using Fdt.Dtm;
using MelmeNix.Runtime;

namespace MelmeNix.DtmRuntime.Registration
{
  public interface IDtmManifestReaderFdt3 : IDisposable
  {
    event DTMCatalogFoundDtmCreatedEventHandler FoundDtmCreated;

    string DtmRootPath { get; }

    DtmManifest GetDtmManifest();
    IDtmInfoBuilder2 GetDtmInfoBuilder();
    FdtList<TypeInfo> GetSupportedTypes();
    FdtList<DeviceIdentInfo> GetDeviceIdentInfo(Guid guid, BusCategory busCategory);

    Icon GetFdtIcon(string id);
    Bitmap GetFdtBitmap(string id);

    DtmWebUiManifest ReadDtmUiManifest(UiManifestRef manifestRef);
  }
}
