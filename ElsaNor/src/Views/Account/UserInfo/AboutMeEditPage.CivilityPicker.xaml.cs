/*
 * Declares a private extended picker control field on the about-me edit page.
 */
namespace ElsaNor.Views.Account.UserInfo
{
    public partial class AboutMeEditPage : BaseContentPage
    {
        private global::ElsaNor.Controls.ExtendedPicker CivilityPicker;
    }
}
