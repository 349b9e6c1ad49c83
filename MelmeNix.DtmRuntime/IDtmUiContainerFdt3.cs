/*
 * Describes one opened DTM UI function, known by a Guid invoke ID, which is initialized, executed
 * and closed through a Begin/End asynchronous request and raises UiClosed.
 */
using System;
using DM = Fdt.Dtm.IO;
using Fdt.Dtm.Functions;

namespace MelmeNix.DtmRuntime
{
  public interface IDtmUiContainerFdt3 : IDisposable
  {
    event Action<Guid, FunctionResult> UiClosed;

    Guid InvokeId { get; }
    UiFunction Function { get; }
    void Initialize();
    /// <summary>
    /// modal is nullable, so callers may pass null.
    /// </summary>
    void AsyncInitializeAndExecute(Boolean? modal);
    void Execute(Boolean? modal);
    IAsyncResult BeginCloseRequest(bool force, Fdt.ProgressCallback progressCallback, AsyncCallback asyncCallback, object asyncState);
    CloseJobResultFdt3 EndCloseRequest(IAsyncResult asyncResult);
    void RequestFocus();
  }
}
