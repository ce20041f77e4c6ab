using System;

namespace Common.Tools
{
    /// <summary>
    /// Runs an action in the context the caller chooses, e.g. the UI thread.
    /// </summary>
    public interface IExecutor
    {
        void Execute(Action action);
    }
}
