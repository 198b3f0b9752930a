/*
 * Event handler that gives keyboard focus to the country picker on the connection page.
 */
using System;
using Xamarin.Forms;

using ElsaNor.Controls;

namespace ElsaNor.Views.Account
{
    public partial class ConnectionPage : BaseContentPage
    {
        void HandleTapCountry(object sender, System.EventArgs e)
		{
			InvokeOnMainThread(() => CountryPicker.Focus());
		}
    }
}
