// Stand-in for the maker's TS.MvvmLight.Threading.DispatcherHelper (not published; MVVM Light's own
// DispatcherHelper is not in MvvmLightLibsStd10): runs work on the synchronization context of the
// thread that called Initialize (the UI thread in a WPF host, the thread pool elsewhere).
using System;
using System.Threading;
using System.Threading.Tasks;

namespace TS.MvvmLight.Threading
{
    public static class DispatcherHelper
    {
        private static SynchronizationContext _uiContext;

        public static void Initialize()
        {
            _uiContext = SynchronizationContext.Current ?? new SynchronizationContext();
        }

        /// <summary>
        /// On the UI thread the action runs at once; from any other thread it is posted and the
        /// task completes when it has run.
        /// </summary>
        public static Task AsyncRunOnUI(Action action)
        {
            if (_uiContext == null)
            {
                throw new InvalidOperationException("DispatcherHelper.Initialize has not been called.");
            }
            if (SynchronizationContext.Current == _uiContext)
            {
                action();
                return Task.CompletedTask;
            }
            TaskCompletionSource<object> done = new TaskCompletionSource<object>();
            _uiContext.Post(_ =>
            {
                try
                {
                    action();
                    done.SetResult(null);
                }
                catch (Exception ex)
                {
                    done.SetException(ex);
                }
            }, null);
            return done.Task;
        }
    }
}
