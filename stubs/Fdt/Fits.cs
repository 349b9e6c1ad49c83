// Stands in for the FDT3 web UI (FITS) common types of the FDT group's .NET libraries (namespace Fdt.Fits):
// the web UI function, its callbacks, the page messaging and trace contracts, and the records
// that it passes are in Fdt3Utilities.cs.
namespace Fdt.Fits
{
    public interface IDtmWebUiFunction
    {
        void InitAsync(DtmWebUiFunctionInitArguments initArgs, IDtmWebUiFunctionCallback callback, IDtmWebUiMessaging webDataConnector, IWebTrace trace);

        void CloseAsync(string invokeId, string asyncId);
    }

    public interface IDtmWebUiFunctionCallback
    {
        void InitCallback(string asyncId, DtmWebUiInitResult initResult);

        void CloseCallback(string asyncId, DtmWebUiCloseResult closeResult, string dialogResult);

        void CloseMeRequest(object e);
    }

    public interface IDtmWebUiMessageEvents
    {
        void DtmSpecificEventOccured(DtmWebUiMessage[] data);

        void TransactionStarted();

        void TransactionCommitted(FdtFitsDataSubSetInfo[] data);

        void TransactionClosed();
    }

    public interface IDtmWebUiMessaging
    {
        void SendMessagesAsync(FdtFitsRequest request, SendMessagesAsyncCallback callback);

        void CancelSendMessagesAsync(string requestId, CancelSendMessagesAsyncCallback callback);
    }

    public delegate void SendMessagesAsyncCallback(FdtFitsResponse response);

    public delegate void CancelSendMessagesAsyncCallback(string requestId, bool cancelled);

    public interface IWebTrace
    {
        void Trace(WebTraceLevel level, string context, string message, string error);

        bool IsTraceLevelEnabled(WebTraceLevel level);
    }

    public enum WebTraceLevel
    {
        Error,
        Warning,
        Info,
        Verbose
    }

    public enum DtmWebUiInitResult
    {
        Succeeded,
        Failed
    }

    public enum DtmWebUiCloseResult
    {
        Closed,
        Cancelled
    }

    public class DtmWebUiFunctionInitArguments
    {
        public string SystemTag { get; set; }

        public string FunctionId { get; set; }

        public string InitData { get; set; }

        public string InvokeId { get; set; }

        public string AsyncId { get; set; }

        public bool ShowIdentificationArea { get; set; }
    }
}
