/*
 * StackLayout control whose children are all defined in its XAML, compiled at build time.
 */
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElsaNor.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RoomPriceControl : StackLayout
    {
        public RoomPriceControl()
        {
            // Builds the XAML children; named elements are null until this runs.
            InitializeComponent();
        }
    }
}
