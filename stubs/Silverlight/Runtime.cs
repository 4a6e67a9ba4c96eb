// Stand-in for the Silverlight runtime: the UI thread and its timers, the host page (HtmlPage), the
// application settings, Blend's behaviours and the XAML reader, as the plug-in gave them to the app.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows;
using System.Windows.Browser;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Xml.Linq;

namespace System.Windows.Threading
{
    // The one UI thread: queued work and due timers run there, one at a time.
    public sealed class Dispatcher
    {
        internal static readonly Dispatcher UI = new Dispatcher();
        internal readonly List<DispatcherTimer> Timers = new List<DispatcherTimer>();
        private readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();

        private Dispatcher()
        {
            new Thread(Run) { IsBackground = true, Name = "UI" }.Start();
        }

        public void BeginInvoke(Action a)
        {
            queue.Add(a);
        }

        public void BeginInvoke(Delegate d, params object[] args)
        {
            queue.Add(() => d.DynamicInvoke(args));
        }

        private void Run()
        {
            SynchronizationContext.SetSynchronizationContext(new UIContext());
            while (true)
            {
                foreach (DispatcherTimer timer in Timers.ToArray())
                {
                    if (timer.due <= DateTime.UtcNow && Timers.Contains(timer))
                    {
                        timer.due = DateTime.UtcNow + timer.Interval;
                        Execute(timer.RaiseTick);
                    }
                }
                TimeSpan wait = Timeout.InfiniteTimeSpan;
                if (Timers.Count > 0)
                    wait = TimeSpan.FromTicks(Math.Max(0, (Timers.Min(t => t.due) - DateTime.UtcNow).Ticks));
                Action work;
                if (queue.TryTake(out work, wait))
                    Execute(work);
            }
        }

        // An exception that escapes goes to Application.UnhandledException; unhandled, it ends the plug-in.
        internal static void Execute(Action work)
        {
            try
            {
                work();
            }
            catch (Exception e)
            {
                Exception error = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
                if (Application.Current == null || !Application.Current.RaiseUnhandled(error))
                    throw;
            }
        }

        private class UIContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state)
            {
                UI.BeginInvoke(() => d(state));
            }

            public override SynchronizationContext CreateCopy()
            {
                return this;
            }
        }
    }

    public class DispatcherTimer
    {
        internal DateTime due;
        private TimeSpan interval;

        // A running timer takes a new interval from now on.
        public TimeSpan Interval
        {
            get { return interval; }
            set
            {
                interval = value;
                due = DateTime.UtcNow + value;
            }
        }

        public event EventHandler Tick;

        public void Start()
        {
            due = DateTime.UtcNow + Interval;
            if (!Dispatcher.UI.Timers.Contains(this))
                Dispatcher.UI.Timers.Add(this);
        }

        public void Stop()
        {
            Dispatcher.UI.Timers.Remove(this);
        }

        internal void RaiseTick()
        {
            Tick?.Invoke(this, EventArgs.Empty);
        }
    }
}

namespace System.Windows.Browser
{
    public static class HtmlPage
    {
        internal static readonly Dictionary<string, object> Scriptable = new Dictionary<string, object>();

        /// <summary>
        /// Null until Plugin.Open sets it, while Silverlight's HtmlPage.Document gives the hosting
        /// page's document whenever HTML access is enabled.
        /// </summary>
        public static HtmlDocument Document { get; internal set; }
        public static HtmlWindow Window { get; } = new HtmlWindow();

        public static void RegisterScriptableObject(string scriptKey, object instance)
        {
            Scriptable[scriptKey] = instance;
        }
    }

    public class HtmlDocument
    {
        internal HtmlDocument(Uri documentUri)
        {
            DocumentUri = documentUri;
            QueryString = documentUri.Query.TrimStart('?').Split('&', StringSplitOptions.RemoveEmptyEntries)
                .Select(p => p.Split('=', 2))
                .ToDictionary(p => Uri.UnescapeDataString(p[0]), p => p.Length > 1 ? Uri.UnescapeDataString(p[1]) : "");
        }

