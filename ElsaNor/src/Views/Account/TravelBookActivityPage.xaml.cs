/*
 * Shows map pins for a travel book entry whenever the page's binding context becomes a
 * TravelBookDetailsViewModel. The map gets a hotel pin at the establishment's position, labelled
 * with the name, and an unlabelled cultural pin at the activity's position.
 */
using ElsaNor.Controls;
using ElsaNor.Enum;
using ElsaNor.Resources;
using ElsaNor.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElsaNor.Views.Account {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TravelBookActivityPage : BaseContentPage {
        public TravelBookActivityPage() {
            this.InitializeComponent();
        }

        protected override void OnBindingContextChanged() {
            base.OnBindingContextChanged();

            // Any other binding context, including null, leaves the existing pins as they were.
            if (this.BindingContext is TravelBookDetailsViewModel vm) {
                var pin = new CustomPin {
                    PinType = CustomPinType.Hotel,
                    Position = vm.EtabPosition,
                    Label = vm.Name
                };
                
                var activityPin = new CustomPin {
                    PinType = CustomPinType.Cultural,
                    Position = vm.Position,
                    Label = string.Empty
                };

                // Clearing first stops pins from an earlier view model piling up when the context
                // changes again.
                this.MyMap.Pins.Clear();
                this.MyMap.Pins.Add(activityPin);
                this.MyMap.Pins.Add(pin);
                // Called after both pins are added, so it runs on the complete set.
                this.MyMap.PinsChanged();
            }

        }

    }
}
