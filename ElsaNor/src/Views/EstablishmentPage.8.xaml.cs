using ElsaNor.Utilities;
using ElsaNor.Utilities.Effects;
using ElsaNor.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Device = Xamarin.Forms.Device;

namespace ElsaNor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EstablishmentPage : BaseContentPage
    {
    }
}