        public Uri DocumentUri { get; private set; }
        public IDictionary<string, string> QueryString { get; private set; }
    }

    // The page's script: every call is handed to the host.
    public class HtmlWindow
    {
        /// <summary>
        /// Always returns null, whatever the host does with the call; Silverlight's Invoke returns
        /// the script function's result.
        /// </summary>
        public object Invoke(string name, params object[] args)
        {
            Silverlight.Plugin.PageScript?.Invoke(name, args);
            return null;
        }

        /// <summary>
        /// The code is not evaluated here, only passed to the host as a call named eval.
        /// Silverlight runs it in the page and returns its value.
        /// </summary>
        public object Eval(string code)
        {
            return Invoke("eval", code);
        }
    }

    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Event)]
    public sealed class ScriptableMemberAttribute : Attribute
    {
        public string ScriptAlias { get; set; }
    }
}

namespace System.IO.IsolatedStorage
{
    /// <summary>
    /// Values live in memory only and are gone when the process ends. Silverlight's settings are
    /// kept in isolated storage between runs of the application.
    /// </summary>
    public sealed class IsolatedStorageSettings
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static IsolatedStorageSettings ApplicationSettings { get; } = new IsolatedStorageSettings();

        public object this[string key]
        {
            get { return values[key]; }
            set { values[key] = value; }
        }

        public bool Remove(string key)
        {
            return values.Remove(key);
        }
    }
}

namespace System.Windows.Interactivity
{
    public abstract class Behavior : DependencyObject
    {
        public DependencyObject AssociatedObject { get; private set; }

        internal void Attach(DependencyObject associatedObject)
        {
            AssociatedObject = associatedObject;
            OnAttached();
        }

        protected virtual void OnAttached()
        {
        }
    }

    /// <summary>
    /// Only insertion attaches a behaviour; a removed one stays attached and is not told. Blend's
    /// collection detaches it.
    /// </summary>
    public class BehaviorCollection : Collection<Behavior>
    {
        private readonly DependencyObject owner;

        internal BehaviorCollection(DependencyObject owner)
        {
            this.owner = owner;
        }

        protected override void InsertItem(int index, Behavior item)
        {
            base.InsertItem(index, item);
            item.Attach(owner);
        }
    }

    public static class Interaction
    {
        private static readonly DependencyProperty BehaviorsProperty = DependencyProperty.RegisterAttached("Behaviors", typeof(BehaviorCollection), typeof(Interaction), null);

        public static BehaviorCollection GetBehaviors(DependencyObject obj)
        {
            BehaviorCollection behaviors = (BehaviorCollection)obj.GetValue(BehaviorsProperty);
            if (behaviors == null)
                obj.SetValue(BehaviorsProperty, behaviors = new BehaviorCollection(obj));
            return behaviors;
        }
    }
}

namespace System.Windows
{
    // Reads a XAML resource into its component: elements, x:Name, properties, attached properties and events.
    internal static class XamlLoader
    {
        private const string Presentation = "http://schemas.microsoft.com/winfx/2006/xaml/presentation";
        private const string XamlNs = "http://schemas.microsoft.com/winfx/2006/xaml";
        private static readonly string[] DefaultNamespaces = { "System.Windows.Controls", "System.Windows.Shapes", "System.Windows.Media", "System.Windows.Media.Animation", "System.Windows" };

        internal static void Load(object component, Uri uri)
        {
            XElement root;
            using (Stream stream = ResourceLoader.Open(uri))
                root = XElement.Load(stream);
            Dictionary<string, object> names = new Dictionary<string, object>();
            Fill(component, root, component, names);
            if (component is FrameworkElement)
                ((FrameworkElement)component).names = names;
        }

        private static Type Resolve(string ns, string name, object component)
        {
            if (ns == Presentation || ns == "")
                return DefaultNamespaces.Select(n => typeof(XamlLoader).Assembly.GetType(n + "." + name)).First(t => t != null);
            string[] parts = ns.Substring("clr-namespace:".Length).Split(";assembly=");
            Assembly assembly = parts.Length > 1 ? Assembly.Load(parts[1]) : component.GetType().Assembly;
            return assembly.GetType(parts[0] + "." + name, true);
        }

