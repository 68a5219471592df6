// Replaces an outside library (Sage.AOF) that no registry serves: only what the hub control uses.
using System;

namespace Sage.AOF
{
    /// <summary>
    /// The client's working context that it hands to a task.
    /// </summary>
    public class WorkingSet
    {
    }

    /// <summary>
    /// Carries the working set that a handler supplies for a task.
    /// </summary>
    public class WorkingSetEventArgs : EventArgs
    {
        private WorkingSet _workingSet;

        public WorkingSet WorkingSet
        {
            get { return _workingSet; }
            set { _workingSet = value; }
        }
    }

    /// <summary>
    /// A task that needs the client's working set.
    /// </summary>
    public interface IRequireWorkingSet
    {
        WorkingSet WorkingSet { get; set; }
    }
}
