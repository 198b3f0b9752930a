/*
 * Loads the page's markup at runtime, then binds the country picker field to the element named in
 * it.
 */
using ElsaNor.Controls;
using ElsaNor.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElsaNor.Views.Account
{
    public partial class ConnectionPage : BaseContentPage
    {
        private ExtendedPicker CountryPicker;

        private void __InitComponentRuntime()
        {
            global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(ConnectionPage));
            // This lookup must follow loading, since the named element exists only afterward.
            CountryPicker = this.FindByName<ExtendedPicker>("CountryPicker");
        }
    }
}
