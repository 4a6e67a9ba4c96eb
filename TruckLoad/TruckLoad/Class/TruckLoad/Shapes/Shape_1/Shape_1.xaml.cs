/*
 * Picks a random shape image for a new draggable piece, based on the current level. It sets the
 * point value from CGameInfo and a unique Name, and the Name is later used as the physics and
 * shape-list key. When loaded, it hands the physics controller, taken from its parent, and the
 * image in its LayoutRoot to ShapesBase.InitializeShapes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using Spritehand.FarseerHelper;

namespace TruckLoad
{
    public partial class Shape_1 : ShapesBase
    {
        public Shape_1(MainCanvas parent,CGameInfo infoObj)
        {
            InitializeComponent();
            this.Loaded+=new RoutedEventHandler(Shape_1_Loaded);
            _parent = parent;
            objinfo=infoObj;
            

            // A new generator is seeded from the clock for every shape, so two shapes built in the
            // same tick get the same r.
            Random rand = new Random(Convert.ToInt32(DateTime.Now.Ticks & (0x7FFFFFFF)));

            // maxVar is Level, capped at 5, and sets how many images can be picked.
            int maxVar;
            if(objinfo.Level>5)
                maxVar=5;

            else
                maxVar=objinfo.Level;

            // The range grows by two images per level: Level 1 gives Next(6) (cases 0 to 5), Level
            // 3 gives Next(10), and Level 5 or higher gives Next(14) (all cases 0 to 13). Level 0
            // would allow only cases 0 to 3.
            int r = rand.Next(4 + maxVar * 2);

            // Appending a new Guid makes each Name unique, even when the same image comes up
            // again; the name also becomes the image's Name when the shape is dropped.
            Guid name = Guid.NewGuid();
            try
            {
                // The case number does not match the suffix: case 4 uses Shape7_pnt and the
                // "Shape_7" prefix, and case 6 uses Shape5_pnt. Each case keeps its image, point
                // field and prefix together.
                switch(r)
                {
                    case 0:
                        imageName.Source = new BitmapImage(new Uri("/TruckLoad;Component/Shapes/square.png",UriKind.Relative));                        
                        point = objinfo.Shape1_pnt;
                        this.Name = "Shape_1"+ name.ToString();                        
                        break;

                    case 1:
                        imageName.Source = new BitmapImage(new Uri("/TruckLoad;Component/Shapes/triangle1.png", UriKind.Relative));
                        point = objinfo.Shape2_pnt;
                        this.Name = "Shape_2" + name.ToString();           
                        break;

                    case 2:
                        imageName.Source = new BitmapImage(new Uri("/TruckLoad;Component/Shapes/triangle.png", UriKind.Relative));
                        point = objinfo.Shape3_pnt;
                        this.Name = "Shape_3" + name.ToString();           
                        break;

                    case 3:
                        imageName.Source = new BitmapImage(new Uri("/TruckLoad;Component/Shapes/roundedrectangle.png", UriKind.Relative));
                        point = objinfo.Shape4_pnt;
                        this.Name = "Shape_4" + name.ToString();                        
                        break;

                    case 4:
                        imageName.Source = new BitmapImage(new Uri("/TruckLoad;Component/Shapes/egg.png", UriKind.Relative));
                        point = objinfo.Shape7_pnt;
                        this.Name = "Shape_7" + name.ToString();                       
                        break;

                    case 5:
                        imageName.Source = new BitmapImage(new Uri("/TruckLoad;Component/Shapes/rhombus.png", UriKind.Relative));
                        point = objinfo.Shape6_pnt;
                        this.Name = "Shape_6" + name.ToString();
                        break;

                    case 6:
                        imageName.Source = new BitmapImage(new Uri("/TruckLoad;Component/Shapes/sphere.png", UriKind.Relative));
                        point = objinfo.Shape5_pnt;
                        this.Name = "Shape_5" + name.ToString();                      
                        break;

                    case 7:
                        imageName.Source = new BitmapImage(new Uri("/TruckLoad;Component/Shapes/shape1.png", UriKind.Relative));
                        point = objinfo.Shape10_pnt;
                        this.Name = "Shape_10" + name.ToString();                       
                        break;

                    case 8:
                        imageName.Source = new BitmapImage(new Uri("/TruckLoad;Component/Shapes/roundedrectangle1.png", UriKind.Relative));
                        point = objinfo.Shape13_pnt;
                        this.Name = "Shape_13" + name.ToString();                        
                        break;

                    case 9:
                        imageName.Source = new BitmapImage(new Uri("/TruckLoad;Component/Shapes/shape3.png", UriKind.Relative));
                        point = objinfo.Shape12_pnt;
                        this.Name = "Shape_12" + name.ToString();                       
                        break;

                    case 10:
                        imageName.Source = new BitmapImage(new Uri("/TruckLoad;Component/Shapes/shape2.png", UriKind.Relative));
                        point = objinfo.Shape14_pnt;
                        this.Name = "Shape_14" + name.ToString();                       
                        break;

                    case 11:
                        imageName.Source = new BitmapImage(new Uri("/TruckLoad;Component/Shapes/crescent.png", UriKind.Relative));
                        point = objinfo.Shape8_pnt;
                        this.Name = "Shape_8" + name.ToString();                       
                        break;

                    case 12:
                        imageName.Source = new BitmapImage(new Uri("/TruckLoad;Component/Shapes/shape4.png", UriKind.Relative));
                        point = objinfo.Shape11_pnt;
                        this.Name = "Shape_11" + name.ToString();                        
                        break;

                    case 13:
                        imageName.Source = new BitmapImage(new Uri("/TruckLoad;Component/Shapes/plus.png", UriKind.Relative));
                        point = objinfo.Shape9_pnt;
                        this.Name = "Shape_9" + name.ToString();
                        break;
                    default:
                        imageName.Source = new BitmapImage(new Uri("/TruckLoad;Component/Shapes/square.png", UriKind.Relative));
                        point = objinfo.Shape1_pnt;
                        this.Name = "Shape_1" + name.ToString();
                        break;
                }
            }
            catch(Exception)
            {

            }
        }

        private void Shape_1_Loaded(object sender, RoutedEventArgs e)
        {
            // this.Parent is the LayoutRoot that Gallery added the shape to; its attached
            // PhysicsControllerProperty supplies the controller.
            PhysicsControllerMain physicsMain = (PhysicsControllerMain)this.Parent.GetValue(PhysicsControllerMain.PhysicsControllerProperty);            
            // The first child of the control's own LayoutRoot is taken to be the Image that gets
            // the physics behavior on drop.
            InitializeShapes(physicsMain, this.LayoutRoot.Children[0] as Image);
        }

    }
}
