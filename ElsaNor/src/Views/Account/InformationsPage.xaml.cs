/*
 * Account page code-behind whose layout comes from XAML.
 */
using Xamarin.Forms;

namespace ElsaNor.Views.Account
{
    public partial class InformationsPage : BaseContentPage
    {
        public InformationsPage()
        {
            // Loads the XAML-declared controls, which must happen before they are used.
            InitializeComponent();
        }
    }
}
