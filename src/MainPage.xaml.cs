/*
 * Runs a countdown backed by a phone alarm. The hours, minutes and seconds the user enters in the
 * shared TimerObj become the alarm's BeginTime, which the system scheduler holds under a fixed
 * name. A one-second DispatcherTimer writes the time left back into the same TimerObj. The alarm
 * object must exist before any button or tick handler runs, so the Loaded handler has to come
 * first.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Scheduler;

namespace EasyTimer
{
    public partial class MainPage : PhoneApplicationPage
    {
        public TimerObj DataSource { get; set; }
        /// <summary>
        /// Fixed name under which the alarm is found, replaced and removed, so only one countdown
        /// exists at a time.
        /// </summary>
        string alarmName = "2FD2B526-B195-49D2-AB21-8ADF663C1971";
        DispatcherTimer timer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(1) };
        Alarm alarm;

        public MainPage()
        {
            // Three copies of the accent color with alpha 40, 60 and 80 out of 255 give
            // increasingly opaque brushes. They are added before InitializeComponent, so they are
            // already in the page resources when its markup is parsed.
            var c = (Color)Resources["PhoneAccentColor"];
            c.A = 40;
            Resources.Add("PhoneAccentBrush1", new SolidColorBrush(c));
            c.A = 60;
            Resources.Add("PhoneAccentBrush2", new SolidColorBrush(c));
            c.A = 80;
            Resources.Add("PhoneAccentBrush3", new SolidColorBrush(c));

            DataSource = new TimerObj();

            this.DataContext = DataSource;
            this.InitializeComponent();

            // 0.3 minutes is 18 seconds per turn of line1, against 60 seconds for line2 below;
            // both repeat from 0 to 359 degrees.
            var fastAnimation = new System.Windows.Media.Animation.DoubleAnimation();
            fastAnimation.From = 0;
            fastAnimation.To = 359;
            fastAnimation.Duration = TimeSpan.FromMinutes(.3);
            fastAnimation.RepeatBehavior = System.Windows.Media.Animation.RepeatBehavior.Forever;
            BeginAnimation(fastAnimation, line1.RenderTransform, RotateTransform.AngleProperty);

            var slowAnimation = new System.Windows.Media.Animation.DoubleAnimation();
            slowAnimation.From = 0;
            slowAnimation.To = 359;
            slowAnimation.Duration = TimeSpan.FromMinutes(1);
            slowAnimation.RepeatBehavior = System.Windows.Media.Animation.RepeatBehavior.Forever;
            BeginAnimation(slowAnimation, line2.RenderTransform, RotateTransform.AngleProperty);

            timer.Tick += timer_Tick;
        }

        void timer_Tick(object sender, EventArgs e)
        {
            // Hours use the truncated TotalHours, so a 26-hour wait shows 26 rather than wrapping
            // to 2. Once the time has passed, a negative part such as -2 seconds is clamped to 0
            // by the TimerObj setters.
            var t = alarm.BeginTime - DateTime.Now;
            DataSource.Timer = (int)t.TotalHours;
            DataSource.Minuter = t.Minutes;
            DataSource.Sekunder = t.Seconds;
            if (t.TotalSeconds <= 0)
            {
                timer.Stop();
            }
        }

        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            // Reusing a scheduled alarm lets a countdown survive leaving and reloading the page;
            // ticking resumes only if it is still scheduled.
            var existingAlarm = ScheduledActionService.Find(alarmName) as Alarm;
            if (existingAlarm != null)
            {
                alarm = existingAlarm;
                if (alarm.IsScheduled)
                {
                    timer.Start();
                }
            }
            else
            {
                // The new alarm is only configured here; it reaches the scheduler in StartTimer.
                alarm = new Alarm(alarmName);
                alarm.Content = AppResources.TimerReached;
                alarm.Sound = new Uri("/old-phone-ring2.mp3", UriKind.Relative);
                alarm.RecurrenceType = RecurrenceInterval.None;
            }
        }

        private void TButton_Click(object sender, RoutedEventArgs e)
        {
            // The button's Tag must hold an integer string, or int.Parse throws. A negative Tag
            // subtracts, and TimerObj clamps results below zero to 0.
            var v = int.Parse(((Button)sender).Tag as string);
            DataSource.Timer += v;
            if (timer.IsEnabled)
            {
                // While the countdown runs, each change reschedules the alarm at once; when
                // stopped it only edits the displayed values.
                UpdateTimer();
            }
        }

        private void MButton_Click(object sender, RoutedEventArgs e)
        {
            var v = int.Parse(((Button)sender).Tag as string);
            DataSource.Minuter += v;
            if (timer.IsEnabled)
            {
                UpdateTimer();
            }
        }

        private void SButton_Click(object sender, RoutedEventArgs e)
        {
            var v = int.Parse(((Button)sender).Tag as string);
            DataSource.Sekunder += v;
            if (timer.IsEnabled)
            {
                UpdateTimer();
            }
        }

        private void Start_Click(object sender, RoutedEventArgs e)
        {
            StartTimer();
        }

        private void Stop_Click(object sender, RoutedEventArgs e)
        {
            StopTimer();
        }

        private void UpdateTimer()
        {
            try
            {
                // Values over 59 are normalized by TimeSpan, e.g. 0 h 75 min 0 s becomes 1 h 15
                // min from now. Any exception is reported with the same message.
                alarm.BeginTime = DateTime.Now.Add(new TimeSpan(DataSource.Timer, DataSource.Minuter, DataSource.Sekunder));
                alarm.ExpirationTime = alarm.BeginTime;
                ScheduledActionService.Replace(alarm);
            }
            catch
            {
                MessageBox.Show(AppResources.IllegalTime);
            }
        }

        private void StartTimer()
        {
            try
            {
                var ts = new TimeSpan(DataSource.Timer, DataSource.Minuter, DataSource.Sekunder);
                // A zero total does nothing. Under 20 seconds still schedules the alarm after the
                // warning.
                if (ts.TotalSeconds > 0)
                {
                    if (ts.TotalSeconds < 20)
                    {
                        MessageBox.Show(AppResources.ShortTime);
                    }
                    alarm.BeginTime = DateTime.Now.Add(ts);
                    alarm.ExpirationTime = alarm.BeginTime;
                    // The earlier alarm with this name is removed first, so Add never meets an
                    // existing action of the same name.
                    if (ScheduledActionService.Find(alarmName) != null)
                    {
                        ScheduledActionService.Remove(alarmName);
                    }
                    ScheduledActionService.Add(alarm);
                    timer.Start();
                }
            }
            catch
            {
                MessageBox.Show(AppResources.IllegalTime);
            }
        }

        private void StopTimer()
        {
            try
            {
                // The displayed values stay at the last tick; only the alarm and the ticking stop.
                if (ScheduledActionService.Find(alarmName) != null)
                {
                    ScheduledActionService.Remove(alarmName);
                }
                timer.Stop();
            }
            catch
            {
                MessageBox.Show(AppResources.IllegalTime);
            }
        }

        public static void BeginAnimation(System.Windows.Media.Animation.Timeline animation, DependencyObject target, DependencyProperty dependencyProperty)
        {
            AddAnimation(animation, target, dependencyProperty).Begin();
        }

        /// <summary>
        /// Returns the storyboard unstarted so the caller decides when to Begin it; BeginAnimation
        /// starts it immediately.
        /// </summary>
        public static System.Windows.Media.Animation.Storyboard AddAnimation(System.Windows.Media.Animation.Timeline animation, DependencyObject target, DependencyProperty dependencyProperty)
        {
            var storyboard = new System.Windows.Media.Animation.Storyboard();
            storyboard.Children.Add(animation);
            System.Windows.Media.Animation.Storyboard.SetTarget(storyboard, target);
            System.Windows.Media.Animation.Storyboard.SetTargetProperty(storyboard, new PropertyPath(dependencyProperty));
            return storyboard;
        }
    }
}
