/*
 * Defines the business-object base of a DTM and the small types it hands to the FDT frame. BaseBo
 * holds its data items, functions and print menus, plus a language table loaded from an assembly
 * resource. Data items are kept both by object id and in the order they were added.
 * InitializeDataset loads the language first and then lets the derived class fill the dataset
 * through OnInitializeDataset, AddDataItem, AddFunction and AddPrintMenu. The stored items then
 * feed the FDT XML strings, GUI writes, resets and the change event, while InformationInfo builds
 * the DtmInfo XML from the abstract Dtm properties.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using CWBaseDefinitions;
using CWGenericBase;
using SELBERO.DTM.Communication;
using SELBERO.DTM.DataItems;
using SELBERO.DTM.DeviceDescription;
using SELBERO.DTM.Dtm;
using SELBERO.DTM.Functions;
using SELBERO.DTM.Printing;

namespace SELBERO.DTM.BusinessObject
{
    /// <summary>
    /// Kind of a DTM on a bus; the names used by the DTMs share one value.
    /// </summary>
    public enum enumCommunicationType
    {
        CommunicationDevice,
        Other = CommunicationDevice
    }

    /// <summary>
    /// A bus category (FDT protocol id) the DTM supports.
    /// </summary>
    public class DeviceBusCategory
    {
        public DeviceBusCategory(string guid, string name, enumCommunicationType type)
        {
            Guid = guid;
            Name = name;
            CommunicationType = type;
        }

        public string Guid { get; private set; }

        public string Name { get; private set; }

        public enumCommunicationType CommunicationType { get; private set; }
    }

    /// <summary>
    /// The DTM information the frame asks for (FDT DtmInfo).
    /// </summary>
    public class InformationInfo
    {
        private readonly XElement m_Info = new XElement("DtmInfo");
        /// <summary>
        /// m_Schemas is placed inside m_Info at construction, so schema paths added later still
        /// appear in ToString.
        /// </summary>
        private readonly XElement m_Schemas = new XElement("SchemaPaths");

        internal InformationInfo(string name, string vendor, string mainVersion, string version, DateTime date, string description, IList<DeviceBusCategory> categories)
        {
            // The date is written as yyyy-MM-dd, and each bus category becomes one BusCategory
            // element.
            m_Info.Add(new XAttribute("name", name), new XAttribute("vendor", vendor), new XAttribute("mainVersion", mainVersion),
                new XAttribute("version", version), new XAttribute("date", date.ToString("yyyy-MM-dd")), new XAttribute("description", description),
                new XElement("BusCategories", categories.Select(c => new XElement("BusCategory", new XAttribute("busCategory", c.Guid),
                    new XAttribute("name", c.Name), new XAttribute("type", c.CommunicationType)))), m_Schemas);
        }

        public void AddSchemaPath(string busCategoryGuid, string path)
        {
            m_Schemas.Add(new XElement("SchemaPath", new XAttribute("busCategory", busCategoryGuid), new XAttribute("path", path)));
        }

        public override string ToString()
        {
            // Each call wraps the info in a fresh FDT root and serialises it anew.
            return new XElement("FDT", m_Info).ToString();
        }
    }

    /// <summary>
    /// Business object of a DTM: its data items, functions, print tree and language texts.
    /// </summary>
    public abstract class BaseBo
    {
        #region Fields
        /// <summary>
        /// Lookup by ObjectId; m_DataItemOrder keeps the order of adding, which saving, resets and
        /// name lookup use.
        /// </summary>
        private readonly Dictionary<int, DataItem> m_DataItems = new Dictionary<int, DataItem>();
        private readonly List<DataItem> m_DataItemOrder = new List<DataItem>();
        private readonly List<BaseFunction> m_Functions = new List<BaseFunction>();
        private readonly List<PrintRootMenu> m_PrintMenus = new List<PrintRootMenu>();
        /// <summary>
        /// Language texts; every access takes a lock on the table itself.
        /// </summary>
        private readonly Dictionary<string, string> m_Texts = new Dictionary<string, string>();
        #endregion

        protected BaseBo(string datapath, bool useOnlineDataset, bool useDeviceDataset)
            : this(datapath, useOnlineDataset, useDeviceDataset, "")
        {
        }

        protected BaseBo(string datapath, bool useOnlineDataset, bool useDeviceDataset, string deviceDescription)
        {
            DataPath = datapath;
        }

        #region Events
        /// <summary>Any data item of the DTM changed its value.</summary>
        public event Action<DataItem> DataItemChanged;
        #endregion

        #region Properties
        public string DataPath { get; private set; }

        public CommDTM DTMModule { get; internal set; }

        public CommunicationComm CommModule { get; internal set; }

        public CWTracer Tracer
        {
            get { return DTMModule.Tracer; }
        }

        public DeviceDescriptor DeviceDescriptor { get; private set; }

        /// <summary>True while the DTM is connected to its device.</summary>
        public bool IsCommunicationSet
        {
            get { return CommModule.IsOnline; }
        }

        public IEnumerable<DataItem> DataItems
        {
            get { return m_DataItemOrder; }
        }

        public IEnumerable<BaseFunction> Functions
        {
            get { return m_Functions; }
        }

        protected abstract string DtmDescription { get; }

        protected abstract string DtmName { get; }

        protected abstract string DtmVendorName { get; }

        protected abstract string DtmMainVersion { get; }

        protected abstract string DtmVersion { get; }

        protected abstract DateTime DtmVersionDate { get; }

        protected abstract IList<DeviceBusCategory> DtmBusCategoryList { get; }
        #endregion

        #region Overridables
        /// <summary>
        /// Called by GetInformationXml after the info is built, for example to add schema paths.
        /// </summary>
        public virtual void GetDtmInformation(InformationInfo dtminfo)
        {
        }

        protected abstract void OnInitializeDataset(DeviceDescriptor devdesc);

        /// <summary>
        /// Writes a value from the UI or frame; each write acts, the same value again included, and runs
        /// the item's UI handler.
        /// </summary>
        public virtual bool WriteGUIValue(DATASET enDataSet, int objectId, object value)
        {
            DataItem item;
            // An unknown object id returns false; a known one returns true whether or not the
            // value was taken.
            if (!m_DataItems.TryGetValue(objectId, out item))
            {
                return false;
            }
            if (item.SetObjectValue(value, false, true))
            {
                // The UI handler runs only when SetObjectValue reports success.
                item.OnUIItemChanged();
            }
            return true;
        }
        #endregion

        #region Dataset
        internal void InitializeDataset()
        {
            // The language table is loaded first so that OnInitializeDataset can use
            // GetLangString.
            LoadLanguage();
            // Example: DtmName "Dev" gives Help\Dev_$(LCID).chm under DataPath as the help
            // pattern, and Dev_409.chm as the second path passed on.
            string help = Path.Combine(Path.Combine(DataPath, "Help"), DtmName + "_$(LCID).chm");
            DeviceDescriptor = new DeviceDescriptor(DtmName, DtmName + ".png", help, help.Replace("$(LCID)", "409"));
            OnInitializeDataset(DeviceDescriptor);
        }

        protected void AddFunction(BaseFunction function)
        {
            m_Functions.Add(function);
        }

        protected void AddDataItem(DataItem item)
        {
            item.BOModule = this;
            // A second item with the same ObjectId replaces the first in the id lookup, but both
            // stay in the ordered list.
            m_DataItems[item.ObjectId] = item;
            m_DataItemOrder.Add(item);
        }

        protected void AddPrintMenu(PrintRootMenu menu)
        {
            m_PrintMenus.Add(menu);
        }

        /// <summary>
        /// Names the data items that hold the variable being validated and the last one that failed;
        /// no variable is validated here.
        /// </summary>
        protected void SetValidationVariables(int validateVariable, int lastValidationFailVariable)
        {
        }

        public DataItem GetDataItem(Enum variable)
        {
            DataItem item;
            // The enum value is taken as the object id; an unknown id gives null.
            m_DataItems.TryGetValue(Convert.ToInt32(variable, CultureInfo.InvariantCulture), out item);
            return item;
        }

        public DataItem<T> GetDataItem<T>(Enum variable)
        {
            // A null item passes through the cast; an item of another value type throws
            // InvalidCastException.
            return (DataItem<T>)GetDataItem(variable);
        }

        public DataItem GetDataItem(string name)
        {
            // Linear search in which the first item added with that name wins.
            return m_DataItemOrder.FirstOrDefault(i => i.Name == name);
        }

        /// <summary>
        /// Resets the saved values to their defaults and tells the user with the given message text.
        /// </summary>
        protected void ResetAllValuesToDefault(string msgVarName)
        {
            // Only persistent items are reset. The message is then sent through OnErrorMessage,
            // using its language text or the name itself when there is none.
            foreach (DataItem item in m_DataItemOrder.Where(i => i.IsPersistent))
            {
                item.ResetToDefault();
            }
            DTMModule.Events.OnErrorMessage(GetLangString(msgVarName, msgVarName));
        }

        internal void ResetOfflineValues()
        {
            // Resets only the items marked to reset their offline value on disconnect.
            foreach (DataItem item in m_DataItemOrder.Where(i => i.ResetOfflineValueOnDisconnect))
            {
                item.ResetToDefault();
            }
        }

        internal void NotifyDataItemChanged(DataItem item, bool save)
        {
            // Handlers run first; a save is requested from the frame only when asked for and when
            // a container is set.
            DataItemChanged?.Invoke(item);
            if (save && DTMModule.FdtContainer != null)
            {
                DTMModule.FdtContainer.SaveRequest(DTMModule.SystemTag);
            }
        }
        #endregion

        #region Language, messages, dialogs
        /// <summary>
        /// Text of a language table entry (keyed by the VAR name) in the current language.
        /// </summary>
        public string GetLangString(string name, string defaultText = null)
        {
            string text;
            lock (m_Texts)
            {
                if (m_Texts.TryGetValue(name, out text))
                {
                    return text;
                }
            }
            // With no entry, the default text is returned, or the name itself when no default is
            // given.
            return defaultText ?? name;
        }

        /// <summary>
        /// Loads the DTM assembly's language table "Language.&lt;LCID hex&gt;.txt" (lines Name=Text),
        /// or the English one when the language has none.
        /// </summary>
        internal void LoadLanguage()
        {
            var assembly = GetType().Assembly;
            string[] names = assembly.GetManifestResourceNames();
            // The language id is matched in hex: 1031 gives "Language.407.txt". When no resource
            // name ends that way, the one ending "Language.409.txt" is used.
            string resource = names.FirstOrDefault(n => n.EndsWith("Language." + DTMModule.LanguageId.ToString("X") + ".txt", StringComparison.OrdinalIgnoreCase))
                ?? names.FirstOrDefault(n => n.EndsWith("Language.409.txt", StringComparison.OrdinalIgnoreCase));
            lock (m_Texts)
            {
                // The table is cleared even when no resource exists, which leaves every lookup to
                // its default.
                m_Texts.Clear();
                if (resource == null)
                {
                    return;
                }
                using (var reader = new StreamReader(assembly.GetManifestResourceStream(resource), Encoding.UTF8))
                {
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        int pos = line.IndexOf('=');
                        // A line is split at its first '=', so "Title=A=B" maps Title to "A=B".
                        // Lines with no '=' or starting with one are skipped, and a later
                        // duplicate key wins.
                        if (pos > 0)
                        {
                            // The two characters \n in a text become a line break.
                            m_Texts[line.Substring(0, pos)] = line.Substring(pos + 1).Replace("\\n", "\n");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sends the message text (with {0} replaced by arg) to the frame.
        /// </summary>
        public void ErrorMessage(string msgVarName, string arg)
        {
            // The default text appends " {0}", so the argument is still shown when the table has
            // no entry.
            DTMModule.Events.OnErrorMessage(string.Format(CultureInfo.InvariantCulture, GetLangString(msgVarName, msgVarName + " {0}"), arg));
        }

        /// <summary>
        /// Asks the frame to open the GUI of the given function as a modal dialog.
        /// </summary>
        public void OpenModalDialog(int functionId)
        {
            // First throws InvalidOperationException when no function has the id.
            DTMModule.OpenDialog(m_Functions.First(f => f.Id == functionId));
        }
        #endregion

        #region FDT XML
        internal string GetInformationXml()
        {
            var info = new InformationInfo(DtmName, DtmVendorName, DtmMainVersion, DtmVersion, DtmVersionDate, DtmDescription, DtmBusCategoryList);
            // The derived class can add to the info before it is serialised.
            GetDtmInformation(info);
            return info.ToString();
        }

        internal string GetFunctionsXml()
        {
            // Only visible functions are listed. A function without a menu label takes the DTM
            // name, and a missing prog id becomes an empty attribute.
            return new XElement("FDT", new XElement("Functions", m_Functions.Where(f => f.IsVisible).Select(f => new XElement("Function",
                new XAttribute("functionId", f.Id), new XAttribute("label", f.MenuLabel == null ? DtmName : GetLangString(f.MenuLabel.ToString(), f.MenuLabel.ToString())),
                new XAttribute("progId", f.GuiProgId ?? ""))))).ToString();
        }

        /// <summary>
        /// The print tree as text.
        /// </summary>
        public string Print()
        {
            var text = new StringBuilder();
            foreach (PrintRootMenu menu in m_PrintMenus)
            {
                // All root menus write into one builder, in the order they were added.
                menu.Print(this, text, "");
            }
            return text.ToString();
        }

        /// <summary>
        /// The FDT parameter XML: the device tag and the saved data items.
        /// </summary>
        internal string GetParameterXml()
        {
            XNamespace fdt = "x-schema:FDTDataTypesSchema.xml";
            // The device tag comes from the first item marked as the Tag extension, and is empty
            // when none is.
            DataItem tag = m_DataItemOrder.FirstOrDefault(i => i.ExtensionVariable == enumExtensionVariable.Tag);
            return new XElement("FDT", new XAttribute(XNamespace.Xmlns + "fdt", fdt.NamespaceName),
                new XElement("DtmDevice", new XAttribute(fdt + "tag", tag == null ? "" : tag.ValueString),
                    new XElement("DataSet", m_DataItemOrder.Where(i => i.IsPersistent).Select(i => new XElement("Variable",
                        new XAttribute("name", i.Name), new XAttribute("value", i.ValueString)))))).ToString();
        }

        internal bool SetParameterXml(string xml)
        {
            // Descendants matches Variable elements without a namespace, as GetParameterXml writes
            // them; unknown and non-persistent names are skipped.
            foreach (XElement variable in XDocument.Parse(xml).Descendants("Variable"))
            {
                DataItem item = GetDataItem((string)variable.Attribute("name"));
                if (item != null && item.IsPersistent)
                {
                    item.SetObjectValue((string)variable.Attribute("value"), true);
                }
            }
            // Returns true for any XML that parses; XDocument.Parse throws on malformed text.
            return true;
        }
        #endregion
    }
}
