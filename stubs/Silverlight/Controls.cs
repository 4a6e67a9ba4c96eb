// Stand-in for the Silverlight runtime: the controls, shapes, media and input types that TruckLoad and
// ScoreList call, as plain objects with no rendering or layout.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Media;
using System.Windows.Threading;

namespace System.Windows.Controls
{
    public enum Orientation { Vertical, Horizontal }

    public class UIElementCollection : Collection<UIElement>
    {
        private readonly UIElement owner;

        internal UIElementCollection(UIElement owner)
        {
            this.owner = owner;
        }

        protected override void InsertItem(int index, UIElement item)
        {
            base.InsertItem(index, item);
            UIElement.Attach(owner, item);
        }

        protected override void RemoveItem(int index)
        {
            UIElement.Detach(this[index]);
            base.RemoveItem(index);
        }

        protected override void ClearItems()
        {
            foreach (UIElement child in this)
                UIElement.Detach(child);
            base.ClearItems();
        }
    }

    public class Control : FrameworkElement
    {
        public bool IsEnabled { get; set; } = true;
    }

    public class UserControl : Control
    {
        private UIElement content;

        public UIElement Content
        {
            get { return content; }
            set
            {
                UIElement.Detach(content);
                content = value;
                UIElement.Attach(this, value);
            }
        }

        internal override IList<UIElement> VisualChildren
        {
            get { return content == null ? base.VisualChildren : new[] { content }; }
        }
    }

    public class Border : FrameworkElement
    {
        private UIElement child;

        public UIElement Child
        {
            get { return child; }
            set
            {
                UIElement.Detach(child);
                child = value;
                UIElement.Attach(this, value);
            }
        }

        internal override IList<UIElement> VisualChildren
        {
            get { return child == null ? base.VisualChildren : new[] { child }; }
        }
    }

    public class Panel : FrameworkElement
    {
        public Panel()
        {
            Children = new UIElementCollection(this);
        }

        public UIElementCollection Children { get; private set; }

        internal override IList<UIElement> VisualChildren
        {
            get { return Children; }
        }
    }

    public class Canvas : Panel
    {
        public static readonly DependencyProperty LeftProperty = DependencyProperty.RegisterAttached("Left", typeof(double), typeof(Canvas), new PropertyMetadata(0.0));
        public static readonly DependencyProperty TopProperty = DependencyProperty.RegisterAttached("Top", typeof(double), typeof(Canvas), new PropertyMetadata(0.0));
    }

    public class StackPanel : Panel
    {
        public Orientation Orientation { get; set; }
    }

    public class Grid : Panel
    {
    }

    public class TextBlock : FrameworkElement
    {
        public string Text { get; set; }
    }

    public class Image : FrameworkElement
    {
        public ImageSource Source { get; set; }
    }

    public class ProgressBar : Control
    {
        public double Value { get; set; }
    }

    public class MediaElement : FrameworkElement
    {
        private Uri source;

        public bool IsMuted { get; set; }

        /// <summary>
        /// The resource is opened at once when the source is set, and nothing is ever played.
        /// Silverlight's MediaElement opens the source asynchronously and reports a failure through
        /// MediaFailed.
        /// </summary>
        public Uri Source
        {
            get { return source; }
            set
            {
                ResourceLoader.Open(value).Dispose();
                source = value;
            }
        }
    }
}

namespace System.Windows.Shapes
{
    public class Shape : FrameworkElement
    {
        public Brush Fill { get; set; }
    }

    public class Rectangle : Shape
    {
    }

    public class Ellipse : Shape
    {
    }
}

namespace System.Windows.Media
{
    public struct Color
    {
        public byte A, R, G, B;

        public static Color FromArgb(byte a, byte r, byte g, byte b)
        {
            return new Color { A = a, R = r, G = g, B = b };
        }

        public override string ToString()
        {
            return string.Format("#{0:X2}{1:X2}{2:X2}{3:X2}", A, R, G, B);
        }
    }

    public static class Colors
    {
        public static Color Red
        {
            get { return Color.FromArgb(255, 255, 0, 0); }
        }
    }

    public class Brush : DependencyObject
    {
    }

    public class SolidColorBrush : Brush
    {
        public SolidColorBrush(Color color)
        {
            Color = color;
        }

        public Color Color { get; set; }
    }

    public class ImageSource : DependencyObject
    {
    }

    public class Projection : DependencyObject
    {
    }

    public class PlaneProjection : Projection
    {
        public double RotationZ { get; set; }
    }

    public static class VisualTreeHelper
    {
        public static int GetChildrenCount(DependencyObject reference)
        {
            return ((UIElement)reference).VisualChildren.Count;
        }

        public static DependencyObject GetChild(DependencyObject reference, int childIndex)
        {
            return ((UIElement)reference).VisualChildren[childIndex];
        }
    }
}

namespace System.Windows.Media.Imaging
{
    public class BitmapImage : ImageSource
    {
        // A page's relative URI names a resource of an assembly; an absolute one is left to the browser.
        public BitmapImage(Uri uriSource)
        {
            // Relative URIs are opened at once here, whereas Silverlight's BitmapImage downloads
            // asynchronously and reports a failure through ImageFailed.
            if (!uriSource.IsAbsoluteUri)
                ResourceLoader.Open(uriSource).Dispose();
            UriSource = uriSource;
        }

        public Uri UriSource { get; set; }
    }
}

namespace System.Windows.Media.Animation
{
    // No animation engine: a storyboard completes at once, on the UI thread.
    public class Storyboard : DependencyObject
    {
        public event EventHandler Completed;

        public void Begin()
        {
            Dispatcher.BeginInvoke(() => Completed?.Invoke(this, EventArgs.Empty));
        }

        /// <summary>
        /// Does nothing, so a Completed already queued by Begin still fires. In Silverlight a
        /// storyboard stopped before its end raises no Completed.
        /// </summary>
        public void Stop()
        {
        }
    }
}

namespace System.Windows.Input
{
    public class MouseEventArgs : RoutedEventArgs
    {
        internal Point position;

        /// <summary>
        /// The relativeTo element is ignored and the point is always in page pixels. Silverlight
        /// returns it relative to the given element, or to the plug-in when that is null.
        /// </summary>
        public Point GetPosition(UIElement relativeTo)
        {
            return position;
        }
    }

    public class MouseButtonEventArgs : MouseEventArgs
    {
    }

    public delegate void MouseEventHandler(object sender, MouseEventArgs e);

    public delegate void MouseButtonEventHandler(object sender, MouseButtonEventArgs e);

    public sealed class Cursor
    {
    }

    public static class Cursors
    {
        public static Cursor Arrow { get; } = new Cursor();
        public static Cursor Hand { get; } = new Cursor();
    }
}

namespace System.Windows.Ink
{
    internal class Placeholder
    {
    }
}

namespace System.Windows.Documents
{
    internal class Placeholder
    {
    }
}

namespace System.Windows.Resources
{
    internal class Placeholder
    {
    }
}
