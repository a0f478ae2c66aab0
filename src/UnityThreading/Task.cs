using System.Collections.Generic;

namespace UnityThreading
{
    /// <summary>
    /// Raised with the task that finished.
    /// </summary>
    public delegate void TaskEndedEventHandler(Task sender);

    /// <summary>
    /// The sorting mechanisim to use.
    /// </summary>
    public enum TaskSortingSystem
    {
        /// <summary>
        /// Never sorts the List of Tasks.
        /// </summary>
        NeverReorder,

        /// <summary>
        /// Will sort the task list when a new task is added.
        /// </summary>
        ReorderWhenAdded,

        /// <summary>
        /// Will sort the task List each time any task is executed.
        /// </summary>
        ReorderWhenExecuted
    }
}
