/*
 * Sets the profile page's visual state from its bound ProfileViewModel, choosing a state name from
 * the user's type on binding and again whenever IsBespokeShown changes. Tap handlers focus the
 * countries picker or scroll to the concierge content, with UI work run through
 * InvokeOnMainThread.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using ElsaNor.Controls;
using ElsaNor.ViewModels;
using Xamarin.Forms;

namespace ElsaNor.Views
{
    public partial class ProfilePage : BaseContentPage
    {
        public ProfilePage()
        {
            InitializeComponent();
        }

        void HandleTap(object sender, EventArgs e) =>
            InvokeOnMainThread(() => CountriesPicker.Focus());

        void HandleTapScroll(object sender, EventArgs e) =>
            InvokeOnMainThread(async () =>
            {
                await Task.Delay(50);
                await Scroll.ScrollToAsync(ConciergeContent, ScrollToPosition.End, true);
            });

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            if (BindingContext is ProfileViewModel viewModel) {
                viewModel.PropertyChanged += ProfilePage_PropertyChanged;
                UpdateVSMUserState(viewModel);
            }
        }

        void UpdateVSMUserState(ProfileViewModel viewModel)
        {
            // PR is checked before AMI, so a user for whom both checks return true gets PR; when
            // neither holds, the state is STANDARD.
            var state = viewModel.User.IsUserPR() ? "PR": viewModel.User.IsUserAmis() ? "AMI" : "STANDARD";

            // The background and gridPicker both receive the same state name, so each needs states
            // named PR, AMI and STANDARD.
            InvokeOnMainThread(() => {
                VisualStateManager.GoToState(background, state);
                gridPicker.GoToState(state);
            });
        }

        void ProfilePage_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (BindingContext is ProfileViewModel viewModel && e.PropertyName == nameof(viewModel.IsBespokeShown)) {
                UpdateVSMUserState(viewModel);
            }
        }
    }
}
