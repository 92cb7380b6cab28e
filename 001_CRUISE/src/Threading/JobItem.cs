using System.Collections.Generic;
using System.Threading;

namespace CRUISE.Threading
{
	public class JobItem
	{
		private JobManager _Manager;
		private long _Cost = 0;
		private List<Job> _Jobs = new List<Job>();

		public JobItem(JobManager manager)
		{
			_Manager = manager;
		}

		/// <summary>
		/// Runs a batch sequentially. All jobs were marked not ready when added, before any starts.
		/// </summary>
		public void Thread(object o)
		{
			_Manager.NotifyBatchStarted(this);
			Job[] jobs = _Jobs.ToArray();
			{
				System.Diagnostics.Stopwatch w = new System.Diagnostics.Stopwatch();
				foreach (Job job in jobs)
				{
					_Manager.NotifyJobStarted(job);
					w.Reset();
					w.Start();
					job.DoWork();
					w.Stop();
					// The cost is a running average, so the new estimate is halfway between the
					// old one and the measured ticks. For example, old 100 and measured 300 gives
					// 200.
					job.Cost = (job.Cost + w.ElapsedTicks) / 2;
					job.Ready = true;
					_Manager.NotifyJobEnded(job);
				}
				_Manager.NotifyBatchEnded(this);
			}
		}

		/// <summary>
		/// The batch cost is summed when jobs are added and is not updated after the jobs run.
		/// Added jobs are marked not ready at once, so a queue processed again before this batch
		/// starts does not hand them to a second batch.
		/// </summary>
		public void AddJobs(Job[] jobs)
		{
			foreach (Job job in jobs)
			{
				_Cost += job.Cost;
				job.Ready = false;
			}
			_Jobs.AddRange(jobs);
		}

		public long Cost
		{
			get { return _Cost; }
			set { _Cost = value; }
		}

		public void AddJob(Job job)
		{
			_Cost += job.Cost;
			job.Ready = false;
			_Jobs.Add(job);
		}
	}
}
