/*
 * Connects a DTM Web UI function in the host to the JavaScript page in a Chromium browser, in both
 * directions. Host calls and message events become script strings that run in the main frame. The
 * page answers through this object, which is registered under a global JavaScript name, and those
 * answers go to the stored callback. InitAsync stores its arguments and runs the page's initAsync
 * either at once or later from OnFrameInitialized. A lock on _syncRoot guards the two flags that
 * choose between these paths. ExecuteJs drops a script without error when the browser or its main
 * frame can't run it.
 */
using CefSharp;
using CefSharp.Wpf;
using Fdt.Fits;
using Newtonsoft.Json;

namespace WELMELOR.WebUIHost
{
    internal class DtmWebUiFunctionWrapper : IDtmWebUiFunction, IDtmWebUiMessageEvents
    {
        /// <summary>
        /// The script strings in InvokeInitAsync and CloseAsync call back through this global name,
        /// so it must match the literal text inside them.
        /// </summary>
        private const string JavascriptObjectName = "PrivateDtmWebUiFunctionCallback";
        private readonly ChromiumWebBrowser _browser;
        private readonly object _syncRoot;
        private IDtmWebUiFunctionCallback _dtmWebUiFunctionCallback;
        private DtmWebUiFunctionInitArguments _initArgs;
        private bool _webFrameInitialized;
        private bool _hasPendingInit;
        private WebDataConnector _webDataConnector;
        private WebTrace _webTrace;

        public DtmWebUiFunctionWrapper(ChromiumWebBrowser browser)
        {
            _browser = browser;
            _syncRoot = new object();
            _webFrameInitialized = false;
            _hasPendingInit = false;

            // With camel-casing turned off, the C# method names stay as they are in JavaScript
            // (for example InitCallback), which is how the callback scripts call them.
            BindingOptions bindingOptions = new BindingOptions()
            {
                CamelCaseJavascriptNames = false
            };

            _browser.JavascriptObjectRepository.Register(JavascriptObjectName, this, isAsync: true, options: bindingOptions);
        }

        public bool ShowIdentArea
        {
            get { return _initArgs.ShowIdentificationArea; }
            set
            {
                Trace($"ShowIdentArea({value})");
                _initArgs.ShowIdentificationArea = value;
            }
        }

        #region IDtmWebUiFunction

        /// <summary>
        /// The fields are assigned before the lock is taken, so a deferred InvokeInitAsync run from
        /// OnFrameInitialized finds them set. Inside the lock, exactly one of two things happens:
        /// init runs here, or the pending flag is left for the frame handler to pick up.
        /// </summary>
        void IDtmWebUiFunction.InitAsync(DtmWebUiFunctionInitArguments initArgs, IDtmWebUiFunctionCallback callback, IDtmWebUiMessaging webDataConnector, IWebTrace trace)
        {
            Trace("InitAsync");

            _initArgs = initArgs;
            _dtmWebUiFunctionCallback = callback;
            _webDataConnector = new WebDataConnector(webDataConnector, _browser);
            _webTrace = new WebTrace(trace, _browser);

            lock (_syncRoot)
            {
                // Cannot use `_browser.IsBrowserInitialized` here. It's `true` even Web Frame is not loaded yet.
                if (_webFrameInitialized)
                {
                    InvokeInitAsync();
                }
                else
                {
                    _hasPendingInit = true;
                }
            }
        }

        void IDtmWebUiFunction.CloseAsync(string invokeId, string asyncId)
        {
            Trace("CloseAsync");

            // The JavaScript closure returns the results of the close to CloseCallback on this
            // object.
            var script = $"closeAsync('{invokeId}', '{asyncId}', function(asyncId, closeResult, dialogResult) {{ PrivateDtmWebUiFunctionCallback.CloseCallback(asyncId, closeResult, dialogResult); }});";
            ExecuteJs(script);
        }

        #endregion

        #region IDtmWebUiMessageEvents

        void IDtmWebUiMessageEvents.DtmSpecificEventOccured(DtmWebUiMessage[] data)
        {
            Trace("DtmSpecificEventOccured");

            // Serializing the array to JSON produces a JavaScript array literal, which is placed
            // directly into the call as its argument.
            var script = $"UiMessageEvents.dtmSpecificEventOccured({JsonConvert.SerializeObject(data)});";
            ExecuteJs(script);
        }

        void IDtmWebUiMessageEvents.TransactionClosed()
        {
            Trace("TransactionClosed");

            var script = "UiMessageEvents.transactionClosed();";
            ExecuteJs(script);
        }

