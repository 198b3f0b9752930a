/*
 * Code-behind for a XAML page built on BaseContentPage, whose markup is compiled at build time.
 */
using Akavache;
using Plugin.Multilingual;
using ElsaNor.Resources;
using ElsaNor.Services;
using ElsaNor.ViewModels;
using ElsaNor.Views.Generic;
using ElsaNor.Views.PreResa;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElsaNor.Views.Account
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OffersPage : BaseContentPage
    {
        public OffersPage()
        {
            // Builds the page from its XAML, so elements named in the markup are null until this
            // call returns.
            InitializeComponent();
        }
    }
}
