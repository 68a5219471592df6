/*
 * Reads the hub configuration XML and exposes its display settings and the list of tasks to show.
 * The constructor loads the file, then fills headings, column widths and column visibility from
 * the aesthetics section. GetColors and GetTasks later query the same cached document. GetTasks
 * builds a HubTask for each task element and creates its implementation. It initializes each one
 * with its stored status from HubTaskStatusRW and keeps only tasks that choose to be displayed or
 * are marked always-execute. If the file does not exist, the document stays empty: headings are
 * null, widths keep their defaults and all visibility flags read false.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;

using Sage.Configuration;
using Sage.HubService;
using Sage.Windows.Forms.Controls.HubControl.Properties;
using Sage.Xml;

namespace Sage.Windows.Forms.Controls.HubControl
{
    internal class HubTasksReader
    {
        #region Data Members
        private XmlDocument _xmlDoc;
        private List<HubTask> _tasksCollection;
        private string _sStatusHeading;
        private string _sTitleHeading;
        private string _sDescriptionHeading;
        private string _sChecklistHeading;
        private string _sCommitmentHeading;

        private bool _bStatusColumn;
        private bool _bTitleColumn;
        private bool _bDescriptionColumn;
        private bool _bChecklistColumn;
        private bool _bCommitmentColumn;
        /// <summary>
        /// Defaults used when the configuration has no column width node. If that node exists, all
        /// five are replaced together.
        /// </summary>
        private int _statusWidth = 75;
        private int _titleWidth = 150;
        private int _descriptionWidth = 350;
        private int _checklistWidth = 75;
        private int _durationWidth = 75;

        #endregion

        #region Constructor
        /// <summary>
        /// The document must be loaded before the three Load calls, because all of them query it.
        /// When the file is missing, nothing is read here.
        /// </summary>
        public HubTasksReader(string sHubConfigFileName)
        {
            if (File.Exists(sHubConfigFileName))
            {
            this.HubConfigFile.Load(sHubConfigFileName);
            this.LoadColumnHeaderInformation();
            this.LoadColumnWidthInformation();
                LoadColumnDisplayInformation();
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Each color is looked up by UI element name among the children of the colors node. Any
        /// name without a matching entry comes back as black.
        /// </summary>
        public HubResources GetColors()
        {
            HubResources colors = new HubResources();
            XmlNode colorsNode = this.HubConfigFile.SelectSingleNode(Resources.ROOT_NODE + "//" + Resources.AESTHETICS_NODE  + "//" + Resources.COLORS_SUBNODE);
            colors.GridLineColor = this.GetSpecificColor(Resources.GRIDLINECOLOR, colorsNode);
            colors.LinkDisabledColor = this.GetSpecificColor(Resources.DISABLEDLINKCOLOR, colorsNode);
            colors.LinkDefaultColor = this.GetSpecificColor(Resources.DEFAULTLINKCOLOR, colorsNode);
            colors.LinkHoverColor = this.GetSpecificColor(Resources.HOVERLINKCOLOR, colorsNode);
            colors.HeaderBackground = this.GetSpecificColor(Resources.HEADERBACKGROUND, colorsNode);
            colors.HeaderForeColor = this.GetSpecificColor(Resources.HEADERFORECOLOR, colorsNode);
            colors.ForeColor = this.GetSpecificColor(Resources.FORECOLOR, colorsNode);

            return colors;
        }

        /// <summary>
        /// Builds the list on first use and then returns the same instance, ignoring any later
        /// tasksStatus argument. An empty list is treated as not yet loaded. So if every task is
        /// filtered out, each call re-reads the configuration and creates and initializes all task
        /// implementations again.
        /// </summary>
        public List<HubTask> GetTasks(HubTaskStatusRW tasksStatus)
        {
            if (this._tasksCollection == null)
                this._tasksCollection = new List<HubTask>();

            if (this._tasksCollection.Count <= 0)
                this.LoadTasksCollection(tasksStatus);

            return this._tasksCollection;
            }
        #endregion

        #region Properties

        public String StatusHeading
        {
            get { return _sStatusHeading; }
        }
        public String TitleHeading
        {
            get { return _sTitleHeading; }
        }
        public String DescriptionHeading
        {
            get { return _sDescriptionHeading; }
        }
        public String CheckListHeading
        {
            get { return _sChecklistHeading; }
        }
        public String CommitmentHeading
        {
            get { return _sCommitmentHeading; }
        }
        public bool ShowStatusColumn
        {
            get { return _bStatusColumn; }
        }
        public bool ShowTitleColumn
        {
            get { return _bTitleColumn; }
        }
        public bool ShowDescriptionColumn
        {
            get { return _bDescriptionColumn; }
        }
        public bool ShowCheckListColumn
        {
            get { return _bChecklistColumn; }
        }
        public bool ShowCommitmentColumn
        {
            get { return _bCommitmentColumn; }
        }

        #region *** Column Widths ***
        public int StatusWidth
        {
            get { return this._statusWidth; }
        }
        public int TitleWidth
        {
            get { return this._titleWidth; }
        }
        public int DescriptionWidth 
        {
            get { return this._descriptionWidth; }
        }
        public int ChecklistWidth 
        {
            get { return this._checklistWidth; }
        }
        public int DurationWidth 
        {
            get { return this._durationWidth; }
        }
        #endregion
        #endregion

        #region Helper Methods
        /// <summary>
        /// All five heading attributes are read as required attributes from the header text node of
        /// the aesthetics section.
        /// </summary>
        private void LoadColumnHeaderInformation()
        {
            XmlNode columnHeaderNode = this.HubConfigFile.SelectSingleNode(Resources.ROOT_NODE + "//" + Resources.AESTHETICS_NODE + "//" + Resources.HDRTEXT_SUBNODE);
            this._sStatusHeading = XmlHelper.GetRequiredAttribute(columnHeaderNode, Resources.STATUSATTR);
            this._sTitleHeading = XmlHelper.GetRequiredAttribute(columnHeaderNode, Resources.TITLE);
            this._sDescriptionHeading = XmlHelper.GetRequiredAttribute(columnHeaderNode, Resources.DESCRIPTION);
            this._sChecklistHeading = XmlHelper.GetRequiredAttribute(columnHeaderNode, Resources.CHKLIST);
            this._sCommitmentHeading = XmlHelper.GetRequiredAttribute(columnHeaderNode, Resources.COMMIT);
        }
        /// <summary>
        /// If the column header width information is not included in the config file then the defaults widths which are
        /// set as class fields will be used for the columns.
        /// </summary>
        private void LoadColumnWidthInformation()
        {
            XmlNode columnWidthNode = this.HubConfigFile.SelectSingleNode(Resources.ROOT_NODE + "//" + Resources.AESTHETICS_NODE + "//" + Resources.HUBCOLUMWIDTHS);
            // If the node is present, all five widths must be present too, so a partial override
            // is not possible. XmlConvert.ToInt32 throws FormatException on non-integer text such
            // as "75px".
            if (columnWidthNode != null){
                this._statusWidth = XmlConvert.ToInt32(XmlHelper.GetRequiredAttribute(columnWidthNode, Resources.STATUSATTR));
                this._titleWidth = XmlConvert.ToInt32(XmlHelper.GetRequiredAttribute(columnWidthNode, Resources.TITLE));
                this._descriptionWidth = XmlConvert.ToInt32(XmlHelper.GetRequiredAttribute(columnWidthNode, Resources.DESCRIPTION));
                this._checklistWidth = XmlConvert.ToInt32(XmlHelper.GetRequiredAttribute(columnWidthNode, Resources.CHKLIST));
                this._durationWidth = XmlConvert.ToInt32(XmlHelper.GetRequiredAttribute(columnWidthNode, Resources.COMMIT));
            }
        }
        /// <summary>
        /// Determines which Columns should be visible to the user with true and the
        /// hidden colums with false.
        /// </summary>
        private void LoadColumnDisplayInformation()
        {
            // Unlike the width node, this node has no fallback and is read unconditionally.
            XmlNode columnDisplayNode = this.HubConfigFile.SelectSingleNode(
                Resources.ROOT_NODE + "//" + 
                Resources.AESTHETICS_NODE + "//" + 
                Resources.HUBCOLUMNDISPLAY);

            // XmlConvert.ToBoolean accepts only the XML Schema forms "true", "false", "1" and "0",
            // with surrounding whitespace allowed. "True" throws FormatException, unlike the
            // Convert.ToBoolean used for task flags.
            _bStatusColumn = 
                XmlConvert.ToBoolean(XmlHelper.GetRequiredAttribute(columnDisplayNode, Resources.STATUSATTR));

            _bTitleColumn = 
                XmlConvert.ToBoolean(XmlHelper.GetRequiredAttribute(columnDisplayNode, Resources.TITLE));

            _bDescriptionColumn = 
                XmlConvert.ToBoolean(XmlHelper.GetRequiredAttribute(columnDisplayNode, Resources.DESCRIPTION));

            _bChecklistColumn = 
                XmlConvert.ToBoolean(XmlHelper.GetRequiredAttribute(columnDisplayNode, Resources.CHKLIST));

            _bCommitmentColumn = 
                XmlConvert.ToBoolean(XmlHelper.GetRequiredAttribute(columnDisplayNode, Resources.COMMIT));
        }

        private void LoadTasksCollection(HubTaskStatusRW tasksStatus)
        {
            // Tasks are read in document order, so the list follows the order of the
            // configuration. Entries that GetTask rejects are dropped without any message.
            XmlNodeList taskList = this.HubConfigFile.SelectNodes(Resources.ROOT_NODE + "//" + Resources.TASKS_NODE + "/" + Resources.SINGLETASK_NODE);
            foreach (XmlNode task in taskList)
            {
                HubTask taskEntry = GetTask(task, tasksStatus);
                if (taskEntry != null)
                    this._tasksCollection.Add(taskEntry);
            }
        }

        /// <summary>
        /// Turns one task element into a HubTask. Returns null when its implementation can't be
        /// created or when the task should not be shown.
        /// </summary>
        private HubTask GetTask(XmlNode task, HubTaskStatusRW tasksStatus)
        {
            HubTask taskEntry = new HubTask();

            taskEntry.TaskId = XmlHelper.GetRequiredAttribute(task, Resources.ID);
            taskEntry.AssemblyName = XmlHelper.GetRequiredAttribute(task, Resources.ASSEMBLY);
            taskEntry.AssemblyPath = XmlHelper.GetRequiredAttribute(task, Resources.ASMPATH);
            taskEntry.ClassName = XmlHelper.GetRequiredAttribute(task, Resources.CLASSNAME);
            taskEntry.Checklist = XmlHelper.GetRequiredAttribute(task, Resources.CHKLIST);
            taskEntry.Title = XmlHelper.GetRequiredAttribute(task, Resources.TITLE);
            taskEntry.Description = XmlHelper.GetRequiredAttribute(task, Resources.DESCRIPTION);
            taskEntry.TaskConfigFile = XmlHelper.GetRequiredAttribute(task, Resources.TASKREFERENCE);

            // Optional flags are parsed with Convert.ToBoolean. It accepts "true" or "false" in
            // any letter case but throws FormatException on "1".
            if (XmlHelper.AttributeExists(task, Resources.ALWAYSEXECUTE))
            {
                taskEntry.AlwaysExecute = Convert.ToBoolean(XmlHelper.GetRequiredAttribute(task, Resources.ALWAYSEXECUTE));
            }

            if (XmlHelper.AttributeExists(task, Resources.CRITICAL))
            {
                taskEntry.Critical = Convert.ToBoolean(XmlHelper.GetRequiredAttribute(task, Resources.CRITICAL));
            }


            if (XmlHelper.AttributeExists(task, Resources.AUTOEXECUTE))
            {
                // Enum.Parse is case-sensitive here and also accepts numbers: "AutomaticExecution"
                // and "1" give the same mode. An unknown name throws ArgumentException.
                taskEntry.AutoExecute = (HubTask.AutoExecuteMode)Enum.Parse(typeof(HubTask.AutoExecuteMode), XmlHelper.GetRequiredAttribute(task, Resources.AUTOEXECUTE));
            }

            // Only a case-insensitive match with the moderate-commitment constant gives QuickTask.
            // Any other text, including an empty string, gives RequiresAdditionalTime.
            string sCommit = XmlHelper.GetRequiredAttribute(task, Resources.COMMIT);
            if (sCommit.Equals(Resources.MODERATECOMMIT, StringComparison.InvariantCultureIgnoreCase))
                taskEntry.TimeCommitment = Sage.HubService.TaskTimeCommitment.QuickTask;
            else
                taskEntry.TimeCommitment = Sage.HubService.TaskTimeCommitment.RequiresAdditionalTime;

            // Each task element is read as having a dependencies child, which may be empty.
            // Children with no id attribute, and non-element nodes whose Attributes is null, are
            // ignored. Repeated ids collapse into one through AddTaskDependency.
            foreach (XmlNode depend in task.SelectSingleNode(Resources.DEPENDANCIES_NODE).ChildNodes)
            {
                if (depend.Attributes != null && depend.Attributes[Resources.ID] != null)
                {
                    String dependentTaskId = depend.Attributes[Resources.ID].Value;
                    taskEntry.AddTaskDependency(dependentTaskId);
                }
            }

            ITask iTask = taskEntry.GetTaskObject();
            if (iTask != null)
            {
                // Initialize runs first, so the display decision can rely on the task's stored
                // status. DisplayTask is evaluated first in the condition below, so it is called
                // even for always-execute tasks.
                iTask.Initialize(tasksStatus.GetTaskStatus(taskEntry.TaskId));
                //This check determines whether or not the task really needs to be added to the
                //UI, basically it gets delegated to the task itself which gets asked whether or
                //not it needs to be displayed, this is the case for scenarios with the Trial
                //tasks.
                if (iTask.DisplayTask() || taskEntry.AlwaysExecute)
                    return taskEntry;
                else
                    return null;
            }
            else
                return null;
        }

        /// <summary>
        /// The first child whose UI element attribute matches exactly (case-sensitive) wins. Each
        /// channel is parsed with XmlConvert.ToByte, so values must be 0–255. Example: red "255",
        /// green "128", blue "0" gives opaque orange with alpha 255, while "256" throws
        /// OverflowException.
        /// </summary>
        private Color GetSpecificColor(string sColorElement, XmlNode xNode)
        {
            byte RedByte, GreenByte, BlueByte;

            foreach (XmlNode oNode in xNode.ChildNodes)
            {
                if (XmlHelper.GetRequiredAttribute(oNode, Resources.UIELEMENT_ATTR) == sColorElement)
                {
                    RedByte = XmlConvert.ToByte(XmlHelper.GetRequiredAttribute(oNode, Resources.REDATTR));
                    GreenByte = XmlConvert.ToByte(XmlHelper.GetRequiredAttribute(oNode, Resources.GREENATTR));
                    BlueByte = XmlConvert.ToByte(XmlHelper.GetRequiredAttribute(oNode, Resources.BLUEATTR));
                    return Color.FromArgb(RedByte, GreenByte, BlueByte);
                }
            }
            return Color.Black;
        }
        #endregion

        #region Helper Properties
        /// <summary>
        /// Created on first access, so the constructor's queries and later lookups share one
        /// document. It stays empty if no file was loaded.
        /// </summary>
        private XmlDocument HubConfigFile
        {
            get
            {
                if (this._xmlDoc == null)
                    this._xmlDoc = new XmlDocument();

                return this._xmlDoc;
            }
        }
        #endregion
    }
}
