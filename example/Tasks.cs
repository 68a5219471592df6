using System;
using Sage.Constants;
using Sage.HubService;
using Sage.Windows.Forms.Controls.HubControl;

namespace HubExample
{
    /// <summary>
    /// Runs automatically when the hub starts.
    /// </summary>
    public class SetUpCompanyTask : TasksBase
    {
        protected override bool OnInvokeTask()
        {
            Console.WriteLine("SetUpCompanyTask ran");
            return true;
        }
    }

    /// <summary>
    /// Run by a click, once SetUpCompanyTask is complete.
    /// </summary>
    public class EnterCustomersTask : TasksBase
    {
        protected override bool OnInvokeTask()
        {
            Console.WriteLine("EnterCustomersTask ran");
            return true;
        }
    }

    /// <summary>
    /// Declines display, so the hub does not list it.
    /// </summary>
    public class TrialOfferTask : TasksBase
    {
        protected override bool DetermineTaskDisplay()
        {
            return false;
        }

        protected override bool OnInvokeTask()
        {
            Console.WriteLine("TrialOfferTask ran");
            return true;
        }
    }

    /// <summary>
    /// A wizard task that reports its own state to the hub.
    /// </summary>
    public class ImportWizardTask : WizardTasksBase
    {
        protected override bool OnInvokeTask()
        {
            Console.WriteLine("ImportWizardTask ran");
            FireUpdateTasksStatus(this, new TaskStatusEventArgs(TaskProperties.TaskId, HubTaskState.Complete));
            return true;
        }
    }
}
