using System;
using System.Linq;
using Fdt;
using Fdt.Dtm;
using Fdt.Fits;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using MessageType = Fdt.Dtm.MessageType;

namespace MelmeNix.Runtime.Utilities.Fdt3.Ui
{
	/// <summary>
	/// Converts dtm messages from binary form to json form and vice versa
	/// </summary>
	public class DtmMessageConvertor
	{
		private readonly FdtMessageTypesCache messageTypesCache;

		/// <summary>
		/// Initializes messages convertor using dtm message types
		/// </summary>
		/// <param name="dtmMessageTypes">message types</param>
		public DtmMessageConvertor(DtmMessageTypes dtmMessageTypes)
		{
			messageTypesCache = new FdtMessageTypesCache(dtmMessageTypes);
		}

		/// <summary>
		/// Convert message from json format to binary request messages
		/// </summary>
		/// <param name="webUiMessages">messages</param>
		/// <returns>binary request messages</returns>
		public FdtList<DtmRequestMessage> Convert(DtmWebUiMessage[] webUiMessages)
		{
			// A null input array gives null rather than an empty list, so callers can tell "no
			// messages" from "none sent".
			if (webUiMessages == null)
			{
				return null;
			}

			var requestMessages = new FdtList<DtmRequestMessage>();
			foreach (var webUiMessage in webUiMessages)
			{
				// One unknown message type aborts the whole batch; no partial list is returned.
				requestMessages.Add(ConvertMessage(webUiMessage));
			}

			return Fdt3DatatypeHelper.GetValidList(requestMessages);
		}

		/// <summary>
		/// Convert message from binary form to json form
		/// </summary>
		/// <param name="messages">binary messages</param>
		/// <returns>messages in json form</returns>
		public DtmWebUiMessage[] Convert(FdtList<DtmEventMessage> messages)
		{
			return messages?.Select(ConvertMessage).ToArray();
		}

		/// <summary>
		/// Convert changed data subsets from binary form to json form
		/// </summary>
		/// <param name="subsetsChanged">changed data subsets</param>
		/// <returns>data subsets in json form</returns>
		public FdtFitsDataSubSetInfo[] Convert(FdtList<Fdt.Frame.Storage.DataSubsetInfo> subsetsChanged)
		{
			return subsetsChanged?.Select(ConvertMessage).ToArray();
		}

		/// <summary>
		/// Convert message from binary form to json form
		/// </summary>
		/// <param name="responses">binary responses</param>
		/// <returns>messages in json form</returns>
		public DtmWebUiMessage[] Convert(FdtList<DtmResponseMessage> responses)
		{
			return responses?.Select(ConvertMessage).ToArray();
		}

		/// <summary>
		/// Build error message from exception for json
		/// </summary>
		/// <param name="e">exception containing error</param>
		/// <returns>error message</returns>
		public static FdtFitsError BuildErrorOfOperationFailed(Exception e)
		{
			// The message is a JSON object serialized to text, so the UI can parse the exception
			// type and chain out of the error string.
			var data = new JObject
			{
				{ "exceptionType", e.GetType().FullName },
				{ "message", e.Message },
				{ "exceptionTree", BuildExceptionTree(e) }
			};

			return new FdtFitsError
			{
				responseCode = FdtFitsResponseCode.FDT_OPERATION_FAILED,
				message = data.ToString()
			};
		}

		private static string BuildExceptionTree(Exception exception)
		{
			// Recurses down the inner exceptions, outermost first, e.g. "IOException: x, Inner:
			// SocketException: y".
			return DescribeException(exception) + (exception.InnerException == null ? string.Empty : ", Inner: " + BuildExceptionTree(exception.InnerException));
		}

		private static string DescribeException(Exception exception)
		{
			return exception.GetType().Name + ": " + exception.Message;
		}

		private DtmRequestMessage ConvertMessage(DtmWebUiMessage message)
		{
			// Both the short name and the full name are accepted, because the cache registers each
			// type under both.
			var type = messageTypesCache.FindType(message.messageType);
			if (type == null)
			{
				throw new FdtOperationFailedException("data type '" + message.messageType + "' deserialization problem");
			}

			// The cast throws if the registered type is not a DtmRequestMessage.
			return (DtmRequestMessage)JsonConvert.DeserializeObject(message.messageData, type);
		}

		private DtmWebUiMessage ConvertMessage(DtmResponseMessage message)
		{
			// The short type name is sent so the UI can map it back through the same cache, which
			// knows short names.
			return new DtmWebUiMessage
			{
				messageType = message.GetType().Name,
				messageData = JsonConvert.SerializeObject(message)
			};
		}

		private DtmWebUiMessage ConvertMessage(DtmEventMessage message)
		{
			return new DtmWebUiMessage
			{
				messageType = message.GetType().Name,
				messageData = JsonConvert.SerializeObject(message)
			};
		}

		private FdtFitsDataSubSetInfo ConvertMessage(Fdt.Frame.Storage.DataSubsetInfo subsetInfo)
		{
			return new FdtFitsDataSubSetInfo
			{
				dictionary = subsetInfo.Dictionary,
				key = subsetInfo.Key,
				modificationAction = subsetInfo.ModificationAction
			};
		}

	}
}
