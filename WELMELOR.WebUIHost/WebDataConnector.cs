/*
 * Exposes this object to page JavaScript in a CefSharp browser under a fixed name, so script can
 * call Init, SendMessagesAsync and CancelSendMessagesAsync. Send data arrives as a dynamic object,
 * is converted to an FdtFitsRequest, and is handed to the IDtmWebUiMessaging instance. Replies go
 * back to JavaScript through the supplied callbacks. A lock-guarded open flag gates both the
 * outgoing call and each reply, and it starts false, so SetUiOpenFlag(true) must come first.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Dynamic;
using System.Linq;
using CefSharp;
using CefSharp.Wpf;
using Fdt.Fits;
using Newtonsoft.Json;

namespace WELMELOR.WebUIHost
{
    internal class WebDataConnector
    {
        private const string JavascriptObjectName = "PrivateFdtWebDataConnector";
        
        private readonly IDtmWebUiMessaging _uiMessaging;

        private bool _uiOpenedFlag;

        private readonly object _uiOpenedFlagLock = new object();

        public WebDataConnector(IDtmWebUiMessaging uiMessaging, ChromiumWebBrowser browser)
        {
            _uiMessaging = uiMessaging;

            BindingOptions bindingOptions = new BindingOptions();
            // Keeps the C# member names unchanged in JavaScript, so script calls
            // SendMessagesAsync, not sendMessagesAsync.
            bindingOptions.CamelCaseJavascriptNames = false;

            // With async binding, each exposed method returns a promise on the JavaScript side.
            browser.JavascriptObjectRepository.Register(JavascriptObjectName, this, isAsync: true, options: bindingOptions);
        }

        public void Init(string wssUrl, string systemTag, string functionId, string invokeId)
        {
            // Only traces its arguments; nothing is stored.
            Trace($"Init from JS: {wssUrl}, {systemTag}, {functionId}, {invokeId}");
        }

        public void SendMessagesAsync(dynamic data, IJavascriptCallback sendCallback)
        {
            Trace($"SendMessagesAsync from JS");

            // Conversion runs inside the action, so a closed UI skips parsing too.
            Action action = () =>
            {
                FdtFitsRequest request = ToFdtFitsRequest(data);
                SendMessagesAsyncCallback callback = fitsResponse =>
                {
                    Action callbackAction = () =>
                    {
                        sendCallback?.ExecuteAsync(JsonConvert.SerializeObject(fitsResponse));
                    };

                    // The flag is checked again when the reply arrives, because the UI may have
                    // closed while the request was pending.
                    PerformActionWithUiOpenedCheck(callbackAction, "SendMessagesAsync callback is ignored");
                };

                _uiMessaging.SendMessagesAsync(request, callback);
            };

            PerformActionWithUiOpenedCheck(action, "SendMessagesAsync is ignored");
        }

        public void CancelSendMessagesAsync(string requestId, IJavascriptCallback cancelCallback)
        {
            Trace($"CancelSendMessagesAsync from JS: {requestId}");

            Action action = () =>
            {
                CancelSendMessagesAsyncCallback callback = (id, result) =>
                {
                    Action callbackAction = () =>
                    {
                        // Sends the request id and the result's string form back to script.
                        cancelCallback?.ExecuteAsync(id, result.ToString());
                    };

                    PerformActionWithUiOpenedCheck(callbackAction, "CancelSendMessagesAsync callback is ignored");
                };

                _uiMessaging.CancelSendMessagesAsync(requestId, callback);
            };

            PerformActionWithUiOpenedCheck(action, "CancelSendMessagesAsync is ignored");
        }

        public void SetUiOpenFlag(bool opened)
        {
            lock (_uiOpenedFlagLock)
            {
                _uiOpenedFlag = opened;
            }
        }

        /// <summary>
        /// Runs the action only while the flag is true; otherwise it writes a warning trace and
        /// drops the action.
        /// </summary>
        private void PerformActionWithUiOpenedCheck(Action action, string ignoreMessage)
        {
            lock (_uiOpenedFlagLock)
            {
                if (!_uiOpenedFlag)
                {
                    Trace($"WARNING!!, WebUI was already closed, {ignoreMessage}");
                    return;
                }
            }

            // Runs outside the lock, so the flag may change while the action executes, but
            // callbacks never hold the lock.
            action();
        }

        private static void Trace(string message)
        {
            System.Diagnostics.Trace.WriteLine($"#FITS# {nameof(WebDataConnector)}: {message}");
        }

        /// <summary>
        /// Reads id, functionInvokeId, systemTag and serviceData without existence checks, and maps
        /// each serviceData element through ToDtmWebUiMessage.
        /// </summary>
        private static FdtFitsRequest ToFdtFitsRequest(dynamic data)
        {
            return new FdtFitsRequest
            {
                id = (string)data.id,
                functionInvokeId = (string)data.functionInvokeId,
                systemTag = (string)data.systemTag,
                serviceData = ((IEnumerable<dynamic>)data.serviceData).Select(ToDtmWebUiMessage).ToArray()
            };
        }

        private static DtmWebUiMessage ToDtmWebUiMessage(dynamic data)
        {
            // messageData is optional: when present it is re-serialized to a JSON string, and when
            // absent it becomes "{}".
            return new DtmWebUiMessage
            {
                messageIndex = (int)data.messageIndex,
                messageType = (string)data.messageType,
                messageData = IsPropertyExist(data, "messageData") ? JsonConvert.SerializeObject(data.messageData) : "{}"
            };
        }

        private static bool IsPropertyExist(dynamic data, string name)
        {
            // ExpandoObject members are dictionary keys, not CLR properties, so they are looked up
            // by key; other objects are checked through reflection.
            if (data is ExpandoObject)
            {
                return ((IDictionary<string, object>)data).ContainsKey(name);
            }

            return data.GetType().GetProperty(name) != null;
        }
    }
}
