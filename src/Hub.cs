using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms ;
using System.Globalization;
using System.ComponentModel ;
using Sage.Constants;
using Sage.AOF;
using Sage.Formatting;

namespace Sage.Windows.Forms.Controls.HubControl
{
	/// <summary>
	/// A quick way to create a "getting started" type application page.
	/// </summary>
	public class Hub : UserControl
	{
		/// <summary>
		/// Determines the state of the hub after the setup. 
		/// </summary>
		public enum HubReadyType
		{
			Failed,
			NoTasksToExecute,
			ReadyForAuto,
			ReadyForManual
		}

		#region Member Variables

		private HubResources _resources = null ;
		private const	int	_rightSideBuffer = 3 ;
		#endregion

		#region Events

		[Description("Event will be fired when it's time to update the instructions on the hub. It's the Hub's clients responsibility to set the proper instructions. Hub itself won't go look for it.")]
		[Category("Hub Control Events")]
		public event EventHandler<HubInstructionsEventArgs> OnUpdateInstructions ;
		[Description("Event is raised when client makes a class to SetupHubYou must subscribe to this event and provide necessary information via the HubInitializationEventArgs, which is available on the handler of this event.")]
		[Category("Hub Control Events")]
		public event EventHandler<HubInitializationEventArgs>  InitializationInformationRequested  ;
		[Description("If any of your tasks implement IRequireWorkingSet then you should subscribe to this event If you don't know anything about task, it's a safe bet to subscribe to this event \nNote that sender is the task object and event argument class is WorkingSetEventArgs")]
		[Category("Hub Control Events")]
		public event EventHandler<WorkingSetEventArgs>  TaskRequestedWorkingSet  ;
		public event EventHandler<AutoExecuteEventArgs > AutoExecuting  ;
		#endregion

