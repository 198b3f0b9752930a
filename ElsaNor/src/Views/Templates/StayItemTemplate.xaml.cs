/*
 * Grid subclass whose layout and children are declared in companion XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace ElsaNor.Views.Templates
{
    public partial class StayItemTemplate : Grid
    {
        public StayItemTemplate()
        {
            // Builds the XAML-declared children into this Grid.
            InitializeComponent();
        }
    }
}
