// Stand-in for an FDT3 device DTM (a plug-in of a device maker) as far as its UI messaging goes: it holds named
// parameters and answers read and write requests of its web UI from them.
using System;
using System.Collections.Generic;
using System.Threading;
using Fdt;
using Fdt.Dtm;
using Fdt.Frame.Storage;

namespace Fdt3Dtm
{
    public class ReadParameterRequest : DtmRequestMessage
    {
        public string Name { get; set; }
    }

    public class WriteParameterRequest : DtmRequestMessage
    {
        public string Name { get; set; }

        public string Value { get; set; }
    }

    public class ParameterResponse : DtmResponseMessage
    {
        public string Name { get; set; }

        public string Value { get; set; }
    }

    public class ParameterChangedEvent : DtmEventMessage
    {
        public string Name { get; set; }

        public string Value { get; set; }
    }

    /// <summary>
    /// Answers each request on a worker thread (in the caller's, before BeginSendMessages returns, when
    /// <see cref="AnswersAtOnce"/> is set): a read returns the parameter's value (an unknown name fails the
    /// call), a write stores the value in a transaction, raises a parameter-changed event and returns the new value.
    /// </summary>
    public class ParameterDtm : IDtmUiMessaging
    {
        private readonly Dictionary<string, string> m_parameters;

        public ParameterDtm(IDictionary<string, string> parameters)
        {
            m_parameters = new Dictionary<string, string>(parameters);
            UiMessageTypes = new DtmMessageTypes
            {
                RequestMessageTypes = new FdtList<MessageType>(Message<ReadParameterRequest>(), Message<WriteParameterRequest>()),
                ResponseMessageTypes = new FdtList<MessageType>(Message<ParameterResponse>()),
                EventMessageTypes = new FdtList<MessageType>(Message<ParameterChangedEvent>())
            };
        }

        public DtmMessageTypes UiMessageTypes { get; }

        public bool AnswersAtOnce { get; set; }

        public event TransactionStartedEventHandler TransactionStarted;

        public event TransactionCommittedEventHandler TransactionCommitted;

        public event TransactionClosedEventHandler TransactionClosed;

        public event DtmUiEventOccuredEventHandler DtmSpecificEventOccured;

        public string GetParameter(string name)
        {
            lock (m_parameters)
            {
                return m_parameters[name];
            }
        }

        public IAsyncResult BeginSendMessages(FdtList<DtmRequestMessage> requests, ProgressCallback<FdtList<DtmResponseMessage>> progress, AsyncCallback callback, object asyncState)
        {
            var result = new Call(asyncState);
            WaitCallback answer = _ =>
            {
                try
                {
                    result.Responses = Answer(requests, result);
                }
                catch (Exception e)
                {
                    result.Error = e;
                }
                result.Complete();
                callback?.Invoke(result);
            };
            if (AnswersAtOnce)
            {
                answer(null);
            }
            else
            {
                ThreadPool.QueueUserWorkItem(answer);
            }
            return result;
        }

        public void CancelSendMessages(IAsyncResult asyncResult)
        {
            ((Call)asyncResult).Cancelled = true;
        }

        public FdtList<DtmResponseMessage> EndSendMessages(IAsyncResult asyncResult)
        {
            var call = (Call)asyncResult;
            call.AsyncWaitHandle.WaitOne();
            if (call.Error != null)
            {
                throw call.Error;
            }
            return call.Responses;
        }

        private FdtList<DtmResponseMessage> Answer(FdtList<DtmRequestMessage> requests, Call call)
        {
            var responses = new FdtList<DtmResponseMessage>();
            foreach (DtmRequestMessage request in requests ?? new FdtList<DtmRequestMessage>())
            {
                if (call.Cancelled)
                {
                    throw new FdtOperationCancelledException();
                }
                var read = request as ReadParameterRequest;
                if (read != null)
                {
                    string value;
                    lock (m_parameters)
                    {
                        if (!m_parameters.TryGetValue(read.Name ?? string.Empty, out value))
                        {
                            throw new FdtOperationFailedException("unknown parameter '" + read.Name + "'");
                        }
                    }
                    responses.Add(new ParameterResponse { Name = read.Name, Value = value });
                    continue;
                }
                var write = (WriteParameterRequest)request;
                TransactionStarted?.Invoke();
                lock (m_parameters)
                {
                    m_parameters[write.Name] = write.Value;
                }
                TransactionCommitted?.Invoke(new FdtList<DataSubsetInfo>(new DataSubsetInfo { Dictionary = "Parameters", Key = write.Name, ModificationAction = ModificationAction.Modified }));
                TransactionClosed?.Invoke();
                DtmSpecificEventOccured?.Invoke(new FdtList<DtmEventMessage>(new ParameterChangedEvent { Name = write.Name, Value = write.Value }));
                responses.Add(new ParameterResponse { Name = write.Name, Value = write.Value });
            }
            return responses;
        }

        private static MessageType Message<T>()
        {
            return new MessageType { MsgType = typeof(T).AssemblyQualifiedName };
        }

        private sealed class Call : IAsyncResult
        {
            private readonly ManualResetEvent m_done = new ManualResetEvent(false);

            public Call(object asyncState)
            {
                AsyncState = asyncState;
            }

            public object AsyncState { get; }

            public WaitHandle AsyncWaitHandle
            {
                get { return m_done; }
            }

            /// <summary>
            /// Always false in this stub, even when AnswersAtOnce finishes the call in the caller's
            /// thread before BeginSendMessages returns. IAsyncResult expects true in that case.
            /// </summary>
            public bool CompletedSynchronously
            {
                get { return false; }
            }

            public bool IsCompleted
            {
                get { return m_done.WaitOne(0); }
            }

            public volatile bool Cancelled;

            public FdtList<DtmResponseMessage> Responses;

            public Exception Error;

            public void Complete()
            {
                m_done.Set();
            }
        }
    }
}
