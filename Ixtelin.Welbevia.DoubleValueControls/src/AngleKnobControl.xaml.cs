/*
 * Turns mouse drags over a round canvas into a knob value proportional to the angle around the
 * canvas centre, measured clockwise from straight up. The mouse is captured on press, so a drag
 * keeps working outside the control. Every move with the left button down sets the inner knob and
 * raises OnValueChanged.
 */
using System;
using System.Windows.Input;
using System.Windows.Controls;

namespace Ixtelin.Welbevia.DoubleValueControls
{
    /// <summary>
    /// Interaction logic for AngleKnobControl.xaml
    /// </summary>
    public partial class AngleKnobControl : UserControl
    {
        private double _Minimum = 0;
        private double _Maximum = 359;

        public AngleKnobControl()
        {
            InitializeComponent();

            this.Background = System.Windows.Media.Brushes.Transparent;
        }

        public event EventHandler OnValueChanged;

        public double Value
        {
            get
            {
                return knob.Value;
            }
            set
            {
                // A value outside 0..359 is ignored without an error, and the previous value is
                // kept.
                if (value >= _Minimum && value <= _Maximum)
                {
                    knob.Value = value;
                }
            }
        }


        private void UserControl_MouseLeftButtonUp_1(object sender, MouseButtonEventArgs e)
        {
            ReleaseMouseCapture();
        }

        private void UserControl_MouseDown_1(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                e.Handled = true;
                CaptureMouse();
            }
        }

        private void UserControl_MouseMove_1(object sender, MouseEventArgs e)
        {
            e.Handled = true;
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                if (!IsMouseCaptured)
                {
                    CaptureMouse();
                }

                double myAngle = GetAngleR(e.GetPosition(canvasMain), 150);
                // The angle's share of a full turn is scaled to the knob's range. A point straight
                // right of the centre gives π/2, a quarter of the range; a point straight left
                // gives 3π/2, three quarters. Results under 5 snap to 0.
                var val = (knob.Maximum - knob.Minimum) * myAngle / (2 * Math.PI);
                knob.Value = val < 5 ? 0 : val;

                if (OnValueChanged != null)
                {
                    OnValueChanged(this, new EventArgs());
                }
            }
        }

        private static double GetAngleR(System.Windows.Point pos, double radius)
        {
            var ep = new System.Windows.Point(radius, radius);
            double dx = Math.Abs(ep.X - pos.X);
            double dy = Math.Abs(ep.Y - pos.Y);
            double d = Math.Sqrt(dx * dx + dy * dy);
            // The acos of the vertical offset over the distance gives 0 straight up and π straight
            // down. Only the side of the centre that X falls on marks the left half, which is
            // mirrored into π..2π.
            double sita = Math.Acos((ep.Y - pos.Y) / d);
            if (pos.X < radius) //如果 X 左边不为0 ，则表示 第 3、4 象限 
                sita = 2 * Math.PI - sita;
            // A position exactly at the centre gives 0/0, so the angle is NaN and 0 is returned.
            if (Double.IsNaN(sita))
                return 0;
            return sita;
        }

        private void Ellipse_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }

        private void Ellipse_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
        }

        private void Ellipse_MouseMove(object sender, MouseEventArgs e)
        {
        }
    }
}
