/*
 * Code-behind for a page whose layout is defined in XAML.
 */
using Xamarin.Forms.Xaml;

namespace ElsaNor.Views.Account
{
    [XamlFilePath("Views/Account/OrderDetailsPage.xaml")]
    public partial class OrderDetailsPage : BaseContentPage
    {
        /// <summary>
        /// Builds the XAML-defined layout when the page is constructed.
        /// </summary>
        public OrderDetailsPage() => InitializeComponent();
    }
}
