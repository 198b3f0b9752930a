/*
 * Builds the data template that renders each establishment in the offers list as a centred stack
 * layout holding a hotel item view, with a tap gesture that runs the item's EtablissementCommand;
 * width and margins depend on whether the device is a tablet or a phone.
 */
using ElsaNor.ViewModels;
using ElsaNor.Views.Templates;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ElsaNor.Controls;


namespace ElsaNor.Views.Account
{
    public partial class OffersPage : BaseContentPage
    {
        /// <summary>
        /// A new view tree is created each time the template is instantiated.
        /// </summary>
        private static DataTemplate CreateEstablishmentTemplate()
        {
            return new DataTemplate(() =>
            {
                var tapGesture = new TapGestureRecognizer();
                // The path is resolved against the bound list item, so each row fires its own
                // command.
                tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, "EtablissementCommand");

                // InputTransparent stops the hotel view from taking touches, so taps reach the
                // container's gesture.
                var hotelItem = new HotelItemTemplate
                {
                    Margin = new Thickness(0),
                    InputTransparent = true
                };

                // On phones -1 leaves the width unrequested so the item fills the row, while
                // tablets get a fixed 500-unit centred column.
                var container = new StackLayout
                {
                    WidthRequest = new OnIdiom<double> { Tablet = 500, Phone = -1 },
                    MinimumWidthRequest = new OnIdiom<double> { Tablet = 500, Phone = -1 },
                    HorizontalOptions = LayoutOptions.Center,
                    Margin = new OnIdiom<Thickness>
                    {
                        Tablet = new Thickness(0, 0, 0, 20),
                        Phone = new Thickness(10, 0, 10, 10)
                    }
                };
                container.GestureRecognizers.Add(tapGesture);
                container.Children.Add(hotelItem);

                return container;
            });
        }
	}
}
