/*
 * Code-behind for an edit page where tapping the civility area moves focus to the civility picker.
 */
using ElsaNor.ViewModels;
using System;
using Xamarin.Forms;
using ElsaNor.Controls;

namespace ElsaNor.Views.Account.UserInfo
{
    public partial class AboutMyFamilyEditPage : BaseContentPage
    {
        public AboutMyFamilyEditPage()
        {
            InitializeComponent();
        }

        void HandleTapCivility(object sender, EventArgs e)
        {           
            // Focus is set on the main thread, because UI controls must only be changed there.
            InvokeOnMainThread(() => {
                CivilityPicker.Focus();});
        }
    }
}
