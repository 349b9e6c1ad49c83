/*
 * IAsyncResult that holds the state of one asynchronous project conversion: the caller's state,
 * the progress and completion callbacks, the result, a cancel flag, and a wait handle that starts
 * unsignaled. StaticStringConverter holds the messages of the engineering data read errors.
 */
using System;
using System.Threading;

/// <summary>
/// The state of one asynchronous project conversion.
/// </summary>
internal sealed class ConversionResult : IAsyncResult
{
    private readonly ManualResetEvent m_waitHandle = new ManualResetEvent(false);
    /// <summary>
    /// Volatile, so a cancel request set from one thread is seen by the thread running the
    /// conversion.
    /// </summary>
    private volatile bool m_cancelFlag;

    public ConversionResult(object wait, Fdt.ProgressCallback progressCallback, AsyncCallback completeCallBack)
    {
        AsyncState = wait;
        ProgressCallback = progressCallback;
        CompleteCallBack = completeCallBack;
    }

    public object AsyncState { get; }

    public WaitHandle AsyncWaitHandle
    {
        get { return m_waitHandle; }
    }

    public bool CompletedSynchronously
    {
        // The conversion never completes on the calling thread.
        get { return false; }
    }

    /// <summary>
    /// Setting IsCompleted does not signal the wait handle; the two are set apart.
    /// </summary>
    public bool IsCompleted { get; set; }

    public bool Result { get; set; }

    public Fdt.ProgressCallback ProgressCallback { get; }

    public AsyncCallback CompleteCallBack { get; }

    public void SetCancelFlag(bool cancel)
    {
        m_cancelFlag = cancel;
    }

    public bool GetCancelFlag()
    {
        return m_cancelFlag;
    }
}

namespace Internal
{
    /// <summary>
    /// The messages that EngineeringDataConverterBase puts into EngineeringDataReadException, one
    /// for each kind of data.
    /// </summary>
    internal static class StaticStringConverter
    {
        public const string String_EngineeringDataReadException_DTM = "The DTM engineering data could not be read.";
        public const string String_EngineeringDataReadException_TopologyNode = "The topology node engineering data could not be read.";
        public const string String_EngineeringDataReadException_ProjectSystem = "The project engineering data could not be read.";
    }
}
