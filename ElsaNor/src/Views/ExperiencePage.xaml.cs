/*
 * Code-behind for a compiled XAML page based on BaseContentPage, whose constructor builds the
 * markup and then clears the busy state.
 */
using ElsaNor.Converters;
using ElsaNor.Services;
using ElsaNor.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Unity;
using FFImageLoading.Transformations;
using FFImageLoading.Svg.Forms;

namespace ElsaNor.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ExperiencePage : BaseContentPage
	{
		public ExperiencePage()
		{
            InitializeComponent();
            // Runs after InitializeComponent, so the page starts out not busy once its elements
            // exist.
            IsBusy = false;
		}
	}
}
