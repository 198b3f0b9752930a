/*
 * Keeps the page's map in step with its StayDetailsViewModel: when the view model raises
 * PropertyChanged for Position, the map's pins are replaced by one hotel pin at that position,
 * labelled with the contact name. The handler is attached when the binding context changes or the
 * page appears, and detached when it disappears.
 */
using System;
using System.ComponentModel;
using ElsaNor.ViewModels.Account;
using ElsaNor.Controls;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace ElsaNor.Views.Account
{
    public partial class StayDetailsPage : BaseContentPage
    {
        public StayDetailsPage()
        {
            InitializeComponent();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            if (BindingContext is StayDetailsViewModel viewModel)
            {
                viewModel.PropertyChanged += ViewModel_PropertyChanged;
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            if (BindingContext is StayDetailsViewModel viewModel)
            {
                // Removing before adding leaves exactly one subscription, even when
                // OnBindingContextChanged has already attached the handler.
                viewModel.PropertyChanged -= ViewModel_PropertyChanged;
                viewModel.PropertyChanged += ViewModel_PropertyChanged;
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            if (BindingContext is StayDetailsViewModel viewModel)
            {
                // While the page is hidden, Position changes no longer touch the map; OnAppearing
                // reattaches the handler.
                viewModel.PropertyChanged -= ViewModel_PropertyChanged;
            }
        }

        void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Position")
            {
                if (BindingContext is StayDetailsViewModel viewModel)
                {
                    var pin = new CustomPin
                    {
                        PinType = Enum.CustomPinType.Hotel,
                        Position = viewModel.Position,
                        Label = viewModel.ContactInfo.Name
                    };
                    // Clearing first leaves a single pin after each Position change.
                    MyMap.Pins.Clear();
                    MyMap.Pins.Add(pin);
                    MyMap.PinsChanged();
                }
            }
        }

    }
}
