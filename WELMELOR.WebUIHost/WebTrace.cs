/*
 * Exposes a tracing object to the page's JavaScript in a CefSharp browser, and passes each script
 * call on to the host's IWebTrace.
 */
using System.Diagnostics;
using CefSharp;
using CefSharp.Wpf;
using Fdt.Fits;

namespace WELMELOR.WebUIHost
{
    internal class WebTrace
    {
        private const string JavascriptObjectName = "PrivateFdtWebTrace";
        private readonly IWebTrace _webTrace;

        public WebTrace(IWebTrace webTrace, ChromiumWebBrowser browser)
        {
            _webTrace = webTrace;
            // Script must call the methods by their C# names, such as Trace, because the names are
            // not camel-cased.
            var options = new BindingOptions { CamelCaseJavascriptNames = false };
            // With async binding, script calls return promises.
            browser.JavascriptObjectRepository.Register(JavascriptObjectName, this, isAsync: true, options: options);
        }
        public void Trace(WebTraceLevel level, string context, string message, string error)
        {
            _webTrace.Trace(level, context, message, error);
        }

        public bool IsTraceLevelEnabled(WebTraceLevel level)
        {
            return _webTrace.IsTraceLevelEnabled(level);
        }

    }
}