        void IDtmWebUiMessageEvents.TransactionCommitted(FdtFitsDataSubSetInfo[] data)
        {
            Trace("TransactionCommitted");

            var script = $"UiMessageEvents.transactionCommitted({JsonConvert.SerializeObject(data)});";
            ExecuteJs(script);
        }

        void IDtmWebUiMessageEvents.TransactionStarted()
        {
            Trace("TransactionStarted");

            var script = $"UiMessageEvents.transactionStarted();";
            ExecuteJs(script);
        }

        #endregion

        /// <summary>
        /// Runs the init script again with the arguments from the last InitAsync. It checks neither
        /// the frame state nor the pending flag.
        /// </summary>
        internal void ReCallInitAsync()
        {
            InvokeInitAsync();
        }

        /// <summary>
        /// succeed is not read, so the frame counts as ready even when the handshake timed out.
        /// </summary>
        internal void OnFrameInitialized(bool succeed)
        {
            lock (_syncRoot)
            {
                _webFrameInitialized = true;

                // The pending flag is cleared inside the lock, after the deferred init has run, so
                // that init can't run a second time from here.
                if (_hasPendingInit)
                {
                    InvokeInitAsync();
                    _hasPendingInit = false;
                }
            }
        }

        /// <summary>
        /// Callback function registered to javascript.
        /// </summary>
        public void InitCallback(string asyncId, int initResult)
        {
            Trace($"InitCallback({asyncId}, {initResult})");

            // The int from JavaScript is cast straight to the enum. A number with no matching
            // member still passes through unchanged.
            _dtmWebUiFunctionCallback?.InitCallback(asyncId, (DtmWebUiInitResult)initResult);
            _webDataConnector.SetUiOpenFlag(true);
        }

        /// <summary>
        /// Callback function registered to javascript.
        /// </summary>
        public void CloseCallback(string asyncId, int closeResult, string dialogResult)
        {
            Trace($"CloseCallback({asyncId}, {closeResult}, {dialogResult})");

            _dtmWebUiFunctionCallback?.CloseCallback(asyncId, (DtmWebUiCloseResult)closeResult, dialogResult);
            _webDataConnector.SetUiOpenFlag(false);
        }

        /// <summary>
        /// Callback function registered to javascript.
        /// </summary>
        public void CloseMeRequestHandler(object e)
        {
            Trace($"CloseMeRequestHandler({e})");
            _dtmWebUiFunctionCallback?.CloseMeRequest(e);
        }

        private static void Trace(string message)
        {
            System.Diagnostics.Trace.WriteLine($"#FITS# DtmWebUiFunctionWrapper: {message}");
        }

        private void InvokeInitAsync()
        {
            const string initCallbackFunc = @"function(asyncId, initResult) { PrivateDtmWebUiFunctionCallback.InitCallback(asyncId, initResult); }";
            const string closeMeRequestHandlerFunc = "function(e) { PrivateDtmWebUiFunctionCallback.CloseMeRequestHandler(e); }";
            // Each string argument is JSON-serialized, so quotes are escaped and null becomes
            // null. The bool goes through ToString().ToLower(), so True becomes true. The page
            // receives two new FdtWebDataConnector instances.
            var script = $"initAsync('local', {JsonConvert.SerializeObject(_initArgs.SystemTag)}, {JsonConvert.SerializeObject(_initArgs.FunctionId)}, {JsonConvert.SerializeObject(_initArgs.InitData)}, {JsonConvert.SerializeObject(_initArgs.InvokeId)}, {_initArgs.ShowIdentificationArea.ToString().ToLower()}, {closeMeRequestHandlerFunc}, {JsonConvert.SerializeObject(_initArgs.AsyncId)}, new FdtWebDataConnector(), new FdtWebDataConnector(), {initCallbackFunc});";

            ExecuteJs(script);
        }

        private void ExecuteJs(string script)
        {
            Trace(script);

            // The script is traced before these checks, so a dropped script still shows up in the
            // trace output.
            if (_browser.IsDisposed || !_browser.CanExecuteJavascriptInMainFrame)
            {
                return;
            }

            IFrame frame = _browser.GetMainFrame();
            if (frame == null || frame.IsDisposed || frame.Browser == null)
            {
                return;
            }

            // The call is fire-and-forget: no result or script error comes back to this method.
            frame.ExecuteJavaScriptAsync(script);
        }
    }
}
