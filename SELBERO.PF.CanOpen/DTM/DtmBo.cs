/*
 * Provides the cross-process business object of a CANopen communication DTM. It reports its
 * identity, the two supported bus categories and an optional XML schema folder to the host.
 * OnInitializeDataset registers the UI functions, every data item and the print menu tree in one
 * pass. Items that other items take in their constructors are created first, because they are
 * passed in as objects. The channel class later fetches some of these items by id, such as the
 * master node id, the DTM list and the set-child-node-id button. Language changes keep the
 * localized help file name current, and WriteGUIValue adds a reset-to-defaults step for the
 * default button.
 */
using System;
using System.Reflection;
using System.IO;
using System.Collections.Generic;
using CWGenericBase;
using System.Runtime.InteropServices;
using SELBERO.DTM.BusinessObject;
using SELBERO.PF.CanOpen.Dtm.Communication;
using SELBERO.PF.CanOpen.Dtm.DataItems;
using SELBERO.DTM.DataItems;
using SELBERO.DTM.Functions;
using SELBERO.DTM.Printing;
using SELBERO.DTM.General;
using SELBERO.DTM.DeviceDescription;
using FSCanCommunication;

namespace SELBERO.PF.CanOpen.DTM
{
    /// <summary>
    /// Cross process part for Device DTM. This objects remains even in OFFLINE mode.
    /// </summary>
    [ComVisible(false)]
    public class DtmBo : BaseBo
    {
        /// <summary>Bus category list.</summary>
        private List<DeviceBusCategory> m_DtmBusCategoryList;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="datapath">Path for data</param>
        public DtmBo(string datapath)
            : base(datapath, false, false)
        {
            // The list is built once per instance and DtmBusCategoryList hands it out. Both
            // categories are registered as communication devices. The first id is also the folder
            // name used for the schema lookup in GetDtmInformation.
            m_DtmBusCategoryList = new List<DeviceBusCategory>();
            m_DtmBusCategoryList.Add(new DeviceBusCategory("9A8863B0-AF3D-4107-A21E-93344CC6C6B0", "ZenriVik", enumCommunicationType.CommunicationDevice));
            m_DtmBusCategoryList.Add(new DeviceBusCategory("5ACF9421-8950-4d76-845D-0DBA019A4944", "CANopen", enumCommunicationType.CommunicationDevice));
        }

        /// <summary>
        /// Gets Description.
        /// </summary>
        protected override string DtmDescription
        {
            // The text comes from the language strings with an empty fallback. OnInitializeDataset
            // seeds VarDeviceFunction with the same lookup, so both show the same label at init
            // time.
            get { return GetLangString(VAR.LabelDeviceDescription.ToString(), ""); }
        }

        /// <summary>
        /// Gets Name.
        /// </summary>
        protected override string DtmName
        {
            get { return "CANopen Communication"; }
        }

        /// <summary>
        /// Gets VendorName.
        /// </summary>
        protected override string DtmVendorName
        {
            get { return "Contoso Automation"; }
        }

        /// <summary>
        /// Gets the main version.
        /// </summary>
        protected override string DtmMainVersion
        {
            get { return "1.1.0"; }
        }

        /// <summary>
        /// Gets Version.
        /// </summary>
        protected override string DtmVersion
        {
            // VarDtmVersion in OnInitializeDataset repeats this literal separately, so changing
            // one needs the other changed too.
            get { return "1.1.0.3"; }
        }

        /// <summary>
        /// Gets VersionDate.
        /// </summary>
        protected override DateTime DtmVersionDate
        {
            // The same constant seeds VarDtmBuildDate, converted to a short date string.
            get { return DtmConsts.CDEV_DATE; } 
        }

        /// <summary>
        /// Gets the bus category list.
        /// </summary>
        protected override System.Collections.Generic.IList<DeviceBusCategory> DtmBusCategoryList
        {
            // Returns the field itself and not a copy, so anything that changes the returned list
            // changes what this object reports.
            get { return m_DtmBusCategoryList; }
        }

