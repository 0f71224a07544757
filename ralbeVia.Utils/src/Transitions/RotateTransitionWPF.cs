/*
 * Replaces a grid's content with a new control through a card-flip animation in WPF 3D. NavigateTo
 * renders the old content (or a blank control) and the new control to bitmaps, then maps them onto
 * the front and back of a flat rectangle in a Viewport3D. The camera pulls back and returns while
 * the rectangle turns 180 degrees about its vertical axis. The rotation field links
 * CreateMaterial, which creates it, to RotateControls, which animates it. When the storyboard
 * completes, the grid holds only the new control.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Media.Media3D;
using Brushes=System.Drawing.Brushes;

namespace ralbeVia.Utils.Transitions
{
    public class RotateTransitionWPF
    {
        /// <summary>
        /// Transition-Richtung
        /// </summary>
        public enum Direction
        {
            /// <summary>
            /// Nach Links
            /// </summary>
            Left,
            /// <summary>
            /// Nach Rechts
            /// </summary>
            Right,
        }

        /// <summary>
        /// The duration is in seconds. With 1 s, the camera moves out over 0-0.5 s and back over
        /// 0.5-1 s, the card turns during 0.25-0.75 s, and at 1 s the grid is swapped to the new
        /// control.
        /// </summary>
        public void NavigateTo(Grid parentGrid, UserControl navigateToControl, double durationInSec, Direction direction)
        {
            //Grid Not Laid Out Yet - No Size To Render The Transition At, Show The Control At Once
            if (parentGrid.ActualWidth == 0 || parentGrid.ActualHeight == 0)
            {
                parentGrid.Children.Clear();
                parentGrid.Children.Add(navigateToControl);
                return;
            }

            //Get Old Grid Content And Remove It - preparing for 3D Animation
            UserControl __transitionUC = InitControls(parentGrid, navigateToControl);

            // Create 3D viewport
            var __viewport = new Viewport3D { Visibility = Visibility.Collapsed };
            PerspectiveCamera __camera = CreateCamera();
            __viewport.Camera = __camera;
            __viewport.Children.Add(CreateLights());
            // Renders both controls into bitmaps and sets the rotation field that RotateControls
            // animates, so this call has to stay before RotateControls.
            ModelVisual3D __plane = CreateMaterial(parentGrid, navigateToControl, __transitionUC);
            __viewport.Children.Add(__plane);
            __viewport.ClipToBounds = false;
            __viewport.IsHitTestVisible = false;
            RenderOptions.SetEdgeMode(__viewport, EdgeMode.Aliased);
            SetCachingForObject(__transitionUC);
            SetCachingForObject(navigateToControl);
            parentGrid.Children.Add(__viewport);

            var __sb = new Storyboard();

            // Only the visibility animation joins the storyboard, so its length of duration times
            // 1000 ms decides when Completed fires. The camera and rotation animations start on
            // their own through BeginAnimation, and both end at or before that point.
            MakeViewportVisible(durationInSec, __viewport, __sb);
            AnimateCamera(durationInSec, __camera);
            RotateControls(durationInSec, direction);
            FinishRotation(parentGrid, navigateToControl, __transitionUC, __sb);

            __sb.Begin();
        }

        /// <summary>
        /// Takes the grid's first child as the outgoing control, or a BlankUserControl when the
        /// grid is empty or that child is not a UserControl, and removes every child. Both controls
        /// are sized to the grid's actual size so their bitmaps match it.
        /// </summary>
        private static UserControl InitControls(Grid grid, UserControl back)
        {
            UserControl front = null;
            if (grid.Children.Count > 0)
            {
                front = grid.Children[0] as UserControl;
                grid.Children.Clear();
            }

            if (front == null)
            {
                front = new BlankUserControl();
            }

            front.Width = grid.ActualWidth;
            front.Height = grid.ActualHeight;
            back.Height = grid.ActualHeight;
            back.Width = grid.ActualWidth;

            return front;
        }

        /// <summary>
        /// On completion the event is raised first. The new control is then made fully visible and
        /// replaces the viewport as the grid's only child. The fixed sizes of both controls are
        /// reset to NaN so they size to their container again. The old control is not put back.
        /// </summary>
        private void FinishRotation(Grid grid, UserControl back, UserControl front, Storyboard sb)
        {
            sb.Completed += (sender, ev) =>
                                {
                                    TransitionAnimationCompleted(this, new TransitionEventArgs(sb));
                                    //Reset Transition stuff
                                    back.Opacity = 1;
                                    back.Visibility = Visibility.Visible;
                                    grid.Children.Clear();
                                    grid.Children.Add(back);
                                    back.Width = Double.NaN;
                                    back.Height = Double.NaN;
                                    front.Width = Double.NaN;
                                    front.Height = Double.NaN;
                                };
        }

        /// <summary>
        /// Created by CreateMaterial and animated by RotateControls; each NavigateTo on the same
        /// instance replaces it.
        /// </summary>
        private AxisAngleRotation3D rotation;

        private void RotateControls(double duration, Direction direction)
        {
            // Left runs the angle from 0 to -180 and Right from 0 to 180. Either way the card ends
            // with its back face, the new control, toward the camera.
            int rotateAngle = 180;
            if (direction == Direction.Left)
            {
                rotateAngle *= -1;
            }
            // Starts a quarter of the duration in and lasts half of it. With 2 s it runs from 500
            // ms to 1500 ms, speeding up over its first 30% and slowing over its last 30%.
            var __rotate = new DoubleAnimation(0, rotateAngle,
                                               new Duration(TimeSpan.FromMilliseconds(duration*500)))
                               {BeginTime = TimeSpan.FromMilliseconds(duration*250)
                                   , AccelerationRatio = 0.3
                                   , DecelerationRatio = 0.3};
            rotation.BeginAnimation(AxisAngleRotation3D.AngleProperty, __rotate);
        }

        private static void AnimateCamera(double duration, PerspectiveCamera camera)
        {
            // With AutoReverse, the move out and back takes duration times 1000 ms in total. At z
            // = 3 the 90 degree view is 6 units wide, so the 2-unit card fills a third of it at
            // the far point.
            var __camera = new Point3DAnimation
                               {
                                   To = new Point3D(0, 0, 3),
                                   From = new Point3D(0, 0, 1),
                                   BeginTime = TimeSpan.FromMilliseconds(duration*0),
                                   Duration =
                                       new Duration(TimeSpan.FromMilliseconds(duration*500)),
                                   AutoReverse = true,
                                   DecelerationRatio = 0.3
                               };
            camera.BeginAnimation(ProjectionCamera.PositionProperty, __camera);
        }

        private static void MakeViewportVisible(double duration, Viewport3D viewport, Storyboard sb)
        {
            var __rot = new ObjectAnimationUsingKeyFrames();
            Storyboard.SetTarget(__rot, viewport);
            Storyboard.SetTargetProperty(__rot, new PropertyPath("(UIElement.Visibility)"));
            __rot.KeyFrames.Add(new DiscreteObjectKeyFrame
                                    {
                                        KeyTime = KeyTime.FromTimeSpan(
                                        TimeSpan.FromMilliseconds(duration*0)),
                                        Value = Visibility.Visible});
            __rot.KeyFrames.Add(new DiscreteObjectKeyFrame
                                    {
                                        KeyTime = KeyTime.
                                            FromTimeSpan(TimeSpan.FromMilliseconds(duration*1000)),
                                        Value = Visibility.Hidden
                                    });
            sb.Children.Add(__rot);
        }

        private ModelVisual3D CreateMaterial(Grid grid, UserControl back, UserControl front)
        {
            // Calculate size of 'card' and create corners
            // The width always stays at 1, calculate the height
            double hh = 1/(grid.ActualWidth/grid.ActualHeight);
            double ww = 1;
            //Create Plane
            var __visualMode = new ModelVisual3D();
            // Two triangles, 0-1-2 and 2-3-0, cover the rectangle. Texture v = 0 lies on its top
            // edge, so the bitmaps appear upright.
            var __geometryModel = new GeometryModel3D {Geometry = new MeshGeometry3D
                                                                      {TriangleIndices = new Int32Collection
                                                                                             {0, 1, 2, 2, 3, 0},
                                                                       TextureCoordinates = new PointCollection
                                                                                                {
                                                                                                    new Point(0, 1),
                                                                                                    new Point(1, 1),
                                                                                                    new Point(1, 0),
                                                                                                    new Point(0, 0)
                                                                                                },
                                                                       Positions = new Point3DCollection
                                                                                       {
                                                                                           new Point3D(-ww, -hh, 0),
                                                                                           new Point3D(ww, -hh, 0),
                                                                                           new Point3D(ww, hh, 0),
                                                                                           new Point3D(-ww, hh, 0)
                                                                                       }}};
            //Setup Material for Plane
            var __frontLayer = new RenderTargetBitmap((int) front.Width, (int) front.Height, 96, 96, PixelFormats.Pbgra32);
            __frontLayer.Render(front);
            var __frontBrush = new ImageBrush {ImageSource = __frontLayer};
            // The new control is not in the visual tree yet, so it is measured and arranged by
            // hand to have a layout before it is rendered.
            back.Measure(new Size(back.Width, back.Height));
            back.Arrange(new Rect(0, 0, back.Width, back.Height));
            var __backLayer = new RenderTargetBitmap((int) back.Width, (int) back.Height, 96, 96, PixelFormats.Pbgra32);
            __backLayer.Render(back);
            // Mirrored horizontally about its centre so that it reads the right way round once the
            // card has turned 180 degrees.
            var __backBrush = new ImageBrush {ImageSource = __backLayer, RelativeTransform = new ScaleTransform{ScaleX = -1,CenterX =0.5} };
            __geometryModel.Material = new DiffuseMaterial { Brush = __frontBrush };
            __geometryModel.BackMaterial = new DiffuseMaterial { Brush = __backBrush};
            // The axis points along +Y, so the card turns about its vertical centre line; only the
            // axis direction counts, not its length of 3.
            rotation = new AxisAngleRotation3D {Axis = new Vector3D(0, 3, 0), Angle = 0};
            __geometryModel.Transform = new RotateTransform3D {Rotation = rotation};
            __visualMode.Content = __geometryModel;
            return __visualMode;

        }

        /// <summary>
        /// A face turned toward the camera gets 68 from the directional light plus 187 ambient, 255
        /// per channel, so the snapshots keep their colours when seen flat on.
        /// </summary>
        private static ModelVisual3D CreateLights()
        {
            var visual = new ModelVisual3D();
            var group = new Model3DGroup();
            group.Children.Add(new DirectionalLight(Color.FromArgb(255, 68, 68, 68), new Vector3D(0, 0, -1)));
            group.Children.Add(new AmbientLight(Color.FromArgb(255, 187, 187, 187)));
            visual.Content = group;

            return visual;
        }

        private static PerspectiveCamera CreateCamera()
        {
            // At distance 1, a 90 degree field of view is 2 units wide, the full width of the
            // card.
            return new PerspectiveCamera
                       {
                           Position = new Point3D(0.5, 0.5, 1),
                           LookDirection = new Vector3D(0, 0, -1),
                           FieldOfView = 90,
                       };
        }

        class TransitionEventArgs : EventArgs
        {
            public Storyboard SB { get; set; }
            public TransitionEventArgs(Storyboard sb)
            {
                this.SB = sb;
            }
        }
        
        /// <summary>
        /// Private, and set to an empty handler so FinishRotation can raise it without a null
        /// check.
        /// </summary>
        event EventHandler<TransitionEventArgs> TransitionAnimationCompleted = (d, e) => {};

        /// <summary>
        /// Asks WPF to cache the element's rendering and to reuse that cache while its scale stays
        /// between 1 and 2.
        /// </summary>
        private void SetCachingForObject(DependencyObject d)
        {
            RenderOptions.SetCachingHint(d, CachingHint.Cache);
            RenderOptions.SetCacheInvalidationThresholdMinimum(d, 1);
            RenderOptions.SetCacheInvalidationThresholdMaximum(d, 2);
        }
    }

}
