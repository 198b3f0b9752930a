// Stands in for FFImageLoading.Forms (Xamarin.FFImageLoading.Forms): ImageSourceConverter, which also
// understands "resource://Name[?assembly=Assembly]" for embedded resources.
using Xamarin.Forms;

namespace FFImageLoading.Forms
{
    public class ImageSourceConverter : TypeConverter
    {
        public override object ConvertFromInvariantString(string value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return null;
            }

            return EmbeddedResourceImageSource.IsResourceUri(value)
                ? new EmbeddedResourceImageSource(value)
                : new Xamarin.Forms.ImageSourceConverter().ConvertFromInvariantString(value);
        }
    }
}
