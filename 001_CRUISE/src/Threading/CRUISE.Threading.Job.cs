/*
 * Abstract unit of work carrying scheduling hints (priority, run length, a readiness flag and a
 * cost in Stopwatch ticks); subclasses supply DoWork.
 */
using System.Diagnostics;

namespace CRUISE.Threading
{
    public abstract class Job
    {
        private JobPriority _Priority = JobPriority.Normal;
        private JobRunLength _RunLength = JobRunLength.Short;
        private bool _Ready = true;
        /// <summary>
        /// Stopwatch.Frequency is ticks per second, so with 10,000,000 ticks per second this gives
        /// 100; integer division truncates.
        /// </summary>
        private long _Cost = Stopwatch.Frequency / 100000; // 10 microseconds

        public JobPriority Priority { get { return _Priority; } set { _Priority = value; } }
        public JobRunLength RunLength { get { return _RunLength; } set { _RunLength = value; } }
        public bool Ready { get { return _Ready; } set { _Ready = value; } }
        public virtual long Cost { get { return _Cost; } set { _Cost = value; } }
        public abstract void DoWork();
    }
}
