/*
 * Drives a Hub end to end through HubHost, which builds it over a generated configuration in the
 * base class's Folder. The tests check setup, manual clicks, automatic execution and status
 * persistence. Task behaviour comes from the plug-ins in TestTasks.cs, whose static RecordingTask
 * lists record invocations, failures and working sets. Every test shares those lists, so the
 * assembly turns off parallel test runs. Several tests open a second HubHost on the same Folder to
 * show that a new hub reads back the saved task status. Messages the hub shows are checked through
 * host.MessageCaptions.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Sage.Constants;
using Sage.HubService;
using Sage.Windows.Forms.Controls.HubControl;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace HubControl.Tests
{
    public sealed class HubTests : HubTestBase
    {
        /// <summary>
        /// Builds a host in Folder over the given task elements, as produced by HubHost.Task.
        /// </summary>
        private HubHost Host(params string[] tasks)
        {
            return new HubHost(Folder, tasks);
        }

        [Fact]
        public void SetupListsTheDisplayedTasksUnderTheirHeadings()
        {
            // H is a HiddenTask and is left out; K is hidden too but its AlwaysExecute keeps it,
            // so the expected list is A, B, K.
            using (HubHost host = Host(HubHost.Task("A", attributes: "AutoExecute='AutomaticExecution'"), HubHost.Task("B"),
                HubHost.Task("H", "HiddenTask"), HubHost.Task("K", "HiddenTask", "AlwaysExecute='true'")))
            {
                Assert.Equal(Hub.HubReadyType.ReadyForAuto, host.Hub.SetupHub());
                Assert.Equal(new[] { "A", "B", "K" }, host.Hub.GetHubTasks().Select(t => t.TaskId));
                // Rows are ordered by Top, so the check is on display order rather than on control
                // order.
                Assert.Equal(new[] { "A", "B", "K" }, host.All().OfType<HubTaskControl>().OrderBy(r => r.Top).Select(r => r.Task.TaskId));
                // Headings are told apart from other labels by their parent's background, whose
                // blue component of 30 matches the heading colour checked in ReaderTests.
                Label[] headings = host.All().OfType<Label>().Where(l => l.Parent.BackColor.B == 30).ToArray();
                // Ordering by position in STDCM makes the comparison independent of the order the
                // labels are found in.
                Assert.Equal(new[] { "S", "T", "D", "C", "M" }, headings.Select(l => l.Text).OrderBy(t => "STDCM".IndexOf(t)));
                // The heading M is created but not visible.
                Assert.False(headings.Single(l => l.Text == "M").Visible);
                // Only row B's own controls are searched, and its link label's whole text is
                // compared.
                Assert.Equal("B for World", host.All(host.Row("B")).OfType<LinkLabel>().Single(l => l.Text.StartsWith("B for")).Text);
                Assert.Empty(host.MessageCaptions);
            }
        }

        [Fact]
        public void SetupReadyTypeFollowsTheFirstTaskThatStillNeedsRunning()
        {
            // C with AlwaysExecute is given to the first host only; the second host gets A and B
            // alone.
            string[] tasks = { HubHost.Task("A", attributes: "AutoExecute='AutomaticExecution'"), HubHost.Task("B"), HubHost.Task("C", attributes: "AlwaysExecute='true'") };
            using (HubHost host = Host(tasks))
            {
                // With A complete, the manual B still needs running, so setup reports
                // ReadyForManual.
                host.Hub.SaveStatus("A", HubTaskState.Complete);
                Assert.Equal(Hub.HubReadyType.ReadyForManual, host.Hub.SetupHub());
            }
            // This host uses the same Folder, so A's Complete from the first host is still stored;
            // once B is completed too, nothing is left and setup reports NoTasksToExecute.
            using (HubHost host = Host(tasks[0], tasks[1]))
            {
                host.Hub.SaveStatus("B", HubTaskState.Complete);
                Assert.Equal(Hub.HubReadyType.NoTasksToExecute, host.Hub.SetupHub());
            }
        }

        [Fact]
        public void SetupFailsAndHidesTheHubWhenItCannotInitialize()
        {
            // Each adjustment breaks initialization one way: a configuration path that does not
            // exist, a null path, an empty status store or a cancelled event.
            Action<HubInitializationEventArgs>[] failures =
            {
                e => e.HubConfigurationFile = Path.Combine(Folder, "missing.xml"),
                e => e.HubConfigurationFile = null,
                e => e.HubTasksStatusStore = "",
                e => e.Cancel = true,
            };
            foreach (Action<HubInitializationEventArgs> failure in failures)
            {
                // A fresh host per case keeps each failure's message list separate.
                using (HubHost host = Host(HubHost.Task("A")))
                {
                    host.Adjust = failure;
                    // Every case leaves the hub hidden with exactly one initialization failure
                    // message.
                    Assert.Equal(Hub.HubReadyType.Failed, host.Hub.SetupHub());
                    Assert.False(host.Hub.Visible);
                    Assert.Equal(new[] { "Hub Initialization Failure" }, host.MessageCaptions);
                }
            }
            // Reading tasks from a file that does not exist yields an empty result rather than an
            // exception.
            Assert.Empty(new HubTasksReader(Path.Combine(Folder, "missing.xml")).GetTasks(null));
        }

        [Fact]
        public void AClickedTaskRunsWithItsWorkingSetAndItsStatusOutlivesTheHub()
        {
            using (HubHost host = Host(HubHost.Task("A")))
            {
                host.Hub.SetupHub();
                // Rows show the display values waiting and done, while GetTaskStatus returns the
                // stored values Complete, Incomplete and Unknown.
                Assert.Equal(HubTaskState.waiting, host.Row("A").TaskState);
                host.ClickTitle("A");
                Assert.Equal(new[] { "A" }, RecordingTask.Invoked);
                // The working set event's sender is the task object itself, and the working set it
                // receives is the host's.
                Assert.Same(host.Hub.GetHubTasks()[0].GetTaskObject(), host.WorkingSetSenders.Single());
                Assert.Same(host.WorkingSet, RecordingTask.WorkingSets.Single());
                Assert.Equal(HubTaskState.done, host.Row("A").TaskState);
                Assert.Empty(host.MessageCaptions);
            }
            // A new hub over the same Folder sees A as Complete, so setup finds nothing to run and
            // the row opens as done.
            using (HubHost host = Host(HubHost.Task("A")))
            {
                Assert.Equal(Hub.HubReadyType.NoTasksToExecute, host.Hub.SetupHub());
                Assert.Equal(HubTaskState.Complete, host.Hub.GetTaskStatus("A"));
                Assert.Equal(HubTaskState.done, host.Row("A").TaskState);
            }
        }

        [Fact]
        public void AClickedTaskThatFailsOrThrowsIsReportedAndNotComplete()
        {
            // F returns false from OnInvokeTask and X throws; both run, F is stored Incomplete, X
            // stays Unknown, and each gives its own Task Failure message.
            RecordingTask.Failing.Add("F");
            using (HubHost host = Host(HubHost.Task("F"), HubHost.Task("X", "ThrowingTask")))
            {
                host.Hub.SetupHub();
                host.ClickTitle("F");
                host.ClickTitle("X");
                Assert.Equal(new[] { "F", "X" }, RecordingTask.Invoked);
                Assert.Equal(HubTaskState.Incomplete, host.Hub.GetTaskStatus("F"));
                Assert.Equal(HubTaskState.Unknown, host.Hub.GetTaskStatus("X"));
                Assert.Equal(new[] { "Task Failure", "Task Failure" }, host.MessageCaptions);
            }
        }

        [Fact]
        public void AutoExecuteRunsTheLeadingAutomaticTasksAndStopsAtAFailure()
        {
            // A1 succeeds and A2 fails, so A3 never runs, and neither does A4, which comes after
            // the manual task M.
            RecordingTask.Failing.Add("A2");
            using (HubHost host = Host(HubHost.Task("A1", attributes: "AutoExecute='AutomaticExecution'"),
                HubHost.Task("A2", attributes: "AutoExecute='AutomaticExecutionAndClose'"),
                HubHost.Task("A3", attributes: "AutoExecute='AutomaticExecution'"), HubHost.Task("M"),
                HubHost.Task("A4", attributes: "AutoExecute='AutomaticExecution'")))
            {
                Assert.Equal(Hub.HubReadyType.ReadyForAuto, host.Hub.SetupHub());
                Assert.True(host.Hub.AutoExecute());
                Assert.Equal(new[] { "A1", "A2" }, RecordingTask.Invoked);
                // One progress entry per invoked task: Total stays 4 while Current counts 1 then
                // 2, with the task's title as CurrentTitle.
                Assert.Equal(new[] { "A1 title/4/1", "A2 title/4/2" }, host.Progress.Select(p => p.CurrentTitle + "/" + p.Total + "/" + p.Current));
                Assert.Equal(HubTaskState.Complete, host.Hub.GetTaskStatus("A1"));
                Assert.Equal(HubTaskState.Incomplete, host.Hub.GetTaskStatus("A2"));
                Assert.Equal(new[] { "Task Failure" }, host.MessageCaptions);
            }
        }

        [Fact]
        public void AutoExecuteGoesOnPastAThrowingTask()
        {
            // X throws, yet A after it still runs, and AutoExecute returns true with a single
            // failure message.
            using (HubHost host = Host(HubHost.Task("X", "ThrowingTask", "AutoExecute='AutomaticExecutionAndClose'"),
                HubHost.Task("A", attributes: "AutoExecute='AutomaticExecutionAndClose'")))
            {
                host.Hub.SetupHub();
                Assert.True(host.Hub.AutoExecute());
                Assert.Equal(new[] { "X", "A" }, RecordingTask.Invoked);
                Assert.Equal(new[] { "Task Failure" }, host.MessageCaptions);
            }
            // The static lists are cleared so the second host starts with no recorded calls.
            RecordingTask.Reset();
            using (HubHost host = Host(HubHost.Task("A", attributes: "AutoExecute='AutomaticExecutionAndClose'")))
            {
                host.Hub.SetupHub();
                // With one automatic task that succeeds, AutoExecute returns false.
                Assert.False(host.Hub.AutoExecute());
            }
        }

        [Fact]
        public void ATaskWhoseDependencyIsNotCompleteDoesNotRun()
        {
            // B depends on A, which is not yet complete, and C depends on an ID that no task has.
            using (HubHost host = Host(HubHost.Task("A"), HubHost.Task("B", dependencies: "<Dependency ID='A'/>"),
                HubHost.Task("C", dependencies: "<Dependency ID='Gone'/>")))
            {
                host.Hub.SetupHub();
                host.ClickTitle("B");
                host.ClickTitle("C");
                // Neither task runs, and each click gives a Task Failure message.
                Assert.Empty(RecordingTask.Invoked);
                Assert.Equal(new[] { "Task Failure", "Task Failure" }, host.MessageCaptions);
                // Once A is stored as Complete, the same click on B runs it.
                host.Hub.SaveStatus("A", HubTaskState.Complete);
                host.ClickTitle("B");
                Assert.Equal(new[] { "B" }, RecordingTask.Invoked);
            }
        }

        [Fact]
        public void AFailedPreconditionKeepsATaskFromRunning()
        {
            // BlockedTask's PreconditionChecks returns false, so the task is not invoked and is
            // stored Incomplete.
            using (HubHost host = Host(HubHost.Task("P", "BlockedTask")))
            {
                host.Hub.SetupHub();
                host.ClickTitle("P");
                Assert.Empty(RecordingTask.Invoked);
                Assert.Equal(HubTaskState.Incomplete, host.Hub.GetTaskStatus("P"));
                Assert.Equal(new[] { "Task Failure" }, host.MessageCaptions);
            }
        }

        [Fact]
        public void TheChecklistButtonHandsTheChecklistToTheLauncher()
        {
            using (HubHost host = Host(HubHost.Task("A"), HubHost.Task("B")))
            {
                host.Hub.SetupHub();
                // Row B has a single button; clicking it passes B's checklist to the host, which
                // records it in CheckLists.
                host.All(host.Row("B")).OfType<Button>().Single().PerformClick();
                Assert.Equal(new[] { "B list" }, host.CheckLists);
            }
        }

        [Fact]
        public void AStateThatATaskReportsIsSaved()
        {
            using (HubHost host = Host(HubHost.Task("A")))
            {
                host.Hub.SetupHub();
                ((RecordingTask)host.Hub.GetHubTasks()[0].GetTaskObject()).Report("A", HubTaskState.Complete);
                // Report raised the status event the way a running task would, so the row now
                // shows done and the second host reads the stored Complete.
                Assert.Equal(HubTaskState.done, host.Row("A").TaskState);
            }
            using (HubHost host = Host(HubHost.Task("A")))
            {
                Assert.Equal(HubTaskState.Complete, host.Hub.GetTaskStatus("A"));
            }
        }

        [Fact]
        public void InstructionsGetTheFormattersTokens()
        {
            using (HubHost host = Host(HubHost.Task("A")))
            {
                // The instruction is RTF with two tokens; %Name% becomes World, and %Other%, which
                // the formatter does not supply, stays as written.
                host.Instruction = @"{\rtf1\ansi Hello %Name%, %Other%.}";
                host.Hub.SetupHub();
                Assert.Equal("Hello World, %Other%.", host.All().OfType<RichTextBox>().Single().Text.Trim());
            }
        }
    }
}
