/*
 * Factories that present DTMs and channels of one FDT generation through the interfaces of
 * another. Each factory carries FdtSourceVersion for the generation it wraps and implements the
 * interface of the generation it serves. Adapt casts the container to that source generation's
 * container interface and puts the DTM or channel into a view that keeps it as Source. FDT 3 DTMs
 * first go through a proxy made by the FDT 3 runtime factory from the IoC container.
 * CrossInteropFactory gives every factory the same dataset format checks through DatasetFormat.
 */
using System;
using Fdt.Dtm;
using Fdt.Frame;
using Jigfdt.Fdt100;
using MelmeNix.DtmRuntime;
using MelmeNix.Runtime;

namespace MelmeNix.DtmInterop
{
	/// <summary>An FDT 2/3 DTM seen as an FDT 1.x DTM. FDT 2/3 DTMs here have no counterpart of the FDT 1.x calls.</summary>
	public sealed class Fdt1DtmView : IDtm, IInteropView
	{
		public Fdt1DtmView(object source)
		{
			// Source is stored unchecked. The exception text built below reads its runtime type.
			Source = source;
		}

		public object Source { get; }

		/// <summary>
		/// Every FDT 1.x member throws rather than returning false, so a caller cannot mistake a
		/// missing feature for a failed call.
		/// </summary>
		public bool Environment(string systemTag, IFdtContainer container) => throw Unsupported();

		public bool InitNew(string deviceType) => throw Unsupported();

		public bool SetLanguage(int languageId) => throw Unsupported();

		public string GetFunctions(string operationState) => throw Unsupported();

		public bool SetCommunication(IFdtCommunication communication) => throw Unsupported();

		public bool PrepareToRelease() => throw Unsupported();

		/// <summary>
		/// The message names the full runtime type of the wrapped object, for example "'Some.Type'
		/// has no FDT 1.x counterpart".
		/// </summary>
		private NotSupportedException Unsupported() => new NotSupportedException(String.Format("'{0}' has no FDT 1.x counterpart", Source.GetType()));
	}

	/// <summary>An FDT 2/3 channel seen as an FDT 1.x channel. FDT 2/3 channels here have no counterpart of the FDT 1.x calls.</summary>
	public sealed class Fdt1ChannelView : IFdtCommunication, IInteropView
	{
		public Fdt1ChannelView(object source)
		{
			Source = source;
		}

		public object Source { get; }

		public bool ConnectRequest(IFdtCommunicationEvents callBack, string invokeId, string protocolId, string communicationRequest) => throw Unsupported();

		public bool DisconnectRequest(string invokeId, string communicationRequest) => throw Unsupported();

		public bool TransactionRequest(string invokeId, string communicationRequest) => throw Unsupported();

		public string GetSupportedProtocols() => throw Unsupported();

		/// <summary>
		/// Same message format as the DTM view, built from the wrapped channel's runtime type.
		/// </summary>
		private NotSupportedException Unsupported() => new NotSupportedException(String.Format("'{0}' has no FDT 1.x counterpart", Source.GetType()));
	}

	/// <summary>Base of the factories that wrap the objects of one FDT generation for another.</summary>
	public abstract class CrossInteropFactory : BaseAspects, IDtmInteropFactory
	{
		protected CrossInteropFactory(IBaseAspects baseAspects) : base(baseAspects)
		{
		}

		/// <summary>
		/// Compares the dataset formats of the two providers without regard to case: a ProgId for
		/// FDT 1.x, a type id for FDT 2/3. info is null when they match and describes both formats
		/// when they differ.
		/// </summary>
		public bool ValidateReplaceOnDatasetFormat(ITypeInfoProvider typeInfoProviderOld, ITypeInfoProvider typeInfoProviderNew, out string info)
		{
			return DatasetFormat.ValidateReplace(typeInfoProviderOld, typeInfoProviderNew, out info);
		}

		/// <summary>
		/// FDT 2/3 providers return their own TypeInfo. An FDT 1.x provider gets a new TypeInfo
		/// whose Id is its ProgId.
		/// </summary>
		public TypeInfo GetTypeInfo(ITypeInfoProvider typeInfoProvider)
		{
			return DatasetFormat.ToTypeInfo(typeInfoProvider);
		}

		/// <summary>
		/// The container must be an IDtmContainerFdt3, or the cast throws InvalidCastException.
		/// Both factories that read FDT 3 use this, so an FDT 3 DTM crosses generations as a
		/// runtime-made proxy and not as the raw object.
		/// </summary>
		protected IDtmProxy Fdt3Proxy(IDtmContainer dtmContainer, Guid ownerDtmSystemTag)
		{
			return IocContainer.Resolve<IDtmRuntimeFactoryFdt3>(false).CreateDtmProxy((IDtmContainerFdt3)dtmContainer, ownerDtmSystemTag);
		}
	}
}

namespace MelmeNix.DtmInterop.Fdt1From2
{
	/// <summary>
	/// Gives FDT 2 DTMs and channels to an FDT 1.x host. Every call on the results throws
	/// NotSupportedException.
	/// </summary>
	[FdtSourceVersion(2)]
	public sealed class DtmInteropFactoryFdt1From2 : CrossInteropFactory, IDtmInteropFactoryFdt1
	{
		public DtmInteropFactoryFdt1From2(IBaseAspects baseAspects) : base(baseAspects)
		{
		}

		public IDtm Adapt(IDtmContainer dtmContainer, Guid ownerDtmSystemTag)
		{
			// The container must be an IDtmContainerFdt2; a container of another generation throws
			// InvalidCastException.
			return new Fdt1DtmView(((IDtmContainerFdt2)dtmContainer).Fdt2Dtm);
		}

