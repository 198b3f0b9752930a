/*
 * Builds in code a card for one add-on service: a frame with the primary border colour around a
 * two-row grid, whose labels bind to Title, FormattedPrice and Description on the frame's binding
 * context.
 */
using ElsaNor.ViewModels.Account;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElsaNor.Views.Account
{
    public partial class StayDetailsPage : BaseContentPage
    {
        private sealed partial class AddonServiceTemplate
        {
            internal object LoadDataTemplate()
            {
                // Bottom padding of 40 leaves extra space below the description.
                var frame = new Frame
                {
                    Padding = new Thickness(10, 10, 10, 40)
                };
                // A dynamic resource, so the border follows later changes to ColorPrimary.
                frame.SetDynamicResource(Frame.BorderColorProperty, "ColorPrimary");

                var grid = new Grid
                {
                    RowSpacing = 10,
                    ColumnSpacing = 10
                };
                // Row 0 sizes to the title and price, and row 1 fills the remaining height.
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
                // Column 0 stretches for the title, and column 1 sizes to the price.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

                var titleLabel = new Label();
                titleLabel.SetDynamicResource(Label.FontSizeProperty, "FontSizeSmall");
                titleLabel.SetBinding(Label.TextProperty, "Title");
                // With no row or column set, the title sits in row 0, column 0.
                grid.Children.Add(titleLabel);

                var priceLabel = new Label
                {
                    HorizontalTextAlignment = TextAlignment.End,
                    HorizontalOptions = LayoutOptions.End,
                    FontFamily = "Nobel"
                };
                Grid.SetColumn(priceLabel, 1);
                priceLabel.SetBinding(Label.TextProperty, "FormattedPrice");
                grid.Children.Add(priceLabel);

                var descriptionLabel = new Label();
                Grid.SetRow(descriptionLabel, 1);
                // Spans both columns, so the description uses the full width under the price.
                Grid.SetColumnSpan(descriptionLabel, 2);
                descriptionLabel.SetDynamicResource(Label.FontSizeProperty, "FontSizeSmaller");
                descriptionLabel.SetBinding(Label.TextProperty, "Description");
                grid.Children.Add(descriptionLabel);

                frame.Content = grid;
                return frame;
            }
        }
    }
}
