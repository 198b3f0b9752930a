using ElsaNor.Helpers;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElsaNor.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ReviewsPage : BaseContentPage
	{
	}
}
