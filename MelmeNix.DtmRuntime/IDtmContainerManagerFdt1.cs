/*
 * Declares the FDT1 container manager, which is itself the container environment and adds lookup,
 * start and load operations keyed by a DTM system tag Guid.
 */
using MelmeNix.DtmRuntime.Data;
using MelmeNix.Runtime;
using System;

namespace MelmeNix.DtmRuntime
{
    public interface IDtmContainerManagerFdt1 : IDtmContainerEnvironmentFdt1, IDtmContainerManagerBase, IDtmContainerManagerFdt1Extra
    {
        IDtmRuntimeListItem GetDtmListItem(Guid dtmSystemTag);

        Guid StartNewDtm(IDtmData data, IDtmContainerFdt1 dtmContainerFdt1);

        Guid StartNewDtm(IDtmData data, IDtmContainerFdt1 dtmContainerFdt1, DTMStateMachineEnum dtmState, FDTVersion fdtVersion);

        IDtmContainerFdt1 LoadDtm(Guid dtmSystemTag, DTMStateMachineEnum dtmState, FDTVersion fdtVersion);

        void LoadDtmAndExecute(Guid dtmSystemTag, Action<IDtmContainerFdt1> action);

        /// <summary>
        /// The generic form wraps the function's return value in FuncResult&lt;TResult&gt; rather
        /// than returning it directly.
        /// </summary>
        FuncResult<TResult> LoadDtmAndExecute<TResult>(Guid dtmSystemTag, Func<IDtmContainerFdt1, TResult> function);

        /// <summary>
        /// actionAlt is optional and defaults to null.
        /// </summary>
        void TryGetDtmAndExecute(Guid dtmSystemTag, Action<IDtmContainerFdt1> action, Action actionAlt = null);

        void PostponeDtmCollection();
    }
}
