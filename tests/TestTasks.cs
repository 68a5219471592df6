/*
 * Supplies task plug-ins that the test configurations name by type. RecordingTask logs every
 * invocation into static lists that the tests read. Each subclass changes one hook to hide the
 * task, block it or make it throw.
 */
using System;
using System.Collections.Generic;
using Sage.AOF;
using Sage.Constants;
using Sage.HubService;
using Sage.Windows.Forms.Controls.HubControl;

namespace HubControl.Tests
{
    /// <summary>
    /// Task plug-ins that the test configurations name; they record what the hub does with them.
    /// </summary>
    public class RecordingTask : TasksBase
    {
        /// <summary>
        /// These lists are static, so they collect across every hub and test until Reset clears
        /// them.
        /// </summary>
        public static readonly List<string> Invoked = new List<string>();
        public static readonly List<string> Failing = new List<string>();
        public static readonly List<WorkingSet> WorkingSets = new List<WorkingSet>();

        public static void Reset()
        {
            Invoked.Clear();
            Failing.Clear();
            WorkingSets.Clear();
        }

        protected override bool OnInvokeTask()
        {
            Invoked.Add(TaskProperties.TaskId);
            WorkingSets.Add(WorkingSet);
            // Returning false for an ID in Failing makes the hub treat the run as failed.
            return !Failing.Contains(TaskProperties.TaskId);
        }

        public void Report(string taskId, HubTaskState state)
        {
            // Raises the status event, so a test can report a state without running the task.
            FireUpdateTasksStatus(this, new TaskStatusEventArgs(taskId, state));
        }
    }

    public class HiddenTask : RecordingTask
    {
        protected override bool DetermineTaskDisplay()
        {
            return false;
        }
    }

    public class BlockedTask : RecordingTask
    {
        protected override bool PreconditionChecks()
        {
            return false;
        }
    }

    public class ThrowingTask : RecordingTask
    {
        protected override bool OnInvokeTask()
        {
            // The base records the call first, so Invoked and WorkingSets are updated before the
            // throw.
            base.OnInvokeTask();
            throw new InvalidOperationException("broken");
        }
    }
}
