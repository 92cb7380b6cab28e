/*
 * Schedules jobs onto the thread pool at four points around a frame. AddJob files each job in one
 * of four queues. ProcessJobs for a mode splits that queue's ready jobs into JobItem batches and
 * queues each batch's Thread on the ThreadPool, returning without waiting for them. Every-frame
 * queues keep their jobs across calls; next-frame queues keep only the jobs that were not ready.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Diagnostics;

namespace CRUISE.Threading
{
    public class JobManager : IComparer<Job>, IComparer<JobItem>
    {
        private List<Job> _BeforeNextFrameJobQueue = new List<Job>();
        private List<Job> _AfterNextFrameJobQueue = new List<Job>();
        private List<Job> _BeforeEveryFrameJobQueue = new List<Job>();
        private List<Job> _AfterEveryFrameJobQueue = new List<Job>();

        /// <summary>
        /// The number of Stopwatch ticks in one millisecond; SeperateJobQueue divides the total
        /// ready cost by this value to decide how many batches to make.
        /// </summary>
        private long _TargetCostPerThread = Stopwatch.Frequency / 1000; //ms	

        public JobManager()
        {
        }

		public void AddJob(Job job, JobRunMode mode)
		{
			switch (mode)
			{
				case JobRunMode.BeforeEveryFrame:
					_BeforeEveryFrameJobQueue.Add(job);
					break;
				case JobRunMode.BeforeNextFrame:
					_BeforeNextFrameJobQueue.Add(job);
					break;
				case JobRunMode.AfterEveryFrame:
					_AfterEveryFrameJobQueue.Add(job);
					break;
				case JobRunMode.AfterNextFrame:
					_AfterNextFrameJobQueue.Add(job);
					break;
			}
		}

        public void ProcessJobs(JobRunMode mode)
        {
            foreach (JobItem item in GetJobItems(mode))
            {
                ThreadPool.QueueUserWorkItem(item.Thread);
            }
        }

        private JobItem[] GetJobItems(JobRunMode mode)
        {
            List<JobItem> jobList = new List<JobItem>();

            switch (mode)
            {
                case JobRunMode.BeforeEveryFrame:
                    jobList.AddRange(SeperateJobQueue(_BeforeEveryFrameJobQueue));
                    break;
                case JobRunMode.BeforeNextFrame:
                    // A "Next" job that is not ready stays queued until it is.
                    List<Job> waitingBefore = _BeforeNextFrameJobQueue.FindAll(j => !j.Ready);
                    jobList.AddRange(SeperateJobQueue(_BeforeNextFrameJobQueue));
                    _BeforeNextFrameJobQueue = waitingBefore;
                    break;
                case JobRunMode.AfterEveryFrame:
                    jobList.AddRange(SeperateJobQueue(_AfterEveryFrameJobQueue));
                    break;
                case JobRunMode.AfterNextFrame:
                    List<Job> waitingAfter = _AfterNextFrameJobQueue.FindAll(j => !j.Ready);
                    jobList.AddRange(SeperateJobQueue(_AfterNextFrameJobQueue));
                    _AfterNextFrameJobQueue = waitingAfter;
                    break;
            }

            return jobList.ToArray();
        }

        /// <summary>
        /// Example: ready costs totalling 2.6 times TargetCostPerThread give Math.Round(2.6) = 3
        /// batches, while 2.5 rounds to even and gives 2. A total of zero still yields 2 batches;
        /// an empty queue yields none.
        /// </summary>
        private JobItem[] SeperateJobQueue(List<Job> JobQueue)
        {
            List<JobItem> jobList = new List<JobItem>();
            
            if (JobQueue.Count > 0)
            {
                // Sorts by priority, lowest value first, then by cost, highest first, so within a
                // priority the costly jobs are dealt out earliest.
                JobQueue.Sort(this);
                
                long jobCost = 0;

                foreach (Job j in JobQueue)
                {
                    if (j.Ready)
                    {
                        jobCost += j.Cost;
                    }
                }
                int threads = (int)Math.Round((float)jobCost / (float)TargetCostPerThread, 0);

                if (threads <= 0)
                    threads = 2;

                for (int i = 0; i < threads; i++)
                {
                    JobItem item = new JobItem(this);
                    jobList.Add(item);
                }

                // Ready jobs are dealt one per batch in turn. After each full round the batches
                // are re-sorted with the JobItem comparer, which puts the batch with the highest
                // Cost first, and dealing restarts at index 0. Jobs that are not ready are passed
                // over.
                for (int i = 0, j=0; i < JobQueue.Count; )
                {
                    if (JobQueue[i].Ready)
                    {
                        jobList[j].AddJob(JobQueue[i]);
                        i++; j++;
                        if (j == jobList.Count)
                        {
                            jobList.Sort(this);
                            j = 0;
                        }
                    }
                    else
                    {
                        i++;
                    }
                }
            }

            return jobList.ToArray();
        }

        public static bool Slow = false;

		#region Properties
		public long TargetCostPerThread
        {
            get { return _TargetCostPerThread; }
            set { _TargetCostPerThread = value; }
        }
		#endregion

        internal void NotifyBatchEnded(JobItem jobItem)
        {

        }

        internal void NotifyBatchStarted(JobItem jobItem)
        {
        }

        internal void NotifyJobEnded(Job job)
        {
        }

        internal void NotifyJobStarted(Job job)
        {
        }

        /// <summary>
        /// Orders by Priority ascending, then by Cost descending; jobs equal in both compare as 0.
        /// </summary>
        public int Compare(Job x, Job y)
        {
            if (x.Priority < y.Priority)
                return -1;
            if (x.Priority > y.Priority)
                return 1;

            if (y.Cost < x.Cost)
                return -1;
            if (y.Cost > x.Cost)
                return 1;
            
            return 0;
        }

        /// <summary>
        /// The batch with the higher Cost sorts first.
        /// </summary>
        public int Compare(JobItem x, JobItem y)
        {
            if (y.Cost < x.Cost)
                return -1;
            if (y.Cost > x.Cost)
                return 1;
            return 0;
        }
    }
}