        private static void Fill(object target, XElement element, object component, Dictionary<string, object> names)
        {
            foreach (XAttribute a in element.Attributes())
            {
                string name = a.Name.LocalName;
                if (a.IsNamespaceDeclaration || a.Name == XName.Get("Class", XamlNs))
                    continue;
                if (name == "Name" || name == "Key")
                {
                    names[a.Value] = target;
                    if (target is FrameworkElement)
                        ((FrameworkElement)target).Name = a.Value;
                }
                else if (name.Contains('.'))
                {
                    string[] parts = name.Split('.');
                    DependencyProperty dp = (DependencyProperty)Resolve(a.Name.NamespaceName, parts[0], component).GetField(parts[1] + "Property").GetValue(null);
                    ((DependencyObject)target).SetValue(dp, Convert(a.Value, dp.PropertyType));
                }
                else if (target.GetType().GetEvent(name) != null)
                {
                    EventInfo ev = target.GetType().GetEvent(name);
                    ev.AddEventHandler(target, Delegate.CreateDelegate(ev.EventHandlerType, component, a.Value));
                }
                else
                {
                    PropertyInfo p = target.GetType().GetProperty(name);
                    p.SetValue(target, Convert(a.Value, p.PropertyType));
                }
            }
            foreach (XElement child in element.Elements())
            {
                string[] parts = child.Name.LocalName.Split('.');
                if (parts.Length == 1)
                {
                    AddContent(target, Create(child, component, names));
                    continue;
                }
                Type owner = Resolve(child.Name.NamespaceName, parts[0], component);
                PropertyInfo p = target.GetType().GetProperty(parts[1]);
                object value = owner.IsInstanceOfType(target) ? p.GetValue(target) : owner.GetMethod("Get" + parts[1]).Invoke(null, new[] { target });
                foreach (XElement item in child.Elements())
                {
                    object created = Create(item, component, names);
                    if (value is IDictionary)
                        ((IDictionary)value)[(string)item.Attributes().First(x => x.Name.LocalName == "Name" || x.Name.LocalName == "Key")] = created;
                    else if (value is IList)
                        ((IList)value).Add(created);
                    else
                        p.SetValue(target, created);
                }
            }
        }

        private static object Create(XElement element, object component, Dictionary<string, object> names)
        {
            object created = Activator.CreateInstance(Resolve(element.Name.NamespaceName, element.Name.LocalName, component));
            Fill(created, element, component, names);
            return created;
        }

        private static void AddContent(object target, object child)
        {
            if (target is Panel)
                ((Panel)target).Children.Add((UIElement)child);
            else if (target is UserControl)
                ((UserControl)target).Content = (UIElement)child;
            else
                ((Border)target).Child = (UIElement)child;
        }

        /// <summary>
        /// Attribute text is converted literally, so a markup extension such as {StaticResource} or
        /// {Binding} is never resolved, as Silverlight's XAML parser would resolve it.
        /// </summary>
        private static object Convert(string s, Type type)
        {
            if (type.IsEnum)
                return Enum.Parse(type, s);
            // Only the "#RRGGBB" form is read, with alpha 255. Silverlight's XAML also accepts
            // "#AARRGGBB" and colour names such as Red.
            if (type == typeof(Brush))
                return new SolidColorBrush(Color.FromArgb(255, System.Convert.ToByte(s.Substring(1, 2), 16), System.Convert.ToByte(s.Substring(3, 2), 16), System.Convert.ToByte(s.Substring(5, 2), 16)));
            if (type == typeof(ImageSource))
                return new BitmapImage(new Uri(s, UriKind.RelativeOrAbsolute));
            if (type == typeof(object))
                return s;
            return System.Convert.ChangeType(s, type, CultureInfo.InvariantCulture);
        }
    }
}

namespace Silverlight
{
    // The plug-in's side of the stand-in, driven by the host page: it starts the application on the UI
    // thread, hands in mouse input at page pixels, calls scriptable members and takes the page's script calls.
    public static class Plugin
    {
        public static Action<string, object[]> PageScript;
        internal static UIElement Captured;
        private static List<UIElement> hovered = new List<UIElement>();

