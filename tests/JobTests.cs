/*
 * Drives EasyTimer end to end through the emulator's Program and the stub Dispatcher. The
 * constructor captures the console and launches the app. Each tap posts a button number or "back"
 * or "launch" to the UI loop, and the test checks the screen text, the alarm in
 * ScheduledActionService and what was printed. The loop runs only inside Dispatcher.Run, so a test
 * advances time by calling it.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Threading;
using Emulator;
using Microsoft.Phone.Scheduler;
using Xunit;

namespace EasyTimer.Tests
{
    // Each test launches EasyTimer as the emulator does, taps its buttons on the UI loop and reads the page, the alarms and what was printed.
    public class JobTests : IDisposable
    {
        /// <summary>
        /// The name under which the tests look up the app's alarm in ScheduledActionService; the
        /// app must schedule under this same name.
        /// </summary>
        const string AlarmName = "2FD2B526-B195-49D2-AB21-8ADF663C1971";
        readonly StringWriter printed = new StringWriter();

        public JobTests()
        {
            // Captures what the stubs print, such as the [message] and [alarm] lines, for the
            // Contains checks.
            Console.SetOut(printed);
            Run(0.1, Program.Launch);
        }

        public void Dispose()
        {
            // Stops any countdown with button 8, then closes the app, which clears the
            // dispatcher's timers. Dispatcher and ScheduledActionService are static and would
            // otherwise carry state into the next test.
            Tap("8", "back");
        }

        static void Run(double seconds, Action action)
        {
            // The stub loop runs posted actions before due timers and alarms, so this action goes
            // first and the rest of the time lets timers tick.
            Dispatcher.BeginInvoke(action);
            Dispatcher.Run(TimeSpan.FromSeconds(seconds));
        }

        static void Tap(params string[] commands)
        {
            foreach (var command in commands)
                Run(0.05, delegate { Program.Do(command); });
        }

        // Hours, minutes and seconds as the page shows them.
        static string Shown()
        {
            var items = Program.Screen().Split(new[] { "  " }, StringSplitOptions.None);
            return items[2] + ":" + items[5] + ":" + items[8];
        }

        static double SecondsToAlarm()
        {
            return (ScheduledActionService.Find(AlarmName).BeginTime - DateTime.Now).TotalSeconds;
        }

        [Fact]
        public void LaunchShowsZeroAndNoAlarm()
        {
            Assert.Equal("0:0:0", Shown());
            Assert.Null(ScheduledActionService.Find(AlarmName));
        }

        [Fact]
        public void PlusAndMinusSetTheTimeAndMinusStopsAtZero()
        {
            // Button 1 adds an hour, 3 and 4 add and take a minute, 5 and 6 add and take a second:
            // 1 hour, 2-1=1 minute, and 1-1=0 seconds with the last minus held at zero, giving
            // 1:1:0.
            Tap("1", "3", "3", "4", "5", "6", "6");
            Assert.Equal("1:1:0", Shown());
        }

        [Fact]
        public void StartSchedulesTheAlarmAndCountsDown()
        {
            Tap("3", "7");
            var alarm = ScheduledActionService.Find(AlarmName);
            Assert.InRange(SecondsToAlarm(), 59, 60);
            Assert.Equal(AppResources.TimerReached, alarm.Content);
            Assert.Equal("/old-phone-ring2.mp3", alarm.Sound.OriginalString);
            Dispatcher.Run(TimeSpan.FromSeconds(1.3));
            Assert.Equal("0:0:58", Shown());
        }

        [Fact]
        public void StartWarnsUnderTwentySecondsAndSchedulesNothingAtZero()
        {
            Tap("7");
            Assert.Null(ScheduledActionService.Find(AlarmName));
            Tap("5", "7");
            Assert.Contains("[message] " + AppResources.ShortTime, printed.ToString());
        }

        [Fact]
        public void ChangingTheTimeWhileRunningMovesTheAlarm()
        {
            Tap("3", "7");
            var before = SecondsToAlarm();
            Tap("3");
            Assert.InRange(SecondsToAlarm() - before, 59, 61);
        }

        [Fact]
        public void StopRemovesTheAlarmAndTheCountdown()
        {
            Tap("3", "7", "8");
            Assert.Null(ScheduledActionService.Find(AlarmName));
            Dispatcher.Run(TimeSpan.FromSeconds(1.3));
            Assert.Equal("0:1:0", Shown());
        }

        [Fact]
        public void TimeUpRingsTheAlarmAndTheCountdownStopsAtZero()
        {
            Tap("5", "5", "7");
            // Two taps on 5 set two seconds; 3.3 seconds lets the alarm come due and ring. The
            // later plus on the stopped timer stays at 0:0:1 because no countdown is left.
            Dispatcher.Run(TimeSpan.FromSeconds(3.3));
            Assert.Contains("[alarm] " + AppResources.TimerReached + " (/old-phone-ring2.mp3)", printed.ToString());
            Assert.Equal("0:0:0", Shown());
            Tap("5");
            Dispatcher.Run(TimeSpan.FromSeconds(1.3));
            Assert.Equal("0:0:1", Shown());
        }

        [Fact]
        public void ReopeningFindsTheRunningAlarm()
        {
            // Back closes the app, which ends its timers but keeps the alarm; the relaunched page
            // is expected to pick that alarm up and keep counting from it.
            Tap("3", "7", "back", "launch");
            Dispatcher.Run(TimeSpan.FromSeconds(1.3));
            Assert.Equal("0:0:58", Shown());
        }

        [Fact]
        public void ErrorsShowWrongPageAndIllegalTimeAndTheAppGoesOn()
        {
            Run(0.05, delegate { ((App)Application.Current).RootFrame.Navigate(new Uri("/Missing.xaml", UriKind.Relative)); });
            Assert.Contains("[message] " + AppResources.WrongPage, printed.ToString());
            Run(0.05, delegate { throw new InvalidOperationException(); });
            Assert.Contains("[message] " + AppResources.IllegalTime, printed.ToString());
            Tap("1");
            Assert.Equal("1:0:0", Shown());
        }
    }
}
