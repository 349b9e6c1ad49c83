using System;
using System.Linq;
using MelmeNix.DtmRuntime.Ui;
using Fdt;
using Fdt.Dtm;
using Fdt.Fits;
using MelmeNix.Runtime;
using MelmeNix.Runtime.Utilities.AsyncCall;

namespace MelmeNix.Runtime.Utilities.Fdt3.Ui
{
	/// <summary>
	/// Wraps given UiMessenger and provides same methods as a WebUiMessaging but messages are handled in json form
	/// </summary>
	public class DtmUiMessagingJson : IDtmUiMessagingJson, IDtmUiMessaging
	{
		private static readonly string LogContext = LogSource.AssemblyName;

		private readonly IDtmUiMessaging innerMessaging;
		private readonly DtmMessageConvertor messageConvertor;
		private readonly ILoggingAspectProvider loggingAspectProvider;

		/// <summary>
		/// Initializes channel wrapping given messenger
		/// </summary>
		/// <param name="innerMessaging"></param>
		/// <param name="loggingAspectProvider">provider of the event log (optional)</param>
		public DtmUiMessagingJson(IDtmUiMessaging innerMessaging, ILoggingAspectProvider loggingAspectProvider = null)
		{
			this.innerMessaging = innerMessaging;
			this.loggingAspectProvider = loggingAspectProvider;
			messageConvertor = new DtmMessageConvertor(innerMessaging.UiMessageTypes);
			// The JSON events are raised from the inner messenger's events, so handlers added here
			// see the converted form only.
			this.innerMessaging.DtmSpecificEventOccured += (a) => { DtmSpecificEventOccuredJson?.Invoke(messageConvertor.Convert(a)); };
			this.innerMessaging.TransactionCommitted += (a) => { TransactionCommittedJson?.Invoke(messageConvertor.Convert(a)); };
		}

		/// <summary>
		/// Carries the request id and the UI's per-message indices across the async call, because
		/// the inner messenger works on typed lists that have no place for them.
		/// </summary>
		private sealed class RequestContext
		{
			private readonly string requestId;
			private readonly int[] messageIndices;
			private AsyncCallback callback;
			private IAsyncResult asyncResult;
			private bool completed;

			public RequestContext(FdtFitsRequest request)
			{
				requestId = request.id;
				// Indices are captured before conversion, in the order of serviceData, and
				// restored by position on the responses.
				messageIndices = GetMessageIndices(request.serviceData);
			}

			public void SetCallback(AsyncCallback completionCallback, IAsyncResult result)
			{
				lock (this)
				{
					callback = completionCallback;
					asyncResult = result;
					if (!completed)
					{
						return;
					}
				}
				callback?.Invoke(asyncResult);
			}

			public void InvokeCallback()
			{
				lock (this)
				{
					completed = true;
					if (asyncResult == null)
					{
						return;
					}
				}
				callback?.Invoke(asyncResult);
			}

			public FdtFitsResponse BuildResponse(DtmWebUiMessage[] messages)
			{
				RestoreMessageIndices(messages);
				return new FdtFitsResponse
				{
					id = requestId,
					responseData = messages
				};
			}

			public FdtFitsResponse BuildErrorResponse(FdtFitsError error)
			{
				return new FdtFitsResponse
				{
					id = requestId,
					error = error
				};
			}

			private int[] GetMessageIndices(DtmWebUiMessage[] messages)
			{
				if (messages == null)
				{
					return null;
				}

				return messages.Select((message) => message.messageIndex).ToArray();
			}

			private void RestoreMessageIndices(DtmWebUiMessage[] messages)
			{
				// Indices are restored only when response and request counts match; otherwise the
				// responses keep whatever index they had, since a positional mapping would be
				// meaningless.
				var count = messages?.Length;
				if (count != messageIndices?.Length)
				{
					return;
				}

				for (var i = 0; i < count; i++)
				{
					messages[i].messageIndex = messageIndices[i];
				}
			}
		}

