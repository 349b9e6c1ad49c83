using Jigfdt.Fdt100;

namespace MelmeNix.DtmRuntime
{
    /// <summary>
    /// Allows the creation of COM like objects used for interop.
    /// </summary>
    public interface IDtmInteropFactoryFdt1 : IDtmInteropFactory
    {
        /// <summary>
        /// Wraps a frame container as the IDtm interface a legacy driver expects, on behalf of the
        /// owning driver's system tag.
        /// </summary>
        IDtm Adapt(IDtmContainer dtmContainer, System.Guid ownerDtmSystemTag);

        /// <summary>
        /// Wraps a channel container as IFdtCommunication for the child driver identified by
        /// childSystemTag.
        /// </summary>
        IFdtCommunication Adapt(ICommChannelContainer commChannelContainer, System.Guid childSystemTag);
    }
}
