// Stand-in for the Windows Phone 8 runtime (Microsoft.Phone): only the members that EasyTimer calls; nothing is drawn.
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using System.Windows.Threading;

namespace Microsoft.Phone.Controls
{
    public class PhoneApplicationPage : ContentControl
    {
    }

    public class PhoneApplicationFrame : ContentControl
    {
        public event EventHandler<NavigationEventArgs> Navigated;
        public event EventHandler<NavigationFailedEventArgs> NavigationFailed;

        // Creates the page that the XAML at source names in x:Class.
        public bool Navigate(Uri source)
        {
            // Navigation here is synchronous: the page is built and made the frame's Content, and
            // Navigated and then Loaded are raised before Navigate returns. On Windows Phone,
            // Navigate only starts the navigation and these events follow later.
            FrameworkElement page;
            try
            {
                var assembly = Application.Current.GetType().Assembly;
                page = (FrameworkElement)Activator.CreateInstance(Xaml.ClassOf(assembly, Xaml.Read(assembly, source.OriginalString.TrimStart('/'))));
            }
            catch (Exception)
            {
                var e = new NavigationFailedEventArgs();
                if (NavigationFailed != null)
                    NavigationFailed(this, e);
                if (!e.Handled)
                    throw;
                return false;
            }
            Content = page;
            if (Navigated != null)
                Navigated(this, new NavigationEventArgs());
            page.OnLoaded();
            return true;
        }
    }
}

namespace Microsoft.Phone.Shell
{
    public enum IdleDetectionMode
    {
        Enabled,
        Disabled
    }

    public class LaunchingEventArgs : EventArgs
    {
    }

    public class ActivatedEventArgs : EventArgs
    {
    }

    public class DeactivatedEventArgs : EventArgs
    {
    }

    public class ClosingEventArgs : EventArgs
    {
    }

    public class PhoneApplicationService
    {
        public PhoneApplicationService()
        {
            Current = this;
        }

        public static PhoneApplicationService Current { get; private set; }
        public IdleDetectionMode UserIdleDetectionMode { get; set; }

        public event EventHandler<LaunchingEventArgs> Launching;
        public event EventHandler<ClosingEventArgs> Closing;
        public event EventHandler<ActivatedEventArgs> Activated;
        public event EventHandler<DeactivatedEventArgs> Deactivated;

        // The phone's part: the emulator launches the application.
        public void Launch()
        {
            if (Launching != null)
                Launching(this, new LaunchingEventArgs());
        }

        // The phone's part: the application closes, its timers end with it, its alarms stay scheduled.
        public void Close()
        {
            if (Closing != null)
                Closing(this, new ClosingEventArgs());
            Dispatcher.Timers.Clear();
        }
    }
}

namespace Microsoft.Phone.Scheduler
{
    /// <summary>
    /// Only None is defined in this stub; the Windows Phone enum also has Daily, Weekly, Monthly,
    /// EndOfMonth and Yearly.
    /// </summary>
    public enum RecurrenceInterval
    {
        None
    }

    public class Alarm
    {
        public Alarm(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
        public string Content { get; set; }
        public Uri Sound { get; set; }
        public RecurrenceInterval RecurrenceType { get; set; }
        public DateTime BeginTime { get; set; }
        public DateTime ExpirationTime { get; set; }
        public bool IsScheduled { get; internal set; }

        // Rings once, whether the application is open or not; a sound file missing beside the app gives the default sound.
        internal void Ring()
        {
            var sound = File.Exists(Path.Combine(AppContext.BaseDirectory, Sound.OriginalString.TrimStart('/'))) ? Sound.OriginalString : "default sound";
            Console.WriteLine("[alarm] " + Content + " (" + sound + ")");
            IsScheduled = false;
        }
    }

    // Keeps the phone's alarms, so they outlive the application.
    public static class ScheduledActionService
    {
        internal static readonly Dictionary<string, Alarm> Alarms = new Dictionary<string, Alarm>();

        public static Alarm Find(string name)
        {
            Alarm alarm;
            Alarms.TryGetValue(name, out alarm);
            return alarm;
        }

        public static void Add(Alarm action)
        {
            if (Alarms.ContainsKey(action.Name) || action.BeginTime <= DateTime.Now)
                throw new InvalidOperationException("The alarm is there already or not in the future");
            Alarms[action.Name] = action;
            action.IsScheduled = true;
        }

        public static void Replace(Alarm action)
        {
            Remove(action.Name);
            Alarms[action.Name] = action;
            action.IsScheduled = true;
        }

        public static void Remove(string name)
        {
            if (!Alarms.Remove(name))
                throw new InvalidOperationException("No alarm has that name");
        }
    }
}
