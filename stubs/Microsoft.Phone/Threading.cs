// Stand-in for the Windows Phone 8 UI thread: one loop that runs what is posted, DispatcherTimer ticks and due alarms, one at a time.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Microsoft.Phone.Scheduler;

namespace System.Windows.Threading
{
    /// <summary>
    /// Static in this stub, with a BeginInvoke that returns nothing; Silverlight's Dispatcher is an
    /// instance reached through a UI object or Deployment.Current, and its BeginInvoke returns a
    /// DispatcherOperation.
    /// </summary>
    public static class Dispatcher
    {
        static readonly Queue<Action> posted = new Queue<Action>();
        internal static readonly List<DispatcherTimer> Timers = new List<DispatcherTimer>();

        // Raised after each thing the loop has run.
        public static event EventHandler Ran;

        public static bool Ticking { get { return Timers.Count > 0; } }

        public static void BeginInvoke(Action action)
        {
            lock (posted)
                posted.Enqueue(action);
        }

        // Runs the loop for the given time; an exception that the application leaves unhandled is thrown on.
        public static void Run(TimeSpan time)
        {
            var end = DateTime.Now + time;
            while (DateTime.Now < end)
            {
                var action = Next();
                if (action == null)
                {
                    Thread.Sleep(10);
                    continue;
                }
                try
                {
                    action();
                }
                catch (Exception)
                {
                    var e = new ApplicationUnhandledExceptionEventArgs();
                    Application.Current.OnUnhandledException(e);
                    if (!e.Handled)
                        throw;
                }
                if (Ran != null)
                    Ran(null, EventArgs.Empty);
            }
        }

        static Action Next()
        {
            lock (posted)
                if (posted.Count > 0)
                    return posted.Dequeue();
            var timer = Timers.FirstOrDefault(t => t.Due <= DateTime.Now);
            if (timer != null)
            {
                timer.Due = DateTime.Now + timer.Interval;
                return timer.OnTick;
            }
            var alarm = ScheduledActionService.Alarms.Values.FirstOrDefault(a => a.IsScheduled && a.BeginTime <= DateTime.Now);
            if (alarm != null)
                return alarm.Ring;
            return null;
        }
    }

    public class DispatcherTimer
    {
        internal DateTime Due;

        public TimeSpan Interval { get; set; }
        public bool IsEnabled { get { return Dispatcher.Timers.Contains(this); } }

        public event EventHandler Tick;

        public void Start()
        {
            Due = DateTime.Now + Interval;
            if (!IsEnabled)
                Dispatcher.Timers.Add(this);
        }

        public void Stop()
        {
            Dispatcher.Timers.Remove(this);
        }

        internal void OnTick()
        {
            if (Tick != null)
                Tick(this, EventArgs.Empty);
        }
    }
}
