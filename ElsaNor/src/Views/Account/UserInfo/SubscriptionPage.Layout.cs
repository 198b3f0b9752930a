/*
 * Builds the subscription page in code as one scrolling column. Each title, section and terms link
 * is bound to show only for its kind of member, and saving is done through an underlined tappable
 * label bound to SaveCommand.
 */
using ElsaNor.ViewModels;
using Xamarin.Forms;
using static ElsaNor.Views.LayoutParts;

namespace ElsaNor.Views.Account.UserInfo
{
    /// <summary>
    /// The page's content (SubscriptionViewModel): the pieces' standard, PR and Amis sections (each
    /// shown for its kind of member), the programme terms and the save part.
    /// </summary>
    public partial class SubscriptionPage
    {
        private void InitializeComponent()
        {
            ControlTemplate = (ControlTemplate)Application.Current.Resources["MainTemplate"];

            var page = new StackLayout { Padding = new Thickness(30, 20), Spacing = 10 };
            page.Children.Add(CreateTitle("SubscriptionsStandardTitle", nameof(SubscriptionViewModel.IsUserStandard)));
            page.Children.Add(CreateStandardSection());
            page.Children.Add(CreateTitle("SubscriptionsPRTitle", nameof(SubscriptionViewModel.IsUserPR)));
            page.Children.Add(CreatePRSection());
            page.Children.Add(CreateLink("SubscriptionsPRLegal", nameof(SubscriptionViewModel.CGUProgrammePRCommand), nameof(SubscriptionViewModel.IsUserPR)));
            page.Children.Add(CreateTitle("SubscriptionsAmiTitle", nameof(SubscriptionViewModel.IsUserAmis)));
            page.Children.Add(CreateAmisSection());
            page.Children.Add(CreateLink("SubscriptionsAmiSubscriptionLegal", nameof(SubscriptionViewModel.CGUProgrammeAmisCommand), nameof(SubscriptionViewModel.IsUserAmis)));
            page.Children.Add(CreateSubscriptionContent());
            page.Children.Add(CreateLink("SaveButton", nameof(SubscriptionViewModel.SaveCommand), null));

            Content = new ScrollView { Content = page };
        }

        private static Label CreateTitle(string key, string visiblePath)
        {
            // Throws if the FontSizeBig resource is missing or is not a double.
            var label = new Label { Text = Translate(key), FontSize = (double)Application.Current.Resources["FontSizeBig"] };
            label.SetBinding(IsVisibleProperty, visiblePath);
            return label;
        }

        private static Label CreateLink(string key, string commandPath, string visiblePath)
        {
            var label = new Label { Text = Translate(key), TextDecorations = TextDecorations.Underline };
            // A null path, as the save link passes, leaves the label always visible.
            if (visiblePath != null)
                label.SetBinding(IsVisibleProperty, visiblePath);
            var tap = new TapGestureRecognizer();
            tap.SetBinding(TapGestureRecognizer.CommandProperty, commandPath);
            label.GestureRecognizers.Add(tap);
            return label;
        }
    }
}
