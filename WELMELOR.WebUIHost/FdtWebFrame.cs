/*
 * Runs a one-time JavaScript handshake that sets up the page's web frame once the browser has
 * finished loading, then reports the outcome through Initialized. The constructor registers this
 * object for page callbacks and subscribes to loading changes. The first time loading stops, the
 * handler unsubscribes and starts InitializeFdtWebFrame on a pool thread. That method calls
 * InitFdtWebFrameAsync in the page, then blocks until the page calls OnFdtWebFrameInitialized or
 * the timeout passes. Initialized is raised with the result on that same pool thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using CefSharp;
using CefSharp.Wpf;

namespace WELMELOR.WebUIHost
{
    internal class FdtWebFrame
    {
        private const string JavascriptObjectName = "PrivateFdtWebFrameCallbacks";
        /// <summary>
        /// Upper limit on how long WaitForWebFrameInitialized blocks for the page's reply.
        /// </summary>
        private const int FrameInitMillisecondsTimeout = 5000;

        private readonly ChromiumWebBrowser _browser;
        private readonly string _webFrameId;
        private readonly string[] _extraJsObjectNames;
        /// <summary>
        /// Manual reset: once set it stays signaled, because nothing in this class resets it, so
        /// any later wait returns true at once.
        /// </summary>
        private readonly ManualResetEvent _initialized;

        public event Action<bool> Initialized;

        public FdtWebFrame(ChromiumWebBrowser browser, string webFrameId, params string[] extraJsObjectNames)
        {
            _browser = browser;
            _webFrameId = webFrameId;
            _extraJsObjectNames = extraJsObjectNames;
            _initialized = new ManualResetEvent(false);

            BindingOptions bindingOptions = new BindingOptions()
            {
                CamelCaseJavascriptNames = false
            };

            _browser.JavascriptObjectRepository.Register(JavascriptObjectName, this, isAsync: true, options: bindingOptions);
            _browser.FrameLoadEnd += BrowserOnFrameLoadEnd;
            // RegisterLoadingStateChanged is public, so calling it again subscribes once more, and
            // the next time loading ends the handshake runs again.
            RegisterLoadingStateChanged();
            _browser.IsBrowserInitializedChanged += BrowserIsBrowserInitializedChangedHandler;
        }

        public void RegisterLoadingStateChanged()
        {
            _browser.LoadingStateChanged += BrowserLoadingStateChangedHandler;
        }

        /// <summary>
        /// Called from JavaScript through the registered object. If the ID doesn't match, it throws
        /// and never sets the event, so the wait runs out and reports false.
        /// </summary>
        public void OnFdtWebFrameInitialized(string webFrameId)
        {
            Trace("OnFdtWebFrameInitialized(" + webFrameId + ")");

            if (webFrameId != _webFrameId)
            {
                throw new InvalidOperationException("Unexpected Web Frame ID");
            }

            _initialized.Set();
        }

        private static void Trace(string message)
        {
            System.Diagnostics.Trace.WriteLine($"#FITS# FdtWebFrame: {message}");
        }

        /// <summary>
        /// Example: ["a","b"] becomes ["a", "b"] wrapped in brackets as text, and an empty list
        /// becomes [].
        /// </summary>
        private static string ToJson(IEnumerable<string> strList)
        {
            var items = string.Join(", ", strList
                .Select(s => '\"' + s + '\"'));
            return "[" + items + "]";
        }

        private void InitializeFdtWebFrame()
        {
            Trace("InitializeFdtWebFrame");

            // Example: ID wf1 with one extra name X builds InitFdtWebFrameAsync("wf1", ["X"]);
            var script = "InitFdtWebFrameAsync(\"" + _webFrameId + "\", " + ToJson(_extraJsObjectNames) + ");";

            Trace(script);
            _browser.GetMainFrame().ExecuteJavaScriptAsync(script);

            // Blocks for up to 5000 ms, which is why this runs through Task.Run and not on the
            // thread that raised the event.
            bool succeed = WaitForWebFrameInitialized();
            OnInitialized(succeed);
        }

        private bool WaitForWebFrameInitialized()
        {

            bool result = _initialized.WaitOne(FrameInitMillisecondsTimeout);
            if (!result)
            {
                Trace($"Wait FdtWebFrameInitialized timeout after {FrameInitMillisecondsTimeout} milliseconds");
            }

            return result;
        }

        private void BrowserOnFrameLoadEnd(object sender, FrameLoadEndEventArgs e)
        {
            Trace("BrowserOnFrameLoadEnd");
        }

        private void BrowserLoadingStateChangedHandler(object sender, LoadingStateChangedEventArgs e)
        {
            Trace($"LoadingStateChanged(IsLoading:{e.IsLoading})");

            // Only the change to not-loading matters; the start of a load is ignored.
            if (e.IsLoading)
            {
                return;
            }

            var browser = sender as IWebBrowser;
            if (browser != null)
            {
                // Removing the handler makes the handshake run only once for each registration.
                browser.LoadingStateChanged -= BrowserLoadingStateChangedHandler;
            }

            Task.Run(() =>
            {
                InitializeFdtWebFrame();
            });
        }

        private void BrowserIsBrowserInitializedChangedHandler(object sender, DependencyPropertyChangedEventArgs e)
        {
            Trace("IsBrowserInitializedChanged");
        }

        /// <summary>
        /// Subscribers run on the pool thread that did the wait, not on the WPF UI thread.
        /// </summary>
        private void OnInitialized(bool succeed)
        {
            Initialized?.Invoke(succeed);
        }
    }
}
