// Replaces an outside library (Sage.HubService) that no registry serves: only what the hub control uses.
using System;
using Sage.Constants;

namespace Sage.HubService
{
    /// <summary>
    /// A task plug-in that the hub loads, shows and runs.
    /// </summary>
    public interface ITask
    {
        void Initialize(HubTaskState initialState);
        bool DisplayTask();
        bool CheckPreconditions();
        bool InvokeTask();
        IHubTaskProperties TaskProperties { get; set; }
        event EventHandler<TaskStatusEventArgs> UpdateTaskState;
    }

    /// <summary>
    /// What a task reads of its own configuration entry.
    /// </summary>
    public interface IHubTaskProperties
    {
        string TaskId { get; }
    }

    /// <summary>
    /// A task's report of its new state.
    /// </summary>
    public class TaskStatusEventArgs : EventArgs
    {
        private string _taskId;
        private HubTaskState _taskState;

        public TaskStatusEventArgs(string taskId, HubTaskState taskState)
        {
            _taskId = taskId;
            _taskState = taskState;
        }

        public string TaskId
        {
            get { return _taskId; }
        }

        public HubTaskState TaskState
        {
            get { return _taskState; }
        }
    }

    /// <summary>
    /// How long a task takes the user.
    /// </summary>
    public enum TaskTimeCommitment
    {
        QuickTask,
        RequiresAdditionalTime
    }

    /// <summary>
    /// The client's launcher of a task's checklist.
    /// </summary>
    public interface ICheckListTask
    {
        void LaunchCheckList(string checkList);
    }

    /// <summary>
    /// A task that runs as a wizard and may offer a preview mode.
    /// </summary>
    public interface IWizardTask
    {
        bool HasPreviewMode { get; }
        bool PreviewMode { get; set; }
    }
}
