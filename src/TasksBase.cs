using System;
using Sage.HubService;
using Sage.Constants;
using Sage.AOF;

namespace Sage.Windows.Forms.Controls.HubControl
{
    /// <summary>
    /// Base class for all tasks.
    /// </summary>
    /// <remarks>
    /// <para>Serves as a base class for all tasks to inherit from, implements the
    /// functionality of <b>ITask</b>.</para>
    /// <para>Inherited classes need only implement the <b>OnInvokeTask</b> function.</para>
    /// <para>In the event special Initialization is required , use the 
    /// <see cref="TasksBase.Initialize">Initialize</see> method within your task.</para>
    /// </remarks>
    /// <example>
    /// <para>The following sample demonstrates how to create inherit from the TasksBase class.</para>
    /// <code lang="C#">
    /// public class MyTaskclass : TasksBase
    ///{
    ///   /// Simple Constructor for MyTaskclass class.
    ///   public MyTaskclass()
    ///   {
    ///   }
    ///
    ///   /// <summary>
    ///   /// The following methods are Required.
    ///   /// This is an indication to the Hub that it can call your methods:
    ///   /// 
    ///   /// PreconditionCheck
    ///   /// OnInvokeTask
    ///   /// DetermineTaskDisplay
    ///   /// </summary>
    ///   /// <returns></returns>
    ///   /// 
    ///   protected override bool PreconditionChecks()
    ///   {
    ///      return base.PreconditionChecks();
    ///   }
    ///   
    ///   protected override bool OnInvokeTask()
    ///   {
    ///      return true;
    ///   }
    ///
    ///   protected override bool DetermineTaskDisplay()
    ///   {
    ///      return true;
    ///   }
    ///
    ///}
    /// </code>
    /// </example>
    public class TasksBase : ITask, IDisposable, IRequireWorkingSet
    {
        /// <summary>
        /// TaskProperties attribute
        /// </summary>
        private IHubTaskProperties _task;

        /// <summary>
        /// Initial State attribute
        /// </summary>
        private HubTaskState _initialState;

        /// <summary>
        /// This stays null until the WorkingSet setter is called. The property hands out this same
        /// reference and does not copy it.
        /// </summary>
        private WorkingSet _wSet = null;


        /// <summary>Serves as a base class for all tasks to inherit from.</summary>
        /// <remarks>
        /// <para>Task classes must be derived from Sage.Windows.Forms.Controls.HubControl.TasksBase.</para>
        /// </remarks>		
        public TasksBase()
        {
        }

        /// <summary>Stores the initial HubTaskState for an ITask.</summary>
        /// <remarks>
        /// <para>The stored value is made available to derived classes through
        /// the InitialState property. State values have the following meanings: </para>
        /// <list type="bullet">
        ///		<item>HubTaskState.Invisible: Indicates that an ITask is to not be displayed
        ///		while in this state.</item>
        ///		<item>HubTaskState.Available: Indicates that an ITask is to be displayed
        ///		and allow for clicking (also termed as "Enabled).</item>
        ///		<item>HubTaskState.Complete: Indicates that an ITask has completed all 
        ///		its required activities.</item>
        ///		<item>HubTaskState.Incomplete: Indicates that an ITask has activities
        ///		that are still required.</item> 
        ///		<item>HubTaskState.Ignored: Indicates that an ITask is to be skipped
        ///		if <i>previous</i> taks's in own category <i>and</i> prior category's
        ///		tasks state is set to "complete". This is same effect as state = invisible
        ///		the first time the Hub is opened for the operator but after the 
        ///		operator has clicked another task the task will appear as disabled/unclickable
        ///		Task will be displayed in the same location in the list as defined in the
        ///		Sequence attribute for the Task.</item>
        ///		<item>HubTaskState.Unknown: Default for ITask.</item>
        ///		</list>
        ///</remarks>	
        /// <param name="initialState">HubTaskState determined from the 
        /// previous invocation of the initialization routine</param>	
        public void Initialize(HubTaskState initialState)
        {
            // The value is stored without checks. Until this is called, InitialState holds the
            // enum's default value.
            _initialState = initialState;
        }

        /// <summary>Performs any required precondition checks.</summary>
        /// <remarks>
        /// <para>This method is called automatically before the task is
        /// invoked and provides an opportunity to perform precondition
        /// checks.</para>
        /// <para> If you don't want to do any prechecks simply return true.</para>
        /// </remarks>
        /// <returns>Returns true if the preconditions are satisfied, false 
        /// otherwise.</returns>	
        public bool CheckPreconditions()
        {
            // This is the public entry point to the overridable check. A task that does not
            // override PreconditionChecks always passes, because the base returns true.
            return PreconditionChecks();
        }

        /// <summary>Launches a task. </summary>
        /// <remarks>
        /// <para> This method calls two methods: PreInvokeTask and OnInvokeTask.</para>
        /// <para>This method is called each time the task is selected by the 
        /// operator.</para>
        /// <para> You can override the onInvokeTask method to perform your tasks and you
        /// should override the PreInvokeTask method to perform related Sage ERP LS functions
        /// (such as scripting) that are related to the task.</para>
        /// </remarks>		
        /// <returns>Returns true if the task was invoked properly else
        /// returns false.</returns>	
        public bool InvokeTask()
        {
            // PreInvokeTask always runs first, and its outcome cannot stop the invoke because it
            // returns nothing. InvokeTask does not call CheckPreconditions itself, so any
            // precondition gate must be applied by the caller before this point. The result
            // reported is OnInvokeTask's alone.
            PreInvokeTask();
            return OnInvokeTask();
        }

