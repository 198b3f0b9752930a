/*
 * Code-behind for a StackLayout whose content comes from build-time compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElsaNor.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RoomControl : StackLayout
    {
        public RoomControl()
        {
            // Creates the views declared in the paired XAML; without it the layout stays empty.
            InitializeComponent();
        }

    }
}
