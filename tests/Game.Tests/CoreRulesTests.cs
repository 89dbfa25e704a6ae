/*
 * Exercises the loading framework directly, without a game session: trees of AsyncProcessReport,
 * the priority chain of ExecutionProcessHandler, and the DorrobexDate conversions. The callbacks
 * append to lists, so each test can check both the order of calls and whether a completion has
 * fired yet.
 */
using System;
using System.Collections.Generic;
using Assets.LorriTra.Core.Scripts.Loadings;
using Assets.LorriTra.Core.Scripts.Utils.Errors;
using Assets.LorriTra.Core.Scripts.Utils.Time;
using Xunit;

namespace Game.Tests
{
    /// <summary>The framework rules the boot and every screen rest on: process reports, the init chain, dates.</summary>
    public class CoreRulesTests
    {
        [Fact]
        public void ReportTreeCompletesWhenEveryNeededSubProcessIsDoneAndCarriesTheirError()
        {
            List<string> calls = new List<string>();
            // The first callback runs on success and the second on error. Both write to calls, so
            // one list shows which one fired and when.
            AsyncProcessReport root = new AsyncProcessReport(r => calls.Add("ok"), r => calls.Add("error " + r.m_Error));
            AsyncProcessReport config = root.AddProcess("config");
            AsyncProcessReport save = root.AddProcess("save");
            // This subprocess is not needed, so the root completes even though it never finishes.
            root.AddProcess("optional", neededToComplete: false);
            // From this call on, the root completes once all its needed subprocesses are done;
            // none are done yet, so nothing fires.
            root.SetAsWaitForNeededSubOperationToComplete();

            config.CompleteProcess();
            Assert.Empty(calls);
            // save is the last needed subprocess, so the root's success callback fires here,
            // exactly once.
            save.CompleteProcess();
            Assert.Equal(new[] { "ok" }, calls);
            Assert.True(root.OK);

            AsyncProcessReport failing = new AsyncProcessReport(r => calls.Add("ok"), r => calls.Add("error " + r.m_Error));
            // The subprocess fails before the root starts waiting, so the call below fires the
            // error right away. That entry is calls[1] because calls[0] already holds "ok".
            failing.AddProcess("assets").CompleteProcess(ErrorTypes.AssetLoadError);
            failing.SetAsWaitForNeededSubOperationToComplete();
            Assert.Equal("error AssetLoadError", calls[1]);
            Assert.False(failing.OK);
        }

        [Fact]
        public void ExecutionChainRunsByPriorityAndReportsProgress()
        {
            List<string> order = new List<string>();
            List<float> progress = new List<float>();
            List<AsyncProcessReport> pending = new List<AsyncProcessReport>();
            ExecutionProcessHandler chain = new ExecutionProcessHandler();
            // The priorities are 100, 2 and 0, and the chain runs them lowest first: save state,
            // then config, then mediators.
            chain.ScheduleExecution(new ExecutionProcess(r => { order.Add("mediators"); r.CompleteProcess(); }, 100));
            chain.ScheduleExecution(new ExecutionProcess(r => { order.Add("config"); pending.Add(r); }, 2));
            chain.ScheduleExecution(new ExecutionProcess(r => { order.Add("save state"); r.CompleteProcess(); }, 0));
            chain.OnExecutionProgress += progress.Add;

            bool done = false;
            // The config step keeps its report open, so the chain stops there and done stays
            // false.
            chain.ExecuteProcess(new AsyncProcessReport(r => done = true, null));

            Assert.Equal(new[] { "save state", "config" }, order);
            Assert.False(done);
            // Completing the held report lets the chain go on to the mediators step and then
            // finish.
            pending[0].CompleteProcess();
            Assert.Equal(new[] { "save state", "config", "mediators" }, order);
            Assert.True(done);
            // The last progress value reported is 1, compared to three decimal places.
            Assert.Equal(1f, progress[progress.Count - 1], 3);
        }

        [Fact]
        public void DatesAreMillisecondsSince2005AndTheCheatDeltaMovesNow()
        {
            DateTime date = new DateTime(2005, 1, 2, 0, 0, 1);
            // One day and one second after midnight on 2005-01-01 is 86,400,000 + 1,000 =
            // 86,401,000 ms.
            Assert.Equal(86_401_000L, DorrobexDate.SerializeDate(date));
            Assert.Equal(date, DorrobexDate.LongToDate(86_401_000L));
            // The DateTime overload returns seconds, while the long overload returns the
            // difference in milliseconds.
            Assert.Equal(90.0, DorrobexDate.GetElapsedTime(date, date.AddSeconds(90)));
            Assert.Equal(1500L, DorrobexDate.GetElapsedTime(1000L, 2500L));

            // Resetting the delta first makes before a real-time reading.
            DorrobexDate.DeltaTime = TimeSpan.Zero;
            long before = DorrobexDate.NowLong;
            DorrobexDate.DeltaTime = TimeSpan.FromHours(1);
            try
            {
                // One hour is 3,600,000 ms; the upper bound leaves up to a minute for real time
                // passing between the two reads.
                Assert.InRange(DorrobexDate.NowLong - before, 3_600_000L, 3_660_000L);
            }
            finally
            {
                // DeltaTime is static and the process is shared by all tests, so it is reset even
                // when the assertion fails.
                DorrobexDate.DeltaTime = TimeSpan.Zero;
            }
        }
    }
}
