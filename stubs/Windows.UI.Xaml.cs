// Stand-in for Windows.UI.Xaml and the Windows host: Application.Start reads input lines (DESIGN.md) and
// shows the window's text boxes after each; LoadComponent builds Grid, TextBox and Rectangle from a XAML
// file; the element that listens to PointerPressed plays the touch screen. No layout or drawing; only the
// members that the app calls. No part of the app.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using Windows.ApplicationModel.Activation;
using Windows.Devices.Sensors;
using Windows.Foundation;
using Windows.UI.Core;
using Windows.UI.Input;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Navigation;
using Windows.UI.Xaml.Shapes;

namespace Windows.UI.Xaml
{
    /// <summary>
    /// Start creates the window and the default accelerometer before the callback builds the App,
    /// whose constructor records itself so that OnLaunched can be called on it. After that, each
    /// line goes either to the accelerometer or to the one element picked as the screen. UIElement
    /// averages the held fingers into a centre and turns presses, moves and lifts into manipulation
    /// events.
    /// </summary>
    public delegate void ApplicationInitializationCallback(ApplicationInitializationCallbackParams p);

    public sealed class ApplicationInitializationCallbackParams
    {
    }

    public class Application
    {
        private static readonly XNamespace Xaml = "http://schemas.microsoft.com/winfx/2006/xaml";

        private static Application current;

        public Application()
        {
            current = this;
        }

        protected virtual void OnLaunched(LaunchActivatedEventArgs args)
        {
        }

        public static void Start(ApplicationInitializationCallback callback)
        {
            Start(callback, Console.In, Console.Out);
        }

        /// <summary>
        /// Windows has no overload with a reader and writer; its Start takes only the callback.
        /// </summary>
        public static void Start(ApplicationInitializationCallback callback, TextReader input, TextWriter output)
        {
            Window.Current = new Window();
            Accelerometer.Default = new Accelerometer();
            callback(new ApplicationInitializationCallbackParams());
            current.OnLaunched(new LaunchActivatedEventArgs());
            Show(output);
            string line;
            while ((line = input.ReadLine()) != null)
            {
                try
                {
                    Run(line);
                }
                catch (FormatException)
                {
                    output.WriteLine("unknown input: " + line);
                }
                Show(output);
            }
        }

        // Malformed numbers and unknown words alike throw FormatException, which Start prints as unknown input.
        private static void Run(string line)
        {
            // Pointer lines go to this one element whatever the coordinates, with no hit testing
            // and no routing to parent elements as in Windows, and Handled is never read.
            UIElement screen = Window.Current.Content.Tree().LastOrDefault(element => element.Touchable);
            switch (line.Split(' ', StringSplitOptions.RemoveEmptyEntries))
            {
                case ["accel", var x, var y, var z]:
                    Accelerometer.Default.Report(Number(x), Number(y), Number(z));
                    break;
                case ["press", var id, var x, var y]:
                    screen?.Press(uint.Parse(id), new Point(Number(x), Number(y)));
                    break;
                case ["move", var id, var x, var y]:
                    screen?.Move(uint.Parse(id), new Point(Number(x), Number(y)));
                    break;
                case ["release", var id, var x, var y]:
                    screen?.Release(uint.Parse(id), new Point(Number(x), Number(y)));
                    break;
                case ["cancel", var id]:
                    screen?.Cancel(uint.Parse(id));
                    break;
                case ["wait", var ms]:
                    Thread.Sleep(int.Parse(ms));
                    break;
                default:
                    throw new FormatException();
            }
        }

        private static double Number(string text) => double.Parse(text, CultureInfo.InvariantCulture);

        private static void Show(TextWriter output)
        {
            output.WriteLine(string.Join(" | ", Window.Current.Content.Tree().OfType<TextBox>().Select(box => box.Text)));
        }

        public static void LoadComponent(object component, Uri resourceLocator)
        {
            XElement root = XElement.Load(System.IO.Path.Combine(AppContext.BaseDirectory, resourceLocator.AbsolutePath.TrimStart('/')));
            if (component is Page page)
            {
                page.Content = Build(root.Elements()).Single();
            }
        }

