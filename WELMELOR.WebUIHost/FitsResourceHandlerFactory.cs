/*
 * Serves fits URLs for the embedded browser from a local folder, refuses file URLs, and returns
 * null for any other scheme so that it gives no handler. One fixed path returns
 * WebDataConnector.js from the assembly's embedded resources. Any other path is mapped under the
 * root folder, must stay inside it, must exist, and is served with a MIME type taken from its
 * extension.
 */
using System;
using System.Net;
using CefSharp;
using System.Reflection;
using System.IO;

namespace WELMELOR.WebUIHost
{
    internal class FitsResourceHandlerFactory : IResourceHandlerFactory
    {
        private readonly string _webFileRootFolder;

        public FitsResourceHandlerFactory(string webFileRootFolder)
        {
            _webFileRootFolder = webFileRootFolder;
        }

        public IResourceHandler GetResourceHandler(IWebBrowser browserControl, IBrowser browser, IFrame frame, IRequest request)
        {
            var uri = new Uri(request.Url);
            // file URLs are refused first, so pages can't read local files directly.
            if (string.Compare(uri.Scheme, "file", StringComparison.CurrentCultureIgnoreCase) == 0)
            {
                return CreateForbidden();
            }

            if (string.Compare(uri.Scheme, "fits", StringComparison.CurrentCultureIgnoreCase) != 0)
            {
                return null;
            }

            var urlPath = uri.LocalPath;

            if (string.Compare(urlPath, "/FDT_CommonFiles/WebDataConnector.js", StringComparison.InvariantCultureIgnoreCase) == 0)
            {
                return CreateWebDataConnector();
            }
            
            // GetFullPath resolves .. segments. Example: root C:\web with /../x.txt resolves to
            // C:\x.txt, which doesn't start with C:\web\, so it is forbidden.
            var localFilePath = Path.GetFullPath(_webFileRootFolder + urlPath);
            if (!localFilePath.StartsWith(Path.GetFullPath(_webFileRootFolder + Path.DirectorySeparatorChar), StringComparison.OrdinalIgnoreCase))
            {
                return CreateForbidden();
            }

            // Example: /pkg/index.html gives .html. A path with no dot gives null.
            var mimeType = GetMimeTypeFromUri(urlPath);
            if (!File.Exists(localFilePath))
            {
                return CreateNotFound();
            }

            return ResourceHandler.FromFilePath(localFilePath, mimeType);
        }

        /// <summary>
        /// Returning true makes the browser ask this factory about every request.
        /// </summary>
        public bool HasHandlers => true;

        private IResourceHandler CreateWebDataConnector()
        {
            // The resource name is this type's namespace followed by .WebDataConnector.js; if no
            // such resource exists, the result is 404.
            Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(GetType().Namespace + ".WebDataConnector.js");
            if (stream != null)
            {
                string mimeType = ResourceHandler.GetMimeType(".js");
                return ResourceHandler.FromStream(stream, mimeType);
            }

            return CreateNotFound();
        }

        private static IResourceHandler CreateForbidden()
        {
            return ResourceHandler.ForErrorMessage("Access to file resources is denied.", HttpStatusCode.Forbidden);
        }

        private static IResourceHandler CreateNotFound()
        {
            return ResourceHandler.ForErrorMessage("Not Found.", HttpStatusCode.NotFound);
        }

        private static string GetMimeTypeFromUri(string url)
        {
            if (url == null)
            {
                return null;
            }

            var extensionIndex = url.LastIndexOf('.');
            if (extensionIndex < 0)
            {
                return null;
            }

            return ResourceHandler.GetMimeType(url.Substring(extensionIndex, url.Length - extensionIndex));
        }
    }
}
