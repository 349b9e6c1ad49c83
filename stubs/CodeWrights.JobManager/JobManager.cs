// Stands in for the third-party job manager library (CodeWrights.JobManager) under the DTM
// base: a queue whose worker thread runs the queued asynchronous jobs one after another.
using System.Collections.Generic;
using System.Threading;

namespace CodeWrights.JobManager
{
    /// <summary>
    /// Runs one job; bSynchronous tells whether it runs on the caller's thread.
    /// </summary>
    public delegate bool delAsyncJobExecute(clsAsyncJob job, bool bSynchronous);

    public class clsAsyncJob
    {
        private readonly delAsyncJobExecute m_Executor;

        public clsAsyncJob(int priority, string name, delAsyncJobExecute executor)
        {
            Priority = priority;
            m_Executor = executor;
        }

        public int Priority { get; private set; }

        internal void Execute(bool synchronous)
        {
            try
            {
                m_Executor(this, synchronous);
            }
            catch
            {
            }
        }
    }

    /// <summary>
    /// Job queue served by one background worker thread, in order of priority and then of arrival.
    /// </summary>
    public class clsJobManager
    {
        private readonly object m_Lock = new object();
        private readonly List<clsAsyncJob> m_Jobs = new List<clsAsyncJob>();
        private Thread m_Worker;
        private bool m_Stopped;

        /// <summary>
        /// False when the manager is stopped; the caller then runs the job itself.
        /// </summary>
        public bool QueueJob(clsAsyncJob job)
        {
            lock (m_Lock)
            {
                if (m_Stopped)
                {
                    return false;
                }
                int pos = m_Jobs.FindIndex(j => j.Priority < job.Priority);
                m_Jobs.Insert(pos < 0 ? m_Jobs.Count : pos, job);
                if (m_Worker == null)
                {
                    m_Worker = new Thread(Run) { IsBackground = true, Name = "JobManager" };
                    m_Worker.Start();
                }
                Monitor.Pulse(m_Lock);
            }
            return true;
        }

        public void Stop()
        {
            lock (m_Lock)
            {
                m_Stopped = true;
                Monitor.Pulse(m_Lock);
            }
        }

        private void Run()
        {
            while (true)
            {
                clsAsyncJob job;
                lock (m_Lock)
                {
                    while (m_Jobs.Count == 0 && !m_Stopped)
                    {
                        Monitor.Wait(m_Lock);
                    }
                    if (m_Jobs.Count == 0)
                    {
                        m_Worker = null;
                        return;
                    }
                    job = m_Jobs[0];
                    m_Jobs.RemoveAt(0);
                }
                job.Execute(false);
            }
        }
    }
}
