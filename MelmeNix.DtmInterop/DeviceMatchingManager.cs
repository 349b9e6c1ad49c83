/*
 * Collects every candidate match for one scanned device into a single list, drawing on several
 * sources in a fixed order. First come results from resolved FDT2 and FDT3 identification
 * managers. Next come FDT1 catalog entries, found by turning the scan XML into device identity
 * attributes through a schema transformer. Last come two raw fallback results with
 * MatchLevel.None. The only state kept across calls is the injected DTM catalog. Each call builds
 * a fresh result list, and the private candidate and attribute classes live only for that call.
 */
using System;
using Fdt.Dtm;
using Fdt.Transformers;
using MelmeNix.DtmInterop;
using MelmeNix.DtmRuntime;
using MelmeNix.Runtime;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;


sealed class DeviceMatchingManager : InteropAspectsBase, IDeviceMatchingManager
{
  /// <summary>
  /// Catalog queried for device identification entries during FDT1 matching.
  /// </summary>
  private readonly IDTMCatalog m_dtmCatalog;


  public DeviceMatchingManager(IBaseAspects baseAspects, IDTMCatalog dtmCatalog): base(baseAspects)
  {
    m_dtmCatalog = dtmCatalog;
  }


  /// <summary>
  /// Delegates FDT2 matching to the resolved manager. When the container returns null, the list is
  /// left unchanged and matching goes on with the other sources.
  /// </summary>
  private void MatchBySchema_Fdt2(DeviceScanInfo device, List<MatchingDeviceResult> partialResultsDevice)
  {
    var manager = IocContainer.Resolve<IDeviceIdentInfoManagerFdt2>(true);
    if (manager != null)
    {
      var resultList = manager.MatchDeviceScanInfo(device);
      partialResultsDevice.AddRange(resultList);
    }
  }


  /// <summary>
  /// Same as the FDT2 variant, but uses the FDT3 identification manager.
  /// </summary>
  private void MatchBySchema_Fdt3(DeviceScanInfo device, List<MatchingDeviceResult> partialResultsDevice)
  {
    var manager = IocContainer.Resolve<IDeviceIdentInfoManagerFdt3>(true);
    if (manager != null)
    {
      var resultList = manager.MatchDeviceScanInfo(device);
      partialResultsDevice.AddRange(resultList);
    }
  }


  /// <summary>
  /// Appends an FDT2 result that carries no identification match (MatchLevel.None), so the scanned
  /// device can still be offered as a raw entry.
  /// </summary>
  private void MatchRawDevice(DeviceScanInfo device, List<MatchingDeviceResult> partialResultsDevice)
  {
    Log.Message(LogEventTypeEnum.Information, ResourceStrings.ResourceString11());
    
    var result = new MatchingDeviceResultFdt2(new DeviceIdentMatchResult(MatchLevel.None), device);
    partialResultsDevice.Add(result);
  }


  private void MatchRawDevice_Fdt3(DeviceScanInfo device, List<MatchingDeviceResult> partialResultsDevice)
  {
    Log.Message(LogEventTypeEnum.Information, ResourceStrings.ResourceString11());

    var result = new MatchingDeviceResultFdt3(new DeviceIdentMatchResult(MatchLevel.None), device);
    partialResultsDevice.Add(result);
  }

  /// <summary>
  /// Any exception from the transformer manager is logged and turned into null. Downstream, a null
  /// here means FDT1 matching is skipped rather than the whole call failing.
  /// </summary>
  private FdtScanSchemaTransformer2 GetScanSchemaTransformerFdt2(Guid idOfSchema)
  {
    var manager = IocContainer.Resolve<MelmeNix.DtmInterop.IFdtTransformerManager>(true);
    try
    {
      return manager.GetFdtScanSchemaTransformer2(idOfSchema);
    }
    catch (Exception ex)
    {
      Log.Message(LogEventTypeEnum.Error, ex.Message, ex);
      return null;
    }
  }

  /// <summary>
  /// Accepts a null transformer through the null-conditional calls and returns null. Only
  /// FdtXmlTransformationException is caught, so other exceptions reach the caller. When the XML
  /// yields several identity infos, only the first is used.
  /// </summary>
  private DeviceIdentInfo DeserializeDeviceIdentInfo(FdtScanSchemaTransformer2 transformator, string deviceIdentInfo)
  {
    try
    {
      var deviceIdentInfos = transformator?.CreateDeviceIdentInfoFromXML(deviceIdentInfo);
      return deviceIdentInfos?.FirstOrDefault();
    }
    catch (FdtXmlTransformationException ex)
    {
      Log.Message(LogEventTypeEnum.Error, ex.Message, ex);
      return null;
    }
  }

