using CWBaseDefinitions;
using Jigfdt.Fdt100;

namespace SELBERO.DTM.Communication
{
    /// <summary>
    /// Online state of a communication module; the names used by the DTMs for one state share one value.
    /// </summary>
    public enum enumOnlineState
    {
        DeviceOffline,
        Offline = DeviceOffline,
        DeviceConnecting,
        Connecting = DeviceConnecting,
        DeviceOnline,
        WaitForConnect = DeviceOnline,
        DeviceReady,
        Online = DeviceReady,
        DeviceDisconnecting,
        Disconnecting = DeviceDisconnecting
    }

    /// <summary>
    /// One request to the bus and its result; CommError stays NONE on success.
    /// </summary>
    public class TransactionInfo
    {
        public TransactionInfo()
        {
            ErrorInfo = "";
        }

        /// <summary>Communication reference of the child connection the request came from.</summary>
        public string CommRef { get; protected set; }

        public bool CyclicTransaction { get; protected set; }

        public COMMUNICATION_ERROR CommError { get; set; }

        public string ErrorInfo { get; set; }
    }

    /// <summary>
    /// A child DTM's connection through a channel.
    /// </summary>
    public class BaseConnectInfo
    {
        public string CommunicationReference { get; internal set; }

        internal IFdtCommunicationEvents Events { get; set; }
    }

    /// <summary>
    /// Turns a channel's FDT communication XML into connect and transaction infos and the results back.
    /// </summary>
    public abstract class BaseXMLConverter
    {
        public abstract BaseConnectInfo ToConnectInfo(string connectRequest);

        public abstract string ToConnectResponse(BaseConnectInfo info, bool result);

        public abstract string ToDisconnectResponse(BaseConnectInfo info, bool result);

        public abstract string GetCommunicationReference(string request);

        public abstract TransactionInfo ToTransactionInfo(string request, BaseConnectInfo connection);

        public abstract string ToTransactionResponse(TransactionInfo info);
    }
}