		private System.Windows.Forms.Label	_LegendLabel;
		private System.Windows.Forms.PictureBox	_ModeratePictureBox;
		private System.Windows.Forms.PictureBox	_ExtendedPictureBox;
		private System.Windows.Forms.Label	_ModerateLabel;
		private System.Windows.Forms.Panel	_LegendPanel;
		private HubTaskListControl	_TaskList;
		private System.Windows.Forms.Label	_ExtendedLabel;
		private System.Windows.Forms.Panel _ContentAreaPanel;
		private HubInstructions _Instructions;
		private System.Windows.Forms.Panel _InstructionAreaSpacer;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public Hub()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if ( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
				if (_resources != null ) 
				{				
					_resources.Dispose () ;
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Hub));
			this._LegendLabel = new System.Windows.Forms.Label();
			this._LegendPanel = new System.Windows.Forms.Panel();
			this._ExtendedLabel = new System.Windows.Forms.Label();
			this._ModerateLabel = new System.Windows.Forms.Label();
			this._ExtendedPictureBox = new System.Windows.Forms.PictureBox();
			this._ModeratePictureBox = new System.Windows.Forms.PictureBox();
			this._ContentAreaPanel = new System.Windows.Forms.Panel();
			this._TaskList = new HubTaskListControl();
			this._Instructions = new HubInstructions();
			this._InstructionAreaSpacer = new System.Windows.Forms.Panel();
			this._LegendPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._ExtendedPictureBox)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._ModeratePictureBox)).BeginInit();
			this._ContentAreaPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// _LegendLabel
			// 
			resources.ApplyResources(this._LegendLabel, "_LegendLabel");
			this._LegendLabel.Name = "_LegendLabel";
			// 
			// _LegendPanel
			// 
			this._LegendPanel.BackColor = System.Drawing.Color.Transparent;
			this._LegendPanel.Controls.Add(this._ExtendedLabel);
			this._LegendPanel.Controls.Add(this._ModerateLabel);
			this._LegendPanel.Controls.Add(this._ExtendedPictureBox);
			this._LegendPanel.Controls.Add(this._ModeratePictureBox);
			this._LegendPanel.Controls.Add(this._LegendLabel);
			resources.ApplyResources(this._LegendPanel, "_LegendPanel");
			this._LegendPanel.Name = "_LegendPanel";
			// 
			// _ExtendedLabel
			// 
			resources.ApplyResources(this._ExtendedLabel, "_ExtendedLabel");
			this._ExtendedLabel.Name = "_ExtendedLabel";
			// 
			// _ModerateLabel
			// 
			resources.ApplyResources(this._ModerateLabel, "_ModerateLabel");
			this._ModerateLabel.Name = "_ModerateLabel";
			// 
			// _ExtendedPictureBox
			// 
			resources.ApplyResources(this._ExtendedPictureBox, "_ExtendedPictureBox");
			this._ExtendedPictureBox.Name = "_ExtendedPictureBox";
			this._ExtendedPictureBox.TabStop = false;
			// 
			// _ModeratePictureBox
			// 
			resources.ApplyResources(this._ModeratePictureBox, "_ModeratePictureBox");
			this._ModeratePictureBox.Name = "_ModeratePictureBox";
			this._ModeratePictureBox.TabStop = false;
			// 
			// _ContentAreaPanel
			// 
			resources.ApplyResources(this._ContentAreaPanel, "_ContentAreaPanel");
			this._ContentAreaPanel.Controls.Add(this._TaskList);
			this._ContentAreaPanel.Controls.Add(this._LegendPanel);
			this._ContentAreaPanel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(130)))), ((int)(((byte)(115)))), ((int)(((byte)(100)))));
			this._ContentAreaPanel.Name = "_ContentAreaPanel";
			// 
			// _TaskList
			// 
			resources.ApplyResources(this._TaskList, "_TaskList");
			this._TaskList.Name = "_TaskList";
			this._TaskList.RequestInitializationInformation += new System.EventHandler<Sage.Windows.Forms.Controls.HubControl.HubInitializationEventArgs>(this._TaskList_RequestInitializationInformation);
			this._TaskList.TaskRequestedWorkingSet += new System.EventHandler<Sage.AOF.WorkingSetEventArgs>(this._TaskList_TaskRequestedWorkingSet);
			// 
			// _Instructions
			// 
			this._Instructions.BackColor = System.Drawing.SystemColors.Window;
			this._Instructions.ContentDescription = "";
			resources.ApplyResources(this._Instructions, "_Instructions");
			this._Instructions.Name = "_Instructions";
			// 
			// _InstructionAreaSpacer
			// 
			resources.ApplyResources(this._InstructionAreaSpacer, "_InstructionAreaSpacer");
			this._InstructionAreaSpacer.Name = "_InstructionAreaSpacer";
			// 
			// Hub
			// 
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this._ContentAreaPanel);
			this.Controls.Add(this._InstructionAreaSpacer);
			this.Controls.Add(this._Instructions);
			this.Name = "Hub";
			this._LegendPanel.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this._ExtendedPictureBox)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._ModeratePictureBox)).EndInit();
			this._ContentAreaPanel.ResumeLayout(false);
			this._ContentAreaPanel.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
		#region TaskListControl Events
		private void _TaskList_RequestInitializationInformation(object sender, Sage.Windows.Forms.Controls.HubControl.HubInitializationEventArgs e)
		{
			if( this.InitializationInformationRequested != null )
				this.InitializationInformationRequested( this, e );
			// The formatter is read back after the client's handlers have run, so a handler can
			// supply it through the event arguments.
			_oStringFormatter = e.StringFormatterReference ;
		}

		private void _TaskList_TaskRequestedWorkingSet(object sender, WorkingSetEventArgs e)
		{
			if( this.TaskRequestedWorkingSet != null )
				this.TaskRequestedWorkingSet( sender, e );
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// Prepares the code (i.e. Hub Object) behind the HubControl for use by the client application.
		/// This method should be called by the client application after it has been assigned information and references
		/// to the Hub Object. This function will go look at the information provided and build the control so its ready for use.
		/// </summary>
		/// <returns>HubReadyType. Possible values are <see cref="Hub.HubReadyType"/></returns>
		public HubReadyType SetupHub( )
		{
			// When initialization fails the control is hidden and nothing else is set up, so
			// _resources stays null.
			if ( !_TaskList.InitializeHub () )
			{
				this.Visible = false ;
				return HubReadyType.Failed ;
			}
			// The resources come from the task list and are disposed by this control's Dispose.
			_resources = _TaskList.HubResource;

			this._ModeratePictureBox.Image = Sage.Windows.Forms.Controls.HubControl.Properties.Resources.SmallCommit;
			this._ExtendedPictureBox.Image = Sage.Windows.Forms.Controls.HubControl.Properties.Resources.BigCommit;

			_ContentAreaPanel.ForeColor = _resources.ForeColor ;
			// Instructions are built after InitializeHub, whose initialization request stores
			// _oStringFormatter used for token replacement.
			UpdateInstructions () ;
			return DetermineExecutionMode () ;
		}
		/// <summary>
		/// Executes all AutoExecute tasks.
		/// </summary>
		/// <returns>False if all tasks requested were executed in auto execute mode without
		/// failure, cancellation or a task in automatic execution mode; otherwise true.</returns>
		public bool AutoExecute()
		{
			bool bAllTasksExecutedInAutoExecuteMode = true ;
			// Auto execution stops at the first task whose mode is ManualExecution, so only a leading
			// run of auto-capable tasks is executed; an auto-capable task after a manual one is
			// never reached here, though GetAutoExecuteCount still counts it.
			for (int i = 0; 
				i < _TaskList.TaskCollection.Count &&
				_TaskList.TaskCollection[i].AutoExecute != HubTask.AutoExecuteMode.ManualExecution;
				i++)
			{
				try
				{
					if ( AutoExecuting != null )
						AutoExecuting.Invoke (this, new AutoExecuteEventArgs ( _TaskList.TaskCollection[i].Title,GetAutoExecuteCount (),i+1)) ;

					_TaskList.ExecuteTask(_TaskList.TaskCollection[i].TaskId); 		
					// The status is refreshed before being read so the check below sees the result
					// of this execution rather than a stored value.
					_TaskList.RefreshTask( _TaskList.TaskCollection[i].TaskId );
					if ( _TaskList.GetTaskStatus(_TaskList.TaskCollection[i].TaskId) !=
						HubTaskState.Complete)
					{
						System.Windows.Forms.MessageBox.Show( 
							string.Format(
							CultureInfo.CurrentCulture,
							global::Sage.Windows.Forms.Controls.HubControl.Strings.TaskExecutionFailedInAutoExecuteMode,
							_TaskList.TaskCollection[i].Title),
							global::Sage.Windows.Forms.Controls.HubControl.Strings.TaskFailureCaption,
							System.Windows.Forms.MessageBoxButtons.OK,
							System.Windows.Forms.MessageBoxIcon.Error );
						bAllTasksExecutedInAutoExecuteMode = false ;
						break ;
					}

					// Even a successful task in AutomaticExecution mode makes the method return
					// true, so the caller still treats the run as not fully finished.
					if ( _TaskList.TaskCollection[i].AutoExecute == HubTask.AutoExecuteMode.AutomaticExecution)
						bAllTasksExecutedInAutoExecuteMode = false ;
				}
				catch(Exception oException) 
				{
					// Native error 1223 is the code for an operation the user cancelled; here it
					// means a permission prompt was dismissed, so the user may retry instead of
					// getting a plain failure.
					if ( oException is System.ComponentModel.Win32Exception 
						&& ((System.ComponentModel.Win32Exception)oException).NativeErrorCode == 1223)
					{
						if ( System.Windows.Forms.MessageBox.Show( 
							string.Format(CultureInfo.CurrentCulture,global::Sage.Windows.Forms.Controls.HubControl.Strings.TaskUACCancelled,
							_TaskList.TaskCollection[i].Title,oException.Message), 
							global::Sage.Windows.Forms.Controls.HubControl.Strings.TaskCancelledCaption,
							System.Windows.Forms.MessageBoxButtons.RetryCancel,
							System.Windows.Forms.MessageBoxIcon.Question ) == System.Windows.Forms.DialogResult.Retry )
						{
							// Retry re-runs the same task: the decrement cancels the loop's i++,
							// so the task is attempted again without limit while the user keeps
							// choosing Retry.
							i-- ;
						}
						else
						{
							// Cancel does not break the loop; execution moves on to the next
							// auto-capable task.
							bAllTasksExecutedInAutoExecuteMode = false ;
						}
					}
					else
					{
						System.Windows.Forms.MessageBox.Show( 
							string.Format(
							CultureInfo.CurrentCulture,
							global::Sage.Windows.Forms.Controls.HubControl.Strings.ErrorExecutingTask,
							_TaskList.TaskCollection[i].Title,
							oException.Message),
							global::Sage.Windows.Forms.Controls.HubControl.Strings.TaskFailureCaption,
							System.Windows.Forms.MessageBoxButtons.OK,
							System.Windows.Forms.MessageBoxIcon.Error );
						// A thrown exception does not stop the loop either, unlike a task that
						// returns without reaching Complete.
						bAllTasksExecutedInAutoExecuteMode = false ;
					}
				}
			}
			// The return value is inverted relative to the variable name: true from this method
			// means something still needs attention.
			if (bAllTasksExecutedInAutoExecuteMode)
				return false ;
			return true ;
		}
		/// <summary>
		/// This function is used by clients to refresh the information held by a specific hubtask object
		/// with respect to its execution status. This function DOES NOT execute the task. It only refreshes 
		/// the status.
		/// </summary>
		/// <param name="taskId">Task id of the task to be refreshed</param>
		public void RefreshTask (string taskId)
		{
			_TaskList.RefreshTask (taskId);
		}
		/// <summary>
		/// Save the status of the task in the hub. This function can be called even 
		/// before the hub has been setup so the persisted values are available to be considered during setup of the hub
		/// </summary>
		/// <param name="sTaskId"></param>
		/// <param name="eState"></param>
		public void SaveStatus (string sTaskId,HubTaskState eState)
		{
			_TaskList.SaveStatus ( sTaskId ,eState );
		}
		/// <summary>
		/// Returns a list of HubTask objects, 1 for each task that the hub wants to work with. This list is Append Only.
		/// However that is not enforced by this function. It is up to the client to honor this. Any modification to this list
		/// will not be reflected in the hub. 
		/// </summary>
		/// <returns></returns>
		public List<HubTask> GetHubTasks()
		{
			// A new list is returned, so adding or removing items does not change the hub's tasks;
			// the HubTask objects themselves are shared.
			return new List<HubTask> ( _TaskList.TaskCollection);
		}
		/// <summary>
		/// Returns the execution mode for the task with the given task id
		/// </summary>
		/// <param name="taskId">Task id of the hub task for which the status is needed</param>
		/// <returns></returns>
		public HubTaskState GetTaskStatus(string taskId)
		{
			return _TaskList.GetTaskStatus (taskId);
		}
		#endregion
		#region Private Methods
		/// <summary>
		/// Counts every task whose mode is not ManualExecution, wherever it sits in the list.
		/// </summary>
		private int GetAutoExecuteCount()
		{
			int nCount = 0;
			foreach ( HubTask t in _TaskList.TaskCollection)
			{
				if ( t.AutoExecute != HubTask.AutoExecuteMode.ManualExecution)
				{
					nCount++;
				}
			}
			return nCount;
		}
		private void UpdateInstructions()
		{
			// Raise the event that says time to update the instructions
			if ( OnUpdateInstructions != null )
			{
				HubInstructionsEventArgs e = new HubInstructionsEventArgs();
				OnUpdateInstructions( this,  e);
				// The instruction text goes through custom token replacement with the formatter
				// obtained during initialization.
				_Instructions.ContentDescription =  StringFormatHelper.ReplaceCustomTokens ( e.Instruction,_oStringFormatter) ;
			}
		}
		/// <summary>
		/// Tasks are checked in list order and the first one that still needs running decides the
		/// result: ReadyForAuto for an auto-capable task, ReadyForManual for a manual one. A task
		/// needs running when it is not Complete or is marked AlwaysExecute. If none does, the
		/// result is NoTasksToExecute.
		/// </summary>
		private HubReadyType DetermineExecutionMode()
		{
			foreach ( HubTask t in _TaskList.TaskCollection)
			{
				if ( t.AutoExecute != HubTask.AutoExecuteMode.ManualExecution )
				{
					if ( _TaskList.GetTaskStatus( t.TaskId) == HubTaskState.Complete && !t.AlwaysExecute) 
						continue;
					else
						return HubReadyType.ReadyForAuto;

				}
				else
				{
					if ( _TaskList.GetTaskStatus( t.TaskId) != HubTaskState.Complete || t.AlwaysExecute) 
						return HubReadyType.ReadyForManual;
				}
			}
			return HubReadyType.NoTasksToExecute;

		}
		#endregion
		#region Private members
		private Sage.Formatting.IStringFormatter _oStringFormatter;
		#endregion
    }


	#region Event Arg Class
	public sealed class HubInstructionsEventArgs : EventArgs
	{
		public HubInstructionsEventArgs() 
		{
			// Starts empty rather than null so an unhandled instruction still gives a usable
			// string.
			_sInstructions = "";
		}
		public string Instruction
		{
			get { return _sInstructions; }
			set { _sInstructions = value; }
		}

		private string _sInstructions;
	}
	#endregion
}
