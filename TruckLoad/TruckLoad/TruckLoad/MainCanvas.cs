/*
 * Runs one round of the game on a physics canvas. Collisions reported by the PhysicsControllerMain
 * attached to LayoutRoot drive scoring, while a timer tick counts down a bonus window and triggers
 * a level flush. A shape touching rect_base costs points and a life, with chance1–3 marking lives
 * lost, while other shape contacts add points and lower objInfo.Draglimit_y. Score, Time, Level
 * and the two score baselines live in objInfo and are shared by the tick and collision handlers.
 * Pausing, game over and the flush each stop the timer and pause the simulation; the dial's close
 * handler or the flush-cleanup callback resumes both, and Play rebuilds the canvas through
 * MainPage.Restart.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.Windows.Resources;
using System.IO.IsolatedStorage;
using FarseerGames.FarseerPhysics.Mathematics;
using Spritehand.FarseerHelper;

using System.Collections.Generic;
using FarseerGames.FarseerPhysics;
using System.Windows.Threading;
using System.Windows.Browser;


using PopUpControl;

namespace TruckLoad
{
    public partial class MainCanvas : UserControl
    {
        private PhysicsControllerMain _physicsController;

        private Gallery shapesGallery;

        private CGameInfo objInfo;

        /// <summary>
        /// Points gained since lastClrScore that end a level in dt_Tick. Example: lastClrScore 2000
        /// and Score 3050 triggers a flush.
        /// </summary>
        const int FLUSH_PNT = 1000;
        /// <summary>
        /// Value Time is reset to after a flush. dt_Tick lowers Time by one per tick and never
        /// below zero.
        /// </summary>
        const int MAX_TIME = 60;
        /// <summary>
        /// Points past lastTimeScore needed to pay the pending bonus. Payment needs a gap strictly
        /// greater than this, so a gap of exactly 500 neither refreshes nor pays the bonus.
        /// </summary>
        const int BONUS_PNT = 500;

        SolidColorBrush redBrush = new SolidColorBrush(Colors.Red);
        /// <summary>
        /// chance1's fill as first seen by the collision handler, captured before any indicator is
        /// turned red.
        /// </summary>
        Brush OrgBrush;

        private MainPage _mp;

        private PopUpControl.BonusPoints _bonusScreen;
        private PopUpControl.PlayDial _playDial;
        IsolatedStorageSettings userSettings;
        /// <summary>
        /// Latest value from bonusTicker.GetBonus(). It is held until dt_Tick pays it and zeroes
        /// it, or adds it at a flush.
        /// </summary>
        int bonus;

        /// <summary>
        /// Names of physics objects that hit rect_base. Any later collision naming one of them is
        /// ignored, so a shape is penalised once.
        /// </summary>
        List<string> shapeDroped;
            
        public MainCanvas(MainPage mp)
        {
            InitializeComponent();
            Loaded += MainCanvas_Loaded;
            // objInfo must exist before the Gallery, which is constructed with it.
            objInfo = new CGameInfo(this);
            shapesGallery = new Gallery(this, objInfo);
            _mp = mp;

            userSettings = IsolatedStorageSettings.ApplicationSettings;
            shapeDroped = new List<string>();
        }

        void MainCanvas_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // The controller is read from an attached property on LayoutRoot. If it is absent,
                // the as-cast gives null, the next line throws, and the outer catch silently skips
                // the rest of this setup.
                _physicsController = LayoutRoot.GetValue(PhysicsControllerMain.PhysicsControllerProperty) as PhysicsControllerMain;    
                _physicsController.Collision += new PhysicsControllerMain.CollisionHandler(_physicsController_Collision);

                objInfo.AddPhysicsController(_physicsController);
                // objInfo.dt is given a one-second Interval and dt_Tick as its Tick handler, so
                // Time falls by one per interval.
                objInfo.dt.Interval = new TimeSpan(0, 0, 0, 1, 0);
                objInfo.dt.Tick += dt_Tick;
                objInfo.dt.Start();

                _bonusScreen = new PopUpControl.BonusPoints();

                // Both pop-ups are added once here and reused for every bonus, flush, pause and
                // game over.
                LayoutRoot.Children.Add(_bonusScreen);

                _bonusScreen.CleanupAnimCompleted += new BonusPoints.AnimCompletedDelegate(bonusScreen_CleanupAnimCompleted);

                _playDial = new PopUpControl.PlayDial();
                LayoutRoot.Children.Add(_playDial);
                _playDial.OnPopUpClose += new PopUpControl.PlayDial.PopUpClosedDelegate(restartWindow_OnPopUpClose);

                // Gallery loading waits until plank has loaded.
                plank.Loaded +=new RoutedEventHandler(plank_Loaded);
                
                try
                {
                    // A missing "mute" key makes the settings indexer throw, and the inner catch
                    // then leaves sound on. A stored true applies mute through the same path as
                    // the button.
                    if ((bool)userSettings["mute"])
                    {
                        MusicOn_MouseLeftButtonDown(null, null);
                    }

                }
                catch (Exception ex) { }
                

            }
            catch (Exception ex)
            {

            }
        }

        void plank_Loaded(object sender, RoutedEventArgs e)
        {
            plank.Visibility = Visibility.Visible;
            // IsLoaded keeps the gallery from loading again if plank raises Loaded more than once.
            if (!objInfo.IsLoaded)
            {
                shapesGallery.LoadGallery();
                objInfo.IsLoaded = true;
            }
        }

        void dt_Tick(object sender, EventArgs e)
        {
            // Nothing advances before objInfo.IsStarted is set or while the simulation is paused,
            // so Time stays frozen while a pop-up is open.
            if (!objInfo.IsStarted)
                return;
            if (_physicsController.PauseSimulation)
                return;
            if (objInfo.Time > 0)
                objInfo.Time = objInfo.Time - 1;
            timer_progbar.Value = objInfo.Time;

            // At zero the bonus window is closed and the baseline moves to the current score, so
            // only later points count toward BONUS_PNT.
            if (objInfo.Time == 0)
            {
                objInfo.lastTimeScore = objInfo.Score;
            }
            // While the window is open and fewer than BONUS_PNT points have been gained, the
            // pending bonus is refreshed from bonusTicker on each tick.
            if (objInfo.Time > 0 && objInfo.Score - objInfo.lastTimeScore < BONUS_PNT)
                bonus = bonusTicker.GetBonus();

            // Example: lastTimeScore 1200, Score 1750, bonus 80 gives a gap of 550 > 500. Score
            // becomes 1830, bonus is cleared and Time is set to zero. On the next tick that zero
            // moves lastTimeScore to 1830.
            if (bonus > 0 && objInfo.Score - objInfo.lastTimeScore > BONUS_PNT)
            {
                bonusTicker.Reset();
                _bonusScreen.ShowBonus(bonus, media.IsMuted);
                objInfo.Score = objInfo.Score + bonus;
                bonus = 0;
                objInfo.Time = 0;
            }

            // Example: lastClrScore 0 and Score 1040. Level rises, any bonus still held is added,
            // Time returns to MAX_TIME and both baselines take the new score. The timer and
            // physics stay stopped until bonusScreen_CleanupAnimCompleted restarts them, and
            // IsStarted is cleared.
            if (objInfo.Score - objInfo.lastClrScore >= FLUSH_PNT)
            {
                objInfo.Level = objInfo.Level + 1;
                scoreMeter.Reset();
                objInfo.Score = objInfo.Score + bonus;
                objInfo.dt.Stop();
                objInfo.Time = MAX_TIME;
                objInfo.lastClrScore = objInfo.Score;
                objInfo.lastTimeScore = objInfo.Score;
                _physicsController.PauseSimulation = true;
                objInfo.IsStarted = false;
                _bonusScreen.ShowFlushAnim(media.IsMuted);
            }
            txt_points.Text = objInfo.Score.ToString();
        }

        /// <summary>
        /// Treats a contact as a drop only when rect_base arrives as str1. A contact with rect_base
        /// as str2 changes nothing.
        /// </summary>
        void _physicsController_Collision(string str1, string str2)
        {
            if (OrgBrush == null)
            {
                OrgBrush = chance1.Fill;

            }

            if (shapeDroped.Contains(str1) || shapeDroped.Contains(str2))
                return;

            if (str1 == "rect_base")
            {
                try
                {
                    PlaySound("/TruckLoad;Component/sounds/dropinwater.mp3");
                    // The shape is hidden and made a sensor so it stops colliding. Its name is
                    // recorded before the scoring steps that can throw.
                    _physicsController.PhysicsObjects[str2].Visibility = Visibility.Collapsed;
                    _physicsController.PhysicsObjects[str2].GeometryObject.IsSensor = true;
                    shapeDroped.Add(str2);
                    // The kind is the name cut eight characters before its first '-'. Example: a
                    // first '-' at index 15 keeps the first 7 characters. A name with no '-', or
                    // fewer than eight characters before it, throws here, and the catch then skips
                    // the penalty and the life loss.
                    string strShape = str2.Substring(0, str2.IndexOf('-') - 8);
                    // Points are deducted only while a life remains. A kind with no matching case
                    // deducts zero.
                    if (objInfo.Life > 0)
                    {
                        int pnt = 0;
                        switch (strShape)
                        {
                            case "Shape_1":
                                pnt = objInfo.Shape1_pnt;
                                break;
                            case "Shape_2":
                                pnt = objInfo.Shape2_pnt;
                                break;
                            case "Shape_3":
                                pnt = objInfo.Shape3_pnt;
                                break;
                            case "Shape_4":
                                pnt = objInfo.Shape4_pnt;
                                break;
                            case "Shape_5":
                                pnt = objInfo.Shape5_pnt;
                                break;
                            case "Shape_6":
                                pnt = objInfo.Shape6_pnt;
                                break;
                            case "Shape_7":
                                pnt = objInfo.Shape7_pnt;
                                break;
                            case "Shape_8":
                                pnt = objInfo.Shape8_pnt;
                                break;
                            case "Shape_9":
                                pnt = objInfo.Shape9_pnt;
                                break;
                            case "Shape_10":
                                pnt = objInfo.Shape10_pnt;
                                break;
                            case "Shape_11":
                                pnt = objInfo.Shape11_pnt;
                                break;

                            case "Shape_12":
                                pnt = objInfo.Shape12_pnt;
                                break;

                            case "Shape_13":
                                pnt = objInfo.Shape13_pnt;
                                break;

                            case "Shape_14":
                                pnt = objInfo.Shape14_pnt;
                                break;
                        }

                        // Score is floored at zero. Example: Score 30 with pnt 50 gives 0, not
                        // -20.
                        if (objInfo.Score - pnt > 0)
                        {
                            objInfo.Score = objInfo.Score - pnt;
                        }
                        else
                        {
                            objInfo.Score = 0;
                        }
                    }

                    txt_points.Text = objInfo.Score.ToString();
                    // Life 3 reddens chance3, Life 2 chance2 and Life 1 chance1, and then Life
                    // drops by one. Reaching zero ends the game.
                    switch (objInfo.Life)
                    {
                        case 1:
                            chance1.Fill = redBrush;
                            break;
                        case 2:
                            chance2.Fill = redBrush;
                            break;
                        case 3:
                            chance3.Fill = redBrush;
                            break;
                    }
                    objInfo.Life = objInfo.Life - 1;
                    if (objInfo.Life == 0)
                    {
                        GameOver();
                    }
                }
                catch(Exception exp){

                }
                
                return;
            }
            if (str2 != "rect_base")
            {
                if (!shapeDroped.Contains(str1) || !shapeDroped.Contains(str2))
                {
                    // A shape is credited once, as str2, while its name is not yet in objInfo's
                    // list. It is then inserted, so repeat contacts add nothing here.
                    if (str2.StartsWith("Shape") && !objInfo.ContainsInList(str2))
                    {
                        objInfo.InsertIntoShapeList(str2);

                        string strShape = str2.Substring(0, str2.IndexOf('-') - 8);
                        switch (strShape)
                        {
                            case "Shape_1":

                                objInfo.Score = objInfo.Score + objInfo.Shape1_pnt;
                                break;
                            case "Shape_2":

                                objInfo.Score = objInfo.Score + objInfo.Shape2_pnt;
                                break;
                            case "Shape_3":
                                objInfo.Score = objInfo.Score + objInfo.Shape3_pnt;
                                break;

                            case "Shape_4":
                                objInfo.Score = objInfo.Score + objInfo.Shape4_pnt;
                                break;

                            case "Shape_5":
                                objInfo.Score = objInfo.Score + objInfo.Shape5_pnt;
                                break;

                            case "Shape_6":

                                objInfo.Score = objInfo.Score + objInfo.Shape6_pnt;
                                break;
                            case "Shape_7":
                                objInfo.Score = objInfo.Score + objInfo.Shape7_pnt;
                                break;

                            case "Shape_8":
                                objInfo.Score = objInfo.Score + objInfo.Shape8_pnt;
                                break;

                            case "Shape_9":
                                objInfo.Score = objInfo.Score + objInfo.Shape9_pnt;
                                break;
                            case "Shape_10":
                                objInfo.Score = objInfo.Score + objInfo.Shape10_pnt;
                                break;

                            case "Shape_11":
                                objInfo.Score = objInfo.Score + objInfo.Shape11_pnt;
                                break;

                            case "Shape_12":
                                objInfo.Score = objInfo.Score + objInfo.Shape12_pnt;
                                break;

                            case "Shape_13":
                                objInfo.Score = objInfo.Score + objInfo.Shape13_pnt;
                                break;

                            case "Shape_14":
                                objInfo.Score = objInfo.Score + objInfo.Shape14_pnt;
                                break;
                        }
                        txt_points.Text = objInfo.Score.ToString();
                        // The meter gets the points earned since the last flush, the same quantity
                        // dt_Tick tests against FLUSH_PNT.
                        scoreMeter.SetScore(objInfo.Score - objInfo.lastClrScore);
                    }

                    // For shape-on-shape contacts, the body with the smaller Y sets a candidate 65
                    // below its Y. Draglimit_y never increases and moves by at most 50 per
                    // contact. Example with a limit of 400: Y 300 gives 235, so the limit becomes
                    // 350; Y 420 gives 355, taken as is; Y 500 leaves 400.
                    if (str1.StartsWith("Shape") && str2.StartsWith("Shape"))
                    {
                        Vector2 v1 = _physicsController.PhysicsObjects[str1].BodyObject.Position;
                        Vector2 v2 = _physicsController.PhysicsObjects[str2].BodyObject.Position;

                        float drag_val = objInfo.Draglimit_y;
                        if (v1.Y < v2.Y)
                        {
                            if (drag_val > v1.Y - 65)
                                drag_val = v1.Y - 65;
                        }
                        else
                        {
                            if (drag_val > v2.Y - 65)
                                drag_val = v2.Y - 65;
                        }


                        if (objInfo.Draglimit_y - drag_val > 50)
                        {
                            objInfo.Draglimit_y = objInfo.Draglimit_y - 50;
                        }
                        else
                        {
                            objInfo.Draglimit_y = drag_val;
                        }
                    }

                }
            }
        }

        
        /// <summary>
        /// The timer and physics are stopped before the Play dial opens, so the published score no
        /// longer changes. Closing the dial leads to restartWindow_OnPopUpClose.
        /// </summary>
        private void GameOver()
        {
            objInfo.dt.Stop();
            bonusTicker.Reset();
            _physicsController.PauseSimulation = true;
            _playDial.DoModal(ButtonImages.Play);

            GameScoreList.PublishNewScore(objInfo.Score, 1);

        }

        public void restartWindow_OnPopUpClose(ButtonImages calledWith)
        {

            // Play rebuilds the whole canvas through MainPage. Any other value resumes the timer
            // and simulation, undoing what PauseBtn stopped.
            if (calledWith == ButtonImages.Play)
            {
                _mp.Restart();

            }
            else
            {
                objInfo.dt.Start();
                _physicsController.PauseSimulation = false;
            }
            
        }

        /// <summary>
        /// Runs after the flush animation. It calls objInfo.RemoveAllShapes, resets both meters and
        /// restarts what the flush in dt_Tick stopped. The progress bar then shows the MAX_TIME
        /// that the flush restored.
        /// </summary>
        public void bonusScreen_CleanupAnimCompleted()
        {
            objInfo.RemoveAllShapes();
            scoreMeter.Reset();
            bonusTicker.Reset();
            _physicsController.PauseSimulation = false;
            timer_progbar.Value = objInfo.Time;
            objInfo.dt.Start();
        }

        public void PlaySound(String path)
        {
            // Only Source is set; nothing here calls Play.
            media.Source = new Uri(path, UriKind.Relative); 
        }

        private void Mute_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {

            // The Mute image marks the muted state, so clicking it hides the image and unmutes.
            // The choice is stored under "mute" for the next load.
            Mute.Visibility = Visibility.Collapsed;
            media.IsMuted = false;
            userSettings["mute"] = false;
        }

        private void MusicOn_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {

            // Also called from MainCanvas_Loaded with null arguments, which this handler never
            // reads.
            Mute.Visibility = Visibility.Visible;
            media.IsMuted = true;
            userSettings["mute"] = true;
        }

        private void btn_restart_Click(object sender, MouseButtonEventArgs e)
        {
            // Rebuilds the canvas at once; the new MainCanvas starts with a fresh CGameInfo.
            _mp.Restart();
        }

        private void PauseBtn_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The dial is shown with Pause. Its close handler resumes play unless Play is
            // returned.
            _playDial.DoModal(ButtonImages.Pause);
            objInfo.dt.Stop();
           _physicsController.PauseSimulation = true;
        }
     }

    public delegate void ShapeEventHandler(object sender, ShapeEventArgs e);

}
