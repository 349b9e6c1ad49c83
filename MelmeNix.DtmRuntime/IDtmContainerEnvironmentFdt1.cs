/*
 * Declares what an FDT1 DTM container can reach in its environment: shared services, an activity
 * check by DTM Guid, and disposal notifications.
 */
using MelmeNix.DtmRuntime.Surrogate;
using MelmeNix.Runtime.Callbacks;
using System;

namespace MelmeNix.DtmRuntime
{
    public interface IDtmContainerEnvironmentFdt1
    {
        IEnvironment Environment { get; }
        IFdt1SurrogateManager SurrogateManager { get; }
        IChildDtmEventDispatcher ChildDtmEventDispatcher { get; }
        IDtmRuntimeProject FrameProject { get; }

        bool IsDtmActive(Guid dtmId);
        /// <summary>
        /// Each disposal callback receives the container concerned, while FinalDisposeContainers
        /// takes no arguments.
        /// </summary>
        void OnDtmContainerDisposed(IDtmContainerFdt1 container);
        void OnDtmContainerDisposing(IDtmContainerFdt1 container);
        void OnDtmContainerDisposingFailed(IDtmContainerFdt1 container);
        void FinalDisposeContainers();
    }
}
