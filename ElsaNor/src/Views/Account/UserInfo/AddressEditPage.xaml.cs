using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Microsoft.AppCenter.Analytics;
using Plugin.Multilingual;


using System.ComponentModel.DataAnnotations;

namespace ElsaNor.Views.Account.UserInfo
{
    public partial class AddressEditPage : BaseContentPage
    {
        /// <summary>
        /// Focusing a picker is what opens its selection list, so a tap on the country field lands
        /// here.
        /// </summary>
        private void HandleTapCountry(object sender, EventArgs e)
        {
			// Show Picker (for some reason CountryPicker.Focus() doesn't work)
			InvokeOnMainThread(() => CountryPicker.Focus());
        }

        private void HandleTapState(object sender, EventArgs e)
        {
			// Show Picker (for some reason StatePicker.Focus() doesn't work)
			InvokeOnMainThread(() => StatePicker.Focus());
        }

        public AddressEditPage()
        {
			// Creates CountryPicker and StatePicker from the XAML; the tap handlers depend on them
			// existing.
			InitializeComponent();
		}
    }
}
