// Stand-in for the Windows Phone 8 runtime (Silverlight's System.Windows): only the members that EasyTimer calls; nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace System.Windows
{
    public class Application
    {
        ResourceDictionary resources = new ResourceDictionary();
        ArrayList lifetimeObjects = new ArrayList();

        public Application()
        {
            Current = this;
            Host = new SilverlightHost();
        }

        public static Application Current { get; private set; }
        public ResourceDictionary Resources { get { return resources; } }
        public IList ApplicationLifetimeObjects { get { return lifetimeObjects; } }
        public UIElement RootVisual { get; set; }
        public SilverlightHost Host { get; private set; }

        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

        internal void OnUnhandledException(ApplicationUnhandledExceptionEventArgs e)
        {
            if (UnhandledException != null)
                UnhandledException(this, e);
        }

        public static void LoadComponent(object component, Uri resourceLocator)
        {
            var parts = resourceLocator.OriginalString.TrimStart('/').Split(new[] { ";component/" }, StringSplitOptions.None);
            Xaml.Load(Xaml.Read(Assembly.Load(parts[0]), parts[1]), component, component);
        }
    }

    public class SilverlightHost
    {
        public SilverlightHost()
        {
            Settings = new Settings();
        }

        public Settings Settings { get; private set; }
    }

    public class Settings
    {
        public bool EnableFrameRateCounter { get; set; }
    }

    public class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
        public bool Handled { get; set; }
    }

    public static class MessageBox
    {
        /// <summary>
        /// Prints and returns at once with no result; the Windows Phone MessageBox.Show waits for
        /// the user and returns a MessageBoxResult.
        /// </summary>
        public static void Show(string messageBoxText)
        {
            Console.WriteLine("[message] " + messageBoxText);
        }
    }

    // Looks a key up here, then in the application's resources, then in the phone's theme.
    public class ResourceDictionary : Dictionary<object, object>
    {
        /// <summary>
        /// Holds only PhoneAccentColor, with a fixed value; the phone's theme has many more
        /// resources, and its accent follows the user's setting.
        /// </summary>
        static readonly Dictionary<object, object> theme = new Dictionary<object, object>
        {
            { "PhoneAccentColor", new Media.Color { A = 255, R = 27, G = 161, B = 226 } }
        };

        public new object this[object key]
        {
            get
            {
                var application = Application.Current.Resources;
                return ContainsKey(key) ? base[key] : this != application ? application[key] : theme[key];
            }
        }
    }

    public class DependencyObject
    {
    }

    public class DependencyProperty
    {
    }

    public class PropertyPath
    {
        /// <summary>
        /// The parameter is dropped here, while the real PropertyPath keeps it as its path.
        /// </summary>
        public PropertyPath(object parameter)
        {
        }
    }

    public class RoutedEventArgs : EventArgs
    {
    }

    public class UIElement : DependencyObject
    {
        public Media.Transform RenderTransform { get; set; }
    }

    public class FrameworkElement : UIElement
    {
        ResourceDictionary resources = new ResourceDictionary();
        internal Dictionary<string, object> Names = new Dictionary<string, object>();

        public ResourceDictionary Resources { get { return resources; } }
        public object DataContext { get; set; }
        public object Tag { get; set; }

        public event EventHandler<RoutedEventArgs> Loaded;

        internal void OnLoaded()
        {
            if (Loaded != null)
                Loaded(this, new RoutedEventArgs());
        }

        /// <summary>
        /// A name that was never registered throws KeyNotFoundException here, unlike Silverlight,
        /// where FindName returns null.
        /// </summary>
        public object FindName(string name)
        {
            return Names[name];
        }
    }
}

namespace System.Windows.Controls
{
    public class Panel : FrameworkElement
    {
        List<UIElement> children = new List<UIElement>();

        public List<UIElement> Children { get { return children; } }
    }

    public class Grid : Panel
    {
    }

    public class StackPanel : Panel
    {
    }

    public class Canvas : Panel
    {
    }

    public class TextBlock : FrameworkElement
    {
        public string Text { get; set; }
    }

    public class ContentControl : FrameworkElement
    {
        public object Content { get; set; }
    }

    public class Button : ContentControl
    {
        public event EventHandler<RoutedEventArgs> Click;

        // The phone's part: the emulator taps the button.
        public void OnClick()
        {
            if (Click != null)
                Click(this, new RoutedEventArgs());
        }
    }
}

namespace System.Windows.Shapes
{
    public class Line : FrameworkElement
    {
    }
}

namespace System.Windows.Media
{
    public struct Color
    {
        public byte A, R, G, B;
    }

    public class SolidColorBrush
    {
        /// <summary>
        /// The color is ignored in this stub; the real brush keeps it in its Color property.
        /// </summary>
        public SolidColorBrush(Color color)
        {
        }
    }

    public class Transform : DependencyObject
    {
    }

    public class RotateTransform : Transform
    {
        public static readonly DependencyProperty AngleProperty = new DependencyProperty();
    }
}

namespace System.Windows.Media.Animation
{
    public class Timeline : DependencyObject
    {
        public TimeSpan Duration { get; set; }
        public RepeatBehavior RepeatBehavior { get; set; }
    }

    public class DoubleAnimation : Timeline
    {
        public double? From { get; set; }
        public double? To { get; set; }
    }

    public class RepeatBehavior
    {
        public static readonly RepeatBehavior Forever = new RepeatBehavior();
    }

    // Nothing is drawn here, so a storyboard has nothing to animate.
    public class Storyboard : Timeline
    {
        List<Timeline> children = new List<Timeline>();

        public List<Timeline> Children { get { return children; } }

        public static void SetTarget(Timeline element, DependencyObject target)
        {
        }

        public static void SetTargetProperty(Timeline element, PropertyPath path)
        {
        }

        public void Begin()
        {
        }
    }
}

namespace System.Windows.Navigation
{
    public class NavigationEventArgs : EventArgs
    {
    }

    public class NavigationFailedEventArgs : EventArgs
    {
        public bool Handled { get; set; }
    }
}
