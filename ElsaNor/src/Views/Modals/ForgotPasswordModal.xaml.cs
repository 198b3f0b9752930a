/*
 * Code-behind for a page whose layout comes from XAML compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElsaNor.Views.Modals
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ForgotPasswordModal : BaseContentPage
    {
		/// <summary>
		/// Builds the XAML-declared controls; without this call the page stays empty.
		/// </summary>
		public ForgotPasswordModal() => InitializeComponent();
    }
}