        /// <summary>
        /// This Funktion is called to provide information about the DTM.
        /// </summary>
        /// <param name="dtminfo">Where to store the information.</param>
        public override void GetDtmInformation(InformationInfo dtminfo)
        {
            // The base fills the general information first; the schema path is appended
            // afterwards.
            base.GetDtmInformation(dtminfo);
            // The folder sits beside the assembly file and is named after the first bus category
            // id, joined with a backslash.
            String path = Path.GetDirectoryName(Assembly.GetAssembly(this.GetType()).Location) + @"\FDTXMLSchemas\9A8863B0-AF3D-4107-A21E-93344CC6C6B0";
            // When the folder is absent, no schema path is added at all.
            if (Directory.Exists(path))
            {
                dtminfo.AddSchemaPath("9A8863B0-AF3D-4107-A21E-93344CC6C6B0", path);
            }
        }

        /// <summary>
        /// Creates the functions, data items and print menus of the DTM.
        /// </summary>
        /// <param name="devdesc">Device parameters.</param>
        protected override void OnInitializeDataset(DeviceDescriptor devdesc)
        {
            // Any exception in the whole setup is traced and swallowed. A failure midway leaves
            // only the functions and items added before it, and the language hook may never be
            // registered.
            try
            {
                Tracer.TraceIn();

                //GUI definition
                UIStandardFunction StandardFunction = new UIStandardFunction((int)enumFunctionTypes.UIStandard, "PFCanOpenDtm.ConfigurationControl", enumUIStandardType.Dynamic);
                // Ties the standard function's print output to DisplayParameter, the same name the
                // print root node uses further down.
                StandardFunction.PrintVariable = VAR.DisplayParameter;
                AddFunction(StandardFunction);
                AddFunction(new UIUserFunction((int)enumFunctionTypes.UIUser, "PFCanOpenDtm.MonitorControl", VAR.MenuMonitor));

                AddFunction(new UIUserFunction(DtmConsts.CFUNCID_ABOUT, "PFCanOpenDtm.AboutControl", VAR.LabelAbout));
                UIUserFunction setAddressFunction = new UIUserFunction(DtmConsts.CFUNCID_SETADDRESS, "PFCanOpenDtm.SetAddressControl", VAR.MenuSetDTMAddress);
                // Registered with the others but marked not visible.
                setAddressFunction.IsVisible = false;
                AddFunction(setAddressFunction);

                AddFunction(new ActionShowHelp((int)enumFunctionTypes.ActionShowHelp, this, VAR.MenuHelp, VAR.VarHelpFile));

                // DataItem definition
                DataItem<string> usbport = null;
                DataItem<string> usbportname = null;
                DataItem<string> usbportitems = null;
                AddDataItem(new DataItem<string>(VAR.VarDeviceName, devdesc.DeviceName, false));
                AddDataItem(new DataItem<string>(VAR.VarDevicePicture, devdesc.DevicePicture, false));
                AddDataItem(new DataItem<string>(VAR.VarValidateVariable, "", false));
                AddDataItem(new DataItem<string>(VAR.VarLastValidationFailVariable, "", false));
                // Called only after VarValidateVariable and VarLastValidationFailVariable exist,
                // with the set-address menu and button ids cast to int.
                SetValidationVariables((int)VAR.MenuSetDTMAddress, (int)VAR.ButtonSetDTM);
                AddDataItem(new DataItemHelpFileName(VAR.VarHelpFile, this));
                AddDataItem(new DataItem<string>(VAR.DisplayParameter, "", false));
                AddDataItem(new DataItem<string>(VAR.DisplayInformation, "", false));
                AddDataItem(new DataItem<string>(VAR.DisplayInformationDtm, "", false));
                
                // own device data
                AddDataItem(new DataItem<string>(VAR.VarDeviceGroup, devdesc.DeviceName, false));
                // The same literal as DtmVersion, kept as a separate copy.
                AddDataItem(new DataItem<string>(VAR.VarDtmVersion, "1.1.0.3", false));
                AddDataItem(new DataItem<string>(VAR.VarDtmBuildDate, DtmConsts.CDEV_DATE.ToShortDateString(), false));

                // Device
                AddDataItem(new DataItem<string>(VAR.DisplayInformationDevice, "", false));
                // NeverReadOnly keeps these identity fields writable even offline, unlike the
                // configuration items below.
                AddDataItem(new DataItem<string>(VAR.VarDeviceManufacturer, "Contoso Automation", false)
                {
                    ReadOnlyOffline = enumReadOnlyHandling.NeverReadOnly
                });
                AddDataItem(new DataItem<string>(VAR.VarDeviceType, "UC-PROG-CAN", false)
                {
                    ReadOnlyOffline = enumReadOnlyHandling.NeverReadOnly
                });
                AddDataItem(new DataItem<string>(VAR.VarDeviceFunction, GetLangString(VAR.LabelDeviceDescription.ToString(), ""), false)
                {
                    ReadOnlyOffline = enumReadOnlyHandling.NeverReadOnly
                });
                AddDataItem(new DataItem<string>(VAR.VarTag, "", true)
                {
                    IsDeviceVariable = true,
                    ExtensionVariable = enumExtensionVariable.Tag
                });

                // Configuration
                AddDataItem(new DataItem<string>(VAR.DisplayConfiguration, "", false));
                // The name item is created and added before the port item, because DataItemUSBPort
                // receives it in its constructor.
                usbportname = new DataItem<string>(VAR.VarUSBPortName, "", true);
                AddDataItem(usbportname);
                usbport = new DataItemUSBPort(VAR.VarUSBPort, usbportname)
                {
                    IsDeviceVariable = true,
                    ReadOnlyOffline = enumReadOnlyHandling.ReadOnlyWhenOffline
                };
                AddDataItem(usbport);
                usbportitems = new DataItem<string>(VAR.VarUSBPortItems, "", false);
                AddDataItem(usbportitems);
                // The refresh button gets the port, name and item-list objects directly, so all
                // three must already exist.
                AddDataItem(new DataItemRefreshUSBPortItemList(VAR.ButtonRefreshUSBPorts, this, usbport, usbportname, usbportitems)
                {
                    ReadOnlyOffline = enumReadOnlyHandling.ReadOnlyWhenOffline
                });

                // Kept in a local because DataItemSetChildNodeId takes it below. DtmChannel's
                // child validation also reads this value and skips it when looking for a free node
                // address from 1 to 127. The default is 1.
                DataItem<int> masternodeid = new DataItem<int>(VAR.VarCanMasterNodeID, 1, true)
                {
                    IsDeviceVariable = true,
                    ReadOnlyOffline = enumReadOnlyHandling.ReadOnlyWhenOffline
                };
                AddDataItem(masternodeid);
                // The default is 250; unlike the timeout, no unit is set.
                AddDataItem(new DataItem<int>(VAR.VarCanBaudrate, 250, true)
                {
                    IsDeviceVariable = true,
                    ReadOnlyOffline = enumReadOnlyHandling.ReadOnlyWhenOffline,
                });

                // 0x3E8 is 1000, so the default timeout is 1000 ms.
                AddDataItem(new DataItem<int>(VAR.VarCanTimeOut, 0x3E8, true)
                {
                    IsDeviceVariable = true,
                    ReadOnlyOffline = enumReadOnlyHandling.ReadOnlyWhenOffline,
                    Unit = "ms"
                });

                // The bus state is reset on disconnect. The print menu reads it from the offline
                // dataset explicitly.
                AddDataItem(new DataItem<int>(VAR.VarCanBusState, 0, false)
                {
                    ResetOfflineValueOnDisconnect = true
                });

                // Configuration buttons
                AddDataItem(new DataItem<int>(VAR.ButtonClose, 0, false));
                AddDataItem(new DataItem<int>(VAR.ButtonApply, 0, false));
                AddDataItem(new DataItem<int>(VAR.ButtonDiscard, 0, false));
                // WriteGUIValue intercepts this button to reset all values to their defaults.
                AddDataItem(new DataItem<int>(VAR.ButtonDefault, 0, false));

                // Logging
                AddDataItem(new DataItem<string>(VAR.VarLogLine, "", false));

                // Address
                AddDataItem(new DataItem<string>(VAR.MenuSetDTMAddress, "", false));
                // These child items are created as locals so the same instances can be both
                // registered and handed to DataItemSetChildNodeId.
                DataItem<string> childsystemtag = new DataItem<string>(VAR.VarChildSystemTag, "", false);
                DataItem<string> childname = new DataItem<string>(VAR.VarChildName, "", false);
                DataItem<string> childnodeenumitems = new DataItem<string>(VAR.VarChildNodeEnumItems, "", false);
                DataItem<string> childnodeid = new DataItem<string>(VAR.VarChildNodeId, "", false);
                AddDataItem(childsystemtag);
                AddDataItem(childname);
                AddDataItem(childnodeenumitems);
                AddDataItem(childnodeid);
                AddDataItem(new DataItem<string>(VAR.MenuDTMList, "", false));
                // The as-cast yields null when DTMModule is not a DtmMain; the other DtmMain-based
                // items below use the same cast.
                DataItemDtmList dtmlist = new DataItemDtmList(this.DTMModule as DtmMain, VAR.VarDtmList);
                AddDataItem(dtmlist);
                // DtmChannel fetches this item by ButtonSetDtmNodeId and casts it to
                // DataItemSetChildNodeId. It therefore has to be registered under exactly this id
                // and type.
                AddDataItem(new DataItemSetChildNodeId(this.DTMModule as DtmMain, VAR.ButtonSetDtmNodeId, childsystemtag, childname, childnodeid, childnodeenumitems, dtmlist, masternodeid));

                // Address  Devices
                AddDataItem(new DataItem<string>(VAR.MenuDeviceList, "", false));
                AddDataItem(new DataItemDeviceList(this.DTMModule as DtmMain
                    , VAR.VarDeviceList));
                // The device address, baudrate and unconfigured-node items work through the
                // communication module, not the DTM module.
                AddDataItem(new DataItemSetDeviceNodeId(this.CommModule as DtmComm, VAR.ButtonSetDeviceAddress));
                AddDataItem(new DataItemSetDeviceBaudrate(this.CommModule as DtmComm, VAR.ButtonSetDeviceBaudrate));
                AddDataItem(new DataItemFindUnconfiguredNode(this.CommModule as DtmComm, VAR.ButtonFindUnconfiguredNode));

                // Scanning
                AddDataItem(new DataItem<string>(VAR.VarScanLog, "", false));
                AddDataItem(new DataItem<int>(VAR.ButtonStartScan, 0, false)
                {
                    ReadOnlyOffline = enumReadOnlyHandling.ReadOnlyWhenNoCommDtm,
                });
                // The stop button starts hidden. Both scan buttons are read-only when there is no
                // communication DTM.
                AddDataItem(new DataItem<int>(VAR.ButtonStopScan, 0, false)
                {
                    IsVisible = false,
                    ReadOnlyOffline = enumReadOnlyHandling.ReadOnlyWhenNoCommDtm,
                });
                // Receives the scan state id and both button ids, which are registered before it.
                AddDataItem(new DataItemSearchDevices(this.CommModule as DtmComm, VAR.VarScanState, VAR.ButtonStartScan, VAR.ButtonStopScan));

                // The print root is keyed by the DisplayParameter name, matching
                // StandardFunction.PrintVariable.
                PrintRootMenu RootNode = new PrintRootMenu(Tracer, VAR.DisplayParameter.ToString());
                AddPrintMenu(RootNode);

                //create menus and variables
                PrintMenu item;
                PrintMenu subitem;

                // Information branch: one sub menu for device identity and one for DTM version
                // data.
                item = new PrintMenu(Tracer, VAR.DisplayInformation.ToString());
                RootNode.AddSubNode(item);
                subitem = new PrintMenu(Tracer, VAR.DisplayInformationDevice.ToString());
                subitem.AddSubNode(new PrintVariable(Tracer, VAR.VarDeviceManufacturer.ToString(), "", false, null));
                subitem.AddSubNode(new PrintVariable(Tracer, VAR.VarDeviceType.ToString(), "", false, null));
                subitem.AddSubNode(new PrintVariable(Tracer, VAR.VarDeviceFunction.ToString(), "", false, null));
                subitem.AddSubNode(new PrintVariable(Tracer, VAR.VarTag.ToString(), "", false, null));
                item.AddSubNode(subitem);
                subitem = new PrintMenu(Tracer, VAR.DisplayInformationDtm.ToString());
                subitem.AddSubNode(new PrintVariable(Tracer, VAR.VarDeviceGroup.ToString(), "", false, null));
                subitem.AddSubNode(new PrintVariable(Tracer, VAR.VarDtmVersion.ToString(), "", false, null));
                subitem.AddSubNode(new PrintVariable(Tracer, VAR.VarDtmBuildDate.ToString(), "", false, null));
                item.AddSubNode(subitem);

                // Configuration branch: one sub menu holding the port and the CAN settings.
                item = new PrintMenu(Tracer, VAR.DisplayConfiguration.ToString());
                RootNode.AddSubNode(item);

                subitem = new PrintMenu(Tracer, VAR.VarUSBPort.ToString());
                // Unlike its siblings, the port entry also passes the name of the USB port item
                // list.
                subitem.AddSubNode(new PrintVariable(Tracer, VAR.VarUSBPort.ToString(), "", false, null, VAR.VarUSBPortItems.ToString()));
                subitem.AddSubNode(new PrintVariable(Tracer, VAR.VarCanMasterNodeID.ToString(), "", false, null));
                subitem.AddSubNode(new PrintVariable(Tracer, VAR.VarCanBaudrate.ToString(), "", false, null));
                subitem.AddSubNode(new PrintVariable(Tracer, VAR.VarCanTimeOut.ToString(), "", false, null));
                // This is the only entry that names a dataset, reading the bus state from the
                // offline dataset.
                subitem.AddSubNode(new PrintVariable(Tracer, VAR.VarCanBusState.ToString(), CWBaseDefinitions.DATASET.Offline, "", false, null));
                item.AddSubNode(subitem);

                // Subscribing and then calling once sets the help file name immediately, instead
                // of waiting for the first language change.
                DTMModule.Delegates.DelegateLanguageChanged += OnLanguageChange;
                OnLanguageChange(this.DTMModule.LanguageId);


                Tracer.TraceOut();
            }
            catch (Exception ex)
            {
                // TraceOut is skipped on this path; only the exception is traced, under TraceDtm.
                Tracer.Exception(TRACE_MODULE.TraceDtm, ex);
            }
        }

