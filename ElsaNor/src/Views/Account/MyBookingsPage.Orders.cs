/*
 * Builds, in code, the card for each order in the bookings list: a framed picture carousel, a
 * title and subtitle, four caption-and-value lines and a details button. Each part binds by
 * property name to an OrderLightViewModel. CreateOrderLine joins a translated caption and a bound
 * value in one label, and drives the label's visibility through NotNullBoolConverter on that same
 * value.
 */
using ElsaNor.Converters;
using ElsaNor.Globalization;
using ElsaNor.ViewModels.Account;
using Xamarin.Forms;

namespace ElsaNor.Views.Account
{
    public partial class MyBookingsPage
    {
        /// <summary>
        /// The order card (OrderLightViewModel): picture carousel, title, order lines and the details button.
        /// </summary>
        private DataTemplate CreateOrderItemTemplate()
        {
            // The factory runs for each item the list creates, so every card gets its own
            // controls, bound to that item's view model.
            return new DataTemplate(() =>
            {
                var card = new StackLayout { Spacing = 15 };

                // Any idiom other than phone gets the taller carousel, 285 instead of 220.
                var images = new CarouselView { HeightRequest = Device.Idiom == TargetIdiom.Phone ? 220 : 285, ItemTemplate = CreateBookingImageTemplate() };
                images.SetBinding(ItemsView.ItemsSourceProperty, nameof(OrderLightViewModel.Images));
                // The frame draws a light grey border with 10 units of padding around the
                // pictures.
                card.Children.Add(new Frame { Padding = 10, BorderColor = (Color)Application.Current.Resources["ColorLightGrey"], Content = images });

                var title = new Label { FontFamily = "Nobel", FontSize = (double)Application.Current.Resources["FontSizeBig"] };
                title.SetBinding(Label.TextProperty, nameof(OrderLightViewModel.Title));
                card.Children.Add(title);

                var subTitle = new Label();
                subTitle.SetBinding(Label.TextProperty, nameof(OrderLightViewModel.SubTitle));
                card.Children.Add(subTitle);

                // The format {0:d} writes the order date in the current culture's short date
                // pattern.
                card.Children.Add(CreateOrderLine("OrderDate", nameof(OrderLightViewModel.OrderDate), "{0:d}"));
                // The caption keys are resource names, translated when the card is built.
                card.Children.Add(CreateOrderLine("OrderQuantity", nameof(OrderLightViewModel.Quantity), null));
                card.Children.Add(CreateOrderLine("OrderAmount", nameof(OrderLightViewModel.FormattedTotalPrice), null));
                card.Children.Add(CreateOrderLine("OrderFormat", nameof(OrderLightViewModel.Format), null));

                // The text is translated and upper-cased once, when the card is built, and is not
                // bound afterwards.
                var details = new Button { HeightRequest = 50, HorizontalOptions = LayoutOptions.Center, Text = new TranslateExtension { Text = "PropertySeeDetailCta", ToUpper = true }.ProvideValue(null) as string };
                details.SetBinding(Button.CommandProperty, nameof(OrderLightViewModel.SeeDetailsCommand));
                card.Children.Add(details);
                return card;
            });
        }

        /// <summary>
        /// "Caption value"; the line hides itself while the value is empty.
        /// </summary>
        private static Label CreateOrderLine(string captionKey, string path, string stringFormat)
        {
            var value = new Span();
            // The format applies only to this value span; a null format leaves the value's text as
            // it is.
            value.SetBinding(Span.TextProperty, path, stringFormat: stringFormat);
            var text = new FormattedString();
            // The trailing space keeps the caption apart from the value span that follows it.
            text.Spans.Add(new Span { Text = new TranslateExtension { Text = captionKey }.ProvideValue(null) + " " });
            text.Spans.Add(value);

            var line = new Label { FormattedText = text };
            // Visibility binds to the same path as the value, so the line appears and disappears
            // as that property changes.
            line.SetBinding(IsVisibleProperty, path, converter: new NotNullBoolConverter());
            return line;
        }
    }
}
