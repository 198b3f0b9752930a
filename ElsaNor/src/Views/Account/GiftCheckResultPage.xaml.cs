/*
 * Page code-behind whose constructor only builds the page's XAML-declared layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace ElsaNor.Views.Account
{
	public partial class GiftCheckResultPage : BaseContentPage
	{

        public GiftCheckResultPage()
        {
            // Controls declared in the XAML exist only after this call returns.
            InitializeComponent();
        }
    }
}
