using System;
using MelmeNix.Runtime.Callbacks;

namespace MelmeNix.DtmRuntime
{
  /// <summary>
  /// Provides properties required to initialize a Dtm container
  /// </summary>
  public interface IDtmContainerEnvironmentFdt3
  {
    /// <summary>
    /// The environment is the 'callback' interface (non-FDT3-terminology) for all asynchronous services
    /// provided to a specific FDT container.
    /// </summary>
    IEnvironment Environment { get; }

    /// <summary>
    /// CallbackQueue is filled with all method invokations (such as StartupDtm, SplashScreenClosed, ...) that need to be executed in the container thread.
    /// </summary>
    ICallbackQueue CallbackQueue { get; }

    /// <summary>
    /// Routes events raised by child DTMs of containers created in this environment.
    /// </summary>
    IChildDtmEventDispatcher ChildDtmEventDispatcher { get; }

    /// <summary>
    /// Project the frame works on; containers created here belong to it.
    /// </summary>
    IDtmRuntimeProject FrameProject { get; }
  }
}
