// Stands in for FFImageLoading.Transformations (Xamarin.FFImageLoading.Transformations): a crop to a
// given width:height ratio, zoomed in by a factor and moved by offsets.
using System;
using FFImageLoading.Work;

namespace FFImageLoading.Transformations
{
    public class CropTransformation : ITransformation
    {
        public CropTransformation(double zoomFactor, double xOffset, double yOffset, double cropWidthRatio, double cropHeightRatio)
        {
            ZoomFactor = zoomFactor;
            XOffset = xOffset;
            YOffset = yOffset;
            CropWidthRatio = cropWidthRatio;
            CropHeightRatio = cropHeightRatio;
        }

        public double ZoomFactor { get; }

        public double XOffset { get; }

        public double YOffset { get; }

        public double CropWidthRatio { get; }

        public double CropHeightRatio { get; }

        /// <summary>
        /// The largest rectangle of the crop ratio that fits the image, divided by the zoom factor.
        /// For a 100x100 star cropped at 0.4:1 that is 40x100.
        /// </summary>
        public (int Width, int Height) TransformSize(int width, int height)
        {
            if (CropWidthRatio <= 0 || CropHeightRatio <= 0 || width <= 0 || height <= 0)
            {
                return (0, 0);
            }

            double ratio = CropWidthRatio / CropHeightRatio;
            double cropWidth = Math.Min(width, height * ratio);
            double cropHeight = cropWidth / ratio;
            double zoom = ZoomFactor > 0 ? ZoomFactor : 1;
            return ((int)Math.Round(cropWidth / zoom), (int)Math.Round(cropHeight / zoom));
        }
    }
}
