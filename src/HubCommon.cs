/*
 * Shared types for the task hub control: a cancelable initialization argument, a wizard base with
 * preview gating, localized message lookup and the per-task model. HubTask holds the attributes
 * read from configuration along with its display column widths. On first request it turns its
 * assembly and class names into a live ITask and caches that object. Strings resolves message
 * texts through one lazily built ResourceManager that all of its properties share, using whatever
 * culture Culture holds. HubInitializationEventArgs lets a handler supply the configuration path,
 * the checklist launcher, the status store and the formatter, or set Cancel.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Sage.Windows.Forms;
using Sage.Windows.Forms.Controls.HubControl.Properties;
using Sage.Activation;
using Sage.Configuration;
using Sage.Formatting;
using Sage.HubService;
using Sage.Xml;

namespace Sage.Windows.Forms.Controls.HubControl
{
    /// <summary>
    /// A mutable bag that a handler fills in. All four values start null, and the inherited Cancel
    /// flag starts false.
    /// </summary>
    public class HubInitializationEventArgs : CancelEventArgs
    {
        string _configFile;
        ICheckListTask _chkTaskLauncher;
        string _statusStorage;
        IStringFormatter _stringFormatter;

        public HubInitializationEventArgs()
        {
        }
        public string HubConfigurationFile
        {
            get { return this._configFile; }
            set { this._configFile = value; }
        }

        public ICheckListTask CheckListTaskLauncherReference
        {
            get { return this._chkTaskLauncher; }
            set { this._chkTaskLauncher = value; }
        }

        public string HubTasksStatusStore
        {
            get { return this._statusStorage; }
            set { this._statusStorage = value; }
        }

        public IStringFormatter StringFormatterReference
        {
            get { return this._stringFormatter; }
            set { this._stringFormatter = value; }
        }
    }

    /// <summary>
    /// Adds preview-mode state to UITasksBase. Only subclasses can declare preview support, through
    /// the protected HasPreviewMode setter.
    /// </summary>
    public class WizardTasksBase : UITasksBase, IWizardTask
    {
        #region Data members
        bool _bHasPreviewMode = false;
        bool _bPreviewMode = false;
        #endregion

        #region Constructors

        public WizardTasksBase()
        { }

        #endregion
        #region Properties

        public bool HasPreviewMode
        {
            get
            {
                return this._bHasPreviewMode;
            }
            protected set
            {
                this._bHasPreviewMode = value;
            }
        }

        /// <summary>
        /// Reads false whenever HasPreviewMode is false, even after true was assigned. The assigned
        /// value is still kept. Example: set PreviewMode = true while HasPreviewMode is false and
        /// it reads false; once a subclass sets HasPreviewMode = true, it reads true without being
        /// assigned again.
        /// </summary>
        public bool PreviewMode
        {
            get
            {
                return (this.HasPreviewMode ? this._bPreviewMode : false);
            }
            set
            {
                this._bPreviewMode = value;
            }
        }
        #endregion

    }

    /// <summary>
    /// Typed accessors for localized messages. Each property looks up its own key in the embedded
    /// resource set whose base name is the full name of this class, inside this assembly.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0"), global::System.Diagnostics.DebuggerNonUserCodeAttribute(), global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Strings
    {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Strings()
        {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                // The manager is built on the first access and the same instance serves every
                // later lookup.
                if (object.ReferenceEquals(resourceMan, null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Sage.Windows.Forms.Controls.HubControl.Strings", typeof(Strings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        /// <summary>
        /// Null by default, and then GetString falls back to the current UI culture. Setting it
        /// changes the language returned by every message property below.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        /// <summary>
        /// GetString returns null rather than throwing when the key is missing from the resources,
        /// so callers of any of these properties can receive null.
        /// </summary>
        internal static string ErrorExecutingTask
        {
            get
            {
                return ResourceManager.GetString("ErrorExecutingTask", resourceCulture);
            }
        }

        internal static string FailedToInitializeTaskList
        {
            get
            {
                return ResourceManager.GetString("FailedToInitializeTaskList", resourceCulture);
            }
        }

        internal static string HubConfigFileMissing
        {
            get
            {
                return ResourceManager.GetString("HubConfigFileMissing", resourceCulture);
            }
        }

        internal static string MissingConfigurationFile
        {
            get
            {
                return ResourceManager.GetString("MissingConfigurationFile", resourceCulture);
            }
        }

        internal static string SelectedTaskInvalidByName
        {
            get
            {
                return ResourceManager.GetString("SelectedTaskInvalidByName", resourceCulture);
            }
        }

        internal static string SelectedTaskInvalidNoName
        {
            get
            {
                return ResourceManager.GetString("SelectedTaskInvalidNoName", resourceCulture);
            }
        }

        internal static string TaskCancelledCaption
        {
            get
            {
                return ResourceManager.GetString("TaskCancelledCaption", resourceCulture);
            }
        }

        internal static string TaskExecutionFailedInAutoExecuteMode
        {
            get
            {
                return ResourceManager.GetString("TaskExecutionFailedInAutoExecuteMode", resourceCulture);
            }
        }

        internal static string TaskExecutionFailedInManualSelected
        {
            get
            {
                return ResourceManager.GetString("TaskExecutionFailedInManualSelected", resourceCulture);
            }
        }

        internal static string TaskFailureCaption
        {
            get
            {
                return ResourceManager.GetString("TaskFailureCaption", resourceCulture);
            }
        }

        internal static string TasksInitializationFailure
        {
            get
            {
                return ResourceManager.GetString("TasksInitializationFailure", resourceCulture);
            }
        }
        internal static string TasksInitializationFailureCaption
        {
            get
            {
                return ResourceManager.GetString("TasksInitializationFailureCaption", resourceCulture);
            }
        }

        internal static string TaskStatusFileNotFound
        {
            get
            {
                return ResourceManager.GetString("TaskStatusFileNotFound", resourceCulture);
            }
        }

        internal static string TaskUACCancelled
        {
            get
            {
                return ResourceManager.GetString("TaskUACCancelled", resourceCulture);
            }
        }
    }
    /// <summary>
    /// One configured task: its identity, where its implementation is loaded from, the texts shown
    /// in the list, run flags, dependencies and column widths. String fields start empty rather
    /// than null, Critical starts false and AutoExecute starts as ManualExecution.
    /// </summary>
    public class HubTask : IHubTaskProperties
    {
        #region Data Members
        string _sID = "";
        string _sAssembly = "";
        string _sClassName = "";
        string _sTitle = "";
        string _sDescription = "";
        string _sCheckList = "";
        string _sAssemblyPath = "";
        string _sTaskConfigFile = "";
        bool _criticalTask;
        bool _bAlwaysExecute = false;
        TaskTimeCommitment _eCommit;
        StringCollection _scDependencies = new StringCollection();
        ITask _task;
        AutoExecuteMode _autoExecute = AutoExecuteMode.ManualExecution;
        int _statusWidth;
        int _titleWidth;
        int _descriptionWidth;
        int _checklistWidth;
        int _durationWidth;
        #endregion

        #region Properties

        /// <summary>
        /// ManualExecution is 0 and the default. The others follow as 1 and 2, so a numeric
        /// configuration value of 2 maps to AutomaticExecutionAndClose.
        /// </summary>
        public enum AutoExecuteMode
        {
            ManualExecution = 0,
            AutomaticExecution,
            AutomaticExecutionAndClose
        }
        public AutoExecuteMode AutoExecute
        {
            get { return _autoExecute; }
            set { _autoExecute = value; }
        }

        public bool Critical
        {
            get { return _criticalTask; }
            set { _criticalTask = value; }
        }
        public string TaskId
        {
            get { return this._sID; }
            set { this._sID = value; }
        }

        public string AssemblyName
        {
            get { return this._sAssembly; }
            set { this._sAssembly = value; }
        }

        public string AssemblyPath
        {
            get { return this._sAssemblyPath; }
            set { this._sAssemblyPath = value; }
        }

        public string ClassName
        {
            get { return this._sClassName; }
            set { this._sClassName = value; }
        }

        public string Title
        {
            get { return this._sTitle; }
            set { this._sTitle = value; }
        }

        public string Description
        {
            get { return this._sDescription; }
            set { this._sDescription = value; }
        }

        public string Checklist
        {
            get { return this._sCheckList; }
            set { this._sCheckList = value; }
        }

        public TaskTimeCommitment TimeCommitment
        {
            get { return this._eCommit; }
            set { this._eCommit = value; }
        }

        /// <summary>
        /// The property has no setter, but the collection itself can be changed: adding through it
        /// bypasses the duplicate check in AddTaskDependency.
        /// </summary>
        public StringCollection Dependencies
        {
            get { return this._scDependencies; }
        }

        public string TaskConfigFile
        {
            get { return this._sTaskConfigFile; }
            set { this._sTaskConfigFile = value; }
        }

        /// <summary>
        /// Only this assembly can set it. The reader uses it to keep a task listed even when the
        /// task itself declines to be displayed.
        /// </summary>
        public bool AlwaysExecute
        {
            get
            { return this._bAlwaysExecute; }
            internal set
            { this._bAlwaysExecute = value; }
        }

        #region *** Column Width Properties ***
        /// <summary>
        /// The width properties have no default here and stay 0 until something assigns them.
        /// </summary>
        public int StatusWidth
        {
            get { return this._statusWidth; }
            set { this._statusWidth = value; }
        }

        public int TitleWidth
        {
            get { return this._titleWidth; }
            set { this._titleWidth = value; }
        }

        public int DescriptionWidth
        {
            get { return this._descriptionWidth; }
            set { this._descriptionWidth = value; }
        }

        public int ChecklistWidth
        {
            get { return this._checklistWidth; }
            set { this._checklistWidth = value; }
        }

        public int DurationWidth
        {
            get { return this._durationWidth; }
            set { this._durationWidth = value; }
        }
        #endregion

        #endregion

        #region Methods

        /// <summary>
        /// StringCollection.Contains compares case-sensitively, so "A" and "a" are both stored as
        /// separate dependencies.
        /// </summary>
        public void AddTaskDependency(string sId)
        {
            //Ensure id, doesn't already exist
            if (!this._scDependencies.Contains(sId))
                this._scDependencies.Add(sId);
        }

        /// <summary>
        /// Builds the implementation once and caches it, so every caller shares one instance. The
        /// assembly file is looked for at the resolved AssemblyPath joined with AssemblyName. If
        /// that file is absent, or the created object is not an ITask, null is returned and nothing
        /// is cached, so the next call tries again.
        /// </summary>
        public ITask GetTaskObject()
        {
            if (_task == null)
            {
                try
                {
                    if (File.Exists(Path.Combine(PathRegistrar.ResolveUrl(AssemblyPath), AssemblyName)))
                    {

                        object taskObject = TypeFactory.CreateDotNetComponent(AssemblyName, ClassName, PathRegistrar.ResolveUrl(AssemblyPath));
                        _task = taskObject as ITask;
                    }
                }
                catch (Exception)
                {
                    // Any load or creation error becomes null. The failure is not remembered, so a
                    // later call retries the whole creation.
                    return null;
                }
            }
            return _task;
        }
        #endregion
    }
}
