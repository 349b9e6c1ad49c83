/*
 * Lists DTM manifest files, opens a manifest reader for a file name, and reports protocol
 * manifests and a modification time.
 */
using System;
using System.Collections.ObjectModel;
using Fdt.Deployment;

namespace MelmeNix.DtmRuntime.Registration
{
  public interface IFdtRegistryReaderFdt3
  {
    string[] GetDtmManifestFileNames();
    IDtmManifestReaderFdt3 ReadDtmManifest(string manifestFile);
    DateTime ReadDtmModificationDateTime();
    ReadOnlyCollection<ProtocolManifest> GetProtocolManifests();
  }
}
