using System;
using Fdt.Dtm;
using Fdt.Frame;
using MelmeNix.Runtime;

namespace MelmeNix.DtmRuntime
{
	/// <summary>An object of one FDT generation seen through the interfaces of another.</summary>
	public interface IInteropView
	{
		object Source { get; }
	}

	public sealed class DtmProxyView : IDtmProxy, IInteropView
	{
		public DtmProxyView(object source)
		{
			Source = source;
		}

		public object Source { get; }
	}

	public sealed class ChannelProxyView : ICommunicationChannelProxy, IInteropView
	{
		public ChannelProxyView(object source)
		{
			Source = source;
		}

		public object Source { get; }
	}

	/// <summary>Dataset formats of DTM types: the ProgId of an FDT 1.x type, the type id of an FDT 2/3 type.</summary>
	public static class DatasetFormat
	{
		private static string Of(ITypeInfoProvider typeInfoProvider)
		{
			if (typeInfoProvider is ITypeInfoProviderFdt1 fdt1)
			{
				return fdt1.ProgId;
			}
			if (typeInfoProvider is ITypeInfoProviderFdt2 fdt2)
			{
				return fdt2.TypeInfo.Id;
			}
			return ((ITypeInfoProviderFdt3)typeInfoProvider).TypeInfo.Id;
		}

		/// <summary>A dataset can be replaced by one of the same format only.</summary>
		public static bool ValidateReplace(ITypeInfoProvider typeInfoProviderOld, ITypeInfoProvider typeInfoProviderNew, out string info)
		{
			string formatOld = Of(typeInfoProviderOld);
			string formatNew = Of(typeInfoProviderNew);
			if (String.Equals(formatOld, formatNew, StringComparison.OrdinalIgnoreCase))
			{
				info = null;
				return true;
			}
			info = String.Format("dataset format '{0}' is not '{1}'", formatOld, formatNew);
			return false;
		}

		/// <summary>The FDT 2/3 type info of a provider of any generation.</summary>
		public static TypeInfo ToTypeInfo(ITypeInfoProvider typeInfoProvider)
		{
			if (typeInfoProvider is ITypeInfoProviderFdt2 fdt2)
			{
				return fdt2.TypeInfo;
			}
			if (typeInfoProvider is ITypeInfoProviderFdt3 fdt3)
			{
				return fdt3.TypeInfo;
			}
			return new TypeInfo() { Id = Of(typeInfoProvider) };
		}
	}
}
