// Replacement for the Physics Helper for Silverlight (Spritehand.FarseerHelper, Spritehand.PhysicsBehaviors) and
// the Farseer types it exposes: a small world of upright rectangles in the controller canvas' pixels (y down)
// that fall under gravity and come to rest on static or resting bodies, stepped on the UI thread.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;
using System.Windows.Threading;
using FarseerGames.FarseerPhysics;
using FarseerGames.FarseerPhysics.Mathematics;

namespace Spritehand.FarseerHelper
{
    public class PhysicsControllerMain
    {
        public static readonly DependencyProperty PhysicsControllerProperty = DependencyProperty.RegisterAttached("PhysicsController", typeof(PhysicsControllerMain), typeof(PhysicsControllerMain), null);
        private const float Gravity = 1000;
        private const float Step = 0.02f;
        private readonly Canvas canvas;
        private readonly DispatcherTimer timer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(Step) };

        public delegate void CollisionHandler(string sender, string argument);

        // Raised as (struck, striker) when a falling body meets another.
        public event CollisionHandler Collision;

        internal PhysicsControllerMain(Canvas canvas)
        {
            this.canvas = canvas;
            PhysicsObjects = new Dictionary<string, PhysicsObjectMain>();
            timer.Tick += new EventHandler(timer_Tick);
            canvas.Loaded += new RoutedEventHandler(canvas_Loaded);
        }

        public Dictionary<string, PhysicsObjectMain> PhysicsObjects { get; private set; }
        public bool PauseSimulation { get; set; }

        // A body is keyed by its element's name, or name + "_1" where another element of the canvas has that name.
        public void AddPhysicsBody(PhysicsObjectMain physicsObject)
        {
            FrameworkElement element = physicsObject.uiElement;
            bool taken = canvas.Children.OfType<FrameworkElement>().Any(c => c != element && c.Name == element.Name);
            physicsObject.Name = taken ? element.Name + "_1" : element.Name;
            Point at = PositionOf(element);
            Body body = physicsObject.BodyObject;
            body.Left = (float)at.X;
            body.Top = (float)at.Y;
            body.Width = (float)element.Width;
            body.Height = (float)element.Height;
            physicsObject.parentX = at.X - Convert.ToDouble(element.GetValue(Canvas.LeftProperty));
            physicsObject.parentY = at.Y - Convert.ToDouble(element.GetValue(Canvas.TopProperty));
            PhysicsObjects[physicsObject.Name] = physicsObject;
        }

        private Point PositionOf(FrameworkElement element)
        {
            double x = 0, y = 0;
            for (FrameworkElement e = element; e != null && e != canvas; e = e.Parent as FrameworkElement)
            {
                if (e.Parent is Canvas)
                {
                    x += Convert.ToDouble(e.GetValue(Canvas.LeftProperty));
                    y += Convert.ToDouble(e.GetValue(Canvas.TopProperty));
                }
            }
            return new Point(x, y);
        }

        private void canvas_Loaded(object sender, RoutedEventArgs e)
        {
            foreach (FrameworkElement child in canvas.Children.OfType<FrameworkElement>())
            {
                PhysicsObjectMain declared = child.GetValue(PhysicsObjectMain.PhysicsObjectProperty) as PhysicsObjectMain;
                if (declared != null && !PhysicsObjects.ContainsValue(declared))
                    AddPhysicsBody(declared);
            }
            timer.Start();
        }

        private bool IsShown()
        {
            FrameworkElement e = canvas;
            while (e.Parent != null)
                e = (FrameworkElement)e.Parent;
            return e == Application.Current.RootVisual;
        }

