/*
 * Builds an item template for booking images, where each item becomes a stack layout holding a
 * cached image that scales to fit.
 */
using FFImageLoading.Forms;
using ElsaNor.ViewModels.Account;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElsaNor.Views.Account
{
    [XamlFilePath("Views/Account/MyBookingsPage.xaml")]
    public partial class MyBookingsPage : BaseContentPage
    {
        private DataTemplate CreateBookingImageTemplate()
        {
            // The factory runs for each rendered item, so no view is shared between items.
            return new DataTemplate(() =>
            {
                var layout = new StackLayout();
                var image = new CachedImage
                {
                    Aspect = Aspect.AspectFit
                };
                // Binding to "." uses the item itself, so each bound item must be an image source
                // rather than an object holding one.
                image.SetBinding(CachedImage.SourceProperty, ".");
                layout.Children.Add(image);
                return layout;
            });
        }
    }
}
