using System;
using System.Collections.Generic;
using System.Dynamic;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Text;
using System.Threading;
using CefSharp;
using CefSharp.Wpf;
using Fdt.Fits;
using Fdt3Dtm;
using MelmeNix.DtmRuntime.Ui;
using MelmeNix.Runtime.Utilities.Fdt3.Ui;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using WELMELOR.WebUIHost;
using WELMELOR.WebUIHost.Classes;
using Xunit;

namespace Tests
{
    public class WebUiHostTests
    {
        [Fact]
        public void W1_PackageIsServedOverFitsWithMimeTypesAndTheEmbeddedScript()
        {
            // A GUID-named temp folder keeps parallel or repeated runs apart, and the finally
            // block removes the whole folder again.
            string root = Path.Combine(Path.GetTempPath(), "W1_" + Guid.NewGuid().ToString("N"));
            string package = Path.Combine(root, "VendorUi.zip");
            Directory.CreateDirectory(root);
            using (Package opc = Package.Open(package, FileMode.Create))
            {
                // The page refers to the common connector script by an absolute path that the
                // package does not contain; the factory must supply it itself (checked below).
                AddPart(opc, "/index.html", "text/html", "<html><script src=\"/FDT_CommonFiles/WebDataConnector.js\"></script></html>");
                AddPart(opc, "/css/style.css", "text/css", "body { margin: 0; }");
            }
            Guid typeId = Guid.NewGuid();
            string localUiRoot = Path.Combine(root, "FDT3LocalUi");
            try
            {
                var pathInfo = new clsWebUiPathInfo(localUiRoot, typeId, package, "index.html");
                // Deployment unpacks the package below localUiRoot, in a folder for the type id
                // and then one named after the package file without its extension, as the expected
                // URL shows.
                pathInfo.DeployWebUiToLocal();
                string address = FitsSchemeHandlerFactory.FormatFitsUrl(pathInfo.IndexHtmlFitsUrl);
                Assert.Equal("fits://localwebui/" + typeId + "\\VendorUi\\index.html", address);

                var factory = new FitsResourceHandlerFactory(localUiRoot);
                // The fits URL joins its path with backslashes, which are turned into slashes
                // before the request is served.
                string pageUrl = address.Replace('\\', '/');
                ResourceHandler page = Serve(factory, pageUrl);
                Assert.Equal(200, page.StatusCode);
                Assert.Equal("text/html", page.MimeType);
                Assert.Contains("WebDataConnector.js", Read(page));
                // The "?v=2" query must not affect the lookup, so the MIME type still comes from
                // the .css extension.
                Assert.Equal("text/css", Serve(factory, pageUrl.Replace("index.html", "css/style.css?v=2")).MimeType);

                ResourceHandler script = Serve(factory, "fits://localwebui/FDT_CommonFiles/WebDataConnector.js");
                Assert.Equal("application/javascript", script.MimeType);
                Assert.Contains("InitFdtWebFrameAsync", Read(script));

                Assert.Equal(403, Serve(factory, "file:///" + pathInfo.IndexHtmlFullPath.TrimStart('/')).StatusCode);
                Assert.Equal(404, Serve(factory, pageUrl.Replace("index.html", "missing.html")).StatusCode);
                // A request outside the fits scheme gets no handler at all (null) rather than an
                // error status.
                Assert.Null(factory.GetResourceHandler(null, null, null, new PageRequest("https://localhost/index.html")));
            }
            finally
            {
                Directory.Delete(root, true);
            }
        }

