/*
 * Declares DTM runtime contracts in three namespaces. Most are empty markers here, and the few
 * members link a DTM to its type information and FDT version.
 */
using System;
using System.Collections.Generic;

namespace MelmeNix.DtmRuntime
{
	public interface ITypeResolver
	{
		/// <summary>
		/// The implementations shown differ on failure: the Fdt3 resolver logs and returns null,
		/// while the one built by UtilitiesFactory lets Type.GetType throw.
		/// </summary>
		Type GetType(string typeName);
	}

	public interface IDtmContainer
	{
	}

	public interface ICommChannelContainer
	{
	}

	public interface IDtmInteropFactory
	{
		/// <summary>
		/// The answer comes back as a boolean, with text in info beside it.
		/// </summary>
		bool ValidateReplaceOnDatasetFormat(MelmeNix.Runtime.ITypeInfoProvider typeInfoProviderOld, MelmeNix.Runtime.ITypeInfoProvider typeInfoProviderNew, out string info);
	}

	public interface IDtmRuntimeFactory
	{
	}

	public interface IDtmRuntimeListItem
	{
		MelmeNix.Runtime.ITypeInfoProvider DTMTypeInfo { get; }
	}

	public interface IDtmRuntimeProject
	{
		/// <summary>
		/// Each DTM in the project is found by its Guid, and each item exposes its DTM's type info.
		/// </summary>
		IReadOnlyDictionary<Guid, IDtmRuntimeListItem> RuntimeDtmList { get; }
	}

	public interface IChildDtmEventDispatcher
	{
	}

	public interface IDtmLifeTime
	{
	}

	public interface IDtmProgressOperationWatcher
	{
	}

	public interface IDtmActiveProtocolsService
	{
	}

	public enum DTMStateEnum
	{
	}

	public enum DTMStateMachineEnum
	{
	}

	public interface IDtmContainerManagerBase
	{
	}

	public interface IDtmContainerManagerFdt1Extra
	{
	}

	public interface IDtmContainerFactory
	{
	}

	public class DtmContainerHolder
	{
	}

	public interface IDtmSchemaInstaller
	{
	}

	public interface ICustomBusAddressProviderFdt1
	{
	}

	public interface ICustomBusAddressProviderFdt3
	{
	}

	public interface ICommChannelProxyList
	{
	}

	public delegate void DTMScanResultHandler();

	public delegate void DTMCatalogFoundDtmCreatedEventHandler();
}

namespace MelmeNix.DtmRuntime.Data
{
	public interface IDtmData
	{
		/// <summary>
		/// IsFdt12X and IsFdt2X read Major and Minor from this value, so callers can branch on the
		/// FDT generation.
		/// </summary>
		MelmeNix.Runtime.FDTVersion FdtVersion { get; }
	}

	public interface ILockable
	{
	}

	public interface IFlushable
	{
	}

	public interface ICustomizable
	{
	}

	public class FuncResult<TResult>
	{
	}

	public class TopologyNode
	{
	}

	/// <summary>
	/// As an IList&lt;T&gt;, a tracking list keeps the ordinary contract for indexing, insertion
	/// and removal.
	/// </summary>
	public interface ITrackingChangeList<T> : IList<T>
	{
	}
}

namespace MelmeNix.DtmRuntime.Domain
{
	public interface IDtmRuntimeFactoryProjectScope
	{
	}
}
