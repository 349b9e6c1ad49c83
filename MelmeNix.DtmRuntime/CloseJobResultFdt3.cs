using System;
using System.Linq;
using Fdt.Dtm.Functions;

namespace MelmeNix.DtmRuntime
{
  /// <summary>
  /// This structure contains the result of a close job. CloseHost indicates if the whole fdt environment should be closed.
  /// </summary>
  public class CloseJobResultFdt3
  {
    /// <summary>
    /// Undefined is the zero value, so a new instance reports Undefined until the close path sets
    /// Result explicitly.
    /// </summary>
    public enum CloseResult
    {
      Undefined = 0,
      Closed,
      CanceledByUi,
      UiHasThrownUnexpectedException
    }
    private CloseResult mResult;

    /// <summary>
    /// Only meaningful when the UI actually answered; for Undefined or an exception outcome it
    /// keeps its default.
    /// </summary>
    private FunctionResult mFunctionResult;
    private String mInfo;
    /// <summary>
    /// Defaults to false, so the host stays open unless a close path sets this explicitly.
    /// </summary>
    private bool mCloseHost;

    public CloseJobResultFdt3()
    {
    }

    /// <summary>
    /// Gets or sets the result of the close attempt.
    /// </summary>
    public CloseResult Result
    {
      get { return mResult; }
      set { mResult = value; }
    }

    /// <summary>
    /// Gets or sets the function result, that came from the ui.
    /// </summary>
    public FunctionResult FunctionResult
    {
      get { return mFunctionResult; }
      set { mFunctionResult = value; }
    }

    /// <summary>
    /// Gets or sets a message, indicating infos about the process.
    /// </summary>
    public String Info
    {
      get { return mInfo; }
      set { mInfo = value; }
    }

    /// <summary>
    /// Gets or sets a value indicating whether [close host].
    /// </summary>
    /// <value>
    /// 	<c>true</c> if [close host]; otherwise, <c>false</c>.
    /// </value>
    public bool CloseHost
    {
      get { return mCloseHost; }
      set { mCloseHost = value; }
    }
  }
}
