/*
 * Supplies a template that renders each item of a bound collection as a disk-cached image, for the
 * pictures of a booked room.
 */
using FFImageLoading.Cache;
using FFImageLoading.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElsaNor.Views.Account
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class StayDetailsPage : BaseContentPage
	{
		// Template for each picture of a booked room
		private static DataTemplate CreateRoomImageTemplate ()
		{
			return new DataTemplate (() =>
			{
				var image = new CachedImage ();
				// Path "." binds the item itself, so each collection entry is the image source.
				image.SetBinding (CachedImage.SourceProperty, ".");
				image.CacheType = CacheType.Disk;
				return image;
			});
		}
	}
}
