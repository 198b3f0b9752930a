/*
 * Brings the page's scroll view back to the top whenever the bound bookings view model reports a
 * change to its BookingTab property.
 */
using System;
using ElsaNor.ViewModels.Account;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElsaNor.Views.Account
{
    public partial class MyBookingsPage : BaseContentPage
    {
        public MyBookingsPage()
        {
            InitializeComponent();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            // The handler is attached only when the new binding context is a MyBookingsViewModel;
            // any other context gets no scroll reset.
            if (BindingContext is MyBookingsViewModel viewModel)
            {
                viewModel.PropertyChanged += ViewModel_PropertyChanged;
            }
        }

        void ViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Notifications for every other property are ignored.
            if (BindingContext is MyBookingsViewModel viewModel && e.PropertyName == nameof(MyBookingsViewModel.BookingTab))
            {
                InvokeOnMainThread(async () =>
                {
                    // The false argument jumps straight to (0, 0) without animation.
                    await Scroll.ScrollToAsync(0, 0, false);
                });
            }
        }
    }
}
