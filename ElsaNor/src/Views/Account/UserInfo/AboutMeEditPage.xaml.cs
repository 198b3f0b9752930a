/*
 * Code-behind for an edit page whose tap handler moves input focus to the civility picker declared
 * in the page's XAML.
 */
using ElsaNor.Controls;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElsaNor.Views.Account.UserInfo
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class AboutMeEditPage : BaseContentPage
    {
		public AboutMeEditPage ()
		{
			InitializeComponent ();
		}

        void HandleTapCivility(object sender, EventArgs e)
        {
            // The focus call goes through the base page's InvokeOnMainThread helper instead of
            // running directly in the tap handler.
            InvokeOnMainThread(() => 
            {
                CivilityPicker.Focus();
            });
        }
    }
}