		public IFdtCommunication Adapt(ICommChannelContainer commChannelContainer, Guid childSystemTag)
		{
			return new Fdt1ChannelView(((ICommChannelContainerFdt2)commChannelContainer).Fdt2CommunicationChannel);
		}
	}
}

namespace MelmeNix.DtmInterop.Fdt1From3
{
	/// <summary>
	/// Gives FDT 3 DTMs and channels to an FDT 1.x host. Every call on the results throws
	/// NotSupportedException.
	/// </summary>
	[FdtSourceVersion(3)]
	public sealed class DtmInteropFactoryFdt1From3 : CrossInteropFactory, IDtmInteropFactoryFdt1
	{
		public DtmInteropFactoryFdt1From3(IBaseAspects baseAspects) : base(baseAspects)
		{
		}

		public IDtm Adapt(IDtmContainer dtmContainer, Guid ownerDtmSystemTag)
		{
			// The DTM is wrapped only after the runtime factory has made its proxy, while the
			// channel below is wrapped straight from the container.
			return new Fdt1DtmView(Fdt3Proxy(dtmContainer, ownerDtmSystemTag));
		}

		public IFdtCommunication Adapt(ICommChannelContainer commChannelContainer, Guid childSystemTag)
		{
			return new Fdt1ChannelView(((ICommChannelContainerFdt3)commChannelContainer).Fdt3CommunicationChannel);
		}
	}
}

namespace MelmeNix.DtmInterop.Fdt2From1
{
	/// <summary>
	/// Gives FDT 1.x DTMs and channels to an FDT 2 host as views that only carry the source object.
	/// </summary>
	[FdtSourceVersion(1)]
	public sealed class DtmInteropFactoryFdt2From1 : CrossInteropFactory, IDtmInteropFactoryFdt2
	{
		public DtmInteropFactoryFdt2From1(IBaseAspects baseAspects) : base(baseAspects)
		{
		}

		public IDtmProxy Adapt(IDtmContainer dtmContainer, Guid ownerDtmSystemTag)
		{
			// The container must be an IDtmContainerFdt1. The FDT 1.x DTM object itself becomes
			// the view's Source.
			return new DtmProxyView(((IDtmContainerFdt1)dtmContainer).Fdt12XDtmObject);
		}

		public ICommunicationChannelProxy Adapt(ICommChannelContainer commChannelContainer, Guid childSystemTag)
		{
			return new ChannelProxyView(((ICommChannelContainerFdt1)commChannelContainer).Fdt1CommunicationChannel);
		}
	}
}

namespace MelmeNix.DtmInterop.Fdt2From3
{
	/// <summary>
	/// Gives FDT 3 DTMs and channels to an FDT 2 host as views.
	/// </summary>
	[FdtSourceVersion(3)]
	public sealed class DtmInteropFactoryFdt2From3 : CrossInteropFactory, IDtmInteropFactoryFdt2
	{
		public DtmInteropFactoryFdt2From3(IBaseAspects baseAspects) : base(baseAspects)
		{
		}

		public IDtmProxy Adapt(IDtmContainer dtmContainer, Guid ownerDtmSystemTag)
		{
			return new DtmProxyView(Fdt3Proxy(dtmContainer, ownerDtmSystemTag));
		}

		public ICommunicationChannelProxy Adapt(ICommChannelContainer commChannelContainer, Guid childSystemTag)
		{
			return new ChannelProxyView(((ICommChannelContainerFdt3)commChannelContainer).Fdt3CommunicationChannel);
		}
	}
}

namespace MelmeNix.DtmInterop.Fdt3From1
{
	/// <summary>
	/// Gives FDT 1.x DTMs and channels to an FDT 3 host, in the same way as the FDT 2 host case.
	/// </summary>
	[FdtSourceVersion(1)]
	public sealed class DtmInteropFactoryFdt3From1 : CrossInteropFactory, IDtmInteropFactoryFdt3
	{
		public DtmInteropFactoryFdt3From1(IBaseAspects baseAspects) : base(baseAspects)
		{
		}

		public IDtmProxy Adapt(IDtmContainer dtmContainer, Guid ownerDtmSystemTag)
		{
			return new DtmProxyView(((IDtmContainerFdt1)dtmContainer).Fdt12XDtmObject);
		}

		public ICommunicationChannelProxy Adapt(ICommChannelContainer commChannelContainer, Guid childSystemTag)
		{
			return new ChannelProxyView(((ICommChannelContainerFdt1)commChannelContainer).Fdt1CommunicationChannel);
		}
	}
}

namespace MelmeNix.DtmInterop.Fdt3From2
{
	/// <summary>
	/// Gives FDT 2 DTMs and channels to an FDT 3 host as views of the container's FDT 2 proxies.
	/// </summary>
	[FdtSourceVersion(2)]
	public sealed class DtmInteropFactoryFdt3From2 : CrossInteropFactory, IDtmInteropFactoryFdt3
	{
		public DtmInteropFactoryFdt3From2(IBaseAspects baseAspects) : base(baseAspects)
		{
		}

		public IDtmProxy Adapt(IDtmContainer dtmContainer, Guid ownerDtmSystemTag)
		{
			return new DtmProxyView(((IDtmContainerFdt2)dtmContainer).Fdt2Dtm);
		}

		public ICommunicationChannelProxy Adapt(ICommChannelContainer commChannelContainer, Guid childSystemTag)
		{
			return new ChannelProxyView(((ICommChannelContainerFdt2)commChannelContainer).Fdt2CommunicationChannel);
		}
	}
}
