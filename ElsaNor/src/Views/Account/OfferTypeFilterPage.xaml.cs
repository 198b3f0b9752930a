using System;
using ElsaNor.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElsaNor.Views.Account
{
    /// <summary>
    /// Modal of OffersViewModel: the offer types to filter the offers by.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OfferTypeFilterPage : BaseContentPage
    {
        public OfferTypeFilterPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The view model's command takes the tap as a list would report it.
        /// </summary>
        private void OnOfferTypeTapped(object sender, EventArgs e)
        {
            var item = ((BindableObject)sender).BindingContext;
            (BindingContext as OffersViewModel)?.TappedOfferTypeFilterCommand.Execute(new ItemTappedEventArgs(null, item));
        }
    }
}
