/*
 * Builds the address form in code and binds each control to view-model properties by name; entries
 * and pickers turn MistyRose while their bound error flag is true.
 */
using ElsaNor.Controls;
using ElsaNor.ViewModels;
using Xamarin.Forms;

namespace ElsaNor.Views.Account.UserInfo
{
	public partial class AddressEditPage : BaseContentPage
	{
		private ExtendedPicker CountryPicker;
		/// <summary>
		/// Shown and enabled only while IsCountrySelected is true.
		/// </summary>
		private ExtendedPicker StatePicker;

		private void InitializeComponent()
		{
			var personalSwitch = new Switch();
			personalSwitch.SetBinding(Switch.IsToggledProperty, nameof(AddressEditViewModel.OptionPersonalChecked), BindingMode.TwoWay);

			var professionalSwitch = new Switch();
			professionalSwitch.SetBinding(Switch.IsToggledProperty, nameof(AddressEditViewModel.OptionProfessionalChecked), BindingMode.TwoWay);

			var address1Entry = CreateEntry(nameof(AddressEditViewModel.Address1), nameof(AddressEditViewModel.IsAddress1OnError));
			var address2Entry = CreateEntry(nameof(AddressEditViewModel.Address2), nameof(AddressEditViewModel.IsAddress2OnError));
			var zipCodeEntry = CreateEntry(nameof(AddressEditViewModel.ZipCode), nameof(AddressEditViewModel.IsZipCodeOnError));
			var cityEntry = CreateEntry(nameof(AddressEditViewModel.City), nameof(AddressEditViewModel.IsCityOnError));

			CountryPicker = new ExtendedPicker();
			CountryPicker.SetBinding(Picker.ItemsSourceProperty, nameof(AddressEditViewModel.Countries));
			CountryPicker.SetBinding(Picker.SelectedItemProperty, nameof(AddressEditViewModel.SelectedCountry), BindingMode.TwoWay);
			AddErrorTrigger(CountryPicker, nameof(AddressEditViewModel.IsCountryOnError));

			StatePicker = new ExtendedPicker();
			StatePicker.SetBinding(IsVisibleProperty, nameof(AddressEditViewModel.IsCountrySelected));
			StatePicker.SetBinding(IsEnabledProperty, nameof(AddressEditViewModel.IsCountrySelected));
			StatePicker.SetBinding(Picker.ItemsSourceProperty, nameof(AddressEditViewModel.States));
			StatePicker.SetBinding(Picker.SelectedItemProperty, nameof(AddressEditViewModel.SelectedState), BindingMode.TwoWay);
			AddErrorTrigger(StatePicker, nameof(AddressEditViewModel.IsStateOnError));

			var messageLabel = new Label();
			messageLabel.SetBinding(Label.TextProperty, nameof(AddressEditViewModel.Message));

			var updateButton = new Button();
			updateButton.SetBinding(Button.CommandProperty, nameof(AddressEditViewModel.UpdateAddressCommand));

			Content = new ScrollView
			{
				Content = new StackLayout
				{
					Padding = 20,
					Children =
					{
						personalSwitch,
						professionalSwitch,
						address1Entry,
						address2Entry,
						zipCodeEntry,
						cityEntry,
						CountryPicker,
						StatePicker,
						messageLabel,
						updateButton
					}
				}
			};
		}

		private static Entry CreateEntry(string textPath, string errorPath)
		{
			var entry = new Entry();
			entry.SetBinding(Entry.TextProperty, textPath, BindingMode.TwoWay);
			AddErrorTrigger(entry, errorPath);
			return entry;
		}

		private static void AddErrorTrigger(View view, string errorPath)
		{
			// Uses the view's runtime type as the trigger target, so one helper serves both
			// entries and pickers.
			var errorTrigger = new DataTrigger(view.GetType())
			{
				Binding = new Binding(errorPath),
				Value = true
			};
			errorTrigger.Setters.Add(new Setter { Property = BackgroundColorProperty, Value = Color.MistyRose });
			view.Triggers.Add(errorTrigger);
		}
	}
}
