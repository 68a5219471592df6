// Replaces an outside library (Sage.Constants) that no registry serves: only what the hub control uses.
namespace Sage.Constants
{
    /// <summary>
    /// The state of a hub task: the stored status (Unknown, Complete, Incomplete) and the display
    /// state of a task row (done, waiting, active).
    /// </summary>
    public enum HubTaskState
    {
        Unknown = 0,
        Complete,
        Incomplete,
        done,
        waiting,
        active
    }
}
