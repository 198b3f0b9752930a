// Stands in for FFImageLoading (Xamarin.FFImageLoading core): ImageInformation, the size of a loaded
// image as read from its data (Original*) and after downsampling and transformations (Width, Height).
// A size that could not be read is 0.
namespace FFImageLoading.Work
{
    public class ImageInformation
    {
        public ImageInformation(int originalWidth, int originalHeight, int width, int height)
        {
            OriginalWidth = originalWidth;
            OriginalHeight = originalHeight;
            Width = width;
            Height = height;
        }

        public int OriginalWidth { get; }

        public int OriginalHeight { get; }

        public int Width { get; }

        public int Height { get; }
    }
}
