/*
 * Code-behind for a password page whose constructor only loads its XAML-declared layout.
 */
using Xamarin.Forms;

namespace ElsaNor.Views.Account.UserInfo
{
    public partial class PasswordPage : BaseContentPage
    {
        public PasswordPage()
        {
            InitializeComponent();
        }
    }
}
