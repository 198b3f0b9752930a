/*
 * Adds up the X and Y of a view and of each ancestor, stopping after the one whose parent is the
 * App. The result is the view's offset from the page the App holds. Translations and scroll
 * offsets are not included, because X and Y are layout positions relative to each parent.
 */
using Xamarin.Forms;

namespace ElsaNor
{
    public static class VisualElementExtensions
    {
        public static (double X, double Y) GetScreenCoordinates(this VisualElement view)
        {
            var totalX = view.X;
            var totalY = view.Y;
            if (view.Parent.GetType() != typeof(App))
            {
                var parentView = (VisualElement)view.Parent;
                while (parentView != null)
                {
                    totalX += parentView.X;
                    totalY += parentView.Y;

                    if (parentView.Parent.GetType() == typeof(App))
                        parentView = null;
                    else
                        parentView = (VisualElement) parentView.Parent;
                }
            }
            return (totalX, totalY);
        }
    }
}
