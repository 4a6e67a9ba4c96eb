// Stand-in for the browser page that hosts the Silverlight plug-in: it gives the page address, starts TruckLoad.App
// on the stand-in's UI thread, hands in typed mouse input, calls the page's scriptable members, shows the screen
// as text and prints the page-script calls. Input lines: down X Y, move X Y, up X Y, wait SECONDS, call NAME, show.
using System;
using System.Globalization;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using Silverlight;

namespace Host
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            Plugin.PageScript = (name, a) => Console.WriteLine("page script: " + name + "(" + string.Join(", ", a) + ")");
            Plugin.Open(new Uri(args[0]), () => new TruckLoad.App());
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (w.Length == 0)
                    continue;
                switch (w[0])
                {
                    case "down":
                    case "move":
                    case "up":
                        Plugin.Mouse(w[0], double.Parse(w[1], CultureInfo.InvariantCulture), double.Parse(w[2], CultureInfo.InvariantCulture));
                        break;
                    case "wait":
                        Thread.Sleep(TimeSpan.FromSeconds(double.Parse(w[1], CultureInfo.InvariantCulture)));
                        break;
                    case "call":
                        Plugin.CallScript(w[1]);
                        break;
                    case "show":
                        Console.Write(Plugin.Get(() => Show(Application.Current.RootVisual, "")));
                        break;
                }
            }
            Plugin.Close();
        }

        // One line an element: type, name, Canvas position, size, visibility, and its text, value, source or fill.
        private static string Show(DependencyObject element, string indent)
        {
            FrameworkElement e = (FrameworkElement)element;
            string s = string.Format(CultureInfo.InvariantCulture, "{0}{1} {2} at {3},{4}", indent, e.GetType().Name, e.Name, e.GetValue(Canvas.LeftProperty), e.GetValue(Canvas.TopProperty));
            if (!double.IsNaN(e.Width))
                s += string.Format(CultureInfo.InvariantCulture, " size {0}x{1}", e.Width, e.Height);
            if (e.Visibility == Visibility.Collapsed)
                return s + " collapsed\n";
            if (e is TextBlock)
                s += " text=" + ((TextBlock)e).Text;
            if (e is ProgressBar)
                s += " value=" + ((ProgressBar)e).Value;
            if (e is Image && ((Image)e).Source is BitmapImage)
                s += " source=" + ((BitmapImage)((Image)e).Source).UriSource;
            if (e is Shape && ((Shape)e).Fill is SolidColorBrush)
                s += " fill=" + ((SolidColorBrush)((Shape)e).Fill).Color;
            s += "\n";
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(e); i++)
                s += Show(VisualTreeHelper.GetChild(e, i), indent + "  ");
            return s;
        }
    }
}
