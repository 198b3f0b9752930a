/*
 * A page whose compiled XAML layout is loaded by its constructor.
 */
using ElsaNor.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElsaNor.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ReviewsPage : BaseContentPage
	{
		public ReviewsPage()
		{
			// Controls named in the XAML are only set once this call runs.
			InitializeComponent();
		}
	}
}
