namespace MelmeNix.Runtime
{
	public class FDTVersion
	{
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

	public class DeviceScanInfo
	{
	}

	public class MatchingDeviceResult
	{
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
