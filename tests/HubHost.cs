/*
 * Plays a client program in tests: a shown form holds a Hub whose events are answered from this
 * host's public fields and recorded in its lists. The constructor writes the configuration from
 * task fragments built by Config and Task, and it starts a 50 ms timer. On each tick the timer
 * closes every open form except the host's own, so a modal box cannot stall a test, and records
 * each caption. All, Row and ClickTitle find rows and links in the control tree and click a title
 * as a user would. HubTestBase gives each test its own temp folder and removes it afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Sage.AOF;
using Sage.Formatting;
using Sage.HubService;
using Sage.Windows.Forms.Controls.HubControl;

namespace HubControl.Tests
{
    /// <summary>
    /// A client program's part: a form holding a Hub, handlers for its events, a configuration
    /// file and a status file in a temp folder. Message boxes are closed by a timer and their
    /// captions recorded.
    /// </summary>
    public sealed class HubHost : IDisposable, ICheckListTask, IStringFormatter
    {
        public readonly Form Form = new Form();
        public readonly Hub Hub = new Hub();
        public readonly List<string> MessageCaptions = new List<string>();
        public readonly List<string> CheckLists = new List<string>();
        public readonly List<AutoExecuteEventArgs> Progress = new List<AutoExecuteEventArgs>();
        public readonly List<object> WorkingSetSenders = new List<object>();
        public readonly WorkingSet WorkingSet = new WorkingSet();
        public string ConfigFile;
        public string StatusFile;
        public string Instruction = "";
        /// <summary>
        /// Runs last in the initialization handler, so a test can overwrite any value set before
        /// it, such as clearing HubConfigurationFile.
        /// </summary>
        public Action<HubInitializationEventArgs> Adjust = delegate { };
        private readonly Timer _closer = new Timer();

        public HubHost(string folder, params string[] tasks)
        {
            ConfigFile = Path.Combine(folder, "hub.xml");
            StatusFile = Path.Combine(folder, "status.xml");
            // With no task fragments no configuration is written, which leaves the file missing
            // unless the test writes ConfigFile itself.
            if (tasks.Length > 0)
                File.WriteAllText(ConfigFile, Config(string.Concat(tasks)));
            Hub.Dock = DockStyle.Fill;
            Form.Controls.Add(Hub);
            Hub.InitializationInformationRequested += (s, e) =>
            {
                e.HubConfigurationFile = ConfigFile;
                e.HubTasksStatusStore = StatusFile;
                e.CheckListTaskLauncherReference = this;
                e.StringFormatterReference = this;
                Adjust(e);
            };
            Hub.OnUpdateInstructions += (s, e) => e.Instruction = Instruction;
            // HubTaskListControl raises this event with the task object as sender, so the list
            // records which tasks asked for a working set.
            Hub.TaskRequestedWorkingSet += (s, e) => { WorkingSetSenders.Add(s); e.WorkingSet = WorkingSet; };
            Hub.AutoExecuting += (s, e) => Progress.Add(e);
            _closer.Interval = 50;
            _closer.Tick += delegate
            {
                // ToList copies the forms first, because closing one changes Application.OpenForms
                // and would break an enumeration still running over it.
                foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f != Form).ToList())
                {
                    MessageCaptions.Add(box.Text);
                    box.Close();
                }
            };
            _closer.Start();
            Form.Show();
        }

        public static string Config(string tasks, string aesthetics = null)
        {
            // The default aesthetics give one header colour, headings S, T, D, C and M, and a
            // hidden Commitment column; a test passes its own block to change these.
            return "<Hub><Aesthetics>" + (aesthetics ??
                "<Colors><Color Element='HeaderBackground' Red='10' Green='20' Blue='30'/></Colors>" +
                "<ColumnHeaders Status='S' Title='T' Description='D' Checklist='C' Commitment='M'/>" +
                "<ColumnDisplay Status='true' Title='true' Description='true' Checklist='true' Commitment='false'/>") +
                "</Aesthetics><Tasks>" + tasks + "</Tasks></Hub>";
        }

        public static string Task(string id, string className = "RecordingTask", string attributes = "", string dependencies = "")
        {
            // Task("a") gives ID a, title "a title", checklist "a list" and description "a for
            // %Name%", which GetTokenValue turns into "a for World". The class
            // HubControl.Tests.RecordingTask is loaded from this test assembly's own file and
            // folder.
            return string.Format("<Task ID='{0}' Assembly='{1}' AssemblyPath='{2}' ClassName='HubControl.Tests.{3}' Title='{0} title' " +
                "Description='{0} for %Name%' Checklist='{0} list' TaskConfigFile='' Commitment='Moderate' {4}><Dependencies>{5}</Dependencies></Task>",
                id, Path.GetFileName(typeof(HubHost).Assembly.Location), Path.GetDirectoryName(typeof(HubHost).Assembly.Location),
                className, attributes, dependencies);
        }

        public string GetTokenValue(string tokenName)
        {
            // Only Name is known; every other token gets null and stays as written.
            return tokenName == "Name" ? "World" : null;
        }

        public void LaunchCheckList(string checkList)
        {
            CheckLists.Add(checkList);
        }

        public IEnumerable<Control> All(Control parent = null)
        {
            // Walks depth first, yielding each control before its children, starting from the Hub
            // by default.
            foreach (Control child in (parent ?? Hub).Controls)
            {
                yield return child;
                foreach (Control grandChild in All(child))
                    yield return grandChild;
            }
        }

        public HubTaskControl Row(string taskId)
        {
            // Single throws when no row, or more than one row, carries the ID.
            return All().OfType<HubTaskControl>().Single(r => r.Task.TaskId == taskId);
        }

        /// <summary>
        /// Clicks the task's title link as a user would, through the link's own click handling.
        /// </summary>
        public void ClickTitle(string taskId)
        {
            LinkLabel link = All(Row(taskId)).OfType<LinkLabel>().Single(l => l.Text == taskId + " title");
            // Invokes the protected OnLinkClicked with the link's first Link, so the row's
            // handlers run as they would for a real click.
            typeof(LinkLabel).GetMethod("OnLinkClicked", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(link, new object[] { new LinkLabelLinkClickedEventArgs(link.Links[0]) });
        }

        public void Dispose()
        {
            // The timer is disposed first so that no tick runs against a disposed form.
            _closer.Dispose();
            Form.Dispose();
        }
    }
}

namespace HubControl.Tests
{
    /// <summary>
    /// Gives each test a temp folder for its files, and task plug-ins with nothing recorded.
    /// </summary>
    public abstract class HubTestBase : IDisposable
    {
        /// <summary>
        /// The N format gives 32 hex digits without hyphens, so each test instance gets a folder of
        /// its own.
        /// </summary>
        protected readonly string Folder = Path.Combine(Path.GetTempPath(), "hubtests-" + Guid.NewGuid().ToString("N"));

        protected HubTestBase()
        {
            Directory.CreateDirectory(Folder);
            RecordingTask.Reset();
        }

        public void Dispose()
        {
            // The recursive delete also removes the configuration and status files written inside
            // the folder.
            Directory.Delete(Folder, true);
        }
    }
}
