/*
 * Code-behind for a page of stay preference pickers, where each tap handler moves focus to one
 * picker so it opens for editing. The constructor builds the XAML layout that defines those
 * pickers.
 */
using System;
using ElsaNor.Models;
using ElsaNor.ViewModels.Account;
using ElsaNor.ViewModels;
using ElsaNor.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElsaNor.Views.Account
{
    public partial class StayPreferencesPage : BaseContentPage
    {
        #region Event Handlers/Handelrs

        void HandleTapFavoriteMoment(object sender, System.EventArgs e)
        {
            // Focus is a UI call, so it is queued onto the main thread in case the tap event
            // arrives on another thread.
            InvokeOnMainThread(() =>
            {
                // Start editing
                FavoriteMomentPicker.Focus();
            });
        }

        void HandleTapBreakfastPreference(object sender, System.EventArgs e)
        {
            InvokeOnMainThread(() =>
            {
                // Start editing
                BreakfastPreferencePicker.Focus();
            });
        }

        void HandleTapCuisinePreference(object sender, System.EventArgs e)
        {
            InvokeOnMainThread(() =>
            {
                // Start editing
                CuisinePreferencePicker.Focus();
            });
        }

        void HandleTapCulinaryPreference(object sender, System.EventArgs e)
        {
            InvokeOnMainThread(() =>
            {
                // Start editing
                CulinaryPreferencePicker.Focus();
            });
        }
        #endregion

        public StayPreferencesPage()
        {
            // Must run before any handler, since it assigns the picker fields that the handlers
            // focus.
            InitializeComponent();
        }
    }
}
