/*
 * Lets the player drag a shape once inside a bounded area, then hand it to the physics engine.
 * Mouse down starts a drag unless the simulation is paused, the shape was already dropped, or the
 * last drop was under 0.2 s ago. Mouse move shifts the shape by the pointer delta when the new
 * spot is in range. Mouse up attaches a PhysicsObjectBehavior to the image, registers its body,
 * records the name in CGameInfo, and sets Tick_prev. After 500 ms on a worker thread, it raises
 * ShapeEvents back on the dispatcher, which Gallery uses to refill the holder.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Spritehand.FarseerHelper;
using Spritehand.PhysicsBehaviors;
using System.Windows.Media.Imaging;
using System.Threading;
using System.Windows.Interactivity;

namespace TruckLoad
{
    public class ShapesBase:UserControl
    {

        const int YMIN = 50;
        const int YMAX = 400;
        const int XMIN = 15;
        const int XMAX = 480;
        /// <summary>
        /// Backing delegate for ShapeEvents; the add and remove accessors combine into it, and it
        /// is null when nothing is subscribed.
        /// </summary>
        private ShapeEventHandler shapeEventHandler;
        /// <summary>
        /// True from an accepted mouse down until mouse up.
        /// </summary>
        private bool isDragDropInEffect = false;
        /// <summary>
        /// Last pointer position relative to the root, used to work out each move's delta.
        /// </summary>
        private Point pos;
        /// <summary>
        /// Set on the first drop and not cleared in this class, so each shape can be dragged only
        /// once.
        /// </summary>
        private bool dropped = false;
        private PhysicsControllerMain _physicsMain;
        private Image _img;
        /// <summary>
        /// Score value for this shape, assigned by the subclass and shown in the label.
        /// </summary>
        public int point;
        protected MainCanvas _parent;
        protected CGameInfo objinfo;
        private Image scrimage=null;

        public event ShapeEventHandler ShapeEvents 
        {
            add
            {
                shapeEventHandler = (ShapeEventHandler)Delegate.Combine(shapeEventHandler, value);
            }
            remove
            {
                shapeEventHandler = (ShapeEventHandler)Delegate.Remove(shapeEventHandler, value);
            }
        }

        public ShapesBase():base()
        {           
            // The mouse handlers are attached on Loaded, and they all read _physicsMain, so
            // InitializeShapes must have run by the time input arrives.
            this.Loaded += new RoutedEventHandler(ShapesBase_Loaded);
        }

        public void InitializeShapes(PhysicsControllerMain physicsMain,Image img)
        {
            _physicsMain = physicsMain;
            _img = img;
        }

        public void InitializeShapes(PhysicsControllerMain physicsMain)
        {
            _physicsMain = physicsMain;
        }

        void ShapesBase_Loaded(object sender, RoutedEventArgs e)
        {
            this.MouseLeftButtonDown += new MouseButtonEventHandler(ShapesBase_MouseLeftButtonDown);
            this.MouseLeftButtonUp += new MouseButtonEventHandler(ShapesBase_MouseLeftButtonUp);
            this.MouseMove+=new MouseEventHandler(ShapesBase_MouseMove);
            this.MouseLeave+=new MouseEventHandler(ShapesBase_MouseLeave);
            this.MouseEnter += new MouseEventHandler(ShapesBase_MouseEnter);            
        }

        /// <summary>
        /// Shows the point label 20 units above the shape's top-left corner.
        /// </summary>
        void ShapesBase_MouseEnter(object sender, MouseEventArgs e)
        {
            if (_physicsMain.PauseSimulation)
                return;

            _parent.txt_objPnt.Visibility = System.Windows.Visibility.Visible;
            double x = Convert.ToDouble(this.GetValue(Canvas.LeftProperty));
            double y = Convert.ToDouble(this.GetValue(Canvas.TopProperty));
            _parent.txt_objPnt.SetValue(Canvas.LeftProperty, x);
            _parent.txt_objPnt.SetValue(Canvas.TopProperty, y-20);

        }

        void ShapesBase_MouseLeave(object sender, MouseEventArgs e)
        {
            if (_physicsMain.PauseSimulation)
                return;

            _parent.txt_objPnt.Visibility = System.Windows.Visibility.Collapsed;
        }

        void ShapesBase_MouseMove(object sender, MouseEventArgs e)
        {
            if (_physicsMain.PauseSimulation)
                return;

            FrameworkElement feSender = sender as FrameworkElement;

            if (isDragDropInEffect)
            {
                _parent.txt_objPnt.Visibility = System.Windows.Visibility.Collapsed;
                double x, y;
                // Delta from the previous event: for example, pos (100,200) and a pointer at
                // (105,198) give x = 5 and y = -2.
                x = (e.GetPosition(null).X - pos.X);
                y = (e.GetPosition(null).Y - pos.Y);

                // The move is applied only if the new top-left corner passes IsOnRange. pos is
                // updated either way, so a refused step is dropped rather than added to the next
                // one.
                if (IsOnRange(x + Convert.ToDouble(feSender.GetValue(Canvas.LeftProperty)), y + Convert.ToDouble(feSender.GetValue(Canvas.TopProperty))))
                {
                    feSender.SetValue(Canvas.TopProperty, y + Convert.ToDouble(feSender.GetValue(Canvas.TopProperty)));
                    feSender.SetValue(Canvas.LeftProperty, x + Convert.ToDouble(feSender.GetValue(Canvas.LeftProperty)));
                    // The element is recorded as being dragged only once a move has been accepted.
                    objinfo.CurrDragElement = this;
                }

                pos = e.GetPosition(null);
            }

            _parent.txt_objPnt.Text = ((ShapesBase)sender).point.ToString();
        }

        void ShapesBase_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (_physicsMain.PauseSimulation)
                return;
            // A button-up with no drag in progress, for example after a refused mouse down, is
            // ignored.
            if (isDragDropInEffect)
            {

                FrameworkElement feSender = sender as FrameworkElement;
                isDragDropInEffect = false;
                feSender.ReleaseMouseCapture();
                dropped = true;
                feSender.Cursor = System.Windows.Input.Cursors.Arrow;
                _parent.txt_objPnt.Visibility = System.Windows.Visibility.Collapsed;
                ObjectDropped(feSender.Name);
            }
        }
        
        /// <summary>
        /// Attaching the behavior gives the image an attached PhysicsObjectMain, which is then
        /// added to the controller. The image takes this control's Name first, and the same name
        /// goes into the shape list, which RemoveAllShapes uses to index PhysicsObjects. Any
        /// failure is swallowed, and the shape is not listed.
        /// </summary>
        private void ObjectDropped(string strName)
        {
            try
            {
                PhysicsObjectBehavior po = new PhysicsObjectBehavior();
                BehaviorCollection bc = Interaction.GetBehaviors(_img);
                bc.Add(po);

                _img.Name = this.Name;
                _physicsMain.AddPhysicsBody(_img.GetValue(PhysicsObjectMain.PhysicsObjectProperty) as PhysicsObjectMain);

                OnShapeDropped(new ShapeEventArgs(this));
                objinfo.InsertIntoShapeList(this.Name);
            }

            catch (Exception)
            {

            }
        }

        public delegate void UpdateObjectPanel(ShapeEventArgs e);

        /// <summary>
        /// The delayed raise runs on a new thread only if there are subscribers. Tick_prev is
        /// stamped in every case, which starts the 0.2 s lockout for new drags.
        /// </summary>
        protected virtual void OnShapeDropped(ShapeEventArgs e)
        {
            try
            {
                if (shapeEventHandler != null)
                {
                    Thread th = new Thread(new ParameterizedThreadStart(DelayShapeEvent));
                    th.Start(e);
                }
                objinfo.Tick_prev = DateTime.Now.Ticks;
            }
            catch (Exception)
            {
            }
        }

        void ShapeEventCompleted(IAsyncResult ar)
        {
            if (shapeEventHandler != null)
            {
                shapeEventHandler.EndInvoke(ar);
            }
        }

        /// <summary>
        /// Runs on the worker thread: it waits 500 ms, then queues RaiseShapeEvent on the UI
        /// dispatcher, so the handlers run on the UI thread.
        /// </summary>
        private void DelayShapeEvent(Object obj)
        {
            if (shapeEventHandler != null)
            {
                Thread.Sleep(500);
                this.Dispatcher.BeginInvoke(new UpdateObjectPanel(this.RaiseShapeEvent), (ShapeEventArgs)obj);
            }
        }

        /// <summary>
        /// Public so CGameInfo.RemoveAllShapes can raise the event at once for a shape that is
        /// being dragged.
        /// </summary>
        public void RaiseShapeEvent(ShapeEventArgs e)
        {
            if (shapeEventHandler != null)
            {
                shapeEventHandler(this, e);
            }
        }

        void ShapesBase_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (_physicsMain.PauseSimulation)
                return;

            if (dropped)
                return;

            // The first accepted press marks the game as started, even if the cooldown check below
            // then rejects the drag.
            if (!objinfo.IsStarted)
                objinfo.IsStarted = true;

            long ticks = DateTime.Now.Ticks;

            // DateTime ticks are 100 ns, so 2,000,000 ticks is 0.2 s since the last drop.
            if ((ticks - objinfo.Tick_prev) < 2000000)
                return;

            

            FrameworkElement feSender = sender as FrameworkElement;
            isDragDropInEffect = true;
            pos = e.GetPosition(null);
            // Capturing the mouse keeps move and up events coming to this shape even when the
            // pointer leaves it.
            feSender.CaptureMouse();
            feSender.Cursor = System.Windows.Input.Cursors.Hand;
            _parent.txt_objPnt.Text = ((ShapesBase)sender).point.ToString();            
        }

        #region Destroy Object
        private bool IsOnRange(Point point)
        {
            if ((point.X < XMIN) || (point.X > XMAX))
                return false;

            float yMax = objinfo.Draglimit_y - (objinfo.Level * 5);
            if (yMax < YMIN)
                yMax = YMIN;

            if ((point.Y < YMIN) || (point.Y > yMax))
                return false;

            return true;
        }

        /// <summary>
        /// Accepts x from 15 to 480 and y from 50 to Draglimit_y - Level * 5, with the lower bound
        /// never below 50. For example, a limit of 400 at Level 3 gives a yMax of 385, and at Level
        /// 80 it gives -0, which is raised to 50.
        /// </summary>
        private bool IsOnRange(double x,double y)
        {
            if ((x < XMIN) || (x > XMAX))
                return false;

            float yMax = objinfo.Draglimit_y - (objinfo.Level * 5);
            if (yMax < YMIN)
                yMax = YMIN;

            if ((y < YMIN) || (y > yMax))
                return false;

            return true;
        }

        private void OnLevelChange()
        {
        }

        public void newBox_OnMessageBoxClosed(MessageBoxResult result)
        {
        }
        #endregion

        /// <summary>
        /// Only one score image is kept: any earlier one is removed from LayoutRoot before a new
        /// one is placed 10 units above the shape.
        /// </summary>
        private void DisplayScore(Point pos)
        {
            // Remove / clear
            if (scrimage != null)
            {
                _parent.LayoutRoot.Children.Remove(scrimage);
                scrimage = null;
            }

            double x = Convert.ToDouble(this.GetValue(Canvas.LeftProperty));
            double y = Convert.ToDouble(this.GetValue(Canvas.TopProperty));
            Image scr_img = new Image();
            scr_img.SetValue(Canvas.LeftProperty, x);
            scr_img.SetValue(Canvas.TopProperty, y - 10);
            scr_img.Visibility = System.Windows.Visibility.Visible;
            scr_img.VerticalAlignment=System.Windows.VerticalAlignment.Top;
            BitmapImage bm = new BitmapImage(new Uri("/TruckLoad;Component/images/images.jpg", UriKind.Relative));
            scr_img.Source = bm;
            _parent.LayoutRoot.Children.Add(scr_img);
            scrimage = scr_img;
        }
    }
}
