using System;
using Xamarin.Forms;

namespace ElsaNor.Views.Account
{
    public static class VisualElementExtensions
    {
        /// <summary>
        /// The element's position on the page: its offsets and those of every parent added up
        /// (scroll offsets are not taken off, so an element inside a scroll view keeps its place
        /// in the scrolled content).
        /// </summary>
        public static Tuple<double, double> GetScreenCoordinates(this VisualElement element)
        {
            double x = 0, y = 0;
            for (Element current = element; current is VisualElement visual; current = current.Parent)
            {
                x += visual.X;
                y += visual.Y;
            }
            return Tuple.Create(x, y);
        }
    }
}
