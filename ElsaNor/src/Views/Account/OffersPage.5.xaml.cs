using ElsaNor.Resources;
using ElsaNor.Services.Account;
using ElsaNor.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElsaNor.Views.Account
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OffersPage : BaseContentPage
    {
    }
}