        [Fact]
        public void F1_FitsPathOutOfTheWebUiFolderIsRefused()
        {
            string root = Path.Combine(Path.GetTempPath(), "F1_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(root, "FDT3LocalUi"));
            File.WriteAllText(Path.Combine(root, "secret.txt"), "secret");
            try
            {
                var factory = new FitsResourceHandlerFactory(Path.Combine(root, "FDT3LocalUi"));
                // The %2F-encoded "../" would point one level above the served root, at
                // secret.txt, so it must be refused with 403 rather than served or reported
                // missing.
                Assert.Equal(403, Serve(factory, "fits://localwebui/..%2Fsecret.txt").StatusCode);
            }
            finally
            {
                Directory.Delete(root, true);
            }
        }

        [Fact]
        public void W2_InitAndCloseReachThePageAndItsAnswersReachTheFrame()
        {
            var browser = new ChromiumWebBrowser();
            var wrapper = new DtmWebUiFunctionWrapper(browser);
            var frame = new FrameSide();
            var initArgs = new DtmWebUiFunctionInitArguments
            {
                SystemTag = "dtm-1", FunctionId = "Parameters", InitData = "{\"path\":\"C:\\\\temp\",\"name\":\"O'Neil\"}",
                InvokeId = "invoke-1", AsyncId = "async-1", ShowIdentificationArea = true
            };

            ((IDtmWebUiFunction)wrapper).InitAsync(initArgs, frame, frame, frame);
            // InitAsync alone sends nothing; the init script is held back until the frame reports
            // it is initialized.
            Assert.Empty(browser.ExecutedScripts);
            wrapper.OnFrameInitialized(true);

            string script = Assert.Single(browser.ExecutedScripts);
            Assert.StartsWith("initAsync(", script);
            // The first six arguments are literals, beginning with "local". InitData arrives as
            // its own JSON text, so its backslashes and apostrophe must survive quoting into the
            // script.
            Assert.Equal(new object[] { "local", "dtm-1", "Parameters", initArgs.InitData, "invoke-1", true }, Arguments(script, 6));
            // After the literals the script passes the async id, two connector objects and a
            // callback function through which the page reports its init result.
            Assert.Contains("\"async-1\", new FdtWebDataConnector(), new FdtWebDataConnector(), function(asyncId, initResult)", script);

            Page(browser, "PrivateDtmWebUiFunctionCallback", "InitCallback", "async-1", 0);
            ((IDtmWebUiFunction)wrapper).CloseAsync("invoke-1", "async-2");
            Assert.StartsWith("closeAsync('invoke-1', 'async-2', function(asyncId, closeResult, dialogResult)", browser.ExecutedScripts.Last());
            // The page's close-me request is passed to the frame with the page's argument, here
            // "user", unchanged.
            Page(browser, "PrivateDtmWebUiFunctionCallback", "CloseMeRequestHandler", "user");
            // Close result 1 reaches the frame as Cancelled, together with the dialog result
            // string.
            Page(browser, "PrivateDtmWebUiFunctionCallback", "CloseCallback", "async-2", 1, "cancel");

            Assert.Equal(new[] { "init async-1 Succeeded", "close-me user", "close async-2 Cancelled cancel" }, frame.Calls);
        }

        [Fact]
        public void W3_PageMessagesReachTheDtmAndItsAnswerAndEventsReachThePage()
        {
            var browser = new ChromiumWebBrowser();
            var wrapper = new DtmWebUiFunctionWrapper(browser);
            var dtm = new ParameterDtm(new Dictionary<string, string> { { "Unit", "mbar" } });
            var messaging = new FrameMessaging(new DtmUiMessagingJson(dtm), wrapper);
            var frame = new FrameSide();
            // Here the frame is initialized before InitAsync, the reverse of W2's order.
            wrapper.OnFrameInitialized(true);
            ((IDtmWebUiFunction)wrapper).InitAsync(new DtmWebUiFunctionInitArguments { AsyncId = "a" }, frame, messaging, frame);
            string request = "{ id: 'r1', functionInvokeId: 'invoke-1', systemTag: 'dtm-1', serviceData: [ { messageIndex: 7, messageType: 'WriteParameterRequest', messageData: { Name: 'Unit', Value: 'bar' } } ] }";

            // Before the page confirms init, a request gets no answer within 200 ms and the
            // parameter keeps its old value.
            Assert.Null(SendFromPage(browser, request, 200));
            Assert.Equal("mbar", dtm.GetParameter("Unit"));

            Page(browser, "PrivateDtmWebUiFunctionCallback", "InitCallback", "a", 0);
            // Once init is confirmed, the same request is answered within 5 s and the write
            // reaches the DTM.
            JObject response = JObject.Parse(SendFromPage(browser, request, 5000));

            Assert.Equal("r1", (string)response["id"]);
            Assert.Equal(7, (int)response["responseData"][0]["messageIndex"]);
            // messageData comes back as a JSON string nested inside the response, so it is parsed
            // a second time.
            Assert.Equal("bar", (string)JObject.Parse((string)response["responseData"][0]["messageData"])["Value"]);
            Assert.Equal("bar", dtm.GetParameter("Unit"));
            // The DTM's transaction events reach the page as UiMessageEvents script calls:
            // started, committed, a parameter-changed event, then closed.
            Assert.Contains("UiMessageEvents.transactionStarted();", browser.ExecutedScripts);
            Assert.Contains(browser.ExecutedScripts, s => s.StartsWith("UiMessageEvents.transactionCommitted([{\"dictionary\":\"Parameters\",\"key\":\"Unit\""));
            Assert.Contains(browser.ExecutedScripts, s => s.StartsWith("UiMessageEvents.dtmSpecificEventOccured([{\"messageIndex\":0,\"messageType\":\"ParameterChangedEvent\""));
            Assert.Contains("UiMessageEvents.transactionClosed();", browser.ExecutedScripts);
        }

        [Fact]
        public void W4_PageTraceLinesReachTheFrameTrace()
        {
            var browser = new ChromiumWebBrowser();
            var wrapper = new DtmWebUiFunctionWrapper(browser);
            var frame = new FrameSide();
            ((IDtmWebUiFunction)wrapper).InitAsync(new DtmWebUiFunctionInitArguments(), frame, frame, frame);

            // Level 0 arrives at the frame as Error, and the context, message and error text are
            // passed through unchanged.
            Page(browser, "PrivateFdtWebTrace", "Trace", 0, "initAsync", "DTM UI function init failed", "TypeError: x is undefined");

            Assert.Equal("trace Error initAsync: DTM UI function init failed (TypeError: x is undefined)", Assert.Single(frame.Calls));
            // Level 2 passes FrameSide's at-or-below-Info check and level 3 does not, so the page
            // gets true and then false.
            Assert.Equal(true, Page(browser, "PrivateFdtWebTrace", "IsTraceLevelEnabled", 2));
            Assert.Equal(false, Page(browser, "PrivateFdtWebTrace", "IsTraceLevelEnabled", 3));
        }

        private static void AddPart(Package package, string name, string contentType, string text)
        {
            // The name must be a relative URI starting with "/", and the text is written as UTF-8
            // bytes.
            PackagePart part = package.CreatePart(new Uri(name, UriKind.Relative), contentType);
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            using (Stream stream = part.GetStream())
            {
                stream.Write(bytes, 0, bytes.Length);
            }
        }

        private static ResourceHandler Serve(FitsResourceHandlerFactory factory, string url)
        {
            // Browser, frame and callback are passed as null; only the request URL is given, so
            // nothing else is needed to pick a handler. When the factory returns null, the cast
            // gives null.
            return (ResourceHandler)factory.GetResourceHandler(null, null, null, new PageRequest(url));
        }

        private static string Read(ResourceHandler handler)
        {
            // Disposing the reader also closes the handler's response stream, so each handler can
            // be read only once.
            using (var reader = new StreamReader(handler.Stream))
            {
                return reader.ReadToEnd();
            }
        }

        /// <summary>
        /// The first literal arguments of a script's call, read as the page's script engine reads them.
        /// </summary>
        private static object[] Arguments(string script, int count)
        {
            // The text after the first "(" is read as the tail of a JSON array by prepending "[".
            // Example: initAsync("local", "dtm-1", … becomes ["local", "dtm-1", …, the first Read
            // takes the "[" and each later Read yields one token's value. Only literal tokens give
            // values; an object or function in range would not.
            var reader = new JsonTextReader(new StringReader("[" + script.Substring(script.IndexOf('(') + 1)));
            reader.Read();
            var values = new object[count];
            for (int i = 0; i < count; i++)
            {
                reader.Read();
                values[i] = reader.Value;
            }
            return values;
        }

        private static object Page(ChromiumWebBrowser browser, string objectName, string method, params object[] args)
        {
            // Calls a method of an object bound for the page, as the page's script would, and
            // returns what that method returns.
            return browser.JavascriptObjectRepository.Invoke(objectName, method, args);
        }

        /// <summary>
        /// The page's PrivateFdtWebDataConnector.SendMessagesAsync(request, function (response) {...}); returns
        /// the response text the page's function got, or null if it got none in time.
        /// </summary>
        private static string SendFromPage(ChromiumWebBrowser browser, string request, int timeoutMs)
        {
            string response = null;
            // The page's callback may run later and on another thread, so the caller waits on this
            // event instead of reading the response at once.
            var answered = new ManualResetEvent(false);
            Action<object[]> pageFunction = args =>
            {
                response = (string)args[0];
                answered.Set();
            };
            // The request text uses unquoted keys and single quotes, as a page's object literal
            // would; it is turned into an ExpandoObject because the page hands over an object, not
            // a string.
            Page(browser, "PrivateFdtWebDataConnector", "SendMessagesAsync", JsonConvert.DeserializeObject<ExpandoObject>(request, new ExpandoObjectConverter()), pageFunction);
            // A timeout leaves response null, which is how W3 detects that no answer came.
            answered.WaitOne(timeoutMs);
            return response;
        }

        private sealed class PageRequest : IRequest
        {
            public PageRequest(string url)
            {
                Url = url;
            }

            public string Url { get; }
        }

        /// <summary>
        /// The frame's side of a web UI function: its callback, its trace (up to Info) and a messaging that
        /// answers nothing.
        /// </summary>
        private sealed class FrameSide : IDtmWebUiFunctionCallback, IWebTrace, IDtmWebUiMessaging
        {
            /// <summary>
            /// Records every call in arrival order as a short string that the tests compare
            /// exactly.
            /// </summary>
            public List<string> Calls { get; } = new List<string>();

            public void InitCallback(string asyncId, DtmWebUiInitResult initResult) => Calls.Add($"init {asyncId} {initResult}");

            public void CloseCallback(string asyncId, DtmWebUiCloseResult closeResult, string dialogResult) => Calls.Add($"close {asyncId} {closeResult} {dialogResult}");

            public void CloseMeRequest(object e) => Calls.Add($"close-me {e}");

            public void Trace(WebTraceLevel level, string context, string message, string error) => Calls.Add($"trace {level} {context}: {message} ({error})");

            public bool IsTraceLevelEnabled(WebTraceLevel level) => level <= WebTraceLevel.Info;

            /// <summary>
            /// Records the request id but never calls the callback, so a request sent here gets no
            /// answer.
            /// </summary>
            public void SendMessagesAsync(FdtFitsRequest request, SendMessagesAsyncCallback callback) => Calls.Add("send " + request.id);

            public void CancelSendMessagesAsync(string requestId, CancelSendMessagesAsyncCallback callback) => Calls.Add("cancel " + requestId);
        }

        /// <summary>
        /// The frame's messaging for a web UI: the DTM's JSON UI messaging behind the page's requests, its
        /// events passed on to the page.
        /// </summary>
        private sealed class FrameMessaging : IDtmWebUiMessaging
        {
            private readonly IDtmUiMessagingJson m_Json;

            /// <summary>
            /// The four subscriptions forward the DTM's transaction and DTM-specific events to the
            /// wrapper, which turns them into UiMessageEvents scripts for the page.
            /// </summary>
            public FrameMessaging(IDtmUiMessagingJson json, IDtmWebUiMessageEvents events)
            {
                m_Json = json;
                json.TransactionStarted += events.TransactionStarted;
                json.TransactionCommittedJson += events.TransactionCommitted;
                json.TransactionClosed += events.TransactionClosed;
                json.DtmSpecificEventOccuredJson += events.DtmSpecificEventOccured;
            }

            public void SendMessagesAsync(FdtFitsRequest request, SendMessagesAsyncCallback callback)
            {
                // Uses the Begin/End pair: when the JSON messaging completes, its completion
                // callback ends the call and hands the result to the page's callback.
                m_Json.BeginSendMessagesJson(request, result => callback(m_Json.EndSendMessagesJson(result)), null);
            }

            public void CancelSendMessagesAsync(string requestId, CancelSendMessagesAsyncCallback callback)
            {
                // Answers at once with false for the given id and cancels nothing.
                callback(requestId, false);
            }
        }
    }
}
