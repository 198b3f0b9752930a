/*
 * Code-behind for a compiled XAML page built on a shared base page with fixed constructor options.
 */
using ElsaNor.ViewModels.Pages.Account;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElsaNor.Views.Account
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OffersPage : BaseContentPage
    {
        public OffersPage() : base(false, true, bindTitle: false)
        {
            // Builds the XAML-declared elements, which stay null until this runs.
            InitializeComponent();
            
        }
    }
}
