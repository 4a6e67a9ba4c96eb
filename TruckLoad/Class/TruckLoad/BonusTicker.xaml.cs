/*
 * Shows a counting-down bonus: the first GetBonus call after construction or Reset shows the
 * ticker and returns 600, and each later call returns 10 less. Once the internal counter reaches
 * 60, calls return 0 until Reset sets it back to zero, so the next call starts again from 600.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using ScoreList;
using System.Windows.Threading;

namespace TruckLoad
{
    public partial class BonusTicker : UserControl
    {
        const int BONUS_MAX = 600;
        const int MAX_TIME = 60;
        public DispatcherTimer dt;
        private int bonus;
        private int timer;
        
        public BonusTicker()
        {
            InitializeComponent();
            base.Visibility = Visibility.Collapsed;
        }

        void Start()
        {
            base.Visibility = Visibility.Visible;
            LightUpAnim.Begin();
            // Start runs only when timer is 0, so bonus is set back to the full value only at the
            // start of a run.
            bonus = BONUS_MAX;
            timer = 0;
        }

        public void Reset()
        {
            timer = 0;
            base.Visibility = System.Windows.Visibility.Collapsed;
        }

        public int GetBonus()
        {
            if (timer == 0)
                Start();

            if (timer == MAX_TIME)
                return 0;

            Timer_Tick();

            return bonus;
        }

        void StopBonus()
        {
            LightUpAnim.Stop();
            base.Visibility = System.Windows.Visibility.Collapsed;
        }

        void Timer_Tick()
        {
            // The fade-out begins on the call where timer is 55, which is the call that returns 50
            // (600 - 55 * 10).
            if (timer == 55)
            {
                LightUpAnim.Stop();
                FadeOutAnim.Begin();
            }

            if (timer == MAX_TIME)
            {
                StopBonus();
            }

            // The value is computed before the increment, so timer 0 gives 600, timer 1 gives 590,
            // and timer 59 gives 10.
            bonus = BONUS_MAX - (timer * 10);
            txtBonus.Text = string.Format("+{0}", bonus);            
            timer++;
        }        
    }

}
