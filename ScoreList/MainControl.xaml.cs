/*
 * Code-behind for the main user control; the constructor only loads its XAML-defined content.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace ScoreList
{
    public partial class MainControl : UserControl
    {
        public MainControl()
        {
            InitializeComponent();
        }
    }
}