  /// <summary>
  /// Resulting order: FDT2 results, FDT3 results, FDT1 candidates sorted by score, then the raw
  /// FDT2 and FDT3 entries. The two raw entries are appended on every call that completes.
  /// </summary>
  public List<MatchingDeviceResult> MatchDeviceScanInfo(DeviceScanInfo deviceScanInfo)
  {
    var results = new List<MatchingDeviceResult>();
    MatchBySchema_Fdt2(deviceScanInfo, results);
    MatchBySchema_Fdt3(deviceScanInfo, results);
    var deviceIdentInfo = DeserializeDeviceIdentInfo(GetScanSchemaTransformerFdt2(deviceScanInfo.SchemaId), deviceScanInfo.ScanXml);
    if (deviceIdentInfo != null)
    {
      foreach (var candidate in MatchDIEntries_Fdt1(new DeviceIdentAttributes(deviceIdentInfo), deviceScanInfo.SchemaId))
      {
        results.Add(new MatchingDeviceResultFdt1(candidate.GetMatchResult(), deviceScanInfo, candidate.GetIdentEntry()));
      }
    }
    MatchRawDevice(deviceScanInfo, results);
    MatchRawDevice_Fdt3(deviceScanInfo, results);
    return results;
  }

  #region DI entry matching

  /// <summary>
  /// Pairs a catalog entry with its match result and a revision-mismatch score. A lower score means
  /// a better revision fit.
  /// </summary>
  private sealed class MatchCandidate : IComparable
  {
    private int m_score;
    private DeviceIdentMatchResult m_deviceIdentMatchResult;
    private IDeviceIdentificationEntry m_diEntry;

    public MatchCandidate(int score, DeviceIdentMatchResult deviceIdentMatchResult, IDeviceIdentificationEntry diEntry)
    {
      SetScore(score);
      SetMatchResult(deviceIdentMatchResult);
      SetIdentEntry(diEntry);
    }

    private int GetScore()
    {
      return m_score;
    }
    private void SetScore(int value)
    {
      m_score = value;
    }
    public DeviceIdentMatchResult GetMatchResult()
    {
      return m_deviceIdentMatchResult;
    }
    private void SetMatchResult(DeviceIdentMatchResult value)
    {
      m_deviceIdentMatchResult = value;
    }
    public IDeviceIdentificationEntry GetIdentEntry()
    {
      return m_diEntry;
    }
    private void SetIdentEntry(IDeviceIdentificationEntry value)
    {
      m_diEntry = value;
    }

    /// <summary>
    /// Orders by the difference of scores, so List.Sort puts lower scores first. A non-candidate
    /// argument counts as score 0.
    /// </summary>
    public int CompareTo(object obj)
    {
      int otherScore = 0;
      if (obj is MatchCandidate objOther)
      {
        otherScore = objOther.GetScore();
      }
      return this.GetScore() - otherScore;
    }
  }

  private sealed class DeviceIdentAttributes
  {
    private readonly SimpleIdentAttribute m_manufacturerId;
    private readonly SimpleIdentAttribute m_deviceTypeId;
    private readonly SimpleIdentAttribute m_softwareRevision;
    private readonly SimpleIdentAttribute m_hardwareRevision;

    /// <summary>
    /// Reads the four attributes through dynamic binding, so any object exposing these properties
    /// is accepted. Members are resolved at runtime, not at compile time.
    /// </summary>
    public DeviceIdentAttributes(dynamic diEntryDeviceInfo)
    {
      m_manufacturerId = DeserializeSimpleIdentAttribute(diEntryDeviceInfo.ManufacturerId);
      m_deviceTypeId = DeserializeSimpleIdentAttribute(diEntryDeviceInfo.DeviceTypeId);
      m_softwareRevision = DeserializeSimpleIdentAttribute(diEntryDeviceInfo.SoftwareRevision);
      m_hardwareRevision = DeserializeSimpleIdentAttribute(diEntryDeviceInfo.HardwareRevision);
    }

