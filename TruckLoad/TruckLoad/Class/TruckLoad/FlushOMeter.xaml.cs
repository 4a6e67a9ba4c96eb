/*
 * Turns a score into a needle angle on the gauge's Z projection: 83 degrees for zero, down to -83
 * degrees at the maximum (1000 unless SetMax changes it). Reset puts the needle back at 83
 * degrees, and this also runs when the control loads.
 */
using System.Windows;
using System.Windows.Controls;

namespace TruckLoad
{
    public partial class FlushOMeter : UserControl
    {
        float needleAngle;
        float MaxScore;

        public FlushOMeter()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(FlushOMeter_Loaded);
            SetMax(1000);
        }

        public void SetMax(int MaxScale)
        {
            MaxScore = MaxScale;
        }

        public void SetScore(int score)
        {
            // MaxScore is a float, so the division is not truncated. With max 1000, a score of 500
            // gives 83 - 0.5 * 166 = 0, and 1500 gives -166, which is clamped to -83. Negative
            // scores are not clamped and go above 83.
            needleAngle = 83 - (score / MaxScore) * 166;
            if (needleAngle < -83)
                needleAngle = -83;

            NeedleAngleProjection.RotationZ = needleAngle;
        }

        public void Reset()
        {
            needleAngle = 83;
            NeedleAngleProjection.RotationZ = needleAngle;
        }

        void FlushOMeter_Loaded(object sender, RoutedEventArgs e)
        {
            Reset();
        }
    }
}
