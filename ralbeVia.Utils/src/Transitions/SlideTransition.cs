using System;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows;

namespace ralbeVia.Utils.Transitions
{
    /// <summary>
    /// Implements a horizontal or vertical sliding transition.
    /// </summary>
    /// <remarks>
    /// The transition involves an transform slide, where 2 elements are 'picked up'
    /// and slide across the page into position. The transition is asynchronous, so there
    /// is an event raised when each animation step completes.
    /// </remarks>
    public class SlideTransition
    {
        private UIElement _currentPage;

        public enum SlideToDirection
        {
            Right,
            Left,
            Up,
            Down
        }

        private double _defaultDuration = 0.8;
        private SlideToDirection _defaultDirection = SlideToDirection.Left;

        public void NavigateTo(Grid container, UIElement pageTo)
        {
            NavigateTo(container, _currentPage, pageTo, _defaultDirection, _defaultDuration);
        }

        public void NavigateTo(Grid container, UIElement pageTo, SlideToDirection direction)
        {
            NavigateTo(container, _currentPage, pageTo, direction, _defaultDuration);
        }

        public void NavigateTo(Grid container, UIElement pageFrom, UIElement pageTo, SlideToDirection direction)
        {
            NavigateTo(container, pageFrom, pageTo, direction, _defaultDuration);
        }

        public void NavigateTo(Grid container, UIElement pageTo, SlideToDirection direction, double durationInSeconds)
        {
            NavigateTo(container, _currentPage, pageTo, direction, durationInSeconds);
        }

        /// <summary>
        /// Apply the transition (asynchronous animation).
        /// </summary>
        /// <param name="container">The container grid to put all pages inside.</param>
        /// <param name="pageFrom">An existing element on the container be be 'current'.
        /// If null, then no work is done for the outgoing page.</param>
        /// <param name="pageTo">An new element that is to be set as 'current' after the transition.</param>
        /// <param name="direction">Direction to slide.</param>
        /// <param name="durationInSeconds">Total duration of the transition</param>
        public void NavigateTo(Grid container, UIElement pageFrom, UIElement pageTo, SlideToDirection direction, double durationInSeconds)
        {
            // we assume that the container is the full screen
            double containerWidth = container.ActualWidth;
            double containerHeight = container.ActualHeight;
            // constant settings
            double scaleTo = 0.85;
            double opacityTo = 0.4;
            
            Duration durationPop = new Duration(TimeSpan.FromSeconds(durationInSeconds / 4));

            // slide is in two parts, first push-out earlier-page and then slide-in new-one.
            Duration durationSlide = new Duration(TimeSpan.FromSeconds(durationInSeconds / 2));

            // these relate to the slide transform function
            // translateToXY are differences after scaling
            double translateToX = (containerWidth - (containerWidth * scaleTo)) / 2.0;
            double translateToY = (containerHeight - (containerHeight * scaleTo)) / 2.0;

            // if you slide to a brother who is other side
            double startXPage2 = direction == SlideToDirection.Up || direction == SlideToDirection.Down ? containerHeight / scaleTo : containerWidth / scaleTo;
            // substract the distance if slideToDirection Right or Down
            if (direction == SlideToDirection.Right || direction == SlideToDirection.Down)
            {
                startXPage2 *= -1;
            }

            // assign Transform to this UIElements, if they not null
            CreatePageFromTransformations(pageFrom);
            CreatePageToTransformations(pageTo, scaleTo, opacityTo, translateToY, translateToX, startXPage2, direction);

            // start position
            if (pageFrom != null)
            {
                container.Children.Clear();
                container.Children.Add(pageFrom);
            }
            container.Children.Add(pageTo);

            // create the different stepts/levels of the transition: 
            Storyboard initialScalePopDowm = new Storyboard();
            Storyboard slide = new Storyboard();
            Storyboard finalScalePopUp = new Storyboard();

            initialScalePopDowm.Duration = durationPop;
            slide.Duration = durationSlide;
            finalScalePopUp.Duration = durationPop;

            // create the animations
            TransitionCommons.CreateScaleDownAnimation(pageFrom, scaleTo, opacityTo, durationPop, translateToX, translateToY, initialScalePopDowm);
            CreateSlideOutAnimation(pageFrom, durationSlide, translateToX, translateToY, startXPage2, slide, direction);
            CreateSlideInAnimation(pageTo, durationSlide, translateToX, translateToY, startXPage2, slide, direction);
            TransitionCommons.CreateScaleUpAnimation(pageTo, scaleTo, opacityTo, durationPop, translateToX, translateToY, finalScalePopUp);

            initialScalePopDowm.Completed += (sender, ev) =>
            {
                TransitionAnimationCompleted(this, new TransitionEventArgs(slide));
                slide.Begin();
            };

            slide.Completed += (sender, ev) =>
            {
                TransitionAnimationCompleted(this, new TransitionEventArgs(finalScalePopUp));
                finalScalePopUp.Begin();

                // the pageFrom is no longer on screen...
                _currentPage = pageTo; // We're on the new page now
            };

            // start the chain reaction
            initialScalePopDowm.Begin();
        }

