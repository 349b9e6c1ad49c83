// Stands in for CefSharp's WPF browser control (CefSharp.Wpf.ChromiumWebBrowser) as a plain class: the
// bound-object repository, the main frame that keeps the scripts sent to the page, and disposal.
using System.Collections.Generic;

namespace CefSharp.Wpf
{
    public class ChromiumWebBrowser : IWebBrowser, IBrowser
    {
        private readonly MainFrame m_MainFrame;

        public ChromiumWebBrowser()
        {
            m_MainFrame = new MainFrame(this);
        }

        public JavascriptObjectRepository JavascriptObjectRepository { get; } = new JavascriptObjectRepository();

        public bool IsDisposed { get; private set; }

        public bool CanExecuteJavascriptInMainFrame => !IsDisposed;

        /// <summary>
        /// Scripts run in the page's main frame, in order.
        /// </summary>
        public IList<string> ExecutedScripts => m_MainFrame.Scripts;

        public IFrame GetMainFrame()
        {
            return IsDisposed ? null : m_MainFrame;
        }

        public void Dispose()
        {
            IsDisposed = true;
        }

        private class MainFrame : IFrame
        {
            private readonly ChromiumWebBrowser m_Browser;

            public MainFrame(ChromiumWebBrowser browser)
            {
                m_Browser = browser;
            }

            public List<string> Scripts { get; } = new List<string>();

            public bool IsDisposed => m_Browser.IsDisposed;

            public IBrowser Browser => m_Browser;

            public void ExecuteJavaScriptAsync(string code)
            {
                lock (Scripts)
                {
                    Scripts.Add(code);
                }
            }
        }
    }
}
