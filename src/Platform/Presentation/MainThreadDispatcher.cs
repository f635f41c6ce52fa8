/*
 * Runs work on Avalonia's UI thread and reports whether the calling thread already is that thread.
 */
using Avalonia.Threading;
using SolmeTix.Presentation;
using System;

namespace SolmeTix.Platform.Presentation
{
    public class MainThreadDispatcher : IMainThreadDispatcher
    {
        public bool IsMainThread => Dispatcher.UIThread.CheckAccess();
        /// <summary>
        /// Queues the action on the UI thread and returns without waiting for it to run.
        /// </summary>
        public virtual void BeginInvoke(Action action) => Dispatcher.UIThread.InvokeAsync(action);
    }
}
