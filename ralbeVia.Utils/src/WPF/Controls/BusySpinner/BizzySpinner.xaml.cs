/*
 * Turns a ring by animating the angle of the RotateTransform _rotation. Setting Spin to true
 * starts an endless full turn every second; setting it to false removes the animation.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace ralbeVia.Utils.WPF.Controls.BusySpinner
{
    /// <summary>
    /// Busy sign: a ring that turns while Spin is true, in the direction SpinDirection names.
    /// </summary>
    public partial class BizzySpinner : UserControl
    {
        private bool _spin;

        public BizzySpinner()
        {
            InitializeComponent();
        }

        public Fenestra.BizzySpinnerDirection SpinDirection { get; set; }

        public bool Spin
        {
            get { return _spin; }
            set
            {
                _spin = value;
                if (_spin)
                {
                    // SpinDirection is read only when Spin is set to true; changing it while
                    // spinning has no effect until Spin is set again.
                    double angle = SpinDirection == Fenestra.BizzySpinnerDirection.Clockwise ? 360 : -360;
                    DoubleAnimation animation = new DoubleAnimation(0, angle, new Duration(TimeSpan.FromSeconds(1)));
                    animation.RepeatBehavior = RepeatBehavior.Forever;
                    _rotation.BeginAnimation(RotateTransform.AngleProperty, animation);
                }
                else
                {
                    // Passing null removes the animation, so the angle falls back to its base
                    // value.
                    _rotation.BeginAnimation(RotateTransform.AngleProperty, null);
                }
            }
        }
    }
}
