// Stands in for the FDT 1.x COM interop assembly (Jigfdt.Fdt100): the FDT 1.2 interfaces between a frame
// and its DTMs, with only the members the DTMs, the DTM base and the frame call. XML arguments are strings.
namespace Jigfdt.Fdt100
{
    /// <summary>The frame as seen by a DTM (given in IDtm.Environment).</summary>
    public interface IFdtContainer
    {
        bool SaveRequest(string systemTag);
    }

    /// <summary>Notifications a DTM sends to the frame (implemented by the container).</summary>
    public interface IDtmEvents
    {
        void OnErrorMessage(string systemTag, string errorMessage);

        void OnOnlineStateChanged(string systemTag, string onlineState);
    }

    /// <summary>The frame's project topology (implemented by the container).</summary>
    public interface IFdtTopology
    {
        /// <summary>FDT topology XML: the DtmDevice children of the DTM, each with its channel path.</summary>
        string GetChildNodes(string systemTag);

        IDtm GetDtmForSystemTag(string systemTag);

        bool ReleaseDtmForSystemTag(string systemTag);
    }

    /// <summary>GUI hosting by the frame (implemented by the container).</summary>
    public interface IFdtActiveX
    {
        bool OpenDialogActiveXControlRequest(string systemTag, string uiFunctionCall);
    }

    /// <summary>Scan results of a channel (implemented by the container).</summary>
    public interface IFdtChannelScanEvents
    {
        void OnScanResponse(string invokeId, string response);
    }

    public interface IDtm
    {
        bool Environment(string systemTag, IFdtContainer container);

        bool InitNew(string deviceType);

        bool SetLanguage(int languageId);

        string GetFunctions(string operationState);

        bool SetCommunication(IFdtCommunication communication);

        bool PrepareToRelease();
    }

    public interface IDtm2 : IDtm
    {
        bool Environment2(string systemTag, IFdtContainer container, string frameInfo);

        bool SetSystemGuiLabel(string systemGuiLabel);
    }

    public interface IDtmInformation
    {
        string GetInformation(string request);
    }

    public interface IDtmInformation2 : IDtmInformation
    {
        string GetDeviceIdentificationInformation(string request, string protocolId);
    }

    public interface IDtmParameter
    {
        string GetParameters(string parameterPath);

        bool SetParameters(string parameterPath, string xmlDocument);
    }

    public interface IDtmChannel
    {
        IFdtChannel[] GetChannels();
    }

    public interface IFdtChannel
    {
        string GetChannelPath();

        string GetChannelParameters(string parameterPath);
    }

    /// <summary>Communication a child DTM runs through its parent's channel.</summary>
    public interface IFdtCommunication
    {
        bool ConnectRequest(IFdtCommunicationEvents callBack, string invokeId, string protocolId, string communicationRequest);

        bool DisconnectRequest(string invokeId, string communicationRequest);

        bool TransactionRequest(string invokeId, string communicationRequest);

        string GetSupportedProtocols();
    }

    /// <summary>Answers of a channel to the child DTM that asked.</summary>
    public interface IFdtCommunicationEvents
    {
        void OnConnectResponse(string invokeId, string response);

        void OnDisconnectResponse(string invokeId, string response);

        void OnTransactionResponse(string invokeId, string response);
    }

    public interface IFdtChannelSubTopology
    {
        bool ValidateAddChild(string childSystemTag);

        bool OnAddChild(string childSystemTag);

        bool ValidateRemoveChild(string childSystemTag);

        bool OnRemoveChild(string childSystemTag);
    }

    public interface IFdtChannelSubTopology2 : IFdtChannelSubTopology
    {
        string SetChildrenAdresses(string dtmDeviceList);
    }

    public interface IFdtChannelScan
    {
        bool ScanRequest(string invokeId, string request);

        bool CancelAction(string invokeId);
    }
}
