using ElsaNor.Services.Localization;
using ElsaNor.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElsaNor.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class BeSpokePage : BaseContentPage
	{
	}
}
