/*
 * On phones, sends a MessagingCenter message when this page appears and a matching one when it
 * disappears, so a subscriber can change the allowed screen orientations while the gallery is
 * shown.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElsaNor.Views.Modals
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Gallery : BaseContentPage
    {
        public Gallery()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
			if (Device.Idiom == TargetIdiom.Phone)
			{
				MessagingCenter.Send<Gallery>(this, "allowLandScapePortrait");
			}
        }

		protected override void OnDisappearing()
		{
			base.OnDisappearing();
			if (Device.Idiom == TargetIdiom.Phone)
			{
				// Tablets and other idioms send neither message.
				MessagingCenter.Send<Gallery>(this, "preventLandScape");
			}
		}
	}
}
