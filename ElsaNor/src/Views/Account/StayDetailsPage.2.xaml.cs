/*
 * Shows a stay's establishment by filling the cover image and map from the bound view model
 * whenever the page's context changes.
 */
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ElsaNor.Utilities;
using ElsaNor.ViewModels.Account;
using ElsaNor.Helpers;
using ElsaNor.Utilities.Extensions;

namespace ElsaNor.Views.Account
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StayDetailsPage : BaseContentPage
    {
        public StayDetailsPage()
        {
            InitializeComponent();
        }

        protected override void OnPageContextChanged()
        {
            // Both assignments are skipped unless the context is this view model with an
            // establishment set.
            if (BindingContext is StayDetailsViewModel viewModel && viewModel.Establishment is object)
            {
                // With no photos, FirstOrDefault gives null and the cover source becomes null.
                cover.Source = (viewModel.Establishment.Photos.FirstOrDefault())?.ImagePath;
                MyMap.Establishment = viewModel.Establishment;
            }

            base.OnPageContextChanged();
        }
    }
}
