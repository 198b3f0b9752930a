/*
 * Builds in code the item template for contributor cards on the magazine list page. Each card is a
 * fixed-width vertical stack holding a circular cached portrait, a name label and a job label, all
 * bound to a MagazineContributorViewModel. Styles and the image converter come from
 * FindStaticResource, which checks the page's resources before the application's.
 */
using FFImageLoading.Forms;
using FFImageLoading.Transformations;
using ElsaNor.Services;
using ElsaNor.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElsaNor.Views
{
    public partial class MagazineListPage : BaseContentPage
    {
        private DataTemplate CreateContributorTemplate()
        {
            // The factory runs once per item, so every card gets its own view tree, and its
            // bindings resolve against that item's BindingContext.
            return new DataTemplate(() =>
            {
                var contributorLayout = new StackLayout
                {
                    WidthRequest = 165,
                    HorizontalOptions = LayoutOptions.Fill
                };

                var tapGesture = new TapGestureRecognizer();
                // Binding by path lets a tap anywhere on the card run the tapped item's own
                // command.
                tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, nameof(MagazineContributorViewModel.ContributorTappedCommand));
                contributorLayout.GestureRecognizers.Add(tapGesture);

                var contributorImage = new CachedImage
                {
                    WidthRequest = 144,
                    HeightRequest = 144,
                    DownsampleToViewSize = true,
                    HorizontalOptions = LayoutOptions.Center
                };
                // The converter receives the Image value with "144" as its parameter, matching the
                // image's requested width and height.
                contributorImage.SetBinding(
                    CachedImage.SourceProperty,
                    new Binding(nameof(MagazineContributorViewModel.Image),
                    converter: (IValueConverter)FindStaticResource("BynderUrlConverter"),
                    converterParameter: "144"));
                contributorImage.Transformations.Add(new CircleTransformation
                {
                    BorderHexColor = "#A0A3A6",
                    BorderSize = 20
                });
                contributorLayout.Children.Add(contributorImage);

                var nameLabel = new Label
                {
                    Style = (Style)FindStaticResource("MagazineContributorName")
                };
                nameLabel.SetBinding(Label.TextProperty, nameof(MagazineContributorViewModel.Name));
                contributorLayout.Children.Add(nameLabel);

                var jobLabel = new Label
                {
                    Style = (Style)FindStaticResource("MagazineContributorJob")
                };
                jobLabel.SetBinding(Label.TextProperty, nameof(MagazineContributorViewModel.Job));
                contributorLayout.Children.Add(jobLabel);

                return contributorLayout;
            });
        }

        private object FindStaticResource(string key)
        {
            // A key found on the page takes priority; otherwise the application dictionary's
            // indexer is used, which throws if the key is absent there too.
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value;
            }

            return Application.Current.Resources[key];
        }
    }
}
