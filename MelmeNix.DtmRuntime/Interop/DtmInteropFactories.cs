/*
 * Factories for a host and DTM of the same FDT generation. The FDT 1.x and FDT 2 factories return
 * the container's own DTM and channel with no view around them. The FDT 3 factory has the runtime
 * factory make a DTM proxy and wraps the channel in a ChannelProxyView. Dataset checks and type
 * info go to DatasetFormat, as in the cross-generation factories. The FDT 1.x factory offers no
 * GetTypeInfo.
 */
using System;
using Fdt.Dtm;
using Fdt.Frame;
using Jigfdt.Fdt100;
using MelmeNix.Runtime;

namespace MelmeNix.DtmRuntime.Fdt1
{
	/// <summary>FDT 1.x objects for an FDT 1.x host: the host's own DTM and channel.</summary>
	[FdtSourceVersion(1)]
	public sealed class DtmInteropFactoryFdt1From1 : BaseAspects, IDtmInteropFactoryFdt1
	{
		public DtmInteropFactoryFdt1From1(IBaseAspects baseAspects) : base(baseAspects)
		{
		}

		public IDtm Adapt(IDtmContainer dtmContainer, Guid ownerDtmSystemTag)
		{
			// The real FDT 1.x object is returned as it is, so callers can use every FDT 1.x call
			// on it, unlike the throwing views.
			return ((IDtmContainerFdt1)dtmContainer).Fdt12XDtmObject;
		}

		public IFdtCommunication Adapt(ICommChannelContainer commChannelContainer, Guid childSystemTag)
		{
			return ((ICommChannelContainerFdt1)commChannelContainer).Fdt1CommunicationChannel;
		}

		/// <summary>
		/// A replacement is valid only when the old and new dataset formats match without regard to
		/// case.
		/// </summary>
		public bool ValidateReplaceOnDatasetFormat(ITypeInfoProvider typeInfoProviderOld, ITypeInfoProvider typeInfoProviderNew, out string info)
		{
			return DatasetFormat.ValidateReplace(typeInfoProviderOld, typeInfoProviderNew, out info);
		}
	}
}

namespace MelmeNix.DtmRuntime.Fdt2
{
	/// <summary>FDT 2 objects for an FDT 2 host: the host's own DTM and channel.</summary>
	[FdtSourceVersion(2)]
	public sealed class DtmInteropFactoryFdt2From2 : BaseAspects, IDtmInteropFactoryFdt2
	{
		public DtmInteropFactoryFdt2From2(IBaseAspects baseAspects) : base(baseAspects)
		{
		}

		public IDtmProxy Adapt(IDtmContainer dtmContainer, Guid ownerDtmSystemTag)
		{
			// The FDT 2 proxy held by the container is returned directly.
			return ((IDtmContainerFdt2)dtmContainer).Fdt2Dtm;
		}

		public ICommunicationChannelProxy Adapt(ICommChannelContainer commChannelContainer, Guid childSystemTag)
		{
			return ((ICommChannelContainerFdt2)commChannelContainer).Fdt2CommunicationChannel;
		}

		public TypeInfo GetTypeInfo(ITypeInfoProvider typeInfoProvider)
		{
			return DatasetFormat.ToTypeInfo(typeInfoProvider);
		}

		public bool ValidateReplaceOnDatasetFormat(ITypeInfoProvider typeInfoProviderOld, ITypeInfoProvider typeInfoProviderNew, out string info)
		{
			return DatasetFormat.ValidateReplace(typeInfoProviderOld, typeInfoProviderNew, out info);
		}
	}
}

namespace MelmeNix.DtmRuntime.Fdt3
{
	/// <summary>FDT 3 objects for an FDT 3 host: a proxy of the host's DTM made by the runtime factory, and its channel.</summary>
	[FdtSourceVersion(3)]
	public sealed class DtmInteropFactoryFdt3From3 : BaseAspects, IDtmInteropFactoryFdt3
	{
		public DtmInteropFactoryFdt3From3(IBaseAspects baseAspects) : base(baseAspects)
		{
		}

		public IDtmProxy Adapt(IDtmContainer dtmContainer, Guid ownerDtmSystemTag)
		{
			// Each call asks the runtime factory for a proxy of the container's DTM for this
			// owner. The container must be an IDtmContainerFdt3.
			return IocContainer.Resolve<IDtmRuntimeFactoryFdt3>(false).CreateDtmProxy((IDtmContainerFdt3)dtmContainer, ownerDtmSystemTag);
		}

		public ICommunicationChannelProxy Adapt(ICommChannelContainer commChannelContainer, Guid childSystemTag)
		{
			// Unlike the FDT 2 factory, the channel is wrapped in a ChannelProxyView and not
			// returned as it is.
			return new ChannelProxyView(((ICommChannelContainerFdt3)commChannelContainer).Fdt3CommunicationChannel);
		}

		public TypeInfo GetTypeInfo(ITypeInfoProvider typeInfoProvider)
		{
			return DatasetFormat.ToTypeInfo(typeInfoProvider);
		}

		public bool ValidateReplaceOnDatasetFormat(ITypeInfoProvider typeInfoProviderOld, ITypeInfoProvider typeInfoProviderNew, out string info)
		{
			return DatasetFormat.ValidateReplace(typeInfoProviderOld, typeInfoProviderNew, out info);
		}
	}
}
