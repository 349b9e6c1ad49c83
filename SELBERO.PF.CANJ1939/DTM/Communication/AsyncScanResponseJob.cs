/*
 * Wraps a CanDeviceInfoList in a job that is handed to the given executor, and keeps the list
 * readable through the read-only Item field.
 */
using CodeWrights.JobManager;

namespace SELBERO.PF.CANJ1939.DTM.Communication
{
    internal class AsyncScanResponseJob : clsAsyncJob
    {
        public readonly CanDeviceInfoList Item;

        public AsyncScanResponseJob(delAsyncJobExecute jobexecutor, CanDeviceInfoList item)
            : base(0, "Execute response", jobexecutor)
        {
            Item=item;
        }

    }
}