        public static void Open(Uri page, Func<Application> create)
        {
            Run(() =>
            {
                if (Application.Current != null && Application.Current.RootVisual != null)
                    UIElement.Disconnect(Application.Current.RootVisual);
                Dispatcher.UI.Timers.Clear();
                Captured = null;
                hovered.Clear();
                HtmlPage.Document = new HtmlDocument(page);
                create().RaiseStartup();
            });
        }

        public static void Close()
        {
            Run(() => Application.Current.RaiseExit());
        }

        // Runs work on the UI thread and waits; what it throws goes to Application.UnhandledException.
        public static void Run(Action work)
        {
            Get<object>(() =>
            {
                Dispatcher.Execute(work);
                return null;
            });
        }

        // Reads on the UI thread and waits; what it throws comes back to the caller.
        public static T Get<T>(Func<T> read)
        {
            T result = default(T);
            ExceptionDispatchInfo error = null;
            using (ManualResetEventSlim done = new ManualResetEventSlim())
            {
                Dispatcher.UI.BeginInvoke(() =>
                {
                    try
                    {
                        result = read();
                    }
                    catch (Exception e)
                    {
                        error = ExceptionDispatchInfo.Capture(e);
                    }
                    done.Set();
                });
                done.Wait();
            }
            error?.Throw();
            return result;
        }

        public static void CallScript(string alias)
        {
            Run(() =>
            {
                foreach (object o in HtmlPage.Scriptable.Values.ToArray())
                    foreach (MethodInfo m in o.GetType().GetMethods())
                    {
                        ScriptableMemberAttribute a = m.GetCustomAttribute<ScriptableMemberAttribute>();
                        if (a != null && (a.ScriptAlias ?? m.Name) == alias)
                            m.Invoke(o, null);
                    }
            });
        }

        // The left button and the pointer, at page pixels: the element hit gets the event, which bubbles to the
        // root; a captured element gets the moves and the release.
        public static void Mouse(string action, double x, double y)
        {
            Run(() =>
            {
                MouseEventArgs args = action == "move" ? new MouseEventArgs() : new MouseButtonEventArgs();
                args.position = new Point(x, y);
                List<UIElement> path = new List<UIElement>();
                for (UIElement e = Hit(Application.Current.RootVisual, x, y); e != null; e = e.parent)
                    path.Add(e);
                foreach (UIElement e in hovered.Except(path).ToArray())
                    e.RaiseMouse("leave", args);
                foreach (UIElement e in path.AsEnumerable().Reverse().Except(hovered).ToArray())
                    e.RaiseMouse("enter", args);
                hovered = path;
                for (UIElement e = Captured ?? path.FirstOrDefault(); e != null; e = e.parent)
                    e.RaiseMouse(action, args);
            });
        }

        private static UIElement Hit(UIElement element, double x, double y)
        {
            if (element == null || element.Visibility == Visibility.Collapsed)
                return null;
            IList<UIElement> children = element.VisualChildren;
            for (int i = children.Count - 1; i >= 0; i--)
            {
                bool inCanvas = element is Canvas;
                // Only Canvas.Left and Canvas.Top offset a child here, so children of other panels
                // are tested at their parent's origin. Silverlight's hit test also follows
                // StackPanel and Grid layout, margins and transforms.
                UIElement hit = Hit(children[i], x - (inCanvas ? System.Convert.ToDouble(children[i].GetValue(Canvas.LeftProperty)) : 0), y - (inCanvas ? System.Convert.ToDouble(children[i].GetValue(Canvas.TopProperty)) : 0));
                if (hit != null)
                    return hit;
            }
            FrameworkElement fe = element as FrameworkElement;
            // An element counts as hit by its Width and Height alone, so a panel with no
            // background is hit too. Silverlight hit-tests rendered content, skipping a
            // null-background panel's empty area and any element with IsHitTestVisible false.
            return fe != null && x >= 0 && y >= 0 && x < fe.Width && y < fe.Height ? element : null;
        }
    }
}
