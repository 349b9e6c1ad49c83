using System.Diagnostics;

namespace SELBERO.DTM.General
{
    /// <summary>
    /// Measures the time since SetStart.
    /// </summary>
    public class PerformanceTime
    {
        private readonly Stopwatch m_Watch = new Stopwatch();

        public void SetStart()
        {
            m_Watch.Restart();
        }

        /// <summary>
        /// Milliseconds since the last SetStart.
        /// </summary>
        public double TimeElapstMS
        {
            get { return m_Watch.Elapsed.TotalMilliseconds; }
        }
    }
}
