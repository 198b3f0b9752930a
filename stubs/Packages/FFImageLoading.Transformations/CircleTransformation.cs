// Stands in for FFImageLoading.Transformations (Xamarin.FFImageLoading.Transformations): a circle cut
// from the middle of the image, with an optional border.
using System;
using FFImageLoading.Work;

namespace FFImageLoading.Transformations
{
    public class CircleTransformation : ITransformation
    {
        public double BorderSize { get; set; }

        public string BorderHexColor { get; set; }

        /// <summary>
        /// The circle's bounding square has the shorter side of the image.
        /// </summary>
        public (int Width, int Height) TransformSize(int width, int height)
        {
            int side = Math.Min(width, height);
            return (side, side);
        }
    }
}
