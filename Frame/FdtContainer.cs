/*
 * Keeps the frame's project of FDT 1.x DTMs and acts as the frame toward each of them. FdtProject
 * holds a locked list of FdtContainer objects plus a ProgId-to-type map built once from the DLLs
 * beside the frame. Containers are created from a ProgId, added, found by tag or system tag, and
 * removed when released. Each FdtContainer owns one DTM: it gives the DTM its environment and data
 * set, answers its topology, save, dialog and scan callbacks, and prints its messages so console
 * commands can wait for them. Save requests, delay scopes, lock counts and scan responses form the
 * per-container state these callbacks share.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Xml;
using System.Xml.Linq;
using Jigfdt.Fdt100;
using MelmeNix.DtmRuntime;
using MelmeNix.DtmRuntime.Data;
using MelmeNix.Runtime;
using SELBERO.DTM.DataItems;
using SELBERO.DTM.Dtm;

namespace Frame
{
    /// <summary>
    /// The frame's project: the FDT 1.x DTMs it holds, found by tag or system tag.
    /// </summary>
    public static class FdtProject
    {
        /// <summary>
        /// Every FdtProject member that reads or changes this list locks on it.
        /// </summary>
        private static readonly List<FdtContainer> s_Containers = new List<FdtContainer>();
        /// <summary>
        /// Built on the first ProgId lookup and then kept, so a DLL that appears later is not
        /// found.
        /// </summary>
        private static Dictionary<string, Type> s_ProgIds;

        public static FdtContainer Find(string tagOrSystemTag)
        {
            lock (s_Containers)
            {
                // Tag and system tag are matched alike, and the first match in list order wins.
                FdtContainer container = s_Containers.FirstOrDefault(c => c.SystemTag == tagOrSystemTag || c.GetDtmTag() == tagOrSystemTag);
                if (container == null)
                {
                    throw new ArgumentException("no DTM '" + tagOrSystemTag + "' in the project");
                }
                return container;
            }
        }

        public static IEnumerable<FdtContainer> All
        {
            get
            {
                lock (s_Containers)
                {
                    // A copy is returned, so callers can enumerate while containers are added or
                    // removed.
                    return s_Containers.ToList();
                }
            }
        }

        public static IEnumerable<FdtContainer> Children(FdtContainer parent)
        {
            lock (s_Containers)
            {
                return s_Containers.Where(c => c.Parent == parent).ToList();
            }
        }

        internal static void Add(FdtContainer container)
        {
            lock (s_Containers)
            {
                // A container with the same system tag is replaced, which keeps system tags unique
                // in the list.
                s_Containers.RemoveAll(c => c.SystemTag == container.SystemTag);
                s_Containers.Add(container);
            }
        }

        /// <summary>
        /// Releases every DTM of the project (the frame closes).
        /// </summary>
        public static void ReleaseAll()
        {
            FdtContainer[] containers;
            lock (s_Containers)
            {
                // The list is copied first because each DisposeRequest removes its container from
                // it, which would break an enumeration over the list itself.
                containers = s_Containers.ToArray();
            }
            foreach (FdtContainer container in containers)
            {
                container.DisposeRequest(true, true);
            }
        }

        internal static void Remove(FdtContainer container)
        {
            lock (s_Containers)
            {
                s_Containers.Remove(container);
            }
        }

        /// <summary>
        /// Creates the DTM class that carries the ProgId, looked up among the assemblies beside the frame.
        /// </summary>
        public static IDtm CreateDtm(string progId)
        {
            Type type;
            if (!ProgIdTypes().TryGetValue(progId, out type))
            {
                throw new ArgumentException("no DTM with ProgId '" + progId + "'");
            }
            return (IDtm)Activator.CreateInstance(type);
        }

        public static Type FindProgId(string progId)
        {
            Type type;
            return ProgIdTypes().TryGetValue(progId, out type) ? type : null;
        }

        private static Dictionary<string, Type> ProgIdTypes()
        {
            if (s_ProgIds == null)
            {
                var types = new Dictionary<string, Type>();
                foreach (string file in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "*.dll"))
                {
                    string name = Path.GetFileName(file);
                    // Platform and test assemblies are skipped without being loaded.
                    if (name.StartsWith("System.") || name.StartsWith("Microsoft.") || name.StartsWith("xunit"))
                    {
                        continue;
                    }
                    Type[] found;
                    try
                    {
                        found = Assembly.LoadFrom(file).GetTypes();
                    }
                    catch (ReflectionTypeLoadException ex)
                    {
                        // An assembly whose types only partly load still contributes the types
                        // that did load.
                        found = ex.Types.Where(t => t != null).ToArray();
                    }
                    catch (BadImageFormatException)
                    {
                        // A file that is not a .NET assembly is skipped.
                        continue;
                    }
                    foreach (Type type in found)
                    {
                        ProgIdAttribute progId = type.GetCustomAttribute<ProgIdAttribute>();
                        if (progId != null && typeof(IDtm).IsAssignableFrom(type))
                        {
                            // Only IDtm types with a ProgId count; when two types carry the same
                            // ProgId, the one from the later file wins.
                            types[progId.Value] = type;
                        }
                    }
                }
                s_ProgIds = types;
            }
            return s_ProgIds;
        }
    }

    /// <summary>
    /// Holds one FDT 1.x DTM of the project and plays the frame's part towards it: environment, topology,
    /// events, dialogs and scan results. Messages of the DTM are printed as they come.
    /// </summary>
    public class FdtContainer : IDtmContainerFdt1, IFdtContainer, IDtmEvents, IFdtTopology, IFdtActiveX, IFdtChannelScanEvents
    {
        /// <summary>
        /// Only data items with these names are printed by DataItem_Changed.
        /// </summary>
        private static readonly string[] s_PrintedItems = { "VarLogLine", "VarCanBusState", "VarUSBPortItems" };
        /// <summary>
        /// Scan responses per invoke id, in arrival order; this dictionary is also the monitor that
        /// WaitScanResponse waits on.
        /// </summary>
        private readonly Dictionary<string, List<string>> m_ScanResponses = new Dictionary<string, List<string>>();
        /// <summary>
        /// Open save delay scopes; while any is open, SaveRequest only marks the container dirty.
        /// </summary>
        private readonly Dictionary<Guid, string> m_SaveDelays = new Dictionary<Guid, string>();
        private string m_Tag;
        /// <summary>
        /// Number of GetDtmForSystemTag calls not yet matched by ReleaseDtmForSystemTag.
        /// </summary>
        private int m_Locks;
        private bool m_SaveRequested;
        /// <summary>
        /// Time of the last printed message, read by WaitQuiet.
        /// </summary>
        private DateTime m_LastEvent;

        public FdtContainer(string progId, string tag)
        {
            m_Tag = tag;
            // The system tag is fixed here, and SetDtmTag later changes only the tag.
            SystemTag = tag;
            Fdt12XDtmObject = FdtProject.CreateDtm(progId);
            CommDTM commDtm = Fdt12XDtmObject as CommDTM;
            if (commDtm != null)
            {
                // Only communication DTMs report data items to the console.
                commDtm.BOModule.DataItemChanged += DataItem_Changed;
            }
        }

        #region Project
        public string SystemTag { get; private set; }

        public FdtContainer Parent { get; set; }

        public string ChannelPath { get; set; }

        /// <summary>
        /// The first channel of the DTM.
        /// </summary>
        public IFdtChannel Channel
        {
            // Throws when the DTM is not an IDtmChannel or has no channel.
            get { return ((IDtmChannel)Fdt12XDtmObject).GetChannels()[0]; }
        }

        private void Print(string text)
        {
            m_LastEvent = DateTime.Now;
            Console.WriteLine("  [{0}] {1}", m_Tag, text);
        }

        private void DataItem_Changed(DataItem item)
        {
            if (s_PrintedItems.Contains(item.Name))
            {
                Print(item.Name + " = " + item.ValueString);
            }
        }

        /// <summary>
        /// Waits until the DTM was quiet for the given time (at most max ms).
        /// </summary>
        public void WaitQuiet(int quiet, int max)
        {
            DateTime end = DateTime.Now.AddMilliseconds(max);
            // The clock starts at the call, so earlier messages do not shorten the wait. With
            // quiet 500 and messages printed at 100 and 300 ms, the loop ends at about 800 ms, or
            // at max if that comes first.
            m_LastEvent = DateTime.Now;
            while (DateTime.Now < end && (DateTime.Now - m_LastEvent).TotalMilliseconds < quiet)
            {
                Thread.Sleep(20);
            }
        }
        #endregion

        #region IDtmContainerFdt1
        public DTMStateMachineEnum DtmState { get; private set; }

        public DTMStateEnum ExternalDtmState { get; private set; }

        public string DtmParameterXml { get; set; }

        public IDtm Fdt12XDtmObject { get; private set; }

        public IEventLoggingAspect EventLoggingAspect
        {
            get { return null; }
        }

        public IIocContainer IocContainer
        {
            get { return Program.Aspects.IocContainer; }
        }

        public ISettings Settings
        {
            get { return Program.Aspects.Settings; }
        }

        public void StartNewDtm(IDtmData dtmData)
        {
            // Passes on the current state, so starting the DTM leaves the state unchanged.
            StartNewDtm(dtmData, DtmState, null);
        }

        /// <summary>
        /// Gives the DTM its environment and a new data set.
        /// </summary>
        public void StartNewDtm(IDtmData dtmData, DTMStateMachineEnum dtmState, FDTVersion fdtVersion)
        {
            Environment();
            Fdt12XDtmObject.InitNew("");
            DtmState = dtmState;
        }

        public void LoadDtm(IDtmData dtmData)
        {
            LoadDtm(dtmData, DtmState, null);
        }

        /// <summary>
        /// Gives the DTM its environment and the saved data set (DtmParameterXml).
        /// </summary>
        public void LoadDtm(IDtmData dtmData, DTMStateMachineEnum dtmState, FDTVersion fdtVersion)
        {
            Environment();
            // InitNew runs before SetParameters, so the saved data set is applied on top of a
            // fresh one.
            Fdt12XDtmObject.InitNew("");
            ((IDtmParameter)Fdt12XDtmObject).SetParameters("FDT", DtmParameterXml);
            DtmState = dtmState;
        }

        private void Environment()
        {
            IDtm2 dtm2 = Fdt12XDtmObject as IDtm2;
            if (dtm2 != null)
            {
                dtm2.SetSystemGuiLabel(m_Tag);
                // IDtm2 DTMs also get the tag as GUI label and a frame info XML; other DTMs get
                // only the system tag and this container.
                dtm2.Environment2(SystemTag, this, "<FDT><FrameInfo name=\"Frame\"/></FDT>");
            }
            else
            {
                Fdt12XDtmObject.Environment(SystemTag, this);
            }
        }

        public string GetDtmTag()
        {
            return m_Tag;
        }

        public void SetDtmTag(string newTag, bool informDtm)
        {
            m_Tag = newTag;
            // The DTM learns of the new tag only when informDtm is set and it is an IDtm2.
            if (informDtm && Fdt12XDtmObject is IDtm2)
            {
                ((IDtm2)Fdt12XDtmObject).SetSystemGuiLabel(newTag);
            }
        }

        public BusAddress[] GetBusAddress(bool returnCachedAddress, bool updateDtmParametersFirst)
        {
            // The container keeps no bus addresses: none are returned, and SetBusAddress drops
            // what it is given.
            return new BusAddress[0];
        }

        public void SetBusAddress(BusAddress busAddress)
        {
        }

        public void SetDtmLanguage(CultureInfo culture)
        {
            Fdt12XDtmObject.SetLanguage(culture.LCID);
        }

        public bool IsDirty()
        {
            return m_SaveRequested;
        }

        /// <summary>
        /// Keeps the DTM's FDT parameter XML as its saved data set.
        /// </summary>
        public void SaveDtm()
        {
            // The parameters fetched in "FDT" format become the data set that LoadDtm later
            // applies, and the dirty flag is cleared.
            DtmParameterXml = ((IDtmParameter)Fdt12XDtmObject).GetParameters("FDT");
            m_SaveRequested = false;
        }

        public bool SaveRequest(string systemTag)
        {
            m_SaveRequested = true;
            // With a delay scope open, the request only sets the flag, and StopDelaySaveRequests
            // saves once the last scope closes. Success is always reported.
            if (m_SaveDelays.Count == 0)
            {
                SaveDtm();
            }
            return true;
        }

        /// <summary>
        /// A communication DTM connects to its hardware; the channel is only needed by device DTMs.
        /// </summary>
        public void SetDtmOnline(ICommChannelContainer commChannelContainer)
        {
            // The cast throws for a DTM that is not a CommDTM; the channel container argument is
            // not used.
            CommDTM commDtm = (CommDTM)Fdt12XDtmObject;
            Print("online: " + commDtm.GoOnline());
        }

        public void SetDtmOffline(bool forced)
        {
            CommDTM commDtm = (CommDTM)Fdt12XDtmObject;
            Print("offline: " + commDtm.GoOffline());
        }

        public void StartChannelActiveX(string functionId, XmlElement xmlData, IFdtChannel channel, bool modal, bool noInitialize, string optionalInvokeId)
        {
            // The function id and channel path go into an FDT FunctionCall, which is handled as if
            // the DTM had asked for that dialog; the other arguments are not used.
            OpenDialogActiveXControlRequest(SystemTag, "<FDT><FunctionCall functionId=\"" + functionId + "\" channelPath=\"" + channel.GetChannelPath() + "\"/></FDT>");
        }

        public XmlDocument ValidateXmlData(string xml, out XmlNamespaceManager namespaceManager)
        {
            var document = new XmlDocument();
            // The XML is only parsed; no schema check takes place. The prefix "x" is bound to the
            // root's namespace so callers can query with it.
            document.LoadXml(xml);
            namespaceManager = new XmlNamespaceManager(document.NameTable);
            namespaceManager.AddNamespace("x", document.DocumentElement.NamespaceURI);
            return document;
        }

        public Guid StartDelaySaveRequests(object obj, string description = null)
        {
            Guid id = Guid.NewGuid();
            // The description is stored only as the map value; the returned id is what
            // StopDelaySaveRequests needs.
            m_SaveDelays[id] = description;
            return id;
        }

        public void StopDelaySaveRequests(Guid refId)
        {
            m_SaveDelays.Remove(refId);
            // Removing an unknown id changes nothing, but a pending save still runs if no scope is
            // left open.
            if (m_SaveDelays.Count == 0 && m_SaveRequested)
            {
                SaveDtm();
            }
        }

        public void CloseAllOpenedUserInterfaces(bool forced)
        {
        }

        /// <summary>
        /// Releases the DTM and takes it out of the project.
        /// </summary>
        public void DisposeRequest(bool forced, bool callPrepareToRelease)
        {
            if (callPrepareToRelease)
            {
                // The forced flag changes nothing, and the container leaves the project whether or
                // not PrepareToRelease runs.
                Fdt12XDtmObject.PrepareToRelease();
            }
            FdtProject.Remove(this);
        }

        public void CheckAndFinalizeContainer()
        {
            if (m_SaveRequested)
            {
                SaveDtm();
            }
        }

        public void WaitWhileDisposing()
        {
            // Returns only after each DTM handed out by GetDtmForSystemTag has been released
            // again.
            while (m_Locks > 0)
            {
                Thread.Sleep(10);
            }
        }
        #endregion

        #region IDtmEvents, IFdtActiveX, IFdtChannelScanEvents
        public void OnErrorMessage(string systemTag, string errorMessage)
        {
            Print("message: " + errorMessage);
        }

        public void OnOnlineStateChanged(string systemTag, string onlineState)
        {
            Print("online state: " + onlineState);
        }

        public bool OpenDialogActiveXControlRequest(string systemTag, string uiFunctionCall)
        {
            Print("dialog requested: " + uiFunctionCall);
            // The DTM is passed as a CommDTM, which is null for other DTM types.
            Program.OpenGui(Fdt12XDtmObject as CommDTM, uiFunctionCall);
            return true;
        }

        public void OnScanResponse(string invokeId, string response)
        {
            lock (m_ScanResponses)
            {
                List<string> responses;
                if (!m_ScanResponses.TryGetValue(invokeId, out responses))
                {
                    m_ScanResponses[invokeId] = responses = new List<string>();
                }
                responses.Add(response);
                // PulseAll wakes WaitScanResponse, which waits on this same object.
                Monitor.PulseAll(m_ScanResponses);
            }
        }

        /// <summary>
        /// Waits for the final scan response of the invoke id; the provisional ones are counted.
        /// </summary>
        public string WaitScanResponse(string invokeId, int timeout, out int provisional)
        {
            DateTime end = DateTime.Now.AddMilliseconds(timeout);
            lock (m_ScanResponses)
            {
                List<string> responses = null;
                // A response counts as final when it contains the text "final" in quotes.
                // Monitor.Wait releases the lock for up to 100 ms so OnScanResponse can add
                // responses, and the condition is checked again until the deadline.
                while (DateTime.Now < end && !(m_ScanResponses.TryGetValue(invokeId, out responses) && responses.Any(r => r.Contains("\"final\""))))
                {
                    Monitor.Wait(m_ScanResponses, 100);
                }
                provisional = responses == null ? 0 : responses.Count(r => !r.Contains("\"final\""));
                // Returns null when no final response arrived before the deadline; the provisional
                // count is set either way.
                return responses == null ? null : responses.FirstOrDefault(r => r.Contains("\"final\""));
            }
        }
        #endregion

        #region IFdtTopology
        public string GetChildNodes(string systemTag)
        {
            FdtContainer parent = FdtProject.Find(systemTag);
            // The children are the containers whose Parent is the container found for the system
            // tag.
            return new XElement("FDT", FdtProject.Children(parent).Select(c => new XElement("DtmDevice",
                new XAttribute("systemTag", c.SystemTag), new XAttribute("channelPath", c.ChannelPath ?? "")))).ToString();
        }

        public IDtm GetDtmForSystemTag(string systemTag)
        {
            FdtContainer container = FdtProject.Find(systemTag);
            // Raises the lock count of the found container, not this one's, and WaitWhileDisposing
            // waits for that count to drop.
            Interlocked.Increment(ref container.m_Locks);
            return container.Fdt12XDtmObject;
        }

        public bool ReleaseDtmForSystemTag(string systemTag)
        {
            FdtContainer container = FdtProject.Find(systemTag);
            // Returns false only when the count drops below zero, that is, on a release without a
            // matching get.
            return Interlocked.Decrement(ref container.m_Locks) >= 0;
        }
        #endregion
    }
}
