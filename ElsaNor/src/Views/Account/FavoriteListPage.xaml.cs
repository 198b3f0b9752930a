/*
 * Code-behind for a page derived from BaseContentPage, whose layout comes from its compiled XAML
 * markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using ElsaNor.Controls;
using ElsaNor.Converters;
using ElsaNor.Globalization;
using ElsaNor.ViewModels;
using ElsaNor.Views.Templates;

using FFImageLoading.Svg.Forms;

namespace ElsaNor.Views.Account
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FavoriteListPage : BaseContentPage
    {
        public FavoriteListPage()
        {
            // Builds the XAML-declared elements, so named elements read before this call would
            // still be null.
            InitializeComponent();
        }
    }
}
