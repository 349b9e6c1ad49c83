/*
 * Declares the serializable engineering data classes of each stored version: 2.x, 3.1.0, 3.2.0 and
 * 4.0.0. Each class reads and writes itself through StoredEngineeringData. Across versions the DTM
 * device type moves from flat fields to a DeviceTypeInfo object and then to an ITypeInfoProvider.
 * Bus categories become bus protocols, and 4.0.0 fixes node ids and lists at construction.
 * EngineeringTypeMapper bridges the enum changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Fdt;
using Fdt.Dtm;
using MelmeNix.DtmRuntime.Data;

namespace MelmeNix.Runtime.Persistence.Version2x
{
	/// <summary>
	/// These numbers start at 1, while the runtime TopologyNodeType has Dtm 0 and Channel 1, so a
	/// cast would misread them. EngineeringTypeMapper compares against CommChannelNode instead.
	/// </summary>
	public enum TopologyNodeType
	{
		CommChannelNode = 1,
		DTMNode = 2
	}

	[Serializable]
	public sealed class DtmEngineeringData : StoredEngineeringData<DtmEngineeringData>
	{
		public string DtmId { get; set; }

		public string XmlParameterTag { get; set; }

		public BusAddress[] DeviceBusAddress { get; set; }

		/// <summary>
		/// This is a DTMType. 3.1.0 stores a DtmCategory instead, which ToDtmType turns into a
		/// DTMType.
		/// </summary>
		public DTMType DtmType { get; set; }

		public string ProgId { get; set; }

		public string FdtDtmXmlInfo { get; set; }

		public FDTVersion SupportedFdtVersion { get; set; }
	}

	[Serializable]
	public sealed class TopologyNodeEngineeringData : StoredEngineeringData<TopologyNodeEngineeringData>
	{
		/// <summary>
		/// Named NodeType in 2.x and Type in the later classes.
		/// </summary>
		public TopologyNodeType NodeType { get; set; }

		public string NodeId { get; set; }

		public string ChannelCaption { get; set; }

		public List<string> ChannelIDs { get; set; }

		public List<string> ChildNodes { get; set; }

		public List<string> ParentNodes { get; set; }

		/// <summary>
		/// Holds BusCategory values, as 3.1.0 also does. From 3.2.0 the array holds BusProtocol,
		/// which ToBusProtocol yields for each category.
		/// </summary>
		public BusCategory[] SupportedProtocols { get; set; }
	}
}

namespace MelmeNix.Runtime.Persistence.Version310
{
	public enum TopologyNodeType
	{
		CommChannelNode = 1,
		DTMNode = 2
	}

	/// <summary>
	/// The device type of a DTM: FDT 1.2 by ProgId and device type XML, FDT 2 by the data contract XML of
	/// its TypeInfo.
	/// </summary>
	[Serializable]
	public sealed class DeviceTypeInfo
	{
		/// <summary>
		/// A DtmCategory, not a DTMType: Protocol is read as Communication, Gateway as Gateway, and
		/// anything else as Device.
		/// </summary>
		public DtmCategory DtmType { get; set; }

		public FDTVersion SupportedFdtVersion { get; set; }

		public string ProgId { get; set; }

		public string XmlDeviceTypeInfo { get; set; }

		public string TypeInfoTypeName { get; set; }

		public string TypeInfoXml { get; set; }
	}

	[Serializable]
	public sealed class DtmEngineeringData : StoredEngineeringData<DtmEngineeringData>
	{
		public string DtmId { get; set; }

		public string XmlParameterTag { get; set; }

		public BusAddress[] DeviceBusAddress { get; set; }

		public DeviceTypeInfo DeviceTypeInfo { get; set; }
	}

	[Serializable]
	public sealed class TopologyNodeEngineeringData : StoredEngineeringData<TopologyNodeEngineeringData>
	{
		public TopologyNodeType Type { get; set; }

		public string NodeId { get; set; }

		/// <summary>
		/// Has no setter and no field, so BinaryFormatter stores nothing for it and every read
		/// gives an empty string.
		/// </summary>
		public string ChannelCaption
		{
			get { return string.Empty; }
		}

		public List<string> ChannelIDs { get; set; }

		public List<string> ChildNodes { get; set; }

		public List<string> ParentNodes { get; set; }

		public BusCategory[] SupportedProtocols { get; set; }
	}

	[Serializable]
	public sealed class ProjectEngineeringData : StoredEngineeringData<ProjectEngineeringData>
	{
		public SortedList DeviceIcons { get; set; }

		public List<string> RootNodes { get; set; }
	}
}

namespace MelmeNix.Runtime.Persistence.Version320
{
	[Serializable]
	public sealed class DtmEngineeringData : StoredEngineeringData<DtmEngineeringData>
	{
		public string DtmId { get; set; }

		public string XmlParameterTag { get; set; }

		public BusAddress[] DeviceBusAddress { get; set; }

		public ITypeInfoProvider DeviceTypeInfo { get; set; }
	}

	[Serializable]
	public sealed class TopologyNodeEngineeringData : StoredEngineeringData<TopologyNodeEngineeringData>
	{
		public TopologyNodeType Type { get; set; }

		public string NodeId { get; set; }

		/// <summary>
		/// ChannelId is new in 3.2.0 and sits beside the ChannelIDs list.
		/// </summary>
		public string ChannelId { get; set; }

		public string ChannelCaption { get; set; }

		public List<string> ChannelIDs { get; set; }

		public List<string> ChildNodes { get; set; }

		public List<string> ParentNodes { get; set; }

		public BusProtocol[] SupportedProtocols { get; set; }
	}

	[Serializable]
	public sealed class ProjectEngineeringData : StoredEngineeringData<ProjectEngineeringData>
	{
		public SortedList DeviceIcons { get; set; }

		public List<string> RootNodes { get; set; }
	}
}

namespace MelmeNix.Runtime.Persistence.Version400
{
	[Serializable]
	public sealed class DtmEngineeringData : StoredEngineeringData<DtmEngineeringData>
	{
		public string DtmId { get; set; }

		public string XmlParameterTag { get; set; }

		/// <summary>
		/// Holds what earlier versions called DeviceBusAddress.
		/// </summary>
		public BusAddress[] BusAddressesFdt1 { get; set; }

		public ITypeInfoProvider DeviceTypeInfo { get; set; }
	}

	[Serializable]
	public sealed class TopologyNodeEngineeringData : StoredEngineeringData<TopologyNodeEngineeringData>
	{
		/// <summary>
		/// Callers fill these lists rather than replace them, since the properties have no setters.
		/// NodeId is likewise set only here.
		/// </summary>
		public TopologyNodeEngineeringData(string nodeId)
		{
			NodeId = nodeId;
			ChannelIDs = new List<string>();
			ChannelLabels = new List<string>();
			ChildNodes = new List<string>();
			ParentNodes = new List<string>();
		}

		public string NodeId { get; }

		public TopologyNodeType Type { get; set; }

		public string ChannelId { get; set; }

		private string channelCaption;

		public string ChannelCaption
		{
			get { return channelCaption; }
			// Null or empty values are dropped, so the caption keeps what it had: setting "Bus 1"
			// and then "" leaves "Bus 1". The caption stays null until a non-empty value arrives.
			set
			{
				if (!string.IsNullOrEmpty(value))
					channelCaption = value;
			}
		}

		public List<string> ChannelIDs { get; }

		/// <summary>
		/// ChannelLabels has no counterpart in the older classes.
		/// </summary>
		public List<string> ChannelLabels { get; }

		public List<string> ChildNodes { get; }

		public List<string> ParentNodes { get; }

		public BusProtocol[] SupportedProtocols { get; set; }
	}

	[Serializable]
	public sealed class ProjectEngineeringData : StoredEngineeringData<ProjectEngineeringData>
	{
		public SortedList DeviceIcons { get; private set; }

		public IList<string> RootNodes { get; private set; }

		/// <summary>
		/// Sets icons and root nodes together, the only public way to set either. The references
		/// are kept as given.
		/// </summary>
		public void SetData(SortedList deviceIcons, IList<string> rootNodes)
		{
			DeviceIcons = deviceIcons;
			RootNodes = rootNodes;
		}
	}

	/// <summary>
	/// The device type of an FDT 1.x DTM.
	/// </summary>
	[Serializable]
	public sealed class Fdt1TypeInfoProvider : ITypeInfoProviderFdt1
	{
		/// <summary>
		/// Keeps the FDT 1.x description in read-only properties, where the 2.x class held it in
		/// flat fields.
		/// </summary>
		public Fdt1TypeInfoProvider(DTMType dtmType, string progId, string fdtDtmXmlInfo, FDTVersion supportedFdtVersion)
		{
			DtmType = dtmType;
			ProgId = progId;
			FdtDtmXmlInfo = fdtDtmXmlInfo;
			SupportedFdtVersion = supportedFdtVersion;
		}

		public DTMType DtmType { get; }

		public string ProgId { get; }

		public string FdtDtmXmlInfo { get; }

		public FDTVersion SupportedFdtVersion { get; }
	}

	/// <summary>
	/// The device type of an FDT 2 DTM: the data contract XML of its TypeInfo and that type's name.
	/// </summary>
	[Serializable]
	public sealed class Fdt2TypeInfoProvider : ITypeInfoProvider
	{
		/// <summary>
		/// Keeps the DtmCategory unmapped, like the 3.1.0 DeviceTypeInfo, beside the TypeInfo type
		/// name and its XML.
		/// </summary>
		public Fdt2TypeInfoProvider(DtmCategory dtmType, string typeInfoTypeName, string typeInfoXml, FDTVersion supportedFdtVersion)
		{
			DtmType = dtmType;
			TypeInfoTypeName = typeInfoTypeName;
			TypeInfoXml = typeInfoXml;
			SupportedFdtVersion = supportedFdtVersion;
		}

		public DtmCategory DtmType { get; }

		public string TypeInfoTypeName { get; }

		public string TypeInfoXml { get; }

		public FDTVersion SupportedFdtVersion { get; }
	}
}