        // Property elements such as Grid.RowDefinitions, and all attributes but Text and x:Name, are skipped.
        private static IEnumerable<UIElement> Build(IEnumerable<XElement> elements)
        {
            foreach (XElement x in elements.Where(x => !x.Name.LocalName.Contains('.')))
            {
                FrameworkElement element = x.Name.LocalName switch
                {
                    "Grid" => new Grid(),
                    "TextBox" => new TextBox { Text = (string)x.Attribute("Text") },
                    "Rectangle" => new Rectangle(),
                    _ => throw new NotSupportedException("XAML element " + x.Name.LocalName)
                };
                element.Name = (string)x.Attribute(Xaml + "Name");
                (element as Grid)?.Children.AddRange(Build(x.Elements()));
                yield return element;
            }
        }
    }

    public sealed class Window
    {
        public static Window Current { get; internal set; }

        public UIElement Content { get; set; }

        public void Activate()
        {
        }
    }

    public class DependencyObject
    {
        public CoreDispatcher Dispatcher { get; } = new CoreDispatcher();
    }

    public class UIElement : DependencyObject
    {
        private readonly Dictionary<uint, Point> fingers = new Dictionary<uint, Point>();
        private Point centre;
        private Point step;
        private bool manipulating;

        public ManipulationModes ManipulationMode { get; set; }

        public event PointerEventHandler PointerPressed;
        public event PointerEventHandler PointerReleased;
        public event PointerEventHandler PointerCanceled;
        public event PointerEventHandler PointerCaptureLost;
        public event PointerEventHandler PointerExited;
        public event ManipulationStartedEventHandler ManipulationStarted;
        public event ManipulationDeltaEventHandler ManipulationDelta;
        public event ManipulationCompletedEventHandler ManipulationCompleted;

        internal virtual IEnumerable<object> Kids => Array.Empty<object>();

        internal IEnumerable<UIElement> Tree() => Kids.OfType<UIElement>().SelectMany(kid => kid.Tree()).Prepend(this);

        internal bool Touchable => PointerPressed != null;

        internal void Press(uint id, Point place)
        {
            fingers[id] = place;
            centre = Centre();
            PointerPressed?.Invoke(this, new PointerRoutedEventArgs(id, place));
            // Here ManipulationStarted fires on the first press, while in Windows it waits until
            // the finger has moved past a small threshold.
            if (fingers.Count == 1 && ManipulationMode != ManipulationModes.None)
            {
                manipulating = true;
                ManipulationStarted?.Invoke(this, new ManipulationStartedRoutedEventArgs { Position = place });
            }
        }

        internal void Move(uint id, Point place)
        {
            if (!fingers.ContainsKey(id))
            {
                return;
            }
            fingers[id] = place;
            Point next = Centre();
            step = new Point(next.X - centre.X, next.Y - centre.Y);
            centre = next;
            if (manipulating)
            {
                // A handler's Complete during a direct move is ignored here, whereas in Windows it
                // ends the manipulation.
                Delta(false);
            }
        }

        internal void Release(uint id, Point place)
        {
            if (fingers.ContainsKey(id))
            {
                Move(id, place);
                PointerReleased?.Invoke(this, new PointerRoutedEventArgs(id, place));
                PointerExited?.Invoke(this, new PointerRoutedEventArgs(id, place));
                Lift(id);
            }
        }

        internal void Cancel(uint id)
        {
            if (fingers.TryGetValue(id, out Point place))
            {
                PointerCanceled?.Invoke(this, new PointerRoutedEventArgs(id, place));
                PointerCaptureLost?.Invoke(this, new PointerRoutedEventArgs(id, place));
                step = new Point(); // a finger taken away does not glide
                Lift(id);
            }
        }

        // When the last finger lifts while moving, the centre glides on by its last step, halving it
        // each time, until the step is under 1 unit or a handler completes the manipulation.
        private void Lift(uint id)
        {
            fingers.Remove(id);
            if (fingers.Count > 0)
            {
                centre = Centre();
                return;
            }
            if (!manipulating)
            {
                return;
            }
            manipulating = false;
            while (Math.Sqrt(step.X * step.X + step.Y * step.Y) >= 1)
            {
                centre = new Point(centre.X + step.X, centre.Y + step.Y);
                if (Delta(true))
                {
                    break;
                }
                step = new Point(step.X / 2, step.Y / 2);
            }
            ManipulationCompleted?.Invoke(this, new ManipulationCompletedRoutedEventArgs());
        }

