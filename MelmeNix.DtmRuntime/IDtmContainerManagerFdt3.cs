/*
 * Combines the container environment, base manager and factory roles with starting, importing and
 * looking up DTM containers by system tag and running code against them.
 */
using System;
using System.Collections.Generic;
using Fdt.Frame;
using Fdt.Dtm;
using MelmeNix.DtmRuntime.Data;

namespace MelmeNix.DtmRuntime
{
  public interface IDtmContainerManagerFdt3 : IDtmContainerEnvironmentFdt3, IDtmContainerManagerBase, IDtmContainerFactory
  {
    DtmContainerHolder StartNewDtm(IDtmData dtmData, bool forceInitNew = false);

    DtmContainerHolder CreateDtmFromImportData(IDtmData dtmData, Dictionary<TopologyNode, TopologyNode> childIdMapping);

    void LoadDtmAndExecute(Guid dtmSystemTag, Action<IDtmContainerFdt3> action);

    /// <summary>
    /// The generic overload wraps the function's value in a FuncResult of TResult.
    /// </summary>
    FuncResult<TResult> LoadDtmAndExecute<TResult>(Guid dtmSystemTag, Func<IDtmContainerFdt3, TResult> function);

    /// <summary>
    /// actionAlt is optional and defaults to null.
    /// </summary>
    void TryGetDtmAndExecute(Guid dtmSystemTag, Action<IDtmContainerFdt3> action, Action actionAlt = null);

    bool IsDtmActive(Guid dtmSystemTag);
  }
}
