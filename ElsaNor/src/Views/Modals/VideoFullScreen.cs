/*
 * Plays a video full screen. On appearing, the page sends "forceLandScape" and starts both the
 * spinner and the MediaElement found inside videoPlayer. On disappearing, it sends
 * "preventLandScape" on phones and "allowLandScapePortrait" on other idioms.
 */
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ElsaNor.ViewModels;
using ElsaNor.Controls;

namespace ElsaNor.Views.Modals
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class VideoFullScreen : BaseContentPage
	{
        public VideoFullScreen()
		{
			InitializeComponent();
        }

        protected override void OnAppearing()
        {

            MessagingCenter.Send(this, "forceLandScape");

            base.OnAppearing();

            // The lookup gives null when no child of that name and type exists, so the spinner
            // step is skipped rather than throwing.
            var activityIndicator = videoPlayer.FindByName("activityIndicator") as ActivityIndicator;
            if (activityIndicator != null)
            {
                activityIndicator.IsRunning = true;
                activityIndicator.IsEnabled = true;
            }

            (videoPlayer.FindByName("videoPlayer") as MediaElement)?.Play();

        }

        protected override void OnDisappearing()
        {

            base.OnDisappearing();

            if (Device.Idiom == TargetIdiom.Phone) MessagingCenter.Send(this, "preventLandScape");
            else MessagingCenter.Send(this, "allowLandScapePortrait");

        }
    }
}
