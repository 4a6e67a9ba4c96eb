/*
 * Keeps a shape in each of five holder rectangles on the parent canvas. LoadGallery creates a
 * Shape_1 for each holder, places it at the holder's canvas position, adds it to LayoutRoot, and
 * subscribes to its ShapeEvents. The dictionary maps each live gallery shape to its holder. When a
 * shape raises its event, the handler puts a new shape on the same holder and swaps it into the
 * dictionary.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Shapes;
using System.Threading;

namespace TruckLoad
{
    public class Gallery
    {
        const int MAX_SHAPES = 7;
        Random randomizer;
        Dictionary<UserControl, Rectangle> shapes;
        MainCanvas _parent;
        CGameInfo objInfo;
        
        public Gallery(MainCanvas parent, CGameInfo infoObj)
        {
            _parent = parent;
            objInfo = infoObj;
            // Masking with 0x7FFFFFFF keeps the tick count within Int32 range, so Convert.ToInt32
            // does not overflow.
            randomizer = new Random(Convert.ToInt32(DateTime.Now.Ticks & (0x7FFFFFFF)));
            shapes = new Dictionary<UserControl, Rectangle>();   
        }

        public void LoadGallery()
        {
            // If any step throws, the empty catch skips the holders that remain.
            try
            {            
                shapes.Add(GetRandomShape(_parent.Holder1), _parent.Holder1);
                // Each Shape_1 seeds its own Random from DateTime.Now.Ticks, so shapes built in
                // the same tick pick the same image; the pauses space the constructions apart.
                Thread.Sleep(2);
                shapes.Add(GetRandomShape(_parent.Holder2), _parent.Holder2);
                Thread.Sleep(2);
                shapes.Add(GetRandomShape(_parent.Holder3), _parent.Holder3);
                Thread.Sleep(2);
                shapes.Add(GetRandomShape(_parent.Holder4), _parent.Holder4);
                Thread.Sleep(2);
                shapes.Add(GetRandomShape(_parent.Holder5), _parent.Holder5);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Copies the holder's Canvas.Left and Canvas.Top onto the shape before adding it to
        /// LayoutRoot. That parent's attached physics controller is what Shape_1 reads when it
        /// loads.
        /// </summary>
        private void PositionControl(ShapesBase shape, Rectangle rc)
        {
            try
            {
                double x = Convert.ToDouble(rc.GetValue(Canvas.LeftProperty));
                double y = Convert.ToDouble(rc.GetValue(Canvas.TopProperty));
                shape.SetValue(Canvas.LeftProperty, x);
                shape.SetValue(Canvas.TopProperty, y);
                shape.Visibility = System.Windows.Visibility.Visible;
                shape.VerticalAlignment = System.Windows.VerticalAlignment.Top;
                _parent.LayoutRoot.Children.Add(shape);
                shape.ShapeEvents += new ShapeEventHandler(shape_ShapeEvents);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Only a shape still mapped to a holder gets a replacement; once it is removed here, later
        /// events from the same shape find no rectangle and do nothing.
        /// </summary>
        private void shape_ShapeEvents(object sender, ShapeEventArgs e)
        {

            try
            {
                Rectangle rc;
                shapes.TryGetValue(e.Control, out rc);
                if (rc != null)
                {
                    UserControl newctrl = GetRandomShape(rc);
                    shapes.Remove(e.Control);
                    shapes.Add(newctrl, rc);                   
                }
            }
            catch (Exception)
            {
            }

        }

        private void Reload()
        {
        }

        public void Delete(UserControl control)
        {
        }

        /// <summary>
        /// The randomness comes from the Shape_1 constructor, which picks the image and point
        /// value; if the first attempt throws before a shape exists, construction is tried once
        /// more.
        /// </summary>
        private UserControl GetRandomShape(Rectangle rc)
        {            
            ShapesBase shape = null;
            try
            {
                shape = new Shape_1(_parent,objInfo);
                PositionControl(shape, rc);
                return shape;
            }
            catch (Exception)
            {
                if (shape == null)
                {
                    shape = new Shape_1(_parent,objInfo);
                    PositionControl(shape, rc);
                }
                
                return shape;
            }
        }        
    }
}
