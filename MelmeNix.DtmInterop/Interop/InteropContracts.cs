/*
 * Contracts of the interop layer: managers that return a host's DTM in a given FDT generation for
 * a GUID, and channel type info by the channel's IID; a logger interface with no members; and a
 * lookup of scan schema transformers.
 */
using System;
using Fdt.Dtm;
using Fdt.Frame;
using Fdt.Transformers;
using MelmeNix.DtmRuntime;
using MelmeNix.Runtime;

namespace MelmeNix.DtmInterop
{
	public interface IDtmInteropManager
	{
		/// <summary>
		/// Same contract as the factories' dataset check: true when the formats match, otherwise a
		/// reason in strInfo.
		/// </summary>
		bool ValidateReplaceOnDatasetFormat(ITypeInfoProvider TypeInfoProviderOld, ITypeInfoProvider TypeInfoProviderNew, out string strInfo);
	}

	public interface IDtmInteropManagerFdt1
	{
		Jigfdt.Fdt100.IDtm GetFdt1Dtm(IDtmContainer host, Guid iid);
	}

	public interface IDtmInteropManagerFdt2
	{
		IDtmProxy GetFdt2Dtm(IDtmContainer host, Guid iid);

		TypeInfo GetFdt2TypeInfo(Guid CommunicationChannelIID);
	}

	public interface IDtmInteropManagerFdt3
	{
		IDtmProxy GetFdt3Dtm(IDtmContainer host, Guid iid);

		TypeInfo GetFdt3TypeInfo(Guid CommunicationChannelIID);
	}

	public interface IInteropLogger
	{
	}

	/// <summary>The scan schema transformers by the id of the identification schema they read.</summary>
	public interface IFdtTransformerManager
	{
		FdtScanSchemaTransformer2 GetFdtScanSchemaTransformer2(Guid idOfSchema);
	}
}
