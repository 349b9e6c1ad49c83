/*
 * Holds the fits scheme name and builds fits URLs under the localwebui host. Create returns no
 * handler, so it serves no requests itself.
 */
using CefSharp;

namespace WELMELOR.WebUIHost
{
    internal class FitsSchemeHandlerFactory : ISchemeHandlerFactory
    {
        internal const string FitsScheme = "fits";

        public IResourceHandler Create(IBrowser browser, IFrame frame, string schemeName, IRequest request)
        {
            return null;
        }

        public static string FormatFitsUrl(string filePath)
        {
            return "fits://localwebui/" + filePath;
        }
    }
}
