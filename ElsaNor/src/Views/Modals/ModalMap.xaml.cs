/*
 * Shows the bound MapViewModel's pins on MyMap, drawing them when the binding context is set and
 * again whenever the view model reports a change to Pins.
 */
using System.Linq;
using ElsaNor.Controls;
using ElsaNor.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElsaNor.Views.Modals
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ModalMap : BaseContentPage
    {
        public ModalMap()
        {
            InitializeComponent();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            if (BindingContext is MapViewModel viewModel)
            {
                viewModel.PropertyChanged += ViewModel_PropertyChanged;
                DrawMapPins();
            }
        }

        private void ViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Pins")
            {
                DrawMapPins();
            }
        }

        public void DrawMapPins()
        {
            // The direct cast needs BindingContext to be a MapViewModel; each call appends every
            // pin without first clearing MyMap.Pins.
            foreach (CustomPin customPin in ((MapViewModel)BindingContext).Pins)
            {
                MyMap.Pins.Add(customPin);
            }

            // Called once after all pins are added, not once per pin.
            MyMap.PinsChanged();
        }

        private void Handle_Clicked(object sender, System.EventArgs e)
        {
            // Only the map's first pin is clicked; nothing happens if there are no pins or the
            // first is not a CustomPin.
            if (MyMap.Pins.FirstOrDefault() is CustomPin customPin)
            {
                customPin.Click();
            }
        }
    }
}
