using SELBERO.DTM.Communication;

namespace FSCanCommunication
{
    /// <summary>
    /// NMT commands to one node.
    /// </summary>
    public enum enumNMTType
    {
        Start,
        Preop,
        Stop,
        ResetNode,
        ResetAll
    }

    /// <summary>
    /// A transaction on the CAN bus addressed to one node.
    /// </summary>
    public class CanTransactionInfo : TransactionInfo
    {
        public virtual byte NodeId { get; protected internal set; }
    }

    /// <summary>
    /// SDO upload: reads object index/sub index of the node.
    /// </summary>
    public class CanSDOUploadTransactionInfo : CanTransactionInfo
    {
        public CanSDOUploadTransactionInfo(string commref, ushort index, byte subindex, bool cyclic)
        {
            CommRef = commref;
            Index = index;
            SubIndex = subindex;
            CyclicTransaction = cyclic;
        }

        public ushort Index { get; private set; }

        public byte SubIndex { get; private set; }

        public byte[] DataResponse { get; private set; }

        public void SetDataResponse(byte[] data)
        {
            DataResponse = data;
        }
    }

    /// <summary>
    /// SDO download: writes object index/sub index of the node.
    /// </summary>
    public class CanSDODownloadTransactionInfo : CanTransactionInfo
    {
        public CanSDODownloadTransactionInfo(string commref, ushort index, byte subindex, byte[] data)
        {
            CommRef = commref;
            Index = index;
            SubIndex = subindex;
            DataRequest = data;
        }

        public ushort Index { get; private set; }

        public byte SubIndex { get; private set; }

        public byte[] DataRequest { get; private set; }
    }

    /// <summary>
    /// Reads the last process data (PDO) the node sent.
    /// </summary>
    public class CanPDOTransactionInfo : CanTransactionInfo
    {
        public CanPDOTransactionInfo(string commref, bool cyclic)
        {
            CommRef = commref;
            CyclicTransaction = cyclic;
        }

        public byte[] DataResponse { get; private set; }

        public void SetDataResponse(byte[] data)
        {
            DataResponse = data;
        }
    }

    public class CanNMTTransactionInfo : CanTransactionInfo
    {
        public CanNMTTransactionInfo(string commref, enumNMTType type)
        {
            CommRef = commref;
            NMTType = type;
        }

        public enumNMTType NMTType { get; private set; }
    }

    /// <summary>
    /// Subscribes the connection to the node's emergency messages.
    /// </summary>
    public class CanSubscribeTransactionInfo : CanTransactionInfo
    {
        public CanSubscribeTransactionInfo(string commref)
        {
            CommRef = commref;
        }
    }

    public class CanUnsubscribeTransactionInfo : CanTransactionInfo
    {
        public CanUnsubscribeTransactionInfo(string commref)
        {
            CommRef = commref;
        }
    }

    /// <summary>
    /// One emergency message of a node, sent to the subscribed connection.
    /// </summary>
    public class CanEMCYTransactionInfo : CanTransactionInfo
    {
        public static CanEMCYTransactionInfo MakeTransaction(string commref, ushort errorcode, byte errorregister, byte[] additionalbytes)
        {
            return new CanEMCYTransactionInfo { CommRef = commref, ErrorCode = errorcode, AdditionalBytes = additionalbytes };
        }

        public ushort ErrorCode { get; private set; }

        public byte[] AdditionalBytes { get; private set; }
    }

    /// <summary>
    /// A child DTM's connection to its node.
    /// </summary>
    public class CanConnectInfo : BaseConnectInfo
    {
        public CanConnectInfo(byte nodeid)
        {
            NodeId = nodeid;
        }

        public byte NodeId { get; private set; }
    }
}
