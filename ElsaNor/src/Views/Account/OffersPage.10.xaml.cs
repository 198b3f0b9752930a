using Newtonsoft.Json;
using ElsaNor.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElsaNor.Views.Account
{
    public partial class OffersPage : BaseContentPage
    {
    }
}
