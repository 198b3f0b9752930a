using ElsaNor.Resources.Strings;
using ElsaNor.ViewModels;
using ElsaNor.ViewModels.Account.UserInfo;
using System;
using Xamarin.Forms;
using ElsaNor.Controls;
using ElsaNor.Views.PublicProfile;
using ElsaNor.Models.Requests;
using ElsaNor.Controls.BaseControls;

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
            // Focusing the picker opens its selection dialog, and UI work like this must run on
            // the main thread.
            InvokeOnMainThread(() => {
                CivilityPicker.Focus();});
        }
    }
}
