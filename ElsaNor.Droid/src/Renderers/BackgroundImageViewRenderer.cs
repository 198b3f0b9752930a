/*
 * Android renderer that lets a BackgroundImageView keep a touch gesture so that an enclosing
 * parent does not intercept it, unless the gesture turns out to run along the other axis. On touch
 * down it records the raw start position and asks the parent not to intercept. On each move it
 * compares the distance travelled along each axis since the start and may hand the gesture back.
 * On up, cancel or outside it always releases. Every event is then passed to the base dispatch
 * unchanged.
 */
using System;

using Android.Content;
using Android.Views;

using ElsaNor.Controls;

using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: Xamarin.Forms.ExportRenderer(typeof(ElsaNor.Controls.BackgroundImageView), typeof(ElsaNor.Droid.Renderers.BackgroundImageViewRenderer))]

namespace ElsaNor.Droid.Renderers
{
    public class BackgroundImageViewRenderer : VisualElementRenderer<AbsoluteLayout>
    {
        /// <summary>
        /// Raw screen coordinates of the last Down event. The swipe checks measure movement from
        /// here, so their results only mean something after a Down in the current gesture.
        /// </summary>
        private float MotionStartX;

        private float MotionStartY;

        public BackgroundImageViewRenderer(Context context) : base(context)
        {
        }

        public override bool DispatchTouchEvent(MotionEvent e)
        {
            if (Element != null)
            {
                // With Neither, nothing is claimed and events go straight to the base class.
                if (Element is BackgroundImageView imageView && imageView.CatchSwipeOrientation != ScrollOrientation.Neither)
                {
                    switch (e.Action)
                    {
                        case MotionEventActions.Down:
                            MotionStartX = e.RawX;
                            MotionStartY = e.RawY;

                            // Claims the gesture for this view from the first touch; a later Move
                            // may give it back.
                            Parent.RequestDisallowInterceptTouchEvent(true);
                            break;
                        case MotionEventActions.Move:
                        {
                            // The first check releases a horizontal-only element, the second a
                            // vertical-only element. IsSwipeHorizontal is true when
                            // vertical movement is larger; IsSwipeVertical negates both sides, so
                            // it is true when horizontal movement is larger.
                            if ((imageView.CatchSwipeOrientation == ScrollOrientation.Horizontal &&
                                 IsSwipeHorizontal(e)) ||
                                (imageView.CatchSwipeOrientation == ScrollOrientation.Vertical &&
                                 IsSwipeVertical(e)))
                            {
                                // Only Down sets the flag back to true, so once released, the
                                // parent may take the rest of this gesture.
                                Parent.RequestDisallowInterceptTouchEvent(false);
                                break;
                            }

                            break;
                        }

                        case MotionEventActions.Up:
                        case MotionEventActions.Cancel:
                        case MotionEventActions.Outside:
                            // Ends the claim whenever the gesture finishes, so the parent is not
                            // left blocked for the next one.
                            Parent.RequestDisallowInterceptTouchEvent(false);
                            break;
                    }
                }
            }

            // The flags above only affect whether the parent intercepts; normal dispatch to this
            // view still happens here.
            return base.DispatchTouchEvent(e);
        }

        private bool IsSwipeVertical(MotionEvent e)
        {
            // Example: start (100, 100) and now (130, 110) give -30 < -10, which is true, so
            // horizontal movement is larger.
            return -1 * Math.Abs(MotionStartX - e.RawX) < -1 * Math.Abs(MotionStartY - e.RawY);
        }

        private bool IsSwipeHorizontal(MotionEvent e)
        {
            // The same example gives 30 < 10, which is false.
            return Math.Abs(MotionStartX - e.RawX) < Math.Abs(MotionStartY - e.RawY);
        }
    }
}
