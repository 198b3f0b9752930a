/*
 * Supplies the data template that renders each hotel search result as a padded HotelItemTemplate
 * with no row or column spacing.
 */
using ElsaNor.Views.Templates;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElsaNor.Views
{

	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SearchResultPage : BaseContentPage
	{

		#region Methods
		private static DataTemplate CreateHotelItemTemplate()
		{
			// The factory builds a new view for each item the template renders.
			return new DataTemplate(() => new HotelItemTemplate
			{
				Padding = new Thickness(10),
				ColumnSpacing = 0,
				RowSpacing = 0
			});
		}
		#endregion
	}
}
