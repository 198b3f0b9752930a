/*
 * Builds the subscription section in code as a vertical stack of a switch, a label and a save
 * button. Each control is bound by property name to a SubscriptionViewModel member, and these
 * bindings resolve against the page's binding context.
 */
using ElsaNor.ViewModels;
using Xamarin.Forms;

namespace ElsaNor.Views.Account.UserInfo
{
    public partial class SubscriptionPage : BaseContentPage
    {
        private View CreateSubscriptionContent()
        {
            var optOutSwitch = new Switch();
            // TwoWay, so toggling the switch writes the new value back to OptOutAMI, and changes
            // in the view model move the switch.
            optOutSwitch.SetBinding(Switch.IsToggledProperty, nameof(SubscriptionViewModel.OptOutAMI), BindingMode.TwoWay);

            var messageLabel = new Label();
            messageLabel.SetBinding(Label.TextColorProperty, nameof(SubscriptionViewModel.MessageColor));
            messageLabel.SetBinding(Label.TextProperty, nameof(SubscriptionViewModel.Message));

            var saveButton = new Button();
            saveButton.SetBinding(Button.CommandProperty, nameof(SubscriptionViewModel.SaveCommand));

            return new StackLayout
            {
                Children = { optOutSwitch, messageLabel, saveButton }
            };
        }
    }
}
