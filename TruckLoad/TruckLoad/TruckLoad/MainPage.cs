/*
 * Registers itself with the page script as "GameController", exposing ResetGame and UpdateCanvas.
 * It hosts one MainCanvas and replaces it on each restart. ShapeEventArgs carries a UserControl to
 * event handlers.
 */
using System;
using System.Windows;
using System.Windows.Browser;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace TruckLoad
{
    public partial class MainPage : UserControl
    {
        public MainPage()
        {
            InitializeComponent();
            System.Windows.Browser.HtmlPage.RegisterScriptableObject("GameController", this);
            MainCanvas ctrl = new MainCanvas(this);
            LayoutRoot.Children.Add(ctrl);
        }

        [ScriptableMember(ScriptAlias = "ResetGame")]
        public void Restart()
        {
            // The old canvas is removed before a new one is built, so only one canvas is ever a
            // child of LayoutRoot.
            LayoutRoot.Children.Clear();
            GC.Collect();
            MainCanvas ctrl = new MainCanvas(this);
            LayoutRoot.Children.Add(ctrl);
        }

        [ScriptableMember(ScriptAlias = "UpdateCanvas")]
        public void Reposition()
        {
            LayoutRoot.Visibility = Visibility.Visible;
            LayoutRoot.UpdateLayout();
        }
    }

    public class ShapeEventArgs : EventArgs
    {
        private UserControl _control;

        public ShapeEventArgs(UserControl e)
        {
            _control = e;
        }
	
        public UserControl Control
        {
            get { return _control; }
        }

    }
}
