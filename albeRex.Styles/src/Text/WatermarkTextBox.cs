using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace albeRex.Styles.Text
{
    /// <summary>
    /// A TextBox that shows its Watermark text in grey while it is empty.
    /// </summary>
    public class WatermarkTextBox : TextBox
    {
        public static readonly DependencyProperty WatermarkProperty = DependencyProperty.Register(
            "Watermark", typeof(string), typeof(WatermarkTextBox),
            new PropertyMetadata(null, (d, e) => ((WatermarkTextBox)d).UpdateWatermark()));

        private bool _showsWatermark;
        private Brush _background;

        public string Watermark
        {
            get { return (string)GetValue(WatermarkProperty); }
            set { SetValue(WatermarkProperty, value); }
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            UpdateWatermark();
        }

        /// <summary>
        /// The watermark is drawn as the background, so the box's own background is kept aside
        /// while it shows and put back when text is entered.
        /// </summary>
        private void UpdateWatermark()
        {
            bool show = string.IsNullOrEmpty(Text) && !string.IsNullOrEmpty(Watermark);
            if (show)
            {
                if (!_showsWatermark) _background = Background;
                TextBlock watermark = new TextBlock { Text = Watermark, Foreground = Brushes.Gray, Margin = new Thickness(3, 0, 0, 0) };
                Background = new VisualBrush(watermark) { Stretch = Stretch.None, AlignmentX = AlignmentX.Left };
            }
            else if (_showsWatermark)
            {
                Background = _background;
            }
            _showsWatermark = show;
        }
    }
}