    public SimpleIdentAttribute GetManufacturer() => m_manufacturerId;

    public SimpleIdentAttribute GetDeviceType() => m_deviceTypeId;

    public SimpleIdentAttribute GetSoftwareRevision() => m_softwareRevision;

    public SimpleIdentAttribute GetHardwareRevision() => m_hardwareRevision;


    static SimpleIdentAttribute DeserializeSimpleIdentAttribute(dynamic source)
    {
      SimpleIdentAttribute target;
      if (source != null)
      {
        target = new SimpleIdentAttribute(source.MinVersion, source.MaxVersion);
      }
      else
      {
        // A missing attribute becomes a range from an empty string to
        // Constant.RegexMatchAllZeroOrMore, instead of null.
        target = new SimpleIdentAttribute(String.Empty, Constant.RegexMatchAllZeroOrMore);
      }

      return target;
    }
  }

  /// <summary>
  /// Queries the catalog by schema id and keeps only entries that support FDT1 and pass the device
  /// type or manufacturer check. It returns candidates sorted by score.
  /// </summary>
  private List<MatchCandidate> MatchDIEntries_Fdt1(DeviceIdentAttributes deviceInfo, Guid idOfSchema)
  {
    // perform query
    string queryString = string.Format(CultureInfo.InvariantCulture, "att-deviceTypeId='{0}'", idOfSchema);

    var entryList = m_dtmCatalog.DeviceIdentificationQuery(queryString, string.Empty);

    // check detail matches
    var partialResults = new List<MatchCandidate>();
    foreach (var entry in entryList)
    {
      if (!entry.SupportsFdt1Versions)
      {
        continue;
      }

      if (!ScanMatchesDiEntrySimpleFdt1(idOfSchema, deviceInfo, entry))
      {
        continue;
      }

      var softwareRevisionDiEntry = entry.SoftwareRevision;
      var hardwareRevisionDiEntry = entry.HardwareRevision;
      var lowestSupportLevel = entry.SupportLevel;

      // The score starts at 2 and loses 1 for each matching revision. For example, software
      // matching but hardware not gives 1, and both matching gives 0.
      int score = 2;
      if (softwareRevisionDiEntry.Match(deviceInfo.GetSoftwareRevision()))     // software revision
      {
        score--;
      }
      if (hardwareRevisionDiEntry.Match(deviceInfo.GetHardwareRevision()))     // hardware revision
      {
        score--;
      }

      // ReSharper disable once StringLiteralTypo
      var deviceIdentMatchResult =
        lowestSupportLevel.Value.Equals("Hex", StringComparison.InvariantCultureIgnoreCase) ?
        new DeviceIdentMatchResult(MatchLevel.Perfect) :
        new DeviceIdentMatchResult(MatchLevel.Good);

      // The match level is chosen apart from the score. A support level of "Hex" (any case) gives
      // Perfect, and anything else gives Good. Sorting uses only the score.
      var newResult = new MatchCandidate(score, deviceIdentMatchResult, entry);
      partialResults.Add(newResult);
    }

    // Ascending sort, so candidates with the most matching revisions come first.
    partialResults.Sort();
    return partialResults;
  }


  /// <summary>
  /// When the schema id's "d" text equals "att-deviceType" (ignoring case), only the device type is
  /// compared. Otherwise both the device type and the manufacturer must match.
  /// </summary>
  private static bool ScanMatchesDiEntrySimpleFdt1(Guid idOfSchema, DeviceIdentAttributes scanInfo, IDeviceIdentificationEntry diEntry)
  {
    var deviceTypeIdDiEntry = diEntry.DeviceTypeId;

    bool matches;

    string deviceTypeIdSchemaFdt1 = "att-deviceType";
    // ReSharper disable once StringLiteralTypo
    if (string.Compare(deviceTypeIdSchemaFdt1, idOfSchema.ToString("d"), StringComparison.InvariantCultureIgnoreCase) == 0)
    {
      matches = deviceTypeIdDiEntry.Match(scanInfo.GetDeviceType());
    }
    else
    {
      var manufacturerIdDiEntry = diEntry.ManufacturerId;
      matches = deviceTypeIdDiEntry.Match(scanInfo.GetDeviceType()) && manufacturerIdDiEntry.Match(scanInfo.GetManufacturer());
    }

    return matches;
  }

  #endregion
}
