// Emulator: plays the phone's part for EasyTimer in a terminal; a stand-in, not the Windows Phone emulator.
// Prints the page's texts and buttons each time they change; reads a command a line: a button's number taps it,
// "back" closes the app, "launch" starts it again; end of input ends the emulator once a running countdown is over.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Xml.Linq;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;

namespace Emulator
{
    public static class Program
    {
        static string shown;

        public static void Main()
        {
            var done = false;
            Dispatcher.Ran += delegate { Show(); };
            Dispatcher.BeginInvoke(Launch);
            new Thread(delegate()
            {
                string line;
                while ((line = Console.ReadLine()) != null)
                {
                    var command = line.Trim();
                    Dispatcher.BeginInvoke(delegate { Do(command); });
                }
                Dispatcher.BeginInvoke(delegate { done = true; });
            }).Start();
            while (!done || Dispatcher.Ticking)
                Dispatcher.Run(TimeSpan.FromSeconds(0.1));
        }

        public static void Do(string command)
        {
            if (command == "back")
                PhoneApplicationService.Current.Close();
            else if (command == "launch")
                Launch();
            else
            {
                int number;
                var button = int.TryParse(command, out number) ? Items().OfType<Button>().ElementAtOrDefault(number - 1) : null;
                if (button != null)
                    button.OnClick();
            }
        }

        // Starts the app on the page that its manifest names.
        public static void Launch()
        {
            var app = new EasyTimer.App();
            PhoneApplicationService.Current.Launch();
            var manifest = XDocument.Load(Path.Combine(AppContext.BaseDirectory, "WMAppManifest.xml"));
            app.RootFrame.Navigate(new Uri("/" + manifest.Descendants("DefaultTask").First().Attribute("NavigationPage").Value, UriKind.Relative));
        }

        // The page's texts and buttons in document order, each button as [n:Content].
        public static string Screen()
        {
            var number = 0;
            return string.Join("  ", Items().Select(i => i is Button ? "[" + ++number + ":" + ((Button)i).Content + "]" : ((TextBlock)i).Text));
        }

        static List<FrameworkElement> Items()
        {
            var items = new List<FrameworkElement>();
            Walk(((EasyTimer.App)Application.Current).RootFrame.Content, items);
            return items;
        }

        static void Walk(object element, List<FrameworkElement> items)
        {
            if (element is TextBlock || element is Button)
                items.Add((FrameworkElement)element);
            if (element is Panel)
                foreach (var child in ((Panel)element).Children)
                    Walk(child, items);
            if (element is PhoneApplicationPage)
                Walk(((PhoneApplicationPage)element).Content, items);
        }

        static void Show()
        {
            var screen = Screen();
            if (screen != shown)
                Console.WriteLine(screen);
            shown = screen;
        }
    }
}
