/*
 * Runtime contracts for FDT 2 objects and shared interop types. The FDT 2 container interfaces
 * give the DTM proxy and channel proxy that the interop factories' Adapt methods cast to. Several
 * interfaces have no members and only mark an item or channel set by generation.
 * IDtmInteropFactoryFdt2 is the contract the FDT 2 host factories implement. The Actions namespace
 * adds the ChildDtm link values and a dispatcher created for an owner and a link.
 */
using System;
using System.Collections.Generic;
using Fdt.Dtm;
using Fdt.Frame;
using MelmeNix.Runtime;

namespace MelmeNix.DtmRuntime
{
	public interface IDtmContainerFdt2 : IDtmContainer
	{
		/// <summary>
		/// Read by every factory whose source generation is FDT 2, whether or not it wraps the
		/// object in a view.
		/// </summary>
		IDtmProxy Fdt2Dtm { get; }
	}

	public interface ICommChannelContainerFdt2 : ICommChannelContainer
	{
		ICommunicationChannelProxy Fdt2CommunicationChannel { get; }
	}

	public interface IDtmRuntimeListItemFdt2 : IDtmRuntimeListItem
	{
	}

	public interface IDtmRuntimeListItemFdt3 : IDtmRuntimeListItem
	{
	}

	public interface IEnvironmentCommChannels
	{
	}

	public interface IEnvironmentCommChannelsFdt1 : IEnvironmentCommChannels
	{
	}

	public interface IEnvironmentCommChannelsFdt2 : IEnvironmentCommChannels
	{
	}

	public interface IEnvironmentCommChannelsFdt3 : IEnvironmentCommChannels
	{
	}

	/// <summary>
	/// The two Adapt overloads differ only in their container parameter, one for DTMs and one for
	/// communication channels.
	/// </summary>
	public interface IDtmInteropFactoryFdt2 : IDtmInteropFactory
	{
		IDtmProxy Adapt(IDtmContainer dtmContainer, Guid ownerDtmSystemTag);

		ICommunicationChannelProxy Adapt(ICommChannelContainer commChannelContainer, Guid childSystemTag);

		TypeInfo GetTypeInfo(ITypeInfoProvider typeInfoProvider);
	}

	public interface IDeviceIdentInfoManagerFdt2
	{
		List<MatchingDeviceResult> MatchDeviceScanInfo(DeviceScanInfo deviceScanInfo);
	}

	public interface ITypeInfoProviderFdt2 : ITypeInfoProvider
	{
		/// <summary>
		/// DatasetFormat uses the Id of this TypeInfo as the provider's dataset format.
		/// </summary>
		TypeInfo TypeInfo { get; }
	}

	public interface ITypeInfoProviderFdt3 : ITypeInfoProvider
	{
		TypeInfo TypeInfo { get; }
	}

	public interface IDeviceTypeInfoEntry
	{
		FDTVersion FdtVersion { get; }
	}
}

namespace MelmeNix.DtmRuntime.Actions
{
	public enum ChildDtm
	{
		DtmInteropLink1
	}

	/// <summary>Dispatcher of child DTM events for the owner that created it.</summary>
	public sealed class ChildDtmEventDispatcher : IChildDtmEventDispatcher
	{
		public ChildDtmEventDispatcher(IBaseAspects owner, ChildDtm link)
		{
		}
	}
}
