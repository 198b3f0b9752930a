/*
 * Sizes a CollectionView from measured content: one method narrows its width to fit all items in a
 * row, the other grows its height to match the summed heights of a StackLayout's children.
 */
using System.Collections;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace ElsaNor.Utils
{
    public static class CollectionViewExtension
    {
        public static void SetWidthFromItem(this CollectionView collectionView, View item)
        {
            if (item.Width > 0d && collectionView.ItemsSource is ICollection)
            {
                var mainDisplayInfo = DeviceDisplay.MainDisplayInfo;

                var collectionCount = (collectionView.ItemsSource as ICollection).Count;
                var spacings = collectionView.ItemsLayout is LinearItemsLayout linearItemsLayout ? linearItemsLayout.ItemSpacing : 0;
                // Example: 3 items of width 100 with spacing 10 give 3*100 + 2*10 = 320.
                var expectedWidth = (collectionCount * item.Width) + ((collectionCount - 1) * spacings);

                // Screen width is converted from pixels to device-independent units, and the
                // request is set only when all items fit on screen.
                if (mainDisplayInfo.Width / mainDisplayInfo.Density > expectedWidth)
                {
                    collectionView.WidthRequest = expectedWidth;
                }
            }
        }

        public static void SetHeightIfHigher(this CollectionView view, StackLayout stack)
        {
            if (stack.Height <= 1)
            {
                return;
            }

            // Only ever grows the height request, never shrinks it.
            if (GetStackChildrenHeight(stack) > view.HeightRequest)
            {
                view.HeightRequest = GetStackChildrenHeight(stack);
                view.MinimumHeightRequest = GetStackChildrenHeight(stack);
            }
        }

        /// <summary>
        /// Adds the stack's vertical margins, then each child's height, margins and one spacing,
        /// then removes the trailing spacing: margins 5+5 and two children of 20 with spacing 6
        /// give 10+26+26-6 = 56.
        /// </summary>
        private static double GetStackChildrenHeight(StackLayout stack)
        {
            var height = stack.Margin.Top + stack.Margin.Bottom;
             stack.Children.ToList().ForEach(c =>
            {
                height += c.Height + c.Margin.Top + c.Margin.Bottom + stack.Spacing;
            });
            if (stack.Children.Count > 0)
            {
                height -= stack.Spacing;
            }

            return height;
        }
    }
}
