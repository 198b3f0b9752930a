/*
 * Base page for the app's screens. It hides the navigation bar, sets a white background and the
 * iOS safe area, and passes appearing and disappearing events to a PageViewModel binding context.
 */
using System;
using ElsaNor.Services;
using ElsaNor.ViewModels;

using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Essentials;

namespace ElsaNor
{
    public class BaseContentPage : ContentPage
    {
        public BaseContentPage()
        {
            Xamarin.Forms.NavigationPage.SetHasNavigationBar(this, false);
            BackgroundColor = Color.White;
            On<Xamarin.Forms.PlatformConfiguration.iOS>().SetUseSafeArea(true);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Base runs first. Pages whose binding context is not a PageViewModel skip the
            // forwarding.
            if (BindingContext is PageViewModel viewModel)
                viewModel.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            if (BindingContext is PageViewModel viewModel)
                viewModel.OnDisappearing();
        }

        public virtual void Cleanup() { }

        public void InvokeOnMainThread(System.Action action)
        {
            // Runs the action inline on the UI thread; otherwise it is queued, so the caller does
            // not wait for it.
            if (MainThread.IsMainThread)
                action();
            else
                Device.BeginInvokeOnMainThread(action);
        }
    }
}