        private static void CreateSlideInAnimation(UIElement pageTo,
            Duration durationSlide, double translateToX, double translateToY, double startXPage2, Storyboard sb2, SlideToDirection direction)
        {
            // slide page TO back to final position in the center
            if (pageTo == null) return;

            // pull slide the new page on
            DoubleAnimation da2 = new DoubleAnimation();
            da2.From = startXPage2;
            da2.To = direction == SlideToDirection.Left || direction == SlideToDirection.Right ? translateToX : translateToY;
            da2.Duration = durationSlide;
            sb2.Children.Add(da2);
            Storyboard.SetTarget(da2, pageTo);
            if (direction == SlideToDirection.Left || direction == SlideToDirection.Right)
                Storyboard.SetTargetProperty(da2, new PropertyPath("(UIElement.RenderTransform).(TransformGroup.Children)[0].(TranslateTransform.X)")); //slide 
            else
                Storyboard.SetTargetProperty(da2, new PropertyPath("(UIElement.RenderTransform).(TransformGroup.Children)[0].(TranslateTransform.Y)")); // slide 
        }

        private static void CreatePageToTransformations(UIElement pageTo, double scaleTo, double opacityTo,
            double translateToY, double translateToX, double startTransPage2, SlideToDirection direction)
        {
            if (pageTo == null) return;

            TransformGroup tg2 = new TransformGroup();
            TranslateTransform tt2 = new TranslateTransform();
            if (direction == SlideToDirection.Left || direction == SlideToDirection.Right)
            {
                tt2.X = startTransPage2;
                tt2.Y = translateToY; // static  
            }
            else
            {
                tt2.Y = startTransPage2;
                tt2.X = translateToX; // static  
            }
            ScaleTransform st2 = new ScaleTransform();
            st2.ScaleX = scaleTo;
            st2.ScaleY = scaleTo;

            tg2.Children.Add(tt2);
            tg2.Children.Add(st2);
            pageTo.RenderTransform = tg2;
            pageTo.Opacity = opacityTo;
        }

        private static void CreateSlideOutAnimation(UIElement pageFrom,
            Duration durationSlide, double translateToX, double translateToY, double startXPage2, Storyboard sb2, SlideToDirection direction)
        {
            if (pageFrom == null) return;

            DoubleAnimation da3 = new DoubleAnimation();
            da3.From = direction == SlideToDirection.Left || direction == SlideToDirection.Right ? translateToX : translateToY;
            da3.To = -startXPage2;
            da3.Duration = durationSlide;
            sb2.Children.Add(da3);
            Storyboard.SetTarget(da3, pageFrom);
            if (direction == SlideToDirection.Left || direction == SlideToDirection.Right)
                Storyboard.SetTargetProperty(da3, new PropertyPath("(UIElement.RenderTransform).(TransformGroup.Children)[0].(TranslateTransform.X)")); //slide 
            else
                Storyboard.SetTargetProperty(da3, new PropertyPath("(UIElement.RenderTransform).(TransformGroup.Children)[0].(TranslateTransform.Y)")); // slide 
        }


        private static void CreatePageFromTransformations(UIElement pageFrom)
        {
            if (pageFrom == null) return;

            TransformGroup tg1 = new TransformGroup();
            TranslateTransform tt1 = new TranslateTransform();

            tt1.X = 0;  //static
            ScaleTransform st1 = new ScaleTransform();
            st1.ScaleX = 1.0;
            st1.ScaleY = 1.0;
            tg1.Children.Add(tt1);
            tg1.Children.Add(st1);
            pageFrom.RenderTransform = tg1; //First transform page old 
        }

        private class TransitionEventArgs : EventArgs
        { 
            public Storyboard SB { get; set; }
            public TransitionEventArgs(Storyboard sb)
            {
                SB = sb;
            }
        }

        /// <summary>
        /// an event with motive
        /// </summary>
        private event EventHandler<TransitionEventArgs> TransitionAnimationCompleted = (d, e) => { };
    }
}
