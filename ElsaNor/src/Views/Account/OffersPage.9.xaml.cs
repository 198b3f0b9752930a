/*
 * Sets up the offers page with a localized title and builds a data template that shows each offer
 * type as a cell of four stacked labels bound to that item's name, descriptions and offer-count
 * text.
 */
using ElsaNor.Controls;
using ElsaNor.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElsaNor.Views.Account
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OffersPage : BaseContentPage
    {
        public OffersPage()
        {
            InitializeComponent();

            // Assigned after InitializeComponent, so this title replaces any title set while the
            // XAML loads.
            Title = AppResources.ActionButtonMyOffers;
        }

        private DataTemplate CreateOfferTypeTemplate()
        {
            // The factory runs for each cell created, so every cell gets its own label instances.
            return new DataTemplate(() =>
            {
                var nameLabel = new Label();
                nameLabel.SetBinding(Label.TextProperty, nameof(OfferTypeViewModel.Name));

                var descriptionLabel = new Label();
                descriptionLabel.SetBinding(Label.TextProperty, nameof(OfferTypeViewModel.Description));

                var subDescriptionLabel = new Label();
                subDescriptionLabel.SetBinding(Label.TextProperty, nameof(OfferTypeViewModel.SubDescription));

                var offerCountLabel = new Label();
                offerCountLabel.SetBinding(Label.TextProperty, nameof(OfferTypeViewModel.NbOfferText));

                var layout = new StackLayout
                {
                    Children =
                    {
                        nameLabel,
                        descriptionLabel,
                        subDescriptionLabel,
                        offerCountLabel
                    }
                };
                // The "." path binds the layout to the cell's own binding context, the offer type
                // item, so the label paths resolve against it.
                layout.SetBinding(BindableObject.BindingContextProperty, ".");

                return new ViewCell { View = layout };
            });
        }
    }
}
