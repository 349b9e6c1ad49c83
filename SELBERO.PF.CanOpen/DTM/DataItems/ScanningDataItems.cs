/*
 * Holds the data items behind the CANopen scanning tools, plus DeviceInfo, which reads and writes
 * the quoted CSV line these items exchange as their string value. A UI change on an item sends an
 * asynchronous transaction through DtmComm.TransactionRequest with a delegate cached in the
 * constructor. The callback then either writes a result into Value or reports the error through
 * the DTM error-message event. Finding a node produces a CSV line. Setting a node id or a baudrate
 * consumes a CSV line written into Value.
 */
namespace SELBERO.PF.CanOpen.Dtm.DataItems
{
    using System;

    using DevExpress.XtraEditors;

    using SELBERO.DTM.Communication;
    using SELBERO.DTM.DataItems;
    using SELBERO.DTM.General;
    using SELBERO.DTM.General.ExtensionMethods;
    using SELBERO.PF.CanOpen.DTM;

    using FSCanCommunication;

    using SELBERO.PF.CanOpen.Dtm.Communication;


    #region DataItemFindUnconfiguredNode
    /// <summary>
    /// Its string value reports the outcome of a search for an unconfigured node. On success it is
    /// a device CSV line. On a timeout it is TIMEOUT. On any other error it is ERROR: followed by
    /// the error text.
    /// </summary>
    internal class DataItemFindUnconfiguredNode : SELBERO.DTM.DataItems.DataItem<String>
    {
        public const string CERROR_PREFIX = "ERROR:";
        public const string CERROR_TIMEOUT = "TIMEOUT";

        private DtmComm m_Comm;
        private Action<TransactionInfo> m_Action;

        public DataItemFindUnconfiguredNode(DtmComm comm, VAR variable)
            : base(variable, "", false)
        {
            m_Comm = comm;
            m_Action = Transaction_Callback;
        }

        public override void OnUIItemChanged()
        {
            base.OnUIItemChanged();

            // The value the UI wrote is not read here, so any UI change starts a new search. The
            // callback later overwrites Value.
            m_Comm.TransactionRequest(new CanFindUnconfiguredNodeTransactionInfo(), m_Action);
        }

        private void Transaction_Callback(TransactionInfo info)
        {
            // Transaction is done
            if (info.CommError != CWBaseDefinitions.COMMUNICATION_ERROR.NONE)
            {
                // The error text is the enum name, plus " - " and ErrorInfo when that is not
                // empty, e.g. "TRANSACTION_ERROR - " followed by the detail.
                String errorstr = info.CommError.ToString();
                if (!String.IsNullOrEmpty(info.ErrorInfo))
                {
                    errorstr += " - "+ info.ErrorInfo;
                }
                // A timeout is stored as the bare TIMEOUT marker without the prefix, so readers of
                // Value can tell it apart from other errors. Both cases still raise the error
                // message.
                if (info.CommError == CWBaseDefinitions.COMMUNICATION_ERROR.TRANSACTION_TIMEOUT)
                {
                    Value = CERROR_TIMEOUT;
                }
                else
                {
                    Value = CERROR_PREFIX + errorstr;
                }

                m_Comm.DTMModule.Events.OnErrorMessage("Find unconfigured node: " + errorstr);
                return;
            }

            // This line is reached only without an error. The info is the request object sent in
            // OnUIItemChanged, so the cast gives back its DeviceInfo as a nine-field CSV line.
            Value = DeviceInfo.ConvertToCSVLine(((CanFindUnconfiguredNodeTransactionInfo)info).DeviceInfo);
        }
    }
    #endregion

    #region DataItemSetDeviceNodeId
    /// <summary>
    /// Sends a node id change for the device described by the CSV line written into Value. Only
    /// failures are reported, and on success nothing is written back.
    /// </summary>
    internal class DataItemSetDeviceNodeId : SELBERO.DTM.DataItems.DataItem<String>
    {
        private DtmComm m_Comm;
        private Action<TransactionInfo> m_Action;

        public DataItemSetDeviceNodeId(DtmComm comm, VAR variable)
            : base(variable, "", false)
        {
            m_Comm = comm;
            m_Action = Transaction_Callback;
        }

        public override void OnUIItemChanged()
        {
            base.OnUIItemChanged();

            // The line is parsed before Value is cleared. After this the item holds an empty
            // string while the request runs.
            DeviceInfo devinfo = new DeviceInfo(this.Value);
            Value = "";
            m_Comm.TransactionRequest(new CanSetNodeIdTransactionInfo(devinfo), m_Action);
        }

        private void Transaction_Callback(TransactionInfo info)
        {
            // Transaction is done
            if (info.CommError != CWBaseDefinitions.COMMUNICATION_ERROR.NONE)
            {
                // The fixed prefix tells the node id failure apart from other transaction errors
                // in the shared error-message event.
                String errorstr = "Set node id error: " + info.CommError.ToString();
                if (!String.IsNullOrEmpty(info.ErrorInfo))
                {
                    errorstr += " - " + info.ErrorInfo;
                }
                m_Comm.DTMModule.Events.OnErrorMessage(errorstr);
                return;
            }
        }
    }
    #endregion

    #region DataItemSetDeviceBaudrate
    /// <summary>
    /// Follows the same flow as DataItemSetDeviceNodeId but sends a baudrate change built from the
    /// parsed CSV line.
    /// </summary>
    internal class DataItemSetDeviceBaudrate : SELBERO.DTM.DataItems.DataItem<String>
    {
        private DtmComm m_Comm;
        private Action<TransactionInfo> m_Action;

