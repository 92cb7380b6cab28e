/*
 * Queues recording jobs whose costs are in stopwatch ticks, runs them through a job manager, and
 * checks the shared log for which jobs ran, in what order and how often. It also checks how much
 * each job's cost estimate drops after its runs.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using CRUISE.Threading;
using Xunit;

namespace CRUISE.Tests
{
    public class JobTests
    {
        private class RecordingJob : Job
        {
            public string Name;
            public List<string> Log;

            public override void DoWork()
            {
                // The spin-waits below show that jobs finish after ProcessJobs returns. List<T> is
                // not safe for concurrent adds.
                lock (Log)
                    Log.Add(Name);
            }
        }

        [Fact]
        public void ProcessJobsRunsNextJobsOnceAndEveryJobsEachTimeByCost()
        {
            // Stopwatch.Frequency is ticks per second, so these costs read as 1, 3 and 2 seconds.
            long second = Stopwatch.Frequency;
            List<string> log = new List<string>();
            JobManager manager = new JobManager();
            RecordingJob cheap = new RecordingJob { Name = "cheap", Log = log, Cost = second };
            RecordingJob dear = new RecordingJob { Name = "dear", Log = log, Cost = 3 * second };
            RecordingJob every = new RecordingJob { Name = "every", Log = log, Cost = 2 * second };
            // One batch for the two "Next" jobs, so they run in turn in the order the manager sorts them.
            manager.TargetCostPerThread = 6 * second;
            manager.AddJob(cheap, JobRunMode.AfterNextFrame);
            manager.AddJob(dear, JobRunMode.AfterNextFrame);
            manager.AddJob(every, JobRunMode.AfterEveryFrame);

            manager.ProcessJobs(JobRunMode.AfterNextFrame);
            manager.ProcessJobs(JobRunMode.AfterEveryFrame);
            Assert.True(SpinWait.SpinUntil(() => cheap.Ready && dear.Ready && every.Ready && log.Count == 3, 10000));
            // The "Next" jobs are not queued again, so only "every" runs, taking the log from 3
            // entries to 4.
            manager.ProcessJobs(JobRunMode.AfterNextFrame);
            manager.ProcessJobs(JobRunMode.AfterEveryFrame);
            Assert.True(SpinWait.SpinUntil(() => every.Ready && log.Count == 4, 10000));

            // The dearer job (3 s) is logged before the cheaper one (1 s).
            Assert.Equal(new[] { "dear", "cheap" }, log.FindAll(n => n != "every"));
            Assert.Equal(new[] { "every", "every" }, log.FindAll(n => n == "every"));
            // The measured run is far under the estimate, so each run about halves the cost.
            Assert.InRange(dear.Cost, 3 * second / 2, 3 * second / 2 + second / 10);
            // "dear" ran once (3 s becomes 1.5 s) and "every" ran twice (2 s becomes 1 s, then 0.5
            // s).
            Assert.InRange(every.Cost, second / 2, second / 2 + second / 10);

            // A "Next" job that is not ready stays queued, and runs once it is.
            RecordingJob later = new RecordingJob { Name = "later", Log = log, Ready = false };
            manager.AddJob(later, JobRunMode.BeforeNextFrame);
            // "later" is skipped here because Ready is false.
            manager.ProcessJobs(JobRunMode.BeforeNextFrame);
            later.Ready = true;
            manager.ProcessJobs(JobRunMode.BeforeNextFrame);
            Assert.True(SpinWait.SpinUntil(() => log.Contains("later"), 5000));
        }
    }
}
