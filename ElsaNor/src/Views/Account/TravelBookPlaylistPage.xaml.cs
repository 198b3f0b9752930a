/*
 * Code-behind for a page whose layout is declared in XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElsaNor.Views.Account
{
	public partial class TravelBookPlaylistPage : BaseContentPage
	{
		/// <summary>
		/// Builds the XAML-declared elements when the page is constructed.
		/// </summary>
		public TravelBookPlaylistPage() => InitializeComponent();
	}
}