		/// <summary>
		/// Not implemented
		/// </summary>
		/// <param name="requests">requests</param>
		/// <param name="progress">progress notification callback (optional)</param>
		/// <param name="callback">A AsyncCallback delegate that is invoked when the operation completes</param>
		/// <param name="asyncState">A user-provided object that distinguishes this particular asynchronous operation from other asynchronous operations</param>
		/// <returns>An IAsyncResult that represents the asynchronous sendMessages, which could still be pending</returns>
		public IAsyncResult BeginSendMessages(FdtList<DtmRequestMessage> requests, ProgressCallback<FdtList<DtmResponseMessage>> progress, AsyncCallback callback, object asyncState)
		{
			// The typed channel is not offered through this wrapper; callers must use the Json
			// variants.
			throw new InvalidOperationException("Unsupported operation");
		}

		/// <summary>
		/// Not implemented
		/// </summary>
		/// <param name="asyncResult">The IAsyncResult obtained by calling BeginSendMessages</param>
		public void CancelSendMessages(IAsyncResult asyncResult)
		{
			throw new InvalidOperationException("Unsupported operation");
		}

		/// <summary>
		/// Not implemented
		/// </summary>
		/// <param name="asyncResult">The IAsyncResult obtained by calling BeginSendMessages</param>
		/// <returns>List of response messages</returns>
		public FdtList<DtmResponseMessage> EndSendMessages(IAsyncResult asyncResult)
		{
			throw new InvalidOperationException("Unsupported operation");
		}

		/// <summary>
		/// UiMessageTypes for DTM implementation
		/// </summary>
		public DtmMessageTypes UiMessageTypes
		{
			get { return innerMessaging.UiMessageTypes; }
		}

		public event TransactionStartedEventHandler TransactionStarted
		{
			add { innerMessaging.TransactionStarted += value; }
			remove { innerMessaging.TransactionStarted -= value; }
		}

		public event TransactionCommittedEventHandler TransactionCommitted
		{
			add { innerMessaging.TransactionCommitted += value; }
			remove { innerMessaging.TransactionCommitted -= value; }
		}

		public event TransactionClosedEventHandler TransactionClosed
		{
			add { innerMessaging.TransactionClosed += value; }
			remove { innerMessaging.TransactionClosed -= value; }
		}

		/// <summary>
		/// Event occurred event handler [DO NOT USE]
		/// </summary>
		public event DtmUiEventOccuredEventHandler DtmSpecificEventOccured
		{
			add { innerMessaging.DtmSpecificEventOccured += value; }
			remove { innerMessaging.DtmSpecificEventOccured -= value; }
		}

		public event Action<DtmWebUiMessage[]> DtmSpecificEventOccuredJson;

		public event Action<FdtFitsDataSubSetInfo[]> TransactionCommittedJson;

		/// <summary>
		/// Begins an asynchronous operation to send synchronous request messages to server
		/// </summary>
		/// <param name="request">request</param>
		/// <param name="callback">A AsyncCallback delegate that is invoked when the operation completes</param>
		/// <param name="asyncState">A user-provided object that distinguishes this particular asynchronous operation from other asynchronous operations</param>
		/// <returns>An IAsyncResult that represents the asynchronous sendMessages, which could still be pending</returns>
		public IAsyncResult BeginSendMessagesJson(FdtFitsRequest request, AsyncCallback callback, object asyncState)
		{
			LogDtmEvent(LogEventTypeEnum.Debug, LogContext, "Will send messages from UI to server in async mode");
			var fdtList = messageConvertor.Convert(request.serviceData);
			var context = new RequestContext(request);
			// The context is passed as the inner async state, so the completion handler and
			// EndSendMessagesJson can recover it from the inner result.
			var result = new MiddleAsyncResult(innerMessaging.BeginSendMessages(fdtList, null, (a) =>
			{
				// These checks run on the inner messenger's completion thread; a throw here does
				// not reach the caller's callback.
				if (a == null)
				{
					throw new ArgumentNullException(nameof(a));
				}

				var innerAsyncState = a.AsyncState;
				if (innerAsyncState == null)
				{
					throw new InvalidOperationException("Async state is not callback wrapper object");
				}

				var requestContext = innerAsyncState as RequestContext;
				if (!(innerAsyncState is RequestContext))
				{
					throw new InvalidOperationException("Async state is not StepUi implementation but " + innerAsyncState.GetType().FullName);
				}

				LogDtmEvent(LogEventTypeEnum.Debug, LogContext, "Send messages async operation completed");
				// The caller's callback receives the wrapping result, not the inner one, because
				// SetCallback stored it.
				requestContext.InvokeCallback();
			}, context), asyncState);
			// A completion that fires before SetCallback has run invokes the callback from SetCallback.
			context.SetCallback(callback, result);
			return result;
		}

