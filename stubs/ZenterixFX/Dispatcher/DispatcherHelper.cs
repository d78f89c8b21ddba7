// Stand-in for the ZenterixFX framework's UI-thread marshalling, through the UI thread's SynchronizationContext.
using System;
using System.Threading;
using System.Threading.Tasks;

namespace ZenterixFX.Dispatcher
{
    public static class DispatcherHelper
    {
        private static SynchronizationContext _ui;
        private static int _uiThreadId;

        /// <summary>Called once on the UI thread at startup.</summary>
        public static void Init(SynchronizationContext ui)
        {
            _uiThreadId = Environment.CurrentManagedThreadId;
            _ui = ui;
            SchedulerHelper.Current = TaskScheduler.FromCurrentSynchronizationContext();
        }

        public static void InvokeOnUIAsync(Action action)
        {
            var ui = _ui;
            if (ui == null)
                action();
            else
                ui.Post(_ => action(), null);
        }

        public static void InvokeOnUI(Action action)
        {
            var ui = _ui;
            if (ui == null || Environment.CurrentManagedThreadId == _uiThreadId)
                action();
            else
                ui.Send(_ => action(), null);
        }
    }

    public static class SchedulerHelper
    {
        /// <summary>The UI thread's scheduler once DispatcherHelper.Init has run.</summary>
        public static TaskScheduler Current { get; internal set; } = TaskScheduler.Default;
    }
}
