/*
 * Hosts the Hub control on an 800 by 400 form and answers the Hub's events. The initialization
 * handler points the Hub at HubExample.xml and HubStatus.xml and hands it a checklist launcher and
 * a token formatter. The other handlers supply the instruction text and a working set, and show
 * progress in the form's caption. Setup waits for the form's Shown event, and automatic execution
 * follows only when SetupHub reports ReadyForAuto.
 */
using System;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using Sage.AOF;
using Sage.Formatting;
using Sage.HubService;
using Sage.Windows.Forms.Controls.HubControl;

namespace HubExample
{
    /// <summary>
    /// A client program that hosts the Hub on its form and answers the Hub's events.
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static void Main()
        {
            Application.EnableVisualStyles();
            Form form = new Form();
            form.Text = "Hub example";
            form.Size = new System.Drawing.Size(800, 400);
            Hub hub = new Hub();
            hub.Dock = DockStyle.Fill;
            form.Controls.Add(hub);

            hub.InitializationInformationRequested += delegate(object sender, HubInitializationEventArgs e)
            {
                // Both paths rest on the application's base directory rather than the working
                // directory, so they resolve the same way however the program is started.
                e.HubConfigurationFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "HubExample.xml");
                e.HubTasksStatusStore = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "HubStatus.xml");
                e.CheckListTaskLauncherReference = new MessageBoxCheckList();
                e.StringFormatterReference = new ExampleFormatter();
            };
            hub.OnUpdateInstructions += delegate(object sender, HubInstructionsEventArgs e)
            {
                // %CompanyName% matches the %Name% pattern that
                // StringFormatHelper.ReplaceCustomTokens replaces through ExampleFormatter, which
                // would give Example Company.
                e.Instruction = @"{\rtf1\ansi Welcome to %CompanyName%. Work through the tasks below, top to bottom.\par}";
            };
            hub.TaskRequestedWorkingSet += delegate(object sender, WorkingSetEventArgs e)
            {
                e.WorkingSet = new WorkingSet();
            };
            hub.AutoExecuting += delegate(object sender, AutoExecuteEventArgs e)
            {
                // With CurrentTitle Import, Current 2 and Total 3, the caption reads "Hub example
                // - running Import (2 of 3)".
                form.Text = string.Format(CultureInfo.CurrentCulture, "Hub example - running {0} ({1} of {2})", e.CurrentTitle, e.Current, e.Total);
            };
            form.Shown += delegate
            {
                if (hub.SetupHub() == Hub.HubReadyType.ReadyForAuto)
                    hub.AutoExecute();
            };
            Application.Run(form);
        }
    }

    /// <summary>
    /// Shows the checklist that it is given.
    /// </summary>
    public class MessageBoxCheckList : ICheckListTask
    {
        public void LaunchCheckList(string checkList)
        {
            // HubTaskListControl passes the clicked task's Checklist text here.
            MessageBox.Show(checkList, "Checklist");
        }
    }

    /// <summary>
    /// Knows the company's name and the user's.
    /// </summary>
    public class ExampleFormatter : IStringFormatter
    {
        public string GetTokenValue(string tokenName)
        {
            if (tokenName == "CompanyName")
                return "Example Company";
            if (tokenName == "UserName")
                return Environment.UserName;
            // Null marks the token unknown, so ReplaceCustomTokens leaves, for example, %Date%
            // exactly as written.
            return null;
        }
    }
}
