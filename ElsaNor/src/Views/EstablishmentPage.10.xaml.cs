using Xamarin.Forms;
using ElsaNor.Models;
using ElsaNor.ViewModels;
using ElsaNor.ViewModels.ChateauSearch;
using ElsaNor.Extensions;
using Plugin.Multilingual;

namespace ElsaNor.Views
{
    public partial class EstablishmentPage : BaseContentPage
    {
    }
}
