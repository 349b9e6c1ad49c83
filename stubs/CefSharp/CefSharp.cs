// Stands in for CefSharp (the Chromium embedding for .NET): only the core interfaces and members that the
// web UI host's plain files call. There is no browser: the repository keeps the objects bound for the page
// and lets a caller play the page's calls into them; the frame keeps the scripts sent to the page.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;

namespace CefSharp
{
    public interface IWebBrowser
    {
    }

    public interface IBrowser
    {
    }

    public interface IRequest
    {
        string Url { get; }
    }

    public interface IFrame
    {
        bool IsDisposed { get; }

        IBrowser Browser { get; }

        void ExecuteJavaScriptAsync(string code);
    }

    public interface IJavascriptCallback
    {
        /// <summary>
        /// Returns a plain Task here, which finishes when the delegate has run. In CefSharp the
        /// call returns Task&lt;JavascriptResponse&gt;, which carries the page function's result or
        /// error.
        /// </summary>
        Task ExecuteAsync(params object[] parms);
    }

    public class BindingOptions
    {
        public bool CamelCaseJavascriptNames { get; set; } = true;
    }

    public interface IResourceHandler
    {
    }

    public interface IResourceHandlerFactory
    {
    }

    public interface ISchemeHandlerFactory
    {
    }

    /// <summary>
    /// A JS function the page passed to a bound method; executing it calls the page's function.
    /// </summary>
    public class JavascriptCallback : IJavascriptCallback
    {
        private readonly Action<object[]> m_Function;

        public JavascriptCallback(Action<object[]> function)
        {
            m_Function = function;
        }

        public Task ExecuteAsync(params object[] parms)
        {
            return Task.Run(() => m_Function(parms));
        }
    }

    public class JavascriptObjectRepository
    {
        private readonly Dictionary<string, Tuple<object, BindingOptions>> m_Objects = new Dictionary<string, Tuple<object, BindingOptions>>();

        public void Register(string name, object objectToBind, bool isAsync = false, BindingOptions options = null)
        {
            lock (m_Objects)
            {
                if (m_Objects.ContainsKey(name))
                {
                    throw new ArgumentException("Object already bound with name " + name, nameof(name));
                }
                m_Objects.Add(name, Tuple.Create(objectToBind, options ?? new BindingOptions()));
            }
        }

        /// <summary>
        /// The page calls objectName.methodName(args): numbers become enums, JS functions (delegates here)
        /// become IJavascriptCallback, as the binder does.
        /// </summary>
        public object Invoke(string objectName, string methodName, params object[] args)
        {
            Tuple<object, BindingOptions> bound;
            lock (m_Objects)
            {
                bound = m_Objects[objectName];
            }
            MethodInfo method = bound.Item1.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .First(m => JavascriptName(m.Name, bound.Item2) == methodName && m.GetParameters().Length == args.Length);
            ParameterInfo[] parameters = method.GetParameters();
            object[] values = new object[args.Length];
            for (int i = 0; i < args.Length; i++)
            {
                values[i] = Convert(args[i], parameters[i].ParameterType);
            }
            return method.Invoke(bound.Item1, values);
        }

        private static string JavascriptName(string name, BindingOptions options)
        {
            return options.CamelCaseJavascriptNames ? char.ToLowerInvariant(name[0]) + name.Substring(1) : name;
        }

        private static object Convert(object value, Type type)
        {
            if (value == null || type.IsInstanceOfType(value))
            {
                return value;
            }
            if (value is Action<object[]> function)
            {
                return new JavascriptCallback(function);
            }
            if (type.IsEnum)
            {
                return Enum.ToObject(type, System.Convert.ToInt32(value));
            }
            return System.Convert.ChangeType(value, type);
        }
    }

    public class ResourceHandler : IResourceHandler
    {
        private static readonly Dictionary<string, string> s_MimeTypes = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { ".html", "text/html" }, { ".htm", "text/html" }, { ".js", "application/javascript" }, { ".css", "text/css" },
            { ".json", "application/json" }, { ".svg", "image/svg+xml" }, { ".png", "image/png" }, { ".jpg", "image/jpeg" },
            { ".gif", "image/gif" }, { ".ico", "image/x-icon" }, { ".woff", "font/woff" }, { ".woff2", "font/woff2" }, { ".txt", "text/plain" }
        };

        public int StatusCode { get; set; } = (int)HttpStatusCode.OK;

        public string MimeType { get; set; }

        public Stream Stream { get; set; }

        public static string GetMimeType(string extension)
        {
            if (!extension.StartsWith("."))
            {
                extension = "." + extension;
            }
            // Only the thirteen extensions listed are known here, so other types fall back to
            // application/octet-stream. CefSharp's lookup knows far more extensions.
            return s_MimeTypes.TryGetValue(extension, out string mimeType) ? mimeType : "application/octet-stream";
        }

        public static ResourceHandler FromStream(Stream stream, string mimeType)
        {
            return new ResourceHandler { Stream = stream, MimeType = mimeType };
        }

        public static ResourceHandler FromFilePath(string fileName, string mimeType)
        {
            return FromStream(new MemoryStream(File.ReadAllBytes(fileName)), mimeType);
        }

        public static ResourceHandler ForErrorMessage(string error, HttpStatusCode statusCode)
        {
            return new ResourceHandler { StatusCode = (int)statusCode, MimeType = "text/html", Stream = new MemoryStream(Encoding.UTF8.GetBytes(error)) };
        }
    }
}
