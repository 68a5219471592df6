using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using Sage.AOF;
using Sage.Constants;
using Sage.Formatting;
using Sage.HubService;

namespace Sage.Windows.Forms.Controls.HubControl
{
	/// <summary>
	/// Lists the hub's tasks under a header row, one HubTaskControl a task, runs them and keeps
	/// their status in the status store.
	/// </summary>
	[ToolboxItem(false)]
	public class HubTaskListControl : UserControl
	{
		#region Member Variables
		private HubResources _resources = null;
		private List<HubTask> _tasks = new List<HubTask>();
		private HubTaskStatusRW _statusStore = null;
		private ICheckListTask _checkListLauncher = null;
		private IStringFormatter _stringFormatter = null;
		#endregion

		#region Events
		/// <summary>
		/// Raised to learn the configuration file, the status store, the checklist launcher and the
		/// string formatter.
		/// </summary>
		public event EventHandler<HubInitializationEventArgs> RequestInitializationInformation;
		/// <summary>
		/// Raised for a task that implements IRequireWorkingSet; the sender is the task object.
		/// </summary>
		public event EventHandler<WorkingSetEventArgs> TaskRequestedWorkingSet;
		#endregion

		public HubTaskListControl()
		{
			InitializeComponent();
		}

		#region Component Designer generated code
		private System.Windows.Forms.Panel _HeaderPanel;
		private System.Windows.Forms.Label _StatusHeader;
		private System.Windows.Forms.Label _TitleHeader;
		private System.Windows.Forms.Label _DescriptionHeader;
		private System.Windows.Forms.Label _ChecklistHeader;
		private System.Windows.Forms.Label _CommitmentHeader;
		private System.Windows.Forms.Panel _TasksPanel;

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HubTaskListControl));
			this._HeaderPanel = new System.Windows.Forms.Panel();
			this._StatusHeader = new System.Windows.Forms.Label();
			this._TitleHeader = new System.Windows.Forms.Label();
			this._DescriptionHeader = new System.Windows.Forms.Label();
			this._ChecklistHeader = new System.Windows.Forms.Label();
			this._CommitmentHeader = new System.Windows.Forms.Label();
			this._TasksPanel = new System.Windows.Forms.Panel();
			this._HeaderPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// _HeaderPanel
			// 
			this._HeaderPanel.Controls.Add(this._DescriptionHeader);
			this._HeaderPanel.Controls.Add(this._ChecklistHeader);
			this._HeaderPanel.Controls.Add(this._CommitmentHeader);
			this._HeaderPanel.Controls.Add(this._TitleHeader);
			this._HeaderPanel.Controls.Add(this._StatusHeader);
			resources.ApplyResources(this._HeaderPanel, "_HeaderPanel");
			this._HeaderPanel.Name = "_HeaderPanel";
			// 
			// _StatusHeader
			// 
			resources.ApplyResources(this._StatusHeader, "_StatusHeader");
			this._StatusHeader.Name = "_StatusHeader";
			// 
			// _TitleHeader
			// 
			resources.ApplyResources(this._TitleHeader, "_TitleHeader");
			this._TitleHeader.Name = "_TitleHeader";
			// 
			// _DescriptionHeader
			// 
			resources.ApplyResources(this._DescriptionHeader, "_DescriptionHeader");
			this._DescriptionHeader.Name = "_DescriptionHeader";
			// 
			// _ChecklistHeader
			// 
			resources.ApplyResources(this._ChecklistHeader, "_ChecklistHeader");
			this._ChecklistHeader.Name = "_ChecklistHeader";
			// 
			// _CommitmentHeader
			// 
			resources.ApplyResources(this._CommitmentHeader, "_CommitmentHeader");
			this._CommitmentHeader.Name = "_CommitmentHeader";
			// 
			// _TasksPanel
			// 
			resources.ApplyResources(this._TasksPanel, "_TasksPanel");
			this._TasksPanel.Name = "_TasksPanel";
			// 
			// HubTaskListControl
			// 
			this.Controls.Add(this._TasksPanel);
			this.Controls.Add(this._HeaderPanel);
			resources.ApplyResources(this, "$this");
			this.Name = "HubTaskListControl";
			this._HeaderPanel.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		#region Properties
		/// <summary>
		/// The colours read from the configuration by InitializeHub.
		/// </summary>
		public HubResources HubResource
		{
			get { return _resources; }
		}

		/// <summary>
		/// The loaded tasks in the configuration's order.
		/// </summary>
		public List<HubTask> TaskCollection
		{
			get { return _tasks; }
		}

		/// <summary>
		/// The status store; the first use before InitializeHub asks the client for the status file.
		/// </summary>
		private HubTaskStatusRW StatusStore
		{
			get
			{
				if (_statusStore == null)
					RequestInformation();
				return _statusStore;
			}
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// Asks the client for its information, reads the configuration and lists the tasks.
		/// Returns false, after telling the user why, when any of that fails.
		/// </summary>
		public bool InitializeHub()
		{
			HubInitializationEventArgs e = RequestInformation();
			string sError = null;
			if (e.Cancel)
				sError = Strings.FailedToInitializeTaskList;
			else if (string.IsNullOrEmpty(e.HubConfigurationFile))
				sError = Strings.HubConfigFileMissing;
			else if (!File.Exists(e.HubConfigurationFile))
				sError = string.Format(CultureInfo.CurrentCulture, Strings.MissingConfigurationFile, e.HubConfigurationFile);
			else if (string.IsNullOrEmpty(e.HubTasksStatusStore))
				sError = Strings.TaskStatusFileNotFound;
			else
			{
				try
				{
					HubTasksReader reader = new HubTasksReader(e.HubConfigurationFile);
					_resources = reader.GetColors();
					_tasks = reader.GetTasks(_statusStore);
					ShowTasks(reader);
				}
				catch (Exception oException)
				{
					sError = string.Format(CultureInfo.CurrentCulture, Strings.TasksInitializationFailure, oException.Message);
				}
			}
			if (sError == null)
				return true;
			MessageBox.Show(sError, Strings.TasksInitializationFailureCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
			return false;
		}

		/// <summary>
		/// Runs the task when its preconditions pass and saves Complete when it succeeds,
		/// Incomplete otherwise. Exceptions go to the caller.
		/// </summary>
		public void ExecuteTask(string taskId)
		{
			HubTask task = FindTask(taskId);
			ITask oTask = task.GetTaskObject();
			oTask.TaskProperties = task;
			IRequireWorkingSet oWorkingSetTask = oTask as IRequireWorkingSet;
			if (oWorkingSetTask != null)
			{
				WorkingSetEventArgs e = new WorkingSetEventArgs();
				if (TaskRequestedWorkingSet != null)
					TaskRequestedWorkingSet(oTask, e);
				oWorkingSetTask.WorkingSet = e.WorkingSet;
			}
			bool bComplete = oTask.CheckPreconditions() && oTask.InvokeTask();
			SaveStatus(taskId, bComplete ? HubTaskState.Complete : HubTaskState.Incomplete);
		}

		/// <summary>
		/// Saves the state of the task and updates its row.
		/// </summary>
		public void SaveStatus(string taskId, HubTaskState eState)
		{
			StatusStore.SetTaskStatus(taskId, eState);
			RefreshTask(taskId);
		}

		/// <summary>
		/// Reads the task's state from the store again and updates its row.
		/// </summary>
		public void RefreshTask(string taskId)
		{
			foreach (HubTaskControl row in _TasksPanel.Controls)
			{
				if (row.Task.TaskId == taskId)
					row.TaskState = GetTaskStatus(taskId) == HubTaskState.Complete ? HubTaskState.done : HubTaskState.waiting;
			}
		}

		public HubTaskState GetTaskStatus(string taskId)
		{
			return StatusStore.GetTaskStatus(taskId);
		}
		#endregion

		#region Private Methods
		private HubInitializationEventArgs RequestInformation()
		{
			HubInitializationEventArgs e = new HubInitializationEventArgs();
			if (RequestInitializationInformation != null)
				RequestInitializationInformation(this, e);
			_statusStore = new HubTaskStatusRW(e.HubTasksStatusStore);
			_checkListLauncher = e.CheckListTaskLauncherReference;
			_stringFormatter = e.StringFormatterReference;
			return e;
		}

		private HubTask FindTask(string taskId)
		{
			return _tasks.Find(delegate(HubTask task) { return task.TaskId == taskId; });
		}

		/// <summary>
		/// Fills the header from the reader and adds a row for each task, top to bottom in the
		/// configuration's order.
		/// </summary>
		private void ShowTasks(HubTasksReader reader)
		{
			while (_TasksPanel.Controls.Count > 0)
				_TasksPanel.Controls[0].Dispose();

			_HeaderPanel.BackColor = _resources.HeaderBackground;
			_HeaderPanel.ForeColor = _resources.HeaderForeColor;
			_StatusHeader.Text = reader.StatusHeading;
			_TitleHeader.Text = reader.TitleHeading;
			_DescriptionHeader.Text = reader.DescriptionHeading;
			_ChecklistHeader.Text = reader.CheckListHeading;
			_CommitmentHeader.Text = reader.CommitmentHeading;
			_StatusHeader.Width = reader.StatusWidth;
			_TitleHeader.Width = reader.TitleWidth;
			_ChecklistHeader.Width = reader.ChecklistWidth;
			_CommitmentHeader.Width = reader.DurationWidth;
			_StatusHeader.Visible = reader.ShowStatusColumn;
			_TitleHeader.Visible = reader.ShowTitleColumn;
			_DescriptionHeader.Visible = reader.ShowDescriptionColumn;
			_ChecklistHeader.Visible = reader.ShowCheckListColumn;
			_CommitmentHeader.Visible = reader.ShowCommitmentColumn;

			foreach (HubTask task in _tasks)
			{
				HubTaskControl row = new HubTaskControl(_resources, task, _stringFormatter);
				row.StatusWidth = reader.StatusWidth;
				row.TitleWidth = reader.TitleWidth;
				row.DescriptionWidth = reader.DescriptionWidth;
				row.CheckListWidth = reader.ChecklistWidth;
				row.DurationWidth = reader.DurationWidth;
				row.ShowHideStatus(reader.ShowStatusColumn);
				row.ShowHideTitle(reader.ShowTitleColumn);
				row.ShowHideDescription(reader.ShowDescriptionColumn);
				row.ShowHideCheckList(reader.ShowCheckListColumn);
				row.ShowHideCommitement(reader.ShowCommitmentColumn);
				row.Dock = DockStyle.Top;
				row.TaskClicked += new EventHandler(OnTaskClicked);
				row.ChecklistClicked += new EventHandler(OnChecklistClicked);
				task.GetTaskObject().UpdateTaskState += new EventHandler<TaskStatusEventArgs>(OnUpdateTaskState);
				// Docking places the front-most row last, so each new row goes to the front to
				// stand below the ones before it.
				_TasksPanel.Controls.Add(row);
				row.BringToFront();
				RefreshTask(task.TaskId);
			}
		}
		#endregion

		#region Event Handlers
		/// <summary>
		/// Runs the clicked task once every task that it depends on is Complete.
		/// </summary>
		private void OnTaskClicked(object sender, EventArgs e)
		{
			HubTask task = ((HubTaskControl)sender).Task;
			foreach (string sDependency in task.Dependencies)
			{
				if (GetTaskStatus(sDependency) != HubTaskState.Complete)
				{
					HubTask dependency = FindTask(sDependency);
					string sMessage = dependency == null
						? string.Format(CultureInfo.CurrentCulture, Strings.SelectedTaskInvalidNoName, task.Title)
						: string.Format(CultureInfo.CurrentCulture, Strings.SelectedTaskInvalidByName, task.Title, dependency.Title);
					MessageBox.Show(sMessage, Strings.TaskFailureCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return;
				}
			}
			try
			{
				ExecuteTask(task.TaskId);
				if (GetTaskStatus(task.TaskId) != HubTaskState.Complete)
				{
					MessageBox.Show(
						string.Format(CultureInfo.CurrentCulture, Strings.TaskExecutionFailedInManualSelected, task.Title),
						Strings.TaskFailureCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
			catch (Exception oException)
			{
				MessageBox.Show(
					string.Format(CultureInfo.CurrentCulture, Strings.ErrorExecutingTask, task.Title, oException.Message),
					Strings.TaskFailureCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		private void OnChecklistClicked(object sender, EventArgs e)
		{
			if (_checkListLauncher != null)
				_checkListLauncher.LaunchCheckList(((HubTaskControl)sender).Task.Checklist);
		}

		private void OnUpdateTaskState(object sender, TaskStatusEventArgs e)
		{
			SaveStatus(e.TaskId, e.TaskState);
		}
		#endregion
	}
}
