/*
 * Routes requests for FDT1, FDT2 and FDT3 views of DTMs, communication channels and type info to
 * version-pair-specific interop factories. The constructor registers the instance in the IoC
 * container under the general manager interface and the three per-version interfaces. It then
 * fills three VersionedFactory lists, one per target version. Each getter asks FdtVersions for the
 * major of the host or list item it was given, calls Find with that major on the list for the
 * requested target version, and delegates the work to the factory it gets back.
 */
using System;
using System.Collections.Generic;
using Fdt.Dtm;
using Fdt.Frame;
using MelmeNix.DtmInterop.Fdt1From2;
using MelmeNix.DtmInterop.Fdt1From3;
using MelmeNix.DtmInterop.Fdt2From1;
using MelmeNix.DtmInterop.Fdt2From3;
using MelmeNix.DtmInterop.Fdt3From1;
using MelmeNix.DtmInterop.Fdt3From2;
using MelmeNix.DtmRuntime;
using MelmeNix.DtmRuntime.Actions;
using MelmeNix.Runtime;
using MelmeNix.DtmInterop;



#region Internal impl

/// <summary>Implementiert die interne Schnittstelle <see cref="IDtmInteropManager"/>, um die Implementierung aller anderen Schnittstellen verteilen zu können.</summary>
internal sealed class InteropManager : InteropAspectsBase, IDtmInteropManager, IDtmInteropManagerFdt1, IDtmInteropManagerFdt2, IDtmInteropManagerFdt3
{
	// --- Konstruktion und Destruktion -------------------
	public InteropManager(IBaseAspects baseAspects) : base(baseAspects)
	{
		// These four registrations are made before IocContainer is reassigned below, so they go
		// into the container held on entry.
		IocContainer.RegisterInstance<IDtmInteropManager>(this, false);

		IocContainer.RegisterInstance<IDtmInteropManagerFdt1>(this, false);
		IocContainer.RegisterInstance<IDtmInteropManagerFdt2>(this, false);
		IocContainer.RegisterInstance<IDtmInteropManagerFdt3>(this, false);

		// From here on, this instance works with the container returned by CreateCopy. The
		// dispatcher and logger registrations, and the IDtmRuntimeProject lookups in the type info
		// getters, all go through it.
		IocContainer =
			IocContainer.CreateCopy();
		IocContainer.RegisterInstance<IChildDtmEventDispatcher>(
				new ChildDtmEventDispatcher(this, ChildDtm.DtmInteropLink1), true);

		// The logger is optional: when FromAspects yields null, no IInteropLogger is registered.
		InteropFileLogger interopLogger = InteropFileLogger.FromAspects(baseAspects);
		if (interopLogger != null)
			IocContainer.RegisterInstance<IInteropLogger>(interopLogger, true);

		// Same-version factory types come from the MelmeNix.DtmRuntime namespaces, and
		// cross-version ones from this module's FdtXFromY namespaces.
		mDtmInteropFactoryListFdt1 = new VersionedFactory<IDtmInteropFactoryFdt1>(this);
		mDtmInteropFactoryListFdt1.Add(typeof(DtmInteropFactoryFdt1From2));
		mDtmInteropFactoryListFdt1.Add(typeof(MelmeNix.DtmRuntime.Fdt1.DtmInteropFactoryFdt1From1));
		mDtmInteropFactoryListFdt2 = new VersionedFactory<IDtmInteropFactoryFdt2>(this);
		mDtmInteropFactoryListFdt2.Add(typeof(DtmInteropFactoryFdt2From1));
		mDtmInteropFactoryListFdt2.Add(typeof(DtmInteropFactoryFdt2From3));
		mDtmInteropFactoryListFdt2.Add(typeof(MelmeNix.DtmRuntime.Fdt2.DtmInteropFactoryFdt2From2));

		mDtmInteropFactoryListFdt3 = new VersionedFactory<IDtmInteropFactoryFdt3>(this);
		mDtmInteropFactoryListFdt3.Add(typeof(DtmInteropFactoryFdt3From2));
		mDtmInteropFactoryListFdt3.Add(typeof(MelmeNix.DtmRuntime.Fdt3.DtmInteropFactoryFdt3From3));
		// These two additions complete the FDT1 and FDT3 lists, so each of the three lists ends up
		// with a type named for source versions 1, 2 and 3.
		mDtmInteropFactoryListFdt1.Add(typeof(DtmInteropFactoryFdt1From3));
		mDtmInteropFactoryListFdt3.Add(typeof(DtmInteropFactoryFdt3From1));
	}




	// --- IDtmInteropManager interface -------------------

	/// <summary>Checks if the two given dataset formats are compatible at some level that they could be replaced one by the other
	/// </summary>
	public bool ValidateReplaceOnDatasetFormat(ITypeInfoProvider TypeInfoProviderOld,
												ITypeInfoProvider TypeInfoProviderNew,
												out string strInfo)
	{
		// The new format is the target and the old one the source. Example: an FDT1 old provider
		// and an FDT3 new provider give FindInteropFactory(3, 1), which searches the FDT3 list
		// with source version 1.
		int iFdtVersionOld = FdtVersions.GetMajor(TypeInfoProviderOld);
		int iFdtVersionNew = FdtVersions.GetMajor(TypeInfoProviderNew);

		IDtmInteropFactory oInteropFactory = FindInteropFactory(iFdtVersionNew, iFdtVersionOld);
		return oInteropFactory.ValidateReplaceOnDatasetFormat(TypeInfoProviderOld,
																TypeInfoProviderNew,
																out strInfo);
	}


	// --- IDtmInteropManagerFdt1 interface -------------------

