using System.Windows;
using System.Windows.Media.Animation;

namespace ralbeVia.Utils.Transitions
{
    /// <summary>
    /// Storyboard steps shared by the transitions. The page's RenderTransform must be a
    /// TransformGroup of a TranslateTransform [0] and a ScaleTransform [1]; the translation keeps
    /// the scaled page centred.
    /// </summary>
    public static class TransitionCommons
    {
        /// <summary>
        /// Shrinks the page from full size to scaleTo and fades it to opacityTo.
        /// </summary>
        public static void CreateScaleDownAnimation(UIElement page, double scaleTo, double opacityTo,
            Duration duration, double translateToX, double translateToY, Storyboard sb)
        {
            if (page == null) return;

            AddAnimation(page, "(UIElement.RenderTransform).(TransformGroup.Children)[1].(ScaleTransform.ScaleX)", 1.0, scaleTo, duration, sb);
            AddAnimation(page, "(UIElement.RenderTransform).(TransformGroup.Children)[1].(ScaleTransform.ScaleY)", 1.0, scaleTo, duration, sb);
            AddAnimation(page, "(UIElement.RenderTransform).(TransformGroup.Children)[0].(TranslateTransform.X)", 0, translateToX, duration, sb);
            AddAnimation(page, "(UIElement.RenderTransform).(TransformGroup.Children)[0].(TranslateTransform.Y)", 0, translateToY, duration, sb);
            AddAnimation(page, "(UIElement.Opacity)", 1.0, opacityTo, duration, sb);
        }

        /// <summary>
        /// Grows the page from scaleTo back to full size and fades it in from opacityTo.
        /// </summary>
        public static void CreateScaleUpAnimation(UIElement page, double scaleTo, double opacityTo,
            Duration duration, double translateToX, double translateToY, Storyboard sb)
        {
            if (page == null) return;

            AddAnimation(page, "(UIElement.RenderTransform).(TransformGroup.Children)[1].(ScaleTransform.ScaleX)", scaleTo, 1.0, duration, sb);
            AddAnimation(page, "(UIElement.RenderTransform).(TransformGroup.Children)[1].(ScaleTransform.ScaleY)", scaleTo, 1.0, duration, sb);
            AddAnimation(page, "(UIElement.RenderTransform).(TransformGroup.Children)[0].(TranslateTransform.X)", translateToX, 0, duration, sb);
            AddAnimation(page, "(UIElement.RenderTransform).(TransformGroup.Children)[0].(TranslateTransform.Y)", translateToY, 0, duration, sb);
            AddAnimation(page, "(UIElement.Opacity)", opacityTo, 1.0, duration, sb);
        }

        private static void AddAnimation(UIElement page, string path, double from, double to, Duration duration, Storyboard sb)
        {
            DoubleAnimation animation = new DoubleAnimation(from, to, duration);
            sb.Children.Add(animation);
            Storyboard.SetTarget(animation, page);
            Storyboard.SetTargetProperty(animation, new PropertyPath(path));
        }
    }
}
