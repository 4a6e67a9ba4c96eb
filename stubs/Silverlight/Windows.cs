// Stand-in for the Silverlight runtime, System.Windows: the element tree, dependency properties and the
// application object that TruckLoad and ScoreList call, with no rendering, layout or animation engine.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace System.Windows
{
    public enum Visibility { Visible, Collapsed }

    public enum VerticalAlignment { Top, Center, Bottom, Stretch }

    public enum MessageBoxResult { None, OK, Cancel, Yes, No }

    public struct Point
    {
        public Point(double x, double y) : this()
        {
            X = x;
            Y = y;
        }

        public double X { get; set; }
        public double Y { get; set; }
    }

    public class RoutedEventArgs : EventArgs
    {
    }

    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

    public class PropertyMetadata
    {
        public PropertyMetadata(object defaultValue)
        {
            DefaultValue = defaultValue;
        }

        public object DefaultValue { get; private set; }
    }

    public class DependencyProperty
    {
        internal Type PropertyType;
        internal object DefaultValue;

        public static DependencyProperty Register(string name, Type propertyType, Type ownerType, PropertyMetadata typeMetadata)
        {
            return new DependencyProperty { PropertyType = propertyType, DefaultValue = typeMetadata == null ? null : typeMetadata.DefaultValue };
        }

        public static DependencyProperty RegisterAttached(string name, Type propertyType, Type ownerType, PropertyMetadata defaultMetadata)
        {
            return Register(name, propertyType, ownerType, defaultMetadata);
        }
    }

    public class DependencyObject
    {
        private readonly Dictionary<DependencyProperty, object> values = new Dictionary<DependencyProperty, object>();

        public Dispatcher Dispatcher
        {
            get { return Dispatcher.UI; }
        }

        public object GetValue(DependencyProperty dp)
        {
            object value;
            return values.TryGetValue(dp, out value) ? value : dp.DefaultValue;
        }

        /// <summary>
        /// Stores any value without type checks or change notification, unlike Silverlight, which
        /// throws ArgumentException for a value of the wrong type and runs the property's changed
        /// callback.
        /// </summary>
        public void SetValue(DependencyProperty dp, object value)
        {
            values[dp] = value;
        }
    }

    public class UIElement : DependencyObject
    {
        internal UIElement parent;
        internal bool live;

        public Visibility Visibility { get; set; }
        public double Opacity { get; set; } = 1;
        public Projection Projection { get; set; }

        public event MouseButtonEventHandler MouseLeftButtonDown;
        public event MouseButtonEventHandler MouseLeftButtonUp;
        public event MouseEventHandler MouseMove;
        public event MouseEventHandler MouseEnter;
        public event MouseEventHandler MouseLeave;

        /// <summary>
        /// Always takes capture and returns true, whereas Silverlight can refuse capture (for
        /// example outside a mouse-button-down handler) and then returns false.
        /// </summary>
        public bool CaptureMouse()
        {
            Silverlight.Plugin.Captured = this;
            return true;
        }

        public void ReleaseMouseCapture()
        {
            if (Silverlight.Plugin.Captured == this)
                Silverlight.Plugin.Captured = null;
        }

        /// <summary>
        /// Does nothing in this stub, unlike Silverlight, where UpdateLayout runs a synchronous
        /// measure and arrange pass so that sizes are current when it returns.
        /// </summary>
        public void UpdateLayout()
        {
        }

        internal virtual IList<UIElement> VisualChildren
        {
            get { return new UIElement[0]; }
        }

        internal void RaiseMouse(string name, MouseEventArgs e)
        {
            switch (name)
            {
                case "down": MouseLeftButtonDown?.Invoke(this, (MouseButtonEventArgs)e); break;
                case "up": MouseLeftButtonUp?.Invoke(this, (MouseButtonEventArgs)e); break;
                case "move": MouseMove?.Invoke(this, e); break;
                case "enter": MouseEnter?.Invoke(this, e); break;
                case "leave": MouseLeave?.Invoke(this, e); break;
            }
        }

        // Joins child to parent; a child that joins the shown tree is loaded, parents before children.
        internal static void Attach(UIElement parent, UIElement child)
        {
            if (child == null)
                return;
            child.parent = parent;
            if (parent.live)
                Connect(child);
        }

        internal static void Detach(UIElement child)
        {
            if (child == null)
                return;
            child.parent = null;
            Disconnect(child);
        }

        internal static void Connect(UIElement element)
        {
            if (element.live)
                return;
            element.live = true;
            FrameworkElement fe = element as FrameworkElement;
            if (fe != null)
                Dispatcher.UI.BeginInvoke(() => { if (fe.live) fe.RaiseLoaded(); });
            foreach (UIElement child in element.VisualChildren)
                Connect(child);
        }

        internal static void Disconnect(UIElement element)
        {
            element.live = false;
            foreach (UIElement child in element.VisualChildren)
                Disconnect(child);
        }
    }

    public class FrameworkElement : UIElement
    {
        internal Dictionary<string, object> names;

        public string Name { get; set; }
        public Cursor Cursor { get; set; }
        public VerticalAlignment VerticalAlignment { get; set; }
        public double Width { get; set; } = double.NaN;
        public double Height { get; set; } = double.NaN;
        public ResourceDictionary Resources { get; } = new ResourceDictionary();

        public DependencyObject Parent
        {
            get { return parent; }
        }

        public event RoutedEventHandler Loaded;

        public object FindName(string name)
        {
            object found = null;
            if (names != null)
                names.TryGetValue(name, out found);
            return found;
        }

        internal void RaiseLoaded()
        {
            Loaded?.Invoke(this, new RoutedEventArgs());
        }
    }

    public class ResourceDictionary : Dictionary<object, object>
    {
    }

    public class StartupEventArgs : EventArgs
    {
    }

    public delegate void StartupEventHandler(object sender, StartupEventArgs e);

    public class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
        public ApplicationUnhandledExceptionEventArgs(Exception ex, bool handled)
        {
            ExceptionObject = ex;
            Handled = handled;
        }

        public Exception ExceptionObject { get; set; }
        public bool Handled { get; set; }
    }

    public class Application
    {
        private UIElement rootVisual;

        public Application()
        {
            Current = this;
        }

        public static Application Current { get; private set; }

        public ResourceDictionary Resources { get; } = new ResourceDictionary();

        public event StartupEventHandler Startup;
        public event EventHandler Exit;
        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

        // The plug-in shows the root visual: it joins the tree and is loaded.
        public UIElement RootVisual
        {
            get { return rootVisual; }
            set
            {
                rootVisual = value;
                UIElement.Connect(value);
            }
        }

        public static void LoadComponent(object component, Uri resourceLocator)
        {
            XamlLoader.Load(component, resourceLocator);
        }

        internal void RaiseStartup()
        {
            Startup?.Invoke(this, new StartupEventArgs());
        }

        internal void RaiseExit()
        {
            Exit?.Invoke(this, EventArgs.Empty);
        }

        internal bool RaiseUnhandled(Exception e)
        {
            ApplicationUnhandledExceptionEventArgs args = new ApplicationUnhandledExceptionEventArgs(e, false);
            UnhandledException?.Invoke(this, args);
            return args.Handled;
        }
    }

    public class Deployment : DependencyObject
    {
        public static Deployment Current { get; } = new Deployment();
    }

    // Resolves "/Assembly;component/path" to the resource "path" embedded in Assembly.
    internal static class ResourceLoader
    {
        internal static Stream Open(Uri uri)
        {
            string s = uri.OriginalString;
            int i = s.IndexOf(";component/", StringComparison.OrdinalIgnoreCase);
            Stream stream = i < 1 ? null : Assembly.Load(s.Substring(1, i - 1)).GetManifestResourceStream(s.Substring(i + 11));
            if (stream == null)
                throw new IOException("No resource at " + s);
            return stream;
        }
    }
}