	public Jigfdt.Fdt100.IDtm GetFdt1Dtm(IDtmContainer host, Guid iid)
	{
		// Unlike the channel getters, this does not check for a null host, so FdtVersions.GetMajor
		// throws ArgumentNullException.
		int iHostFdtVersion = FdtVersions.GetMajor(host);
		IDtmInteropFactoryFdt1 factory = mDtmInteropFactoryListFdt1.Find(iHostFdtVersion);
		return factory.Adapt(host, iid);
	}


	public Jigfdt.Fdt100.IFdtCommunication GetFdt1Channel(ICommChannelContainer host, Guid iid)
	{
		// A null channel host yields a null proxy instead of an exception, and callers must handle
		// that.
		if (host == null)
		{
			return null;
		}
		int iHostFdtVersion = FdtVersions.GetMajor(host);
		IDtmInteropFactoryFdt1 factory = mDtmInteropFactoryListFdt1.Find(iHostFdtVersion);
		return factory.Adapt(host, iid);
	}

	// --- IDtmInteropManagerFdt2 interface -------------------

	public IDtmProxy GetFdt2Dtm(IDtmContainer host, Guid iid)
	{
		int iHostFdtVersion = FdtVersions.GetMajor(host);
		IDtmInteropFactoryFdt2 factory = mDtmInteropFactoryListFdt2.Find(iHostFdtVersion);
		return factory.Adapt(host, iid);
	}




	public ICommunicationChannelProxy GetFdt2Channel(ICommChannelContainer host, Guid iid)
	{
		if (host == null)
		{
			return null;
		}
		int iHostFdtVersion = FdtVersions.GetMajor(host);
		IDtmInteropFactoryFdt2 factory = mDtmInteropFactoryListFdt2.Find(iHostFdtVersion);
		return factory.Adapt(host, iid);
	}

	/// <summary>
	/// The runtime project is resolved and its RuntimeDtmList is indexed by the given IID. The list
	/// item's own version picks the factory, which converts the item's DTMTypeInfo. Example: an
	/// FDT1 item leads to Find(1) on the FDT2 list.
	/// </summary>
	public TypeInfo GetFdt2TypeInfo(Guid CommunicationChannelIID)
	{
		// --- Get TypeInfo -------------------
		IDtmRuntimeListItem listItem =
				IocContainer.Resolve<IDtmRuntimeProject>(true).RuntimeDtmList[CommunicationChannelIID];

		int iFdtVersion = FdtVersions.GetMajor(listItem);
		IDtmInteropFactoryFdt2 factory = mDtmInteropFactoryListFdt2.Find(iFdtVersion);
		return factory.GetTypeInfo(listItem.DTMTypeInfo);
	}

	// --- IDtmInteropManagerFdt3 interface -------------------

	public IDtmProxy GetFdt3Dtm(IDtmContainer host, Guid iid)
	{
		int iHostFdtVersion = FdtVersions.GetMajor(host);
		IDtmInteropFactoryFdt3 factory = mDtmInteropFactoryListFdt3.Find(iHostFdtVersion);
		return factory.Adapt(host, iid);
	}

	public ICommunicationChannelProxy GetFdt3Channel(ICommChannelContainer host, Guid iid)
	{
		if (host == null)
		{
			return null;
		}
		int iHostFdtVersion = FdtVersions.GetMajor(host);
		IDtmInteropFactoryFdt3 factory = mDtmInteropFactoryListFdt3.Find(iHostFdtVersion);
		return factory.Adapt(host, iid);
	}

	// --- IDtmInteropManagerFdt3 interface -------------------

	public TypeInfo GetFdt3TypeInfo(Guid CommunicationChannelIID)
	{
		// --- Get TypeInfo -------------------
		IDtmRuntimeListItem listItem =
						IocContainer.Resolve<IDtmRuntimeProject>(true).RuntimeDtmList[CommunicationChannelIID];
		// This mirrors GetFdt2TypeInfo but searches the FDT3 list.
		int iFdtVersion = FdtVersions.GetMajor(listItem);

		IDtmInteropFactoryFdt3 factory =
			mDtmInteropFactoryListFdt3.Find(iFdtVersion);

		return factory.GetTypeInfo(listItem.DTMTypeInfo);
	}

	/// <summary>
	/// The target version selects the list and the source version is searched within it. Targets
	/// outside 1 to 3, such as 0 or 4, throw NotImplementedException; an unknown source is left to
	/// VersionedFactory.Find.
	/// </summary>
	public IDtmInteropFactory FindInteropFactory(int iTargetFdtVersion, int iSourceFdtVersion)
	{
		switch(iTargetFdtVersion)
		{
			case 1:
				return mDtmInteropFactoryListFdt1.Find(iSourceFdtVersion);
			case 2:
				return mDtmInteropFactoryListFdt2.Find(iSourceFdtVersion);
			case 3:
				return mDtmInteropFactoryListFdt3.Find(iSourceFdtVersion);
			default:
				throw new NotImplementedException(String.Format("Not supported FDT version: {0}", iTargetFdtVersion));
		}
	}

	#region Attributes
	/// <summary>List of factories registered in ctor, this list is used for all Fdt1 GetDtm requests..</summary>
	private readonly VersionedFactory<IDtmInteropFactoryFdt1> mDtmInteropFactoryListFdt1;
	/// <summary>Liste der registrierten DtmInteropFactories; die eine für alle GetFdt2Dtm() Aufrufe</summary>
	private readonly VersionedFactory<IDtmInteropFactoryFdt2> mDtmInteropFactoryListFdt2;
	/// <summary>Liste der registrierten DtmInteropFactories; die eine für alle GetFdt3Dtm() Aufrufe</summary>
	private readonly VersionedFactory<IDtmInteropFactoryFdt3> mDtmInteropFactoryListFdt3;
	#endregion
}


#endregion
