// Stands in for the third-party generic DTM base library (CWGenericBase, CWBaseDefinitions) under the
// maker's DTM base: COM registration entries, tracer, component list, scan events, disposable base class.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using Jigfdt.Fdt100;
using Microsoft.Win32;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("SELBERO.DTM")]

namespace CWBaseDefinitions
{
    /// <summary>
    /// Dataset a value is read from or written to.
    /// </summary>
    public enum DATASET
    {
        Offline,
        ONLINE
    }

    /// <summary>
    /// Result of a transaction; the names used by the DTMs for one result share one value.
    /// </summary>
    public enum COMMUNICATION_ERROR
    {
        NONE = 0,
        ERROR_OK = NONE,
        TRANSACTION_ERROR = 1,
        COMM_ERROR_GENERAL = TRANSACTION_ERROR,
        TRANSACTION_TIMEOUT = 2,
        ERROR_TIMEOUT = TRANSACTION_TIMEOUT,
        ERROR_NODEVICE = 3,
        ERROR_UNDEFINED = 4
    }
}

namespace CWGenericBase
{
    public delegate void DelegateLanguageChanged(int languageId);

    public enum TRACE_MODULE
    {
        BASE_DTM,
        TraceDtm = BASE_DTM
    }

    /// <summary>
    /// Writes method entries, exits and exceptions to System.Diagnostics.Trace.
    /// </summary>
    public class CWTracer
    {
        private readonly string m_Name;

        public CWTracer(string name)
        {
            m_Name = name;
        }

        public void TraceIn()
        {
            Trace.WriteLine(m_Name + " > " + new StackFrame(1).GetMethod().Name);
        }

        public void TraceOut()
        {
            Trace.WriteLine(m_Name + " < " + new StackFrame(1).GetMethod().Name);
        }

        public void Exception(TRACE_MODULE module, Exception ex)
        {
            Trace.WriteLine(m_Name + " " + module + " exception: " + ex);
        }
    }

    /// <summary>
    /// Base of disposable helpers; Dispose(true) runs once.
    /// </summary>
    public class BaseClass : IDisposable
    {
        private bool m_Disposed;

        public BaseClass(CWTracer tracer)
        {
        }

        public void Dispose()
        {
            if (!m_Disposed)
            {
                m_Disposed = Dispose(true);
            }
        }

        protected virtual bool Dispose(bool disposing)
        {
            return true;
        }
    }

    /// <summary>
    /// Named components a DTM holds beside its modules.
    /// </summary>
    public class CWComponents
    {
        private readonly Dictionary<string, object> m_Components = new Dictionary<string, object>();

        public void AddComponent(string name, object component)
        {
            m_Components[name] = component;
        }
    }

    /// <summary>
    /// Passes scan results of the DTM's channels to the frame.
    /// </summary>
    public class CWScanEvents
    {
        private readonly CWBaseDTM m_Dtm;

        internal CWScanEvents(CWBaseDTM dtm)
        {
            m_Dtm = dtm;
        }

        internal void OnScanResponse(string invokeId, string response)
        {
            IFdtChannelScanEvents events = m_Dtm.FdtContainer as IFdtChannelScanEvents;
            if (events != null)
            {
                events.OnScanResponse(invokeId, response);
            }
        }
    }

    /// <summary>
    /// Generic DTM base: registry entries, tracer, components and the frame container.
    /// </summary>
    public abstract class CWBaseDTM
    {
        /// <summary>
        /// Component category of FDT 1.x DTMs.
        /// </summary>
        public const string CCATID_DTM = "{036D1490-387B-11D4-86E1-00E0987270B9}";

        protected CWBaseDTM()
        {
            Tracer = new CWTracer(GetType().FullName);
            Components = new CWComponents();
            ScanEvents = new CWScanEvents(this);
        }

        public string SystemTag { get; protected set; }

        public CWTracer Tracer { get; private set; }

        public CWComponents Components { get; private set; }

        public CWScanEvents ScanEvents { get; private set; }

        public IFdtContainer FdtContainer { get; protected set; }

        /// <summary>
        /// Writes the DTM's entries below the class key (e.g. HKEY_CURRENT_USER\Software\Classes\CLSID\{id}).
        /// </summary>
        public static void RegisterAll(string key, string classId)
        {
            using (RegistryKey classKey = OpenKey(key))
            {
                classKey.SetValue("", classId);
                using (RegistryKey category = classKey.CreateSubKey(@"Implemented Categories\" + CCATID_DTM))
                {
                }
                using (RegistryKey dtmKey = classKey.CreateSubKey("DTM"))
                {
                    dtmKey.SetValue("ClassId", classId);
                    dtmKey.SetValue("Assembly", Assembly.GetCallingAssembly().GetName().Name);
                }
            }
        }

        public static void UnregisterAll(string key, string classId)
        {
            string root = key.Substring(0, key.IndexOf('\\'));
            using (RegistryKey rootKey = RootKey(root))
            {
                rootKey.DeleteSubKeyTree(key.Substring(root.Length + 1), false);
            }
        }

        private static RegistryKey OpenKey(string key)
        {
            string root = key.Substring(0, key.IndexOf('\\'));
            return RootKey(root).CreateSubKey(key.Substring(root.Length + 1));
        }

        private static RegistryKey RootKey(string name)
        {
            switch (name)
            {
                case "HKEY_LOCAL_MACHINE":
                    return Registry.LocalMachine;
                case "HKEY_CLASSES_ROOT":
                    return Registry.ClassesRoot;
                default:
                    return Registry.CurrentUser;
            }
        }
    }
}
