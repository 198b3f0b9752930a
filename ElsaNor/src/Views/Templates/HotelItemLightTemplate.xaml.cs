/*
 * Grid whose content comes from paired XAML, compiled at build time and loaded on construction.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElsaNor.Views.Templates
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HotelItemLightTemplate : Grid
    {
        public HotelItemLightTemplate()
        {
            // Builds the children declared in the paired XAML; until then the grid is empty.
            InitializeComponent();
        }
    }
}