        /// <summary>
        /// TaskProperties of type Sage.HubService.IHubTaskProperties
        /// </summary>
        /// <remarks>
        /// <para> Contains information about <see cref="IHubTaskProperties">IHubTaskProperties</see>.</para>
        /// </remarks>
        public IHubTaskProperties TaskProperties
        {
            // This returns whatever was last assigned, including null. The task does not create
            // its own properties object.
            get { return _task; }
            set { _task = value; }
        }

        /// <summary>
        /// Current Initial State of the ITask instance
        /// </summary>
        protected HubTaskState InitialState
        {
            // Derived classes can only read this. Initialize is the only place that changes it.
            get { return _initialState; }
        }

        /// <summary>
        /// Calls the determine task display routine.
        /// </summary>
        /// <remarks>
        /// <para> This method is called by the Hub Controller prior to showing a task.</para>
        /// </remarks>	
        /// <returns>True if task will be available</returns>
        public bool DisplayTask()
        {
            // This is the public entry point to the overridable display decision. Without an
            // override, the task is always reported as shown.
            return DetermineTaskDisplay();
        }


        /// <summary>Implements the IRequireWorkingSet WorkingSet property.
        /// The working set is managed by the system. You should not set it
        /// directly but rather should get a copy of the working set that is then
        /// used BY Hub control</summary>
        public WorkingSet WorkingSet
        {
            get { return _wSet; }
            set { _wSet = value; }
        }


        #region IDisposable Members

        /// <summary>
        /// Implements the IDisposable method. If the derived class
        /// uses resources that require deterministic disposal the
        /// Dispose(bool) method should be overridden as well.
        /// </summary>
        public void Dispose()
        {
            // Derived overrides of Dispose(bool) receive true on this path, so they may release
            // managed resources.
            Dispose(true);
            // TasksBase declares no finalizer, so this only has an effect for derived types that
            // add one.
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// This method should be overridden by any derived classes 
        /// that use resources that can be Disposed. The bDisposing
        /// parameter will be true if the call is coming from the 
        /// Dispose method and false if it is being called from the 
        /// Finalize method.
        /// </summary>
        protected virtual void Dispose(bool bDisposing)
        {
        }

        #endregion

        #region Virtual Methods

        /// <summary>Determines if task should be shown or not.</summary>
        /// <remarks>
        /// <para>This method is called just BEFORE the task is displayed and 
        /// provides an opportunity to make sure that it should be displayed or 
        /// not.</para>
        /// </remarks>	
        /// <example>
        ///	<para>You should <i>override</i> this method to get a return value of 
        ///	true|false to determine if the task should <i>really</i> be shown or not</para>
        /// </example>
        /// <code lang="c#"><para>
        /// protected override bool DetermineTaskDisplay ()
        ///		{
        ///			if(TestCallToNewSchemeFails() == false)
        ///			   return false;
        ///
        ///			if(SomethingElse == true)
        ///				return false;
        ///
        ///			return true;                    
        ///		}
        ///</para></code>
        ///<returns>Bool: true if task should be displayed, else false</returns>

        protected virtual bool DetermineTaskDisplay()
        {
            // By default every task is displayed. Override to hide one.
            return true;
        }

        /// <summary>Launches task. Override this method with description of you operation.</summary>
        /// <remarks>
        /// <para>The method provides the functionality activated when a task is selected.</para>
        /// </remarks>
        protected virtual bool OnInvokeTask()
        {
            // The base action does nothing and reports success, so an un-overridden task always
            // returns true from InvokeTask.
            return true;
        }

        /// <summary>Performs any preinvoke requirements for a task.</summary>
        /// <remarks>
        /// <para>Override this method to invoke the task and provide the 
        /// implementation. This method is called just BEFORE the tasks routine is 
        /// invoked.</para>
        /// </remarks>
        protected virtual void PreInvokeTask()
        {
        }

        /// <summary>Performs any required precondition checks.</summary>
        /// <remarks>
        /// <para>This method is called automatically before the task is invoked
        /// and provides an opportunity to perform preconditions checks</para>
        /// <para> If you don't want to do any prechecks simply return true.</para>
        /// </remarks>
        /// <returns>Boolean, true if the preconditions are satisfied, false 
        /// otherwise</returns>	
        /// <example> Override this method with your task requirements with the following:
        ///<code lang="c#"><para>
        /// protected override bool PreconditionChecks ()
        /// {
        ///     if (base.PreconditionChecks() == false)
        ///	    return false;
        ///     return true;
        /// }</para>
        /// </code>
        ///</example>
        protected virtual bool PreconditionChecks()
        {
            // Overrides that call the base get true, so only their own checks decide the result.
            return true;
        }

        #endregion

        /// <summary>
        /// TaskStatusEvent. Updates Hub through FireUpdateTasksStatus shown below.
        /// </summary>
        public event EventHandler<TaskStatusEventArgs> UpdateTaskState;

        /// <summary>
        /// Utility method to raise the event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        protected void FireUpdateTasksStatus(object sender, TaskStatusEventArgs args)
        {
            // An event with no subscribers is null, so raising it unchecked would throw. The
            // caller's sender is passed on as given, so handlers may receive an object other than
            // this task.
            if (UpdateTaskState != null)
                UpdateTaskState(sender, args);
        }
    }
}
