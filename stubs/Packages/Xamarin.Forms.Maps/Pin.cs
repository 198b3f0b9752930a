// Stands in for Xamarin.Forms.Maps: Pin, a labelled place on a Map. MarkerId is the id the platform's
// marker gets.
namespace Xamarin.Forms.Maps
{
    public class Pin
    {
        public string Label { get; set; }

        public string Address { get; set; }

        public Position Position { get; set; }

        public object MarkerId { get; set; }
    }
}
