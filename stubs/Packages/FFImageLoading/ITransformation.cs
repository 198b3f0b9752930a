// Stands in for FFImageLoading (Xamarin.FFImageLoading core): ITransformation. Nothing is drawn here,
// so a transformation only tells the size of the image it would produce.
namespace FFImageLoading.Work
{
    public interface ITransformation
    {
        (int Width, int Height) TransformSize(int width, int height);
    }
}
