/*
 * Declares a communication-channel container that also exposes an FDT1 IFdtCommunication channel.
 */
using Jigfdt.Fdt100;
using System;

namespace MelmeNix.DtmRuntime
{
    public interface ICommChannelContainerFdt1 : IDisposable, ICommChannelContainer
    {
        IFdtCommunication Fdt1CommunicationChannel { get; }
    }
}