        public DataItemSetDeviceBaudrate(DtmComm comm, VAR variable)
            : base(variable, "", false)
        {
            m_Comm = comm;
            m_Action = Transaction_Callback;
        }

        public override void OnUIItemChanged()
        {
            base.OnUIItemChanged();

            // Baudrate is read from the tenth field, so the line written into Value needs the
            // ten-field form from ConvertToCSVLine(DeviceInfo). A nine-field line leaves Baudrate
            // at 0.
            DeviceInfo devinfo = new DeviceInfo(this.Value);
            Value = "";
            m_Comm.TransactionRequest(new CanSetNodeBaudrateTransactionInfo(devinfo), m_Action);
        }

        private void Transaction_Callback(TransactionInfo info)
        {
            // Transaction is done
            if (info.CommError != CWBaseDefinitions.COMMUNICATION_ERROR.NONE)
            {
                String errorstr = "Set baudrate error: " + info.CommError.ToString();
                if (!String.IsNullOrEmpty(info.ErrorInfo))
                {
                    errorstr += " - " + info.ErrorInfo;
                }
                m_Comm.DTMModule.Events.OnErrorMessage(errorstr);
                return;
            }
        }
    }
    #endregion

    /// <summary>
    /// Holds one device's fields as text, except the numeric node id and baudrate. It converts them
    /// to and from a CSV line in which every field is wrapped in double quotes.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    internal class DeviceInfo 
    {
        public DeviceInfo()
        {
        }

        public DeviceInfo(String csvline)
        {
            // Splitting on the quote-comma-quote separator removes the inner quotes. For
            // "5","Pump","12" the pieces are "5 (with a leading quote), Pump and 12" (with a
            // trailing quote), and only those outer quotes are left to strip below.
            String[] strs = csvline.Split(new String[] { "\",\"" }, System.StringSplitOptions.None);
            for (int i = 0; i < strs.Length; i++)
            {
                String tstr = strs[i];
                if (i == 0)
                {
                    // The first piece must start with a quote and the last must end with one. A
                    // one-field line has both stripped from the same piece, and an empty line
                    // makes Substring throw ArgumentOutOfRangeException.
                    tstr = tstr.Substring(1);
                }
                if (i == strs.Length - 1)
                {
                    tstr = tstr.Substring(0, tstr.Length - 1);
                }
                // Fields map by position. Pieces past the tenth are ignored, and missing ones keep
                // their defaults: empty strings and zero.
                switch (i)
                {
                    case 0:
                        NodeId = ToolFunctions.ToByte(tstr);
                        break;
                    case 1:
                        DeviceName = tstr;
                        break;
                    case 2:
                        Serial = tstr;
                        break;
                    case 3:
                        ProductCode = tstr;
                        break;
                    case 4:
                        RevisionId = tstr;
                        break;
                    case 5:
                        VendorId = tstr;
                        break;
                    case 6:
                        State = tstr;
                        break;
                    case 7:
                        NMTState = tstr;
                        break;
                    case 8:
                        Heartbeat = tstr;
                        break;
                    case 9:
                        Baudrate = ToolFunctions.ToInt(tstr);
                        break;
                }
            }
        }

        /// <summary>
        /// Writes the nine-field form for scan results. State is the node state's ToString, the NMT
        /// state uses its description text and heartbeat becomes YES or NO. No baudrate is written,
        /// so parsing this line leaves Baudrate at 0.
        /// </summary>
        public static String ConvertToCSVLine(SELBERO.PF.CanOpen.Dtm.Communication.CanDeviceInfo item)
        {
            String line = "";
            line += "\"" + item.NodeId.ToString() +
                "\",\"" + item.DeviceName +
                "\",\"" + item.Serial +
                "\",\"" + item.Productcode +
                "\",\"" + item.RevisionId +
                "\",\"" + item.VendorId +
                "\",\"" + item.NodeState.ToString() +
                "\",\"" + item.NMTState.GetDescription() +
                "\",\"" + ((item.Heartbeat) ? "YES" : "NO") + "\"";

            return line;
        }

        /// <summary>
        /// Writes the ten-field form in the same order the parsing constructor reads. Stored text
        /// is written back unchanged and the baudrate is appended, so Baudrate 250 ends the line
        /// with ,"250".
        /// </summary>
        public static String ConvertToCSVLine(DeviceInfo item)
        {
            String line = "";
            line += "\"" + item.NodeId.ToString() +
                "\",\"" + item.DeviceName +
                "\",\"" + item.Serial +
                "\",\"" + item.ProductCode +
                "\",\"" + item.RevisionId +
                "\",\"" + item.VendorId +
                "\",\"" + item.State.ToString() +
                "\",\"" + item.NMTState +
                "\",\"" + item.Heartbeat +
                "\",\"" + item.Baudrate.ToString() + "\"";

            return line;
        }

        public byte NodeId { get; set; }

        public String DeviceName { get; internal set; } = "";

        public String Serial { get; internal set; } = "";

        public String ProductCode { get; internal set; } = "";

        public String RevisionId { get; internal set; } = "";

        public String VendorId { get; internal set; } = "";

        public String State { get; internal set; } = "";

        public String NMTState { get; internal set; } = "";

        public String Heartbeat { get; internal set; } = "";

        public int Baudrate { get; set; }
    }
}
