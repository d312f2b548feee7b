/*
 * Defines a progress state enum and the delegate signatures for task start, progress, completion
 * and cancellation events. It also declares delegates for changes to the progress report list and
 * for a task entry point that receives TaskWorkArgs.
 */
using System;

namespace Tasks
{
    /// <summary>
    /// Normal is zero, so a default-initialized state reads as Normal.
    /// </summary>
    public enum TaskProgressState
    {
        Normal = 0,
        WaitingUserAction = 1,
        Error = 2
    };

    public delegate void TaskVoidDelegate();

    public delegate void TaskStartedEventHandler(Task task);
    public delegate void TaskInternalUIDelegate(Delegate entryPoint);

    /// <summary>
    /// Same as the public progress handler below, minus the Task argument.
    /// </summary>
    public delegate void TaskInternalProgressReportDelegate(float prog, string msg, TaskProgressState state);

    public delegate void TaskProgressReportEventHandler(Task task, float prog, string msg, TaskProgressState state);

    public delegate void TaskCompletedEventHandler(Task task);

    public delegate void ProgressReportItemAddedEventHandler(int index);

    public delegate void ProgressReportItemRemovedEventHandler(int index);

    public delegate void ProgressReportItemsClearedEventHandler();

    public delegate void TaskCanceledEventHandler(Task task);

    public delegate void TaskStart(TaskWorkArgs args);
}
