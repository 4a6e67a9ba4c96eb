/*
 * Shows a brief animated popup over the game and hides itself when the animation is done.
 * ShowBonus writes "+" and the amount, and ShowFlushAnim writes "Flush!". Both set the sound's
 * mute state, make the control visible and begin their own storyboard. Either storyboard's
 * completion collapses the control, but only the flush storyboard then raises
 * CleanupAnimCompleted, so a listener learns when the flush popup has finished.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace PopUpControl
{
    public partial class BonusPoints : UserControl
    {
        public delegate void AnimCompletedDelegate();

        public event AnimCompletedDelegate CleanupAnimCompleted;

        public BonusPoints()
        {
            InitializeComponent();
            BonusAnim.Completed += new EventHandler(BonusAnim_Completed);
            FlushAnim.Completed += new EventHandler(FlushAnim_Completed);
        }

        public void ShowBonus(int bonus, bool muted)
        {
            txtBonus.Text = string.Format("+{0}", bonus);
            sound.IsMuted = muted;
            Visibility = Visibility.Visible;
            BonusAnim.Begin();
        }

        public void ShowFlushAnim(bool muted)
        {
            txtBonus.Text = "Flush!";
            sound.IsMuted = muted;
            Visibility = Visibility.Visible;
            FlushAnim.Begin();
        }

        void BonusAnim_Completed(object sender, EventArgs e)
        {
            Visibility = Visibility.Collapsed;
        }

        void FlushAnim_Completed(object sender, EventArgs e)
        {
            Visibility = Visibility.Collapsed;
            if (CleanupAnimCompleted != null)
                CleanupAnimCompleted();
        }
    }
}
