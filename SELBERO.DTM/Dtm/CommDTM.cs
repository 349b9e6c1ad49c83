/*
 * Answers the frame's FDT calls for a communication DTM, passing most of them to the business
 * object and the rest to the communication module and the channels. A subclass calls
 * InitializeComponents to link the communication module and the business object to this DTM and to
 * each other. It adds its channels with AddChannel from InitializeChannels, which runs when the
 * frame calls Environment or Environment2. Those calls store the system tag and container that the
 * topology, the events, the online reports and OpenDialog read later. Online state changes come
 * back from the communication module and are passed to the frame as text, and PrepareToRelease
 * disconnects, releases the module and stops the job manager.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using CodeWrights.JobManager;
using CWGenericBase;
using Jigfdt.Fdt100;
using SELBERO.DTM.BusinessObject;
using SELBERO.DTM.Communication;
using SELBERO.DTM.Functions;

namespace SELBERO.DTM.Dtm
{
    /// <summary>
    /// Base of a communication DTM: serves the FDT 1.x calls of the frame and joins the business object,
    /// the communication module and the channels.
    /// </summary>
    public abstract class CommDTM : CWBaseDTM, IDtm2, IDtmInformation2, IDtmParameter, IDtmChannel
    {
        #region Fields
        private readonly List<BaseChannel> m_Channels = new List<BaseChannel>();
        #endregion

        protected CommDTM()
        {
            // Language id used until the frame calls SetLanguage.
            LanguageId = 0x409;
            Topology = new DtmTopology(this);
            Delegates = new DtmDelegates();
            Events = new DtmEvents(this);
            JobManager = new clsJobManager();
        }

        #region Properties
        public BaseBo BOModule { get; private set; }

        public CommunicationComm CommModule { get; private set; }

        public DtmTopology Topology { get; private set; }

        public DtmDelegates Delegates { get; private set; }

        public DtmEvents Events { get; private set; }

        public clsJobManager JobManager { get; private set; }

        public int LanguageId { get; private set; }

        public string SystemGuiLabel { get; private set; }

        /// <summary>Folder of the DTM assembly.</summary>
        public string DtmDataPath
        {
            get { return Path.GetDirectoryName(GetType().Assembly.Location); }
        }
        #endregion

        #region Components and channels
        protected bool InitializeComponents(CommunicationComm comm, BaseBo bo)
        {
            // These links must be set before the frame's first call, since nearly every interface
            // method reaches BOModule or CommModule through them.
            CommModule = comm;
            BOModule = bo;
            comm.DTMModule = this;
            comm.BOModule = bo;
            bo.DTMModule = this;
            bo.CommModule = comm;
            return true;
        }

        protected virtual bool InitializeChannels(string deviceName)
        {
            return true;
        }

        protected void AddChannel(BaseChannel channel)
        {
            m_Channels.Add(channel);
        }

        public IEnumerable<BaseChannel> GetChannels()
        {
            return m_Channels;
        }

        IFdtChannel[] IDtmChannel.GetChannels()
        {
            // The frame gets a copy of the channels in the order they were added.
            return m_Channels.ToArray<IFdtChannel>();
        }
        #endregion

        #region IDtm
        public bool Environment(string systemTag, IFdtContainer container)
        {
            // FDT entry point without frame information; it behaves like Environment2 with an
            // empty frameInfo, which that method does not use.
            return Environment2(systemTag, container, "");
        }

        public bool Environment2(string systemTag, IFdtContainer container, string frameInfo)
        {
            SystemTag = systemTag;
            FdtContainer = container;
            // Channels are created only here, once the container is known, with the label the
            // frame gave earlier through SetSystemGuiLabel, or null if it gave none.
            return InitializeChannels(SystemGuiLabel);
        }

        public bool SetSystemGuiLabel(string systemGuiLabel)
        {
            SystemGuiLabel = systemGuiLabel;
            return true;
        }

        /// <summary>
        /// Builds the data set with its default values.
        /// </summary>
        public bool InitNew(string deviceType)
        {
            // The device type named by the frame is not used; the business object builds its data
            // set with default values.
            BOModule.InitializeDataset();
            return true;
        }

        /// <summary>
        /// Loads the language table of the language and tells the DTM's parts.
        /// </summary>
        public bool SetLanguage(int languageId)
        {
            // The id is stored before the business object reloads its language, and subscribers of
            // DelegateLanguageChanged are told last.
            LanguageId = languageId;
            BOModule.LoadLanguage();
            Delegates.DelegateLanguageChanged?.Invoke(languageId);
            return true;
        }

        public string GetFunctions(string operationState)
        {
            return BOModule.GetFunctionsXml();
        }

        public bool SetCommunication(IFdtCommunication communication)
        {
            // Returns true only when the frame passes null; any communication object is refused.
            return communication == null;
        }

        public bool PrepareToRelease()
        {
            // Only DeviceReady counts as online, so a module that is connecting or disconnecting
            // gets no disconnect; Release follows the disconnect, and the job manager is stopped
            // last.
            if (CommModule.IsOnline)
            {
                CommModule.DisconnectRequest();
            }
            CommModule.Release();
            JobManager.Stop();
            return true;
        }
        #endregion

        #region Online
        /// <summary>
        /// Connects the communication module to its hardware.
        /// </summary>
        public bool GoOnline()
        {
            // Short-circuits when already DeviceReady; any other state starts a connect request on
            // the module.
            return CommModule.IsOnline || CommModule.ConnectRequest();
        }

        public bool GoOffline()
        {
            return CommModule.DisconnectRequest();
        }

        internal void OnOnlineStateChanged(enumOnlineState state)
        {
            // Indexed by the enum value, which the aliases share: DeviceOffline and Offline are 0
            // and give "offline", DeviceReady and Online are 3 and give "online". The frame hears
            // nothing when its container lacks IDtmEvents.
            string[] names = { "offline", "connecting", "connected", "online", "disconnecting" };
            IDtmEvents events = FdtContainer as IDtmEvents;
            if (events != null)
            {
                events.OnOnlineStateChanged(SystemTag, names[(int)state]);
            }
        }

        internal void OpenDialog(BaseFunction function)
        {
            IFdtActiveX activeX = FdtContainer as IFdtActiveX;
            if (activeX != null)
            {
                // Builds an unformatted FDT FunctionCall document; a function without GuiProgId
                // sends an empty progId.
                activeX.OpenDialogActiveXControlRequest(SystemTag, new XElement("FDT", new XElement("FunctionCall",
                    new XAttribute("functionId", function.Id), new XAttribute("progId", function.GuiProgId ?? ""))).ToString(SaveOptions.DisableFormatting));
            }
        }
        #endregion

        #region IDtmInformation, IDtmParameter
        public string GetInformation(string request)
        {
            return BOModule.GetInformationXml();
        }

        /// <summary>
        /// The device identification of the DTM for a bus category.
        /// </summary>
        public string GetDeviceIdentificationInformation(string request, string protocolId)
        {
            // Reads the DtmInfo element directly under the root of the business object's
            // information XML; its vendor, name and version attributes must all be present, since
            // an XAttribute cannot take a null value.
            XElement info = XElement.Parse(BOModule.GetInformationXml()).Element("DtmInfo");
            // A null protocolId gives an empty busCategory; the request string is not used.
            return new XElement("FDT", new XElement("DeviceIdentification", new XAttribute("busCategory", protocolId ?? ""),
                new XAttribute("manufacturer", (string)info.Attribute("vendor")), new XAttribute("deviceType", (string)info.Attribute("name")),
                new XAttribute("softwareRevision", (string)info.Attribute("version")))).ToString();
        }

        public string GetParameters(string parameterPath)
        {
            return BOModule.GetParameterXml();
        }

        public bool SetParameters(string parameterPath, string xmlDocument)
        {
            return BOModule.SetParameterXml(xmlDocument);
        }
        #endregion
    }

    /// <summary>
    /// The frame's topology as the DTM sees it.
    /// </summary>
    public class DtmTopology
    {
        private readonly CWBaseDTM m_Dtm;

        internal DtmTopology(CWBaseDTM dtm)
        {
            m_Dtm = dtm;
        }

        private IFdtTopology Frame
        {
            // Each call casts the container again, so Environment must have run with a container
            // implementing IFdtTopology, or the cast throws.
            get { return (IFdtTopology)m_Dtm.FdtContainer; }
        }

        public IDtm GetDtmForSystemTag(string systemTag)
        {
            return Frame.GetDtmForSystemTag(systemTag);
        }

        public void ReleaseDtmForSystemTag(string systemTag)
        {
            Frame.ReleaseDtmForSystemTag(systemTag);
        }

        /// <summary>
        /// System tags of the children under one channel of the parent, or null when it has none.
        /// </summary>
        public void GetChildNodes(string parentSystemTag, string channelPath, ref string[] childSystemTags)
        {
            // Matches DtmDevice elements at any depth by channelPath; children on Ch1 and Ch2
            // asked for Ch2 give only the Ch2 tags, and no match gives null instead of an empty
            // array.
            string[] children = XElement.Parse(Frame.GetChildNodes(parentSystemTag)).Descendants("DtmDevice")
                .Where(d => (string)d.Attribute("channelPath") == channelPath).Select(d => (string)d.Attribute("systemTag")).ToArray();
            childSystemTags = children.Length == 0 ? null : children;
        }
    }

    /// <summary>
    /// Delegates the DTM's parts subscribe to.
    /// </summary>
    public class DtmDelegates
    {
        public DelegateLanguageChanged DelegateLanguageChanged { get; set; }
    }

    /// <summary>
    /// Messages of the DTM to the frame.
    /// </summary>
    public class DtmEvents
    {
        private readonly CWBaseDTM m_Dtm;

        internal DtmEvents(CWBaseDTM dtm)
        {
            m_Dtm = dtm;
        }

        public void OnErrorMessage(string message)
        {
            // Error messages are dropped when no container is set yet or it does not implement
            // IDtmEvents.
            IDtmEvents events = m_Dtm.FdtContainer as IDtmEvents;
            if (events != null)
            {
                events.OnErrorMessage(m_Dtm.SystemTag, message);
            }
        }
    }
}
