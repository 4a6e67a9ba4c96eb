/*
 * A dial that shows either a play or a pause image and closes on any left click. DoModal stores
 * which image it was opened with and shows only that image. It then re-adds the control as the
 * last child of its parent panel, so it draws above siblings of equal z-index, and makes it
 * visible. The click handler collapses the dial and hands the stored image to OnPopUpClose, so the
 * listener can tell which kind of dial was dismissed.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PopUpControl
{
    public enum ButtonImages
    {
        Play,
        Pause
    }

    public partial class PlayDial : UserControl
    {
        /// <summary>
        /// Holds Play, the enum's zero value, until DoModal sets it.
        /// </summary>
        private ButtonImages calledWith;

        public delegate void PopUpClosedDelegate(ButtonImages calledWith);

        public event PopUpClosedDelegate OnPopUpClose;

        public PlayDial()
        {
            InitializeComponent();
            this.MouseLeftButtonDown += new MouseButtonEventHandler(PlayDial_MouseLeftButtonDown);
        }

        // Shows the dial over the whole game, with the image it is opened with.
        public void DoModal(ButtonImages image)
        {
            calledWith = image;
            PlayImage.Visibility = image == ButtonImages.Play ? Visibility.Visible : Visibility.Collapsed;
            PauseImage.Visibility = image == ButtonImages.Pause ? Visibility.Visible : Visibility.Collapsed;
            Panel owner = (Panel)Parent;
            owner.Children.Remove(this);
            owner.Children.Add(this);
            Visibility = Visibility.Visible;
        }

        void PlayDial_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Visibility = Visibility.Collapsed;
            if (OnPopUpClose != null)
                OnPopUpClose(calledWith);
        }
    }
}
