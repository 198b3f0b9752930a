using FFImageLoading.Forms;
using ElsaNor.Controls;
using ElsaNor.Enum;
using ElsaNor.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElsaNor.Views.Account
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OffersPage : BaseContentPage
    {
    }
}
