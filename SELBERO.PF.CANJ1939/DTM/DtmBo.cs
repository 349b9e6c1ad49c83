/*
 * Business object of a J1939 communication DTM. It reports the DTM's name, description, bus
 * category and schema folder to the base class. OnInitializeDataset registers the UI functions,
 * data items and print menus the DTM uses. Data items are registered under VAR ids and looked up
 * by those ids elsewhere; for example, DtmChannel fetches the node-id setter and the DTM list this
 * way. Language changes reach OnLanguageChange through a delegate chain, and GUI writes pass
 * through WriteGUIValue before the base handles them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using CWGenericBase;
using SELBERO.DTM.BusinessObject;
using SELBERO.DTM.CommModules;
using SELBERO.DTM.DataItems;
using SELBERO.DTM.DeviceDescription;
using SELBERO.DTM.Functions;
using SELBERO.DTM.Printing;
using SELBERO.PF.CANJ1939.DTM.DataItems;

namespace SELBERO.PF.CANJ1939.DTM
{
	#region DtmBo-Class

	[ComVisible(false)]
	public class DtmBo : BaseBo
	{
		#region private variables

		/// <summary>
		/// Holds the single bus category this DTM supports. It is filled once in the constructor
		/// and handed out unchanged by DtmBusCategoryList.
		/// </summary>
		private List<DeviceBusCategory> m_DtmBusCategoryList;

		#endregion

		#region constructor/destructor

		/// <summary>
		/// Initializes a new instance of the DtmBo class.
		/// </summary>
		/// <param name="datapath">The path where all data was saved</param>
		public DtmBo(string datapath)
			: base(datapath, false, false, "")
		{
			m_DtmBusCategoryList = new List<DeviceBusCategory>();
			// The identifier string here is repeated verbatim in GetDtmInformation and in
			// DtmChannel's constructor.
			m_DtmBusCategoryList.Add(new DeviceBusCategory("DFD23F87-1FFD-445E-90E0-E0BDB6E480D2", "PFJ1939", enumCommunicationType.Other));
		}

		#endregion

		#region protected properties

		/// <summary>
		/// Gets the description of the DTM (e.g. shown in CommSetting dialog)
		/// </summary>
		protected override string DtmDescription
		{
			// The description is localized through the language string table, so it follows the
			// current language rather than being fixed text.
			get { return GetLangString(VAR.LabelDeviceDescription.ToString()); }
		}

		/// <summary>
		/// Gets the name of the DTM (e.g. shown in CommSetting dialog)
		/// </summary>
		protected override string DtmName
		{
			get { return "J1939 Communication"; }
		}

		/// <summary>
		/// Gets the VendorName of the DTM (e.g shown in About dialog)
		/// </summary>
		protected override string DtmVendorName
		{
			get { return "Dordevel+Quadalio"; }
		}

		/// <summary>
		/// Gets the Main version of the DTM e.g x.x.x (displayed in CommSettings)
		/// </summary>
		protected override string DtmMainVersion
		{
			get { return "0.1.0"; }
		}

		/// <summary>
		/// Gets the Version of the DTM e.g x.x.x.x
		/// </summary>
		protected override string DtmVersion
		{
			get { return "0.1.0.3"; }
		}

		/// <summary>
		/// Gets the version date for device description.
		/// </summary>
		protected override DateTime DtmVersionDate
		{
			get { return DtmConsts.CDEV_DATE; }
		}

		/// <summary>
		/// Gets the bus categories (e.g. HART, PROFIBUS, CAN, Ethernet) the DTM can handle
		/// </summary>
		protected override IList<DeviceBusCategory> DtmBusCategoryList
		{
			get { return m_DtmBusCategoryList; }
		}

		#endregion

		/// <summary>
		/// Adds an XML schema folder to the information the base class has already filled in.
		/// </summary>
		public override void GetDtmInformation(InformationInfo dtminfo)
		{
			base.GetDtmInformation(dtminfo);

			// The folder is resolved next to the loaded assembly, in FDTXMLSchemas under the
			// bus-category identifier, so it follows wherever the DTM is installed.
			string schemapath = Path.GetDirectoryName(Assembly.GetAssembly(GetType()).Location) + "\\FDTXMLSchemas\\DFD23F87-1FFD-445E-90E0-E0BDB6E480D2";
			// The path is registered only when the folder exists, so a missing folder leaves the
			// information as the base produced it instead of failing.
			if (Directory.Exists(schemapath))
			{
				dtminfo.AddSchemaPath("DFD23F87-1FFD-445E-90E0-E0BDB6E480D2", schemapath);
			}
		}

		/// <summary>
		/// Handles the internal Initialize Dataset.
		/// Add all variables, factories and handlers in here.
		/// </summary>
		/// <param name="devdesc">Device Description information</param>
		protected override void OnInitializeDataset(DeviceDescriptor devdesc)
		{
			Tracer.TraceIn();

			#region Functions

			// The configuration function prints the subtree rooted at VAR.DisplayParameter, which
			// is the same root that the print menu built below uses.
			BaseFunction Function = new UIStandardFunction(DtmConsts.CFUNCID_CONFIGURATION, "PFJ1939Dtm.ConfigurationControl", enumUIStandardType.TopMenu);
			Function.PrintVariable = VAR.DisplayParameter;
			AddFunction(Function);

			AddFunction(new UIUserFunction(DtmConsts.CFUNCID_MONITOR, "PFJ1939Dtm.MonitorControl", VAR.MenuMonitor));

			Function = new UIUserFunction(DtmConsts.CFUNCID_SETADDRESS, "PFJ1939Dtm.SetAddressControl", VAR.MenuSetDTMAddress);
			// The set-address function is registered but kept out of the visible menu.
			Function.IsVisible = false;
			AddFunction(Function);
			AddFunction(new ActionShowHelp(DtmConsts.CFUNCID_HELP, this, VAR.MenuHelp, VAR.VarHelpFile));

			#endregion

			// These three USB port items are kept in locals because later items take direct
			// references to them.
			DataItem dataitemusbpname = null;
			DataItem dataitemusbpitems = null;
			DataItem dataitemusbport = null;

			#region BusinessObject Variables

			#region Factory Property Pages

			AddDataItem(new DataItem<string>(VAR.VarDeviceName, devdesc.DeviceName));
			AddDataItem(new DataItem<string>(VAR.VarDevicePicture, devdesc.DevicePicture));
			AddDataItem(new DataItem<string>(VAR.VarValidateVariable, "", false));
			AddDataItem(new DataItem<string>(VAR.VarLastValidationFailVariable, "", false));

			// This call must come after both validation items are added, since it refers to them
			// only by id.
			SetValidationVariables((int)VAR.VarValidateVariable, (int)VAR.VarLastValidationFailVariable);
			#endregion

			AddDataItem(new DataItemHelpFileName(VAR.VarHelpFile, this));
			AddDataItem(new DataItem<string>(VAR.DisplayParameter, ""));
			AddDataItem(new DataItem<string>(VAR.DisplayInformation, ""));
			AddDataItem(new DataItem<string>(VAR.DisplayInformationDtm, ""));

			AddDataItem(new DataItem<string>(VAR.VarDeviceGroup, devdesc.DeviceName));
			// This value repeats the DtmVersion string and has to be edited together with it.
			AddDataItem(new DataItem<string>(VAR.VarDtmVersion, "0.1.0.3"));
			AddDataItem(new DataItem<string>(VAR.VarDtmBuildDate, DtmConsts.CDEV_DATE.ToShortDateString()));

			AddDataItem(new DataItem<string>(VAR.DisplayInformationDevice, ""));
			// Manufacturer, type and function are fixed values that stay read-only while offline.
			AddDataItem(new DataItem<string>(VAR.VarDeviceManufacturer, "Dordevel+Quadalio", false) { ReadOnlyOffline = enumReadOnlyHandling.Always });
			AddDataItem(new DataItem<string>(VAR.VarDeviceType, "UC-PROG-J1939", false) { ReadOnlyOffline = enumReadOnlyHandling.Always });
			AddDataItem(new DataItem<string>(VAR.VarDeviceFunction,GetLangString(VAR.LabelDeviceDescription.ToString()), false) { ReadOnlyOffline = enumReadOnlyHandling.Always });
			// The tag is the only item in this group that is marked as a device variable with
			// online extension.
			AddDataItem(new DataItem<string>(VAR.VarTag, "", true) { IsDeviceVariable = true, ExtensionVariable = enumExtensionVariable.Online });

			#region Configuration

			AddDataItem(new DataItem<string>(VAR.DisplayConfiguration, ""));

			// The name item is created before the port item because DataItemUSBPort is constructed
			// with a reference to it.
			dataitemusbpname = new DataItem<string>(VAR.VarUSBPortName, "", true);
			AddDataItem(dataitemusbpname);
			dataitemusbport = new DataItemUSBPort(VAR.VarUSBPort, (DataItem<string>)dataitemusbpname) { IsDeviceVariable = true, ReadOnlyOffline = enumReadOnlyHandling.NotAllowed };
			AddDataItem(dataitemusbport);
			dataitemusbpitems = new DataItem<string>(VAR.VarUSBPortItems, "", false);
			AddDataItem(dataitemusbpitems);
			// The refresh button receives the port, name and items variables so that it can
			// rebuild the selectable port list in them; it therefore has to be added after all
			// three exist.
			AddDataItem(new DataItemRefreshUSBPortItemList(VAR.ButtonRefreshUSBPorts, this, (DataItem<string>)dataitemusbport, (DataItem<string>)dataitemusbpname, (DataItem<string>)dataitemusbpitems) { ReadOnlyOffline = enumReadOnlyHandling.NotAllowed });

			// Defaults are a 250 baud-rate value and a 1000 ms timeout. Both are device variables
			// that cannot be edited offline.
			AddDataItem(new DataItem<int>(VAR.VarCanBaudrate, 250, true) { IsDeviceVariable = true, ReadOnlyOffline = enumReadOnlyHandling.NotAllowed });
			AddDataItem(new DataItem<int>(VAR.VarCanTimeOut, 1000, true) { IsDeviceVariable = true, ReadOnlyOffline = enumReadOnlyHandling.NotAllowed, Unit = "ms" });

			// The bus state is reset to its offline value on disconnect, so a stale state is not
			// shown after the link drops.
			AddDataItem(new DataItem<int>(VAR.VarCanBusState, 0, false) { ResetOfflineValueOnDisconnect = true });
			AddDataItem(new DataItem<int>(VAR.ButtonClose, 0, false));
			AddDataItem(new DataItem<int>(VAR.ButtonApply, 0, false));
			AddDataItem(new DataItem<int>(VAR.ButtonDiscard, 0, false));
			AddDataItem(new DataItem<int>(VAR.ButtonDefault, 0, false));

			#endregion Configuration

			#region Monitoring

			AddDataItem(new DataItem<string>(VAR.VarLogLine, "", false));
			#endregion

			#region SetAddress

			AddDataItem(new DataItem<string>(VAR.MenuSetDTMAddress, ""));
			// These child-description items are shared with the node-id setter created below,
			// which reads and fills them when a child address is set.
			DataItem<string> dataitemSystemTag = new DataItem<string>(VAR.VarChildSystemTag, "", false);
			DataItem<string> dataitemName = new DataItem<string>(VAR.VarChildName, "", false);
			DataItem<string> dataitemIdNum = new DataItem<string>(VAR.VarChildIdentityNumber, "", false);
			AddDataItem(dataitemSystemTag);
			AddDataItem(dataitemName);
			AddDataItem(dataitemIdNum);
			AddDataItem(new DataItem<string>(VAR.VarChildNodeEnumItems, "", false));

			#region Device List

			AddDataItem(new DataItem<string>(VAR.MenuDTMList, ""));

			// DtmChannel looks this list up by VAR.VarDtmList and calls RefreshVariable on it
			// whenever a child is added or removed.
			DataItemDtmList dataitemDtmList = new DataItemDtmList(DTMModule as DtmMain, VAR.VarDtmList);
			AddDataItem(dataitemDtmList);
			// DtmChannel looks this item up by VAR.ButtonSetDtmNodeId to start an interactive
			// address assignment.
			AddDataItem(new DataItemSetChildIdentityNumber(DTMModule as DtmMain, VAR.ButtonSetDtmNodeId, dataitemSystemTag, dataitemName, dataitemIdNum, dataitemDtmList));

			#endregion

			#region Network Overview

			AddDataItem(new DataItem<string>(VAR.MenuDeviceList, ""));

			AddDataItem(new DataItemDeviceList(DTMModule as DtmMain, VAR.VarDeviceList));
			AddDataItem(new DataItem<string>(VAR.VarScanLog, ""));

			// The scan button talks to the communication module and is configured with InDevice
			// read-only handling while offline.
			AddDataItem(new DataItemSearchDevices(CommModule as DtmComm, VAR.ButtonStartScan) { ReadOnlyOffline = enumReadOnlyHandling.InDevice });
			#endregion

			#endregion

			#endregion BusinessObject Variables


			#region Printing

			// The print tree has a root with two branches: Information, holding Device and DTM
			// submenus, and Configuration, holding a USB port submenu. Each node names its VAR id
			// as a string.
			PrintRootMenu RootMenu = new PrintRootMenu(Tracer, VAR.DisplayParameter.ToString());
			AddPrintMenu(RootMenu);
			PrintMenu SubMenu = null;
			PrintMenu SubMenu2 = null;

			#region Root => Information

			SubMenu = new PrintMenu(Tracer, VAR.DisplayInformation.ToString());
			RootMenu.AddSubNode(SubMenu);
			{
				#region SubMenu => Device

				SubMenu2 = new PrintMenu(Tracer, VAR.DisplayInformationDevice.ToString());
				SubMenu2.AddSubNode(new PrintVariable(Tracer, VAR.VarDeviceManufacturer.ToString()));
				SubMenu2.AddSubNode(new PrintVariable(Tracer, VAR.VarDeviceType.ToString()));
				SubMenu2.AddSubNode(new PrintVariable(Tracer, VAR.VarDeviceFunction.ToString()));
				SubMenu2.AddSubNode(new PrintVariable(Tracer, VAR.VarTag.ToString()));
				SubMenu.AddSubNode(SubMenu2);
				#endregion SubMenu => Device

				#region SubMenu => DTM

				SubMenu2 = new PrintMenu(Tracer, VAR.DisplayInformationDtm.ToString());
				SubMenu2.AddSubNode(new PrintVariable(Tracer, VAR.VarDeviceGroup.ToString()));
				SubMenu2.AddSubNode(new PrintVariable(Tracer, VAR.VarDtmVersion.ToString()));
				SubMenu2.AddSubNode(new PrintVariable(Tracer, VAR.VarDtmBuildDate.ToString()));
				SubMenu.AddSubNode(SubMenu2);
				#endregion SubMenu => DTM
			}

			#endregion Root => Information

			#region Root => Configuration

			SubMenu = new PrintMenu(Tracer, VAR.DisplayConfiguration.ToString());
			RootMenu.AddSubNode(SubMenu);
			{
				#region SubMenu => USB Port

				SubMenu2 = new PrintMenu(Tracer, VAR.VarUSBPort.ToString());
				// The port entry is printed together with its port-items variable.
				SubMenu2.AddSubNode(new PrintVariable(Tracer, VAR.VarUSBPort.ToString(), VAR.VarUSBPortItems.ToString()));
				SubMenu2.AddSubNode(new PrintVariable(Tracer, VAR.VarCanBaudrate.ToString()));
				SubMenu2.AddSubNode(new PrintVariable(Tracer, VAR.VarCanTimeOut.ToString()));
				// The bus state is printed from the online dataset, because it is only meaningful
				// while connected.
				SubMenu2.AddSubNode(new PrintVariable(Tracer, VAR.VarCanBusState.ToString(), CWBaseDefinitions.DATASET.ONLINE));
				SubMenu.AddSubNode(SubMenu2);
				#endregion SubMenu => USB Port
			}
			#endregion
			#endregion Printing

			// Delegates are immutable, so the chain is read, extended with this handler and
			// written back; adding to the local copy alone would not register the handler.
			DelegateLanguageChanged delegatechanged = DTMModule.Delegates.DelegateLanguageChanged;
			delegatechanged += OnLanguageChange;
			DTMModule.Delegates.DelegateLanguageChanged = delegatechanged;

			// Called once directly so that the help file name matches the current language before
			// any change event occurs.
			OnLanguageChange(DTMModule.LanguageId);
			
			Tracer.TraceOut();
		}

		/// <summary>
		/// The help file name holds an "$(LCID)" placeholder, which is replaced by the language id
		/// in hex. For example, 1031 becomes "407". When that file does not exist, the default one is used.
		/// </summary>
		private void OnLanguageChange(int langid)
		{
			// Chose the correct language using the current LanguageId
			DeviceDescriptor.LanguageHelpFilename = DeviceDescriptor.HelpFilename.Replace("$(LCID)", DTMModule.LanguageId.ToString("X"));
			// The existence check uses the same substituted name that was just assigned. The
			// fallback applies the same LCID substitution to the default name, so the default can
			// still be language-specific.
			if (!File.Exists(DeviceDescriptor.HelpFilename.Replace("$(LCID)", DTMModule.LanguageId.ToString("X"))))
			{
				DeviceDescriptor.LanguageHelpFilename = DeviceDescriptor.DefHelpFilename.Replace("$(LCID)", DTMModule.LanguageId.ToString("X"));
			}
		}

		/// <summary>
		/// Behandlung von Gui Events
		/// </summary>
		public override bool WriteGUIValue(CWBaseDefinitions.DATASET enDataSet, int ObjectId, object Value)
		{
			// The Default button resets every value to its default, passing the id of the reset
			// message as a string.
			if (ObjectId == (int)VAR.ButtonDefault)
			{
				base.ResetAllValuesToDefault(VAR.MsgResetDtmToDefaults.ToString());
			}

			// The write is always forwarded to the base, including for the Default button after
			// the reset.
			return base.WriteGUIValue(enDataSet, ObjectId, Value);
		}
	}

	#endregion DtmBo-Class
}