        private bool Delta(bool inertial)
        {
            var args = new ManipulationDeltaRoutedEventArgs { Position = centre, IsInertial = inertial };
            ManipulationDelta?.Invoke(this, args);
            return args.Completed;
        }

        private Point Centre() => new Point(fingers.Values.Average(p => p.X), fingers.Values.Average(p => p.Y));
    }

    public class FrameworkElement : UIElement
    {
        internal string Name { get; set; }

        public object FindName(string name) => Tree().OfType<FrameworkElement>().FirstOrDefault(element => element.Name == name);
    }
}

namespace Windows.UI.Xaml.Controls
{
    public class Frame : FrameworkElement
    {
        public object Content { get; set; }

        internal override IEnumerable<object> Kids => new[] { Content };

        /// <summary>
        /// The parameter is dropped and OnNavigatedFrom is never called, unlike Windows, which
        /// passes the parameter on as NavigationEventArgs.Parameter.
        /// </summary>
        public bool Navigate(Type sourcePageType, object parameter)
        {
            var page = (Page)Activator.CreateInstance(sourcePageType);
            Content = page;
            page.NavigatedTo(new NavigationEventArgs());
            return true;
        }
    }

    public class Page : FrameworkElement
    {
        public UIElement Content { get; set; }

        public NavigationCacheMode NavigationCacheMode { get; set; }

        internal override IEnumerable<object> Kids => new[] { Content };

        internal void NavigatedTo(NavigationEventArgs e) => OnNavigatedTo(e);

        protected virtual void OnNavigatedTo(NavigationEventArgs e)
        {
        }

        protected virtual void OnNavigatedFrom(NavigationEventArgs e)
        {
        }
    }

    public class Grid : FrameworkElement
    {
        internal readonly List<UIElement> Children = new List<UIElement>();

        internal override IEnumerable<object> Kids => Children;
    }

    public class TextBox : FrameworkElement
    {
        public string Text { get; set; }
    }
}

namespace Windows.UI.Xaml.Shapes
{
    public class Rectangle : FrameworkElement
    {
    }
}

namespace Windows.UI.Xaml.Input
{
    public enum ManipulationModes { None, All }

    public delegate void PointerEventHandler(object sender, PointerRoutedEventArgs e);
    public delegate void ManipulationStartedEventHandler(object sender, ManipulationStartedRoutedEventArgs e);
    public delegate void ManipulationDeltaEventHandler(object sender, ManipulationDeltaRoutedEventArgs e);
    public delegate void ManipulationCompletedEventHandler(object sender, ManipulationCompletedRoutedEventArgs e);

    public sealed class Pointer
    {
        public uint PointerId { get; internal set; }
    }

    public sealed class PointerRoutedEventArgs
    {
        private readonly PointerPoint point;

        internal PointerRoutedEventArgs(uint id, Point place)
        {
            Pointer = new Pointer { PointerId = id };
            point = new PointerPoint { PointerId = id, Position = place };
        }

        public Pointer Pointer { get; }

        public bool Handled { get; set; }

        /// <summary>
        /// Only the current point is returned and relativeTo is ignored, while Windows can return
        /// several points relative to that element.
        /// </summary>
        public IList<PointerPoint> GetIntermediatePoints(UIElement relativeTo) => new List<PointerPoint> { point };
    }

    public sealed class ManipulationStartedRoutedEventArgs
    {
        public Point Position { get; internal set; }
    }

    public sealed class ManipulationDeltaRoutedEventArgs
    {
        internal bool Completed;

        public Point Position { get; internal set; }

        public bool IsInertial { get; internal set; }

        public void Complete() => Completed = true;
    }

    public sealed class ManipulationCompletedRoutedEventArgs
    {
    }
}

namespace Windows.UI.Xaml.Navigation
{
    public enum NavigationCacheMode { Disabled, Required }

    public sealed class NavigationEventArgs
    {
    }
}
