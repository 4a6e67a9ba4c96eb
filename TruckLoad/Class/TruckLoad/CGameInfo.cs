/*
 * Holds shared game state for one canvas: level, lives, score, per-shape point values, the drag
 * height limit, the time of the last drop, and the element being dragged. ShapesBase adds each
 * dropped shape's name to the shape list. RemoveAllShapes walks that list backwards, disposes each
 * physics body, and queues FadeObject through the dispatcher. FadeObject then re-queues itself
 * until the element has faded and is removed from the canvas. AddPhysicsController must run first,
 * because with no controller the removal pass is skipped and FadeObject only hits its empty catch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Factories;
using FarseerPhysics.Controllers;
using System.Windows.Threading;
using Spritehand.FarseerHelper;

namespace TruckLoad
{
    public class CGameInfo
    {
        const int YMAX = 400;
        const int TIMEMAX = 60;
        public int Level;
        public int Life;
        public int Score;

        /// <summary>
        /// Point values, one per shape image; Shape_1 copies one of these into its point field,
        /// based on the image it picks.
        /// </summary>
        public int Shape1_pnt;
        public int Shape2_pnt;
        public int Shape3_pnt;
        public int Shape4_pnt;
        public int Shape5_pnt;
        public int Shape6_pnt;
        public int Shape7_pnt;
        public int Shape8_pnt;
        public int Shape9_pnt;
        public int Shape10_pnt;
        public int Shape11_pnt;
        public int Shape12_pnt;
        public int Shape13_pnt;
        public int Shape14_pnt;

        public bool IsNewLevel;

        /// <summary>
        /// Bottom edge of the drag area; ShapesBase.IsOnRange subtracts Level * 5 from it and never
        /// lets the result go below 50.
        /// </summary>
        public float Draglimit_y;
        /// <summary>
        /// Set in ShapesBase.OnShapeDropped to DateTime.Now.Ticks; a new drag is refused within
        /// 2,000,000 ticks (0.2 s) of this time.
        /// </summary>
        public long Tick_prev;
        public int Time; //Max time limit for each level, 1 min

        public int lastClrScore;

        public int lastTimeScore;

        public DispatcherTimer dt;

        //Flag for detecting whether the game has started or not.
        public bool IsStarted;
        
        //Physics Controller
        private PhysicsControllerMain _physicsController;
        /// <summary>
        /// Names of dropped shapes; each entry is the shape's Name, which Shape_1 builds from a
        /// prefix plus a new Guid, so entries do not repeat.
        /// </summary>
        private List<string> shape_list;

        //Current Focused Control
        public ShapesBase CurrDragElement;
        
        public bool IsLoaded;
        
        MainCanvas _parent;

        public CGameInfo(MainCanvas parent)
        {            
            Level = 1;
            Life = 3;
            Score = 0;

            Shape1_pnt = 17;
            Shape2_pnt = 20;
            Shape3_pnt = 15;
            Shape4_pnt = 10;
            Shape5_pnt = 40;
            Shape6_pnt = 25;
            Shape7_pnt = 27;
            Shape8_pnt = 31;
            Shape9_pnt = 35;
            Shape10_pnt = 12;
            Shape11_pnt = 29;
            Shape12_pnt = 23;
            Shape13_pnt = 13;
            Shape14_pnt = 38;

            shape_list = new List<string>();
            _physicsController = null;
            IsNewLevel = false;
            Draglimit_y = YMAX;
            Tick_prev = 0;
            //Game Timer
            Time = TIMEMAX;
            dt = new DispatcherTimer();
            lastClrScore = 0;
            lastTimeScore = 0;
            IsStarted = false;
            CurrDragElement = null;
            IsLoaded = false;
            _parent = parent;
        }

        /// <summary>
        /// Restores level, lives, score and time and starts dt; it leaves the shape list and
        /// Draglimit_y as they are.
        /// </summary>
        public void Reset()
        {
            Level = 1;
            Life = 3;
            Score = 0;

            Time = TIMEMAX;
            IsStarted = false;
            CurrDragElement = null;
            dt.Start();
        }

        public bool InsertIntoShapeList(string name)
        {
            shape_list.Add(name);

            return true;
        }

        public bool RemoveFromShapeList(string name)
        {
            return shape_list.Remove(name);
        }

        public bool ContainsInList(string name)
        {
            return shape_list.Contains(name);
        }

        /// <summary>
        /// Signature used to queue FadeObject with a string argument through
        /// Dispatcher.BeginInvoke.
        /// </summary>
        public delegate void UpdateObjectPanel(string objName);

        /// <summary>
        /// Unpauses the simulation, then removes every listed shape from last to first before
        /// restoring the drag limit and the time.
        /// </summary>
        public void RemoveAllShapes()
        {
            if (_physicsController != null)
                _physicsController.PauseSimulation = false;

            if (_physicsController != null)
            {
                int shape_count = shape_list.Count;
                // shape_count goes down on every path, including when both lookups fail, so the
                // loop always ends after one pass per entry.
                while (shape_count > 0)
                {
                    string id;
                    try
                    {
                        id = shape_list[shape_count - 1];
                        _physicsController.PhysicsObjects[id].BodyObject.Dispose();
                        _physicsController.PhysicsObjects[id].Dispatcher.BeginInvoke(new UpdateObjectPanel(this.FadeObject), id);
                        
                        shape_count--;
                    }
                    catch (Exception)
                    {
                        // If the plain name fails (for example, when it is not a key in
                        // PhysicsObjects), the same name with "_1" appended is tried; if that also
                        // fails, the entry is skipped.
                        try
                        {
                            id = shape_list[shape_count - 1];
                            id += "_1";

                            _physicsController.PhysicsObjects[id].BodyObject.Dispose();
                            _physicsController.PhysicsObjects[id].Dispatcher.BeginInvoke(new UpdateObjectPanel(this.FadeObject), id);
                            
                            shape_count--;
                        }
                        catch (Exception)
                        {
                            shape_count--;
                        }
                    }
                }
                shape_list.Clear();
            }

            Draglimit_y = YMAX;
            this.Time = TIMEMAX;

            try
            {
                // A shape still being dragged is not in the list; it is hidden and disabled, and
                // its shape event is raised so its ShapeEvents subscribers run at once.
                if (CurrDragElement != null)
                {
                    CurrDragElement.Visibility = System.Windows.Visibility.Collapsed;
                    CurrDragElement.IsEnabled = false;
                    CurrDragElement.RaiseShapeEvent(new ShapeEventArgs(CurrDragElement));                                                         
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Each pass lowers opacity by 0.05 and moves the element 10 units down, then queues itself
        /// again. From full opacity, it takes about sixteen passes to reach 0.2. At that point, the
        /// element is collapsed and removed from LayoutRoot. Any failure, such as an id no longer
        /// in PhysicsObjects, is swallowed and the chain stops.
        /// </summary>
        public void FadeObject(string obj)
        {
            try
            {
                System.Threading.Thread.Sleep(2);
                double opacity = _physicsController.PhysicsObjects[obj].uiElement.Opacity;

                if (opacity > 0.2)
                {
                    _physicsController.PhysicsObjects[obj].uiElement.Opacity = opacity - 0.05;           
                    _physicsController.PhysicsObjects[obj].uiElement.SetValue(Canvas.TopProperty, Convert.ToDouble(_physicsController.PhysicsObjects[obj].uiElement.GetValue(Canvas.TopProperty)) + 10);
                    _physicsController.PhysicsObjects[obj].Dispatcher.BeginInvoke(new UpdateObjectPanel(this.FadeObject), obj);
                }
                else
                {
                    _physicsController.PhysicsObjects[obj].Visibility = System.Windows.Visibility.Collapsed;
                    _parent.LayoutRoot.Children.Remove(_physicsController.PhysicsObjects[obj].uiElement);
                }
            }
            catch (Exception)
            {
            }
        }        

        /// <summary>
        /// Stores the controller that RemoveAllShapes and FadeObject index by shape name.
        /// </summary>
        public void AddPhysicsController(PhysicsControllerMain _physicsControllerMain)
        {
            _physicsController = _physicsControllerMain;
        }
    }
}
