/*
 * Builds the tier-specific blocks of the subscription page in code. Each section builder returns a
 * StackLayout whose visibility is bound to one view-model flag. The builder fills it with
 * switches, value labels and a terms button, each bound by a path resolved against the
 * BindingContext inherited from the page. Two static helpers each create one bound control, so
 * every row is a plain binding with no event handlers.
 */
using ElsaNor.Helpers;
using ElsaNor.Models;
using ElsaNor.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElsaNor.Views.Account.UserInfo
{
    public partial class SubscriptionPage : BaseContentPage
    {
        private View CreateStandardSection()
        {
            var section = new StackLayout();
            // nameof yields only the property name, so the path resolves against whatever object
            // is the inherited BindingContext; the whole section hides while that flag is false.
            section.SetBinding(VisualElement.IsVisibleProperty, nameof(SubscriptionViewModel.IsUserStandard));

            // Dotted paths such as this one read the Subscription property of the binding context,
            // then the flag inside it.
            section.Children.Add(CreateToggle("Subscription.Newsletter"));
            section.Children.Add(CreateToggle("Subscription.Gift"));
            section.Children.Add(CreateToggle("Subscription.Instants"));
            section.Children.Add(CreateToggle("Subscription.Partner"));

            return section;
        }

        private View CreatePRSection()
        {
            var section = new StackLayout();
            section.SetBinding(VisualElement.IsVisibleProperty, nameof(SubscriptionViewModel.IsUserPR));

            section.Children.Add(CreateToggle("Subscription.Newsletter"));
            section.Children.Add(CreateToggle("Subscription.NewsletterPR"));
            section.Children.Add(CreateToggle("Subscription.Gift"));
            section.Children.Add(CreateToggle("Subscription.Instants"));
            section.Children.Add(CreateToggle("Subscription.Partner"));

            var termsButton = new Button();
            termsButton.SetBinding(Button.CommandProperty, nameof(SubscriptionViewModel.CGUProgrammePRCommand));
            section.Children.Add(termsButton);

            // Binds straight to a view-model property rather than going through Subscription.
            section.Children.Add(CreateToggle(nameof(SubscriptionViewModel.OptOutPR)));

            var optOutNotice = new StackLayout();
            // Follows the same OptOutPR value the switch above edits, so turning that switch on
            // shows this notice.
            optOutNotice.SetBinding(VisualElement.IsVisibleProperty, nameof(SubscriptionViewModel.OptOutPR));
            section.Children.Add(optOutNotice);

            return section;
        }

        private View CreateAmisSection()
        {
            var section = new StackLayout();
            section.SetBinding(VisualElement.IsVisibleProperty, nameof(SubscriptionViewModel.IsUserAmis));

            section.Children.Add(CreateToggle("Subscription.Newsletter"));
            section.Children.Add(CreateToggle("Subscription.NewsletterAmi"));
            section.Children.Add(CreateToggle("Subscription.Gift"));
            section.Children.Add(CreateToggle("Subscription.Instants"));
            section.Children.Add(CreateToggle("Subscription.Partner"));

            // Membership details shown as label text rather than as toggles.
            section.Children.Add(CreateValueLabel("Subscription.AmiId"));
            section.Children.Add(CreateValueLabel("Subscription.MemberSinceAMI"));
            section.Children.Add(CreateValueLabel("Subscription.EndDateAmi"));
            section.Children.Add(CreateValueLabel("Subscription.SponsorMemberAmi"));

            var termsButton = new Button();
            termsButton.SetBinding(Button.CommandProperty, nameof(SubscriptionViewModel.CGUProgrammeAmisCommand));
            section.Children.Add(termsButton);

            section.Children.Add(CreateToggle(nameof(SubscriptionViewModel.OptOutAMI)));

            return section;
        }

        private static Switch CreateToggle(string path)
        {
            var toggle = new Switch();
            // IsToggled binds two-way by default in Xamarin.Forms, so flipping the switch writes
            // back to the source property.
            toggle.SetBinding(Switch.IsToggledProperty, path);
            return toggle;
        }

        private static Label CreateValueLabel(string path)
        {
            var label = new Label();
            // Text binds one-way by default, so these labels only display the value.
            label.SetBinding(Label.TextProperty, path);
            return label;
        }
    }
}
