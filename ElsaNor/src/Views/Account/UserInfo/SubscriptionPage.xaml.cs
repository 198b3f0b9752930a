/*
 * Code-behind for a XAML page deriving from BaseContentPage that loads its markup.
 */
using Xamarin.Forms.Xaml;
namespace ElsaNor.Views.Account.UserInfo {
    [XamlFilePath("Views/Account/UserInfo/SubscriptionPage.xaml")]
    public partial class SubscriptionPage : BaseContentPage {
        public SubscriptionPage() {
            // Builds the XAML-declared elements; named elements are unusable before this call.
            InitializeComponent();
        }
    }
}
