/*
 * Gives a disposable channel container its FDT3 communication channel.
 */
using System;
using Fdt.Communication;

namespace MelmeNix.DtmRuntime
{
  public interface ICommChannelContainerFdt3 : ICommChannelContainer, IDisposable
  {
    ICommunicationChannel Fdt3CommunicationChannel { get; }
  }
}
