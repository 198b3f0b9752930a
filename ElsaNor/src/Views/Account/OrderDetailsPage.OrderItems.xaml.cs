/*
 * Builds in code the visual tree for one entry of the order list: a two-column grid with a
 * fixed-height image row and five text rows, whose image, title, subtitle and detail labels bind
 * by property name to the item that becomes each cell's binding context. Colors, font sizes and
 * converters come from the application resource dictionary, and captions come from the translation
 * extension, so both must be ready before LoadDataTemplate runs.
 */
using FFImageLoading.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using ElsaNor.Globalization;

namespace ElsaNor.Views.Account
{
    public partial class OrderDetailsPage : BaseContentPage
    {
        // Item template of the order list
        private sealed partial class OrderItemTemplate
        {
            internal object[] parentValues;
            internal OrderDetailsPage root;

            /// <summary>
            /// Each call returns a new grid, so no control is shared between list entries; none of
            /// its bindings names a source, so they all resolve against the binding context the
            /// grid inherits.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var grid = new Grid { RowSpacing = 5d };
                // Column 0 is the only star column, so it takes all width left after column 1,
                // which is Auto and sized to the total and price labels.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2d, GridUnitType.Star) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                // The image row is fixed at 220 units on phones and 285 on any other idiom; the
                // five star rows below share the remaining height equally.
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(Device.Idiom == TargetIdiom.Phone ? 220d : 285d) });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

                // The casts unbox the resources, so ColorLightGrey must be stored as a Color and
                // FontSizeBig as a double, or an InvalidCastException is thrown.
                var imageFrame = new Frame
                {
                    Margin = new Thickness(0d, 0d, 0d, 10d),
                    Padding = new Thickness(10d),
                    BorderColor = (Color)GetResource("ColorLightGrey")
                };
                // With no row set, the frame stays in row 0 and spans both columns, filling the
                // fixed-height row.
                Grid.SetColumnSpan(imageFrame, 2);
                var image = new CachedImage();
                image.SetBinding(CachedImage.SourceProperty, "Image");
                // AspectFill fills the whole frame and crops any part of the image that overflows
                // it.
                image.Aspect = Aspect.AspectFill;
                imageFrame.Content = image;
                grid.Children.Add(imageFrame);

                var titleLabel = new Label
                {
                    HorizontalOptions = LayoutOptions.Center,
                    FontFamily = "Nobel",
                    FontSize = (double)GetResource("FontSizeBig")
                };
                Grid.SetRow(titleLabel, 1);
                Grid.SetColumnSpan(titleLabel, 2);
                titleLabel.SetBinding(Label.TextProperty, "Title");
                grid.Children.Add(titleLabel);

                var subTitleLabel = new Label { HorizontalOptions = LayoutOptions.Center };
                Grid.SetRow(subTitleLabel, 2);
                Grid.SetColumnSpan(subTitleLabel, 2);
                subTitleLabel.SetBinding(Label.TextProperty, "SubTitle");
                grid.Children.Add(subTitleLabel);

                // The quantity label sits in row 3, column 0 and has no visibility binding, so it
                // shows for every item.
                var quantityLabel = new Label();
                Grid.SetRow(quantityLabel, 3);
                var quantityText = new FormattedString();
                quantityText.Spans.Add(new Span { Text = Translate("OrderQuantity") });
                quantityText.Spans.Add(new Span { Text = " " });
                var quantitySpan = new Span { FontFamily = "Nobel" };
                quantitySpan.SetBinding(Span.TextProperty, "Quantity");
                quantityText.Spans.Add(quantitySpan);
                quantityLabel.FormattedText = quantityText;
                grid.Children.Add(quantityLabel);

                var formatLabel = new Label();
                Grid.SetRow(formatLabel, 4);
                // The format label's visibility comes from the converter's result for Format, so
                // this row can be hidden per item while the quantity row stays.
                formatLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("Format", converter: (IValueConverter)GetResource("StringNotNullOrEmptyBoolConverter")));
                var formatText = new FormattedString();
                formatText.Spans.Add(new Span { Text = Translate("OrderFormat") });
                formatText.Spans.Add(new Span { Text = " " });
                var formatSpan = new Span { FontFamily = "Nobel" };
                formatSpan.SetBinding(Span.TextProperty, "Format");
                formatText.Spans.Add(formatSpan);
                formatLabel.FormattedText = formatText;
                grid.Children.Add(formatLabel);

                var deliveryLabel = new Label();
                Grid.SetRow(deliveryLabel, 5);
                deliveryLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("DeliveryMethod", converter: (IValueConverter)GetResource("StringNotNullOrEmptyBoolConverter")));
                var deliveryText = new FormattedString();
                deliveryText.Spans.Add(new Span { Text = Translate("OrderDeliveryMethod") });
                deliveryText.Spans.Add(new Span { Text = " " });
                var deliverySpan = new Span { FontFamily = "Nobel" };
                deliverySpan.SetBinding(Span.TextProperty, "DeliveryMethod");
                deliveryText.Spans.Add(deliverySpan);
                deliveryLabel.FormattedText = deliveryText;
                grid.Children.Add(deliveryLabel);

                var totalLabel = new Label { HorizontalTextAlignment = TextAlignment.End };
                // Row 4 of column 1 is shared with the format label in column 0, so the caption
                // and price stack on the right beside the format and delivery lines.
                Grid.SetRow(totalLabel, 4);
                Grid.SetColumn(totalLabel, 1);
                totalLabel.Text = Translate("PropertyTotal");
                // The caption and the price below it both bind visibility to IsMultipleOrder, so
                // they appear or hide together.
                totalLabel.SetBinding(VisualElement.IsVisibleProperty, "IsMultipleOrder");
                grid.Children.Add(totalLabel);

                var priceLabel = new Label
                {
                    FontFamily = "Nobel",
                    HorizontalTextAlignment = TextAlignment.End
                };
                Grid.SetRow(priceLabel, 5);
                Grid.SetColumn(priceLabel, 1);
                priceLabel.SetBinding(Label.TextProperty, "FormattedPrice");
                priceLabel.SetBinding(VisualElement.IsVisibleProperty, "IsMultipleOrder");
                grid.Children.Add(priceLabel);

                return grid;
            }

            private static string Translate(string key)
            {
                // The extension is called directly with no service provider, and its result is
                // cast to string, so a non-string value would throw InvalidCastException.
                return (string)new TranslateExtension { Text = key }.ProvideValue(null);
            }

            private static object GetResource(string key)
            {
                // The dictionary indexer throws KeyNotFoundException when the key is absent, so
                // every key used above must be defined in the application resources.
                return Application.Current.Resources[key];
            }
        }
    }
}
