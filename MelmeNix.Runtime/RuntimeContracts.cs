namespace MelmeNix.Runtime
{
	public class FDTVersion
	{
		public int Major { get; set; }
	}

	public class BusAddress
	{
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

	public interface IRuntimeFactoryFdt1
	{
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
		protected MatchingDeviceResult(DeviceIdentMatchResult matchResult, DeviceScanInfo scanInfo)
		{
			MatchResult = matchResult;
			ScanInfo = scanInfo;
		}

		public DeviceIdentMatchResult MatchResult { get; }

		public DeviceScanInfo ScanInfo { get; }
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
