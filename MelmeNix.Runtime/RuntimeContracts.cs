namespace MelmeNix.Runtime
{
	/// <summary>
	/// The FDT version a DTM supports: major, minor, release and build.
	/// </summary>
	[System.Serializable]
	public class FDTVersion
	{
		public static readonly FDTVersion FdtVersion12 = new FDTVersion(1, 2, 0, 0);

		public FDTVersion(int major, int minor, int release, int build)
		{
			Major = major;
			Minor = minor;
			Release = release;
			Build = build;
		}

		public int Major { get; }

		public int Minor { get; }

		public int Release { get; }

		public int Build { get; }

		public bool IsFdt12X
		{
			get { return Major == 1 && Minor == 2; }
		}

		public bool IsFdt2X
		{
			get { return Major == 2; }
		}

		public override string ToString()
		{
			return Major + "." + Minor + "." + Release + "." + Build;
		}
	}

	/// <summary>
	/// An FDT 1.x bus address of a DTM: the bus information XML and the address string.
	/// </summary>
	[System.Serializable]
	public class BusAddress
	{
		public BusAddress(string busInformationXml, string busAddressString)
		{
			BusInformationXml = busInformationXml;
			BusAddressString = busAddressString;
		}

		public string BusInformationXml { get; }

		public string BusAddressString { get; }

		public bool IsActiveBusAddress { get; set; }
	}

	public interface ITypeInfoProvider
	{
	}

	public interface IDtmCatalogData
	{
	}

	public class DTMCatalogDataset
	{
		public class UiManifestRow
		{
		}
	}

	public interface IUiManifestEntryFdt3
	{
	}

	public interface IDTMListItem
	{
	}

	public interface IFdt1DTMListItem
	{
	}

	public enum DTMType
	{
		Device,
		Communication,
		Gateway
	}

	public interface IRuntimeFactoryFdt1
	{
		ITypeInfoProvider CreateTypeInfoProvider(DTMType dtmType, string progId, string fdtDtmXmlInfo, FDTVersion supportedVersion);
	}

	public interface IRuntimeFactoryFdt3
	{
	}

	/// <summary>One device of a scan response: the identification schema of the scan and the device's scan XML.</summary>
	public class DeviceScanInfo
	{
		public DeviceScanInfo(System.Guid schemaId, string scanXml)
		{
			SchemaId = schemaId;
			ScanXml = scanXml;
		}

		public System.Guid SchemaId { get; }

		public string ScanXml { get; }
	}

	public class MatchingDeviceResult
	{
		protected MatchingDeviceResult(DeviceIdentMatchResult matchResult)
		{
			MatchResult = matchResult;
		}

		public DeviceIdentMatchResult MatchResult { get; }
	}
}

namespace MelmeNix.Runtime.Callbacks
{
	public interface IEnvironment
	{
	}

	public interface ICallbackQueue
	{
	}
}

namespace MelmeNix.Interop.NativeUtilities
{
	public interface IFdt1SurrogateController
	{
	}
}