		/// <summary>
		/// Cancels an asynchronous request to send message to server (using JSON data type)
		/// </summary>
		/// <param name="asyncResult">The IAsyncResult obtained by calling BeginSendMessages</param>
		public void CancelSendMessagesJson(IAsyncResult asyncResult)
		{
			if (asyncResult == null)
			{
				throw new ArgumentNullException(nameof(asyncResult));
			}

			var middleAsyncResult = asyncResult as MiddleAsyncResult;
			if (middleAsyncResult == null)
			{
				throw new InvalidOperationException("Async state is not UiMessaging.AsyncResult but " + asyncResult.GetType().FullName);
			}

			LogDtmEvent(LogEventTypeEnum.Debug, LogContext, "Will send ui messages in async mode");
			// Cancellation is forwarded to the inner result; the outcome is delivered through
			// EndSendMessagesJson as a cancelled error response.
			innerMessaging.CancelSendMessages(middleAsyncResult.InnerAsyncResult);
		}

		/// <summary>
		/// Returns the response for asynchorous request of messages (using JSON data type)
		/// </summary>
		/// <param name="asyncResult">The IAsyncResult obtained by calling BeginSendMessages</param>
		/// <returns>List of response messages</returns>
		public FdtFitsResponse EndSendMessagesJson(IAsyncResult asyncResult)
		{
			if (asyncResult == null)
			{
				throw new ArgumentNullException(nameof(asyncResult));
			}

			var middleAsyncResult = asyncResult as MiddleAsyncResult;
			if (middleAsyncResult == null)
			{
				throw new InvalidOperationException("Async state is not UiMessaging.AsyncResult but " + asyncResult.GetType().FullName);
			}

			LogDtmEvent(LogEventTypeEnum.Debug, LogContext, "Will send ui messages in async mode");
			// This cast relies on the state having been set to a RequestContext in
			// BeginSendMessagesJson.
			var requestContext = (RequestContext)middleAsyncResult.InnerAsyncResult.AsyncState;
			try
			{
				LogDtmEvent(LogEventTypeEnum.Debug, LogContext, "Async messaging execution completed");
				// Failures from the inner call are turned into error responses carrying the
				// request id instead of being rethrown.
				var fdtList = innerMessaging.EndSendMessages(middleAsyncResult.InnerAsyncResult);
				var webUiMessages = messageConvertor.Convert(fdtList);
				return requestContext.BuildResponse(webUiMessages);
			}
			catch (FdtOperationCancelledException)
			{
				LogDtmEvent(LogEventTypeEnum.Debug, LogContext, "Delivering her is the exception");
				var error = new FdtFitsError
				{
					responseCode = FdtFitsResponseCode.FDT_OPERATION_CANCELLED
				};
				return requestContext.BuildErrorResponse(error);

			}
			catch (Exception e)
			{
				LogDtmEvent(LogEventTypeEnum.Error, LogContext, "Delivering error of exception from messaging " + e.GetType().FullName, e);
				var error = DtmMessageConvertor.BuildErrorOfOperationFailed(e);
				return requestContext.BuildErrorResponse(error);
			}
		}

		/// <summary>
		/// Performs logging.
		/// </summary>
		/// <param name="type">Log event type</param>
		/// <param name="context">context</param>
		/// <param name="message">Message to log</param>
		/// <param name="data">Addition params context</param>
		protected void LogDtmEvent(LogEventTypeEnum type, string context, string message, params object[] data)
		{
			loggingAspectProvider?.EventLoggingAspect?.LogEvent(new LogEvent { Type = type, Source = context, Message = message, Data = data });
		}
	}
}