        /// <summary>
        /// Only vertical fall under constant gravity is simulated here: there is no sideways
        /// motion, rotation, bounce or friction, and a body that lands stops for good. Farseer
        /// works out full rigid-body motion and contact response.
        /// </summary>
        private void timer_Tick(object sender, EventArgs e)
        {
            if (!IsShown())
                return;
            foreach (PhysicsObjectMain o in PhysicsObjects.Values.ToArray())
            {
                Body body = o.BodyObject;
                if (PauseSimulation || o.IsStatic || body.resting || body.disposed)
                    continue;
                body.velocity += Gravity * Step;
                float fall = body.velocity * Step;
                PhysicsObjectMain struck = null;
                // A sensor lands on nothing, so it never raises Collision. In Farseer a sensor
                // geometry still reports its contacts, only without a physical response.
                if (!o.GeometryObject.IsSensor)
                {
                    struck = PhysicsObjects.Values.Where(b => b != o && b.Meets(body, fall)).OrderBy(b => b.BodyObject.Top).FirstOrDefault();
                }
                if (struck == null)
                {
                    body.Top += fall;
                }
                else
                {
                    body.Top = struck.BodyObject.Top - body.Height;
                    body.velocity = 0;
                    body.resting = true;
                }
                o.uiElement.SetValue(Canvas.LeftProperty, body.Left - o.parentX);
                o.uiElement.SetValue(Canvas.TopProperty, body.Top - o.parentY);
                if (struck != null && Collision != null)
                    Collision(struck.Name, o.Name);
            }
        }
    }

    public class PhysicsObjectMain
    {
        public static readonly DependencyProperty PhysicsObjectProperty = DependencyProperty.RegisterAttached("PhysicsObject", typeof(PhysicsObjectMain), typeof(PhysicsObjectMain), null);
        internal string Name;
        internal bool IsStatic;
        internal double parentX, parentY;

        internal PhysicsObjectMain(FrameworkElement element, bool isStatic)
        {
            uiElement = element;
            IsStatic = isStatic;
            BodyObject = new Body();
            GeometryObject = new Geom();
        }

        public FrameworkElement uiElement { get; private set; }
        public Body BodyObject { get; private set; }
        public Geom GeometryObject { get; private set; }

        public Dispatcher Dispatcher
        {
            get { return uiElement.Dispatcher; }
        }

        public Visibility Visibility
        {
            get { return uiElement.Visibility; }
            set { uiElement.Visibility = value; }
        }

        // Whether a body falling by this much in this step lands on this one's top.
        internal bool Meets(Body falling, float fall)
        {
            Body b = BodyObject;
            return (IsStatic || b.resting) && !b.disposed && !GeometryObject.IsSensor
                && falling.Left < b.Left + b.Width && b.Left < falling.Left + falling.Width
                && falling.Top + falling.Height <= b.Top && falling.Top + falling.Height + fall >= b.Top;
        }
    }
}

namespace Spritehand.PhysicsBehaviors
{
    // Put on a Canvas: the canvas gets its PhysicsControllerMain.
    public class PhysicsControllerBehavior : Behavior
    {
        protected override void OnAttached()
        {
            AssociatedObject.SetValue(Spritehand.FarseerHelper.PhysicsControllerMain.PhysicsControllerProperty, new Spritehand.FarseerHelper.PhysicsControllerMain((Canvas)AssociatedObject));
        }
    }

    // Put on an element: the element gets its PhysicsObjectMain.
    public class PhysicsObjectBehavior : Behavior
    {
        public bool IsStatic { get; set; }

        protected override void OnAttached()
        {
            AssociatedObject.SetValue(Spritehand.FarseerHelper.PhysicsObjectMain.PhysicsObjectProperty, new Spritehand.FarseerHelper.PhysicsObjectMain((FrameworkElement)AssociatedObject, IsStatic));
        }
    }
}

namespace FarseerGames.FarseerPhysics
{
    public class Body
    {
        internal float Left, Top, Width, Height, velocity;
        internal bool resting, disposed;

        public Vector2 Position
        {
            get { return new Vector2(Left + Width / 2, Top + Height / 2); }
        }

        public void Dispose()
        {
            disposed = true;
        }
    }

    public class Geom
    {
        public bool IsSensor { get; set; }
    }
}

namespace FarseerGames.FarseerPhysics.Mathematics
{
    public struct Vector2
    {
        public float X, Y;

        public Vector2(float x, float y)
        {
            X = x;
            Y = y;
        }
    }
}

namespace FarseerPhysics.Dynamics
{
    internal class Placeholder
    {
    }
}

namespace FarseerPhysics.Factories
{
    internal class Placeholder
    {
    }
}

namespace FarseerPhysics.Controllers
{
    internal class Placeholder
    {
    }
}
