/*
 * Converts FDT CANopen communication XML between a child DTM and CAN transaction infos. A request
 * is parsed by taking the first child element of the FDT root and choosing the transaction type by
 * its local name; the node id comes from the caller's CanConnectInfo. Answers are built by
 * Response as an FDT element in the schema namespace that carries the communication reference and
 * this converter's system tag. That system tag, given to the constructor, is the only state and is
 * written into every response.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using SELBERO.DTM.Communication;
using SELBERO.DTM.General;

namespace FSCanCommunication
{
    /// <summary>
    /// Turns a child DTM's CANopen communication XML (FDTCANopenCommunicationSchema) into CAN
    /// transaction infos and the answers back. Indexes are numbers (decimal or 0x..), data are hex bytes.
    /// </summary>
    public class CanXMLConverter : BaseXMLConverter
    {
        /// <summary>
        /// Every response element and its FDT root are created in this namespace, while incoming
        /// requests are matched by local name only, so their namespace is not checked.
        /// </summary>
        private static readonly XNamespace m_Namespace = "x-schema:FDTCANopenCommunicationSchema.xml";

        /// <summary>System tag of the communication DTM that answers.</summary>
        private readonly string m_SystemTag;

        public CanXMLConverter(string systemTag)
        {
            m_SystemTag = systemTag;
        }

        /// <summary>
        /// Returns null when the root has no ConnectRequest child; the nodeID attribute becomes the
        /// CanConnectInfo's node id.
        /// </summary>
        public override BaseConnectInfo ToConnectInfo(string connectRequest)
        {
            XElement request = Request(connectRequest, "ConnectRequest");
            return request == null ? null : new CanConnectInfo(ToolFunctions.ToByte((string)request.Attribute("nodeID")));
        }

        public override string ToConnectResponse(BaseConnectInfo info, bool result)
        {
            // The info is cast to CanConnectInfo, so any other connect info type throws
            // InvalidCastException.
            return Response("ConnectResponse", info.CommunicationReference, new XAttribute("nodeID", ((CanConnectInfo)info).NodeId), new XAttribute("result", result));
        }

        public override string ToDisconnectResponse(BaseConnectInfo info, bool result)
        {
            return Response("DisconnectResponse", info.CommunicationReference, new XAttribute("result", result));
        }

        public override string GetCommunicationReference(string request)
        {
            XElement element = XDocument.Parse(request).Root.Elements().FirstOrDefault();
            return element == null ? null : (string)element.Attribute("communicationReference");
        }

        public override TransactionInfo ToTransactionInfo(string request, BaseConnectInfo connection)
        {
            // Only the first child element of the root is read; any further elements in the same
            // document are not looked at.
            XElement element = XDocument.Parse(request).Root.Elements().FirstOrDefault();
            if (element == null)
            {
                return null;
            }
            // The communication reference comes from the connection, not from the request's own
            // attribute.
            string commref = connection.CommunicationReference;
            CanTransactionInfo info;
            switch (element.Name.LocalName)
            {
                case "SDOUploadRequest":
                    // Requests that arrive as XML are never marked cyclic.
                    info = new CanSDOUploadTransactionInfo(commref, (ushort)ToolFunctions.ToUInt((string)element.Attribute("index")), ToolFunctions.ToByte((string)element.Attribute("subIndex")), false);
                    break;
                case "SDODownloadRequest":
                    info = new CanSDODownloadTransactionInfo(commref, (ushort)ToolFunctions.ToUInt((string)element.Attribute("index")), ToolFunctions.ToByte((string)element.Attribute("subIndex")), ToBytes((string)element.Attribute("data")));
                    break;
                case "PDORequest":
                    info = new CanPDOTransactionInfo(commref, false);
                    break;
                case "NMTRequest":
                    // The state attribute is parsed ignoring case, so "start" gives Start; a name
                    // outside enumNMTType throws.
                    info = new CanNMTTransactionInfo(commref, (enumNMTType)Enum.Parse(typeof(enumNMTType), (string)element.Attribute("state"), true));
                    break;
                case "SubscribeRequest":
                    info = new CanSubscribeTransactionInfo(commref);
                    break;
                case "UnsubscribeRequest":
                    info = new CanUnsubscribeTransactionInfo(commref);
                    break;
                // An unknown request name gives null and leaves the connection untouched.
                default:
                    return null;
            }
            // The connection must be a CanConnectInfo; NodeId's protected internal setter lets
            // this assembly set it here.
            info.NodeId = ((CanConnectInfo)connection).NodeId;
            return info;
        }

        public override string ToTransactionResponse(TransactionInfo info)
        {
            byte[] data = null;
            // The element name is derived from the class name: CanNMTTransactionInfo becomes
            // "NMTResponse" and CanSDODownloadTransactionInfo becomes "SDODownloadResponse". The
            // branches below restate it for uploads and replace it for emergency messages.
            string name = info.GetType().Name.Replace("Can", "").Replace("TransactionInfo", "Response");
            var upload = info as CanSDOUploadTransactionInfo;
            var pdo = info as CanPDOTransactionInfo;
            var emcy = info as CanEMCYTransactionInfo;
            if (upload != null)
            {
                data = upload.DataResponse;
                name = "SDOUploadResponse";
            }
            else if (pdo != null)
            {
                data = pdo.DataResponse;
            }
            else if (emcy != null)
            {
                data = emcy.AdditionalBytes;
                // Replaces the "EMCYResponse" that the class name would give.
                name = "EmergencyResponse";
            }
            // The errorCode attribute is added only for emergency messages, because LINQ to XML
            // skips null content. The code is written as four upper-case hex digits, so 4096
            // becomes "1000".
            return Response(name, info.CommRef, new XAttribute("commError", info.CommError), new XAttribute("errorInfo", info.ErrorInfo ?? ""),
                new XAttribute("data", ToolFunctions.ByteToHexString(data)), emcy == null ? null : new XAttribute("errorCode", emcy.ErrorCode.ToString("X4")));
        }

        private static XElement Request(string xml, string name)
        {
            return XDocument.Parse(xml).Root.Elements().FirstOrDefault(e => e.Name.LocalName == name);
        }

        private string Response(string name, string commref, params object[] content)
        {
            return new XElement(m_Namespace + "FDT", new XElement(m_Namespace + name, new XAttribute("communicationReference", commref ?? ""),
                new XAttribute("systemTag", m_SystemTag), content)).ToString();
        }

        private static byte[] ToBytes(string hex)
        {
            // Spaces are dropped before the digits are paired, so "0A 1B" becomes "0A1B" and gives
            // the two bytes 0x0A and 0x1B. A null string gives an empty array, an odd trailing
            // digit is dropped by the integer division, and a non-hex pair throws FormatException.
            hex = (hex ?? "").Replace(" ", "");
            byte[] data = new byte[hex.Length / 2];
            for (int i = 0; i < data.Length; i++)
            {
                data[i] = byte.Parse(hex.Substring(2 * i, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            }
            return data;
        }
    }
}