        private void OnLanguageChange(int langid)
        {
            // The help file name carries a $(LCID) placeholder replaced by the current language id
            // in hexadecimal, e.g. 1031 becomes "407"; when that file does not exist, the default one is used.
            DeviceDescriptor.LanguageHelpFilename = DeviceDescriptor.HelpFilename.Replace("$(LCID)", this.DTMModule.LanguageId.ToString("X"));
            // Rebuilds the same path as the line above to test whether the localized file exists.
            if (File.Exists(DeviceDescriptor.HelpFilename.Replace("$(LCID)", this.DTMModule.LanguageId.ToString("X"))) == false)
            {
                // The fallback applies the same placeholder substitution to DefHelpFilename.
                DeviceDescriptor.LanguageHelpFilename = DeviceDescriptor.DefHelpFilename.Replace("$(LCID)", this.DTMModule.LanguageId.ToString("X"));
            }
        }

        /// <summary>
        /// The host tells the device to write the given value into the specified object of the specified dataset. 
        /// </summary>
        /// <param name="enDataSet">The dataset whose variable is to be written.</param>
        /// <param name="ObjectId">The internal identifier for the variable.</param>
        /// <param name="Value">The value to write.</param>
        /// <returns>True on success.</returns>
        public override bool WriteGUIValue(CWBaseDefinitions.DATASET enDataSet, int ObjectId, object Value)
        {
            // The default button first resets every value, using the given message id.
            if (ObjectId == (int)VAR.ButtonDefault)
            {
                ResetAllValuesToDefault(VAR.MsgResetDtmToDefaults.ToString());
            }
            // The base write runs for every id, including ButtonDefault after the reset, and its
            // result is returned.
            return base.WriteGUIValue(enDataSet, ObjectId, Value);
        }
    }
}
