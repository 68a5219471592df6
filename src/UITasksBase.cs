using Sage.Windows.Forms.Controls.HubControl;

namespace Sage.Windows.Forms
{
    /// <summary>
    /// Base class for tasks that show a user interface; it adds nothing to TasksBase.
    /// </summary>
    public class UITasksBase : TasksBase
    {
    }
}
