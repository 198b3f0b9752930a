/*
 * Xamarin.Forms page whose constructor only builds the layout declared in its XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElsaNor.Views.Account
{
	public partial class HomeConnectionPage : BaseContentPage
	{
		public HomeConnectionPage()
		{
			InitializeComponent();
		}
	}
}
