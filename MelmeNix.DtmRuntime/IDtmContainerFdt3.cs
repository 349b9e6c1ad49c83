/*
 * Defines the FDT3 lifecycle states of a DTM and the contract of the container that hosts one DTM
 * and holds its frame backlink. The container reports state and online status, connects and
 * disconnects communication, runs command, document and UI functions, produces reports and scans
 * for hardware. UI containers it opens are registered with it, found again by invoke ID and closed
 * through it.
 */
using System;

using Fdt;
using Fdt.Frame;
using Fdt.Dtm;
using Fdt.Dtm.Functions;
using Fdt.Dtm.IO;
using Fdt.Dtm.Network;
using Fdt.Dtm.Reporting;
using Fdt.Communication;
using MelmeNix.Runtime;
using MelmeNix.DtmRuntime.Data;

namespace MelmeNix.DtmRuntime
{
  /// <summary>
  /// No value is assigned, so Initial is zero and each later state is one higher, in declaration
  /// order.
  /// </summary>
  public enum Fdt3DtmState
  {
    Initial,
    Created,
    Initialized,
    Configuring,
    Running,
    CommunicationAllowed,
    StoppingCommunication,
    Releasing,
    Released,
    Final
  }

  /// <summary>
  /// Extends the base DTM container with lifetime, progress watching, active protocol, aspect and
  /// logging roles.
  /// </summary>
  public interface IDtmContainerFdt3 : IDtmContainer, IDtmLifeTime, IDtmProgressOperationWatcher, IDtmActiveProtocolsService, IBaseAspects, ILoggingAspectProvider
  {
    DTMStateEnum DTMState { get; }
    string DtmTag { get; set; }
    bool ShowIdentificationArea { get; set; }
    SupportedTransfer SupportedOnlineTransfer { get; }

    /// <summary>
    /// The "backlink" to the frame using this container.
    /// </summary>
    IFrame FrameCallback { get; }

    IDtm3 Dtm { get; }
    Fdt3DtmState Fdt3DtmState { get; }

    bool IsOnline { get; }
    Fdt.Dtm.OnlineState OnlineState { get; }
    ICommChannelProxyList CommChannelProxies { get; }
    bool HasOpenGui { get; }

    FunctionInfo FunctionInfo { get; }
    ReportInfo AvailableReports { get; }

    bool SupportsHardwareScan { get; }
    bool IsScanningForHardware { get; }

    AddressInfo GetAddressInfo(Guid protocolId);

    /// <summary>
    /// This overload names the parent node to connect through; the next one hands over a channel
    /// container directly.
    /// </summary>
    void GoOnline(ConnectMode connectMode, DeviceTypeCheckMode deviceTypeCheckMode, String parentNodeId);
    void GoOnline(ICommChannelContainer commContainer, ConnectMode connectMode, DeviceTypeCheckMode deviceTypeCheckMode);
    void GoOffline(bool force, bool wait);
    void RaiseDtmProgressEvent(int progress, string message, bool show);

    ProcessDataInfo GetProcessDataInfo(Guid protocolId);

    void ExecuteCommandFunction(CommandFunction commandFunction,
                                FdtList<FunctionArgument> functionArguments);
    void ExecuteDocumentFunction(DocumentFunction documentFunction);

    /// <summary>
    /// These variants return a Guid, while ExecuteModalUiFunction returns the FunctionResult
    /// itself.
    /// </summary>
    Guid ExecuteUiFunction(UiFunction uiFunction);
    Guid ExecuteUiFunction(UiFunction uiFunction, bool modal);
    Guid ExecuteUiFunctionSync(UiFunction uiFunction, bool modal);
    FunctionResult ExecuteModalUiFunction(UiFunction uiFunction);

    void RegisterDtmUi(IDtmUiContainerFdt3 dtmUiContainer);
    void UnregisterDtmUi(IDtmUiContainerFdt3 dtmUiContainer);

    string GetReport(int reportId, Uri directoryPath);
    bool TryGetUiContainer(Fdt.InvokeId invokeId, out IDtmUiContainerFdt3 uiContainer);
    bool IsFunctionEnabled(int functionId);
    void OnUiContainerClosed(IDtmUiContainerFdt3 uiContainer);
    void CloseAllGuis(bool wait, bool force);
    ICommunicationChannel GetCommunicationChannel(string id);
    /// <summary>
    /// Scan results arrive through the given callback, and CancelScanHardware answers with a bool.
    /// </summary>
    void ScanHardware(DTMScanResultHandler callback);
    bool CancelScanHardware();
    void OnGuiOpenFailed(IDtmUiContainerFdt3 uiContainer);
  }
}
