/*
 * Code-behind for a Grid-based template whose layout is declared in its XAML file.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Internals;
using FFImageLoading.Forms;
using ElsaNor.Controls;
using ElsaNor.Converters;
using ElsaNor.Globalization;
using ElsaNor.ViewModels;
using FFImageLoading.Svg.Forms;

namespace ElsaNor.Views.Templates
{
    public partial class HotelItemTemplate : Grid
    {
        public HotelItemTemplate()
        {
            // Builds the XAML-declared child views; without this call the grid stays empty.
            InitializeComponent();
        }
    }
}
