/*
 * Builds the room-preferences section of the stay preferences page in code as a vertical stack of
 * headers, bound checkbox rows, a select-all row and a favorite-moments list. Each factory only
 * sets relative binding paths and no BindingContext, so every path resolves against whatever
 * context the page's views inherit when this view is attached. CreateRoomPreferencesView calls the
 * static helpers in a fixed order, and that order is the on-screen order.
 */
using ElsaNor.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElsaNor.Views.Account
{
	public partial class StayPreferencesPage : BaseContentPage
	{
		/// <summary>
		/// Appends children top to bottom, so reordering these calls reorders the rows. Each header
		/// pairs a bold label with a dot whose visibility follows a boolean property.
		/// </summary>
		private View CreateRoomPreferencesView()
		{
			var layout = new StackLayout();

			// CreateOption takes the checkbox path first and the label path second, so the dotted
			// string is the checkbox's two-way path and the nameof value supplies the label text.
			layout.Children.Add(CreateOption("StayPreference.Room.SpecialRequests.SpecialNeedsOptionsPets", nameof(StayPreferencesViewModel.RoomPetFriendlyText)));

			layout.Children.Add(CreateHeader(nameof(StayPreferencesViewModel.PreferedBedding), nameof(StayPreferencesViewModel.SleepingHabitOneChecked)));
			layout.Children.Add(CreateOption("StayPreference.Room.SleepingHabit.SleepingHabitOptionsTwinBeds", nameof(StayPreferencesViewModel.TwinBed)));
			layout.Children.Add(CreateOption("StayPreference.Room.SleepingHabit.SleepingHabitOptionsLargeBed", nameof(StayPreferencesViewModel.LargeBed)));

			layout.Children.Add(CreateHeader(nameof(StayPreferencesViewModel.PreferToRelax), nameof(StayPreferencesViewModel.BathroomFacilitiesOneChecked)));
			layout.Children.Add(CreateOption("StayPreference.Room.BathroomHabit.BathroomFacilitiesOptionsShower", nameof(StayPreferencesViewModel.AShower)));
			layout.Children.Add(CreateOption("StayPreference.Room.BathroomHabit.BathroomFacilitiesOptionsBathtub", nameof(StayPreferencesViewModel.ABathtub)));

			layout.Children.Add(CreateHeader(nameof(StayPreferencesViewModel.RoomSpecificServiceText), nameof(StayPreferencesViewModel.SpecificRequestsOneCheched)));
			// Placed between the specific-services header and its three options, so it reads as
			// the control for that group.
			layout.Children.Add(CreateSelectAll());
			layout.Children.Add(CreateOption("StayPreference.Room.SpecificServices.SpecificServicesOptionsBabysitting", nameof(StayPreferencesViewModel.RoomBabySittingText)));
			layout.Children.Add(CreateOption("StayPreference.Room.SpecificServices.SpecificServicesOptionsTransferService", nameof(StayPreferencesViewModel.RoomTransferServiceText)));
			layout.Children.Add(CreateOption("StayPreference.Room.SpecificServices.SpecificServicesOptionsSecureParking", nameof(StayPreferencesViewModel.RoomSecureParkingText)));

			layout.Children.Add(CreateHeader(nameof(StayPreferencesViewModel.FavoriteMomentText), nameof(StayPreferencesViewModel.IsFavoriteMomentSelected)));
			layout.Children.Add(CreateFavoriteMoments());

			return layout;
		}

		/// <summary>
		/// Returns a horizontal row with a bold label bound to textPath and an 8 by 8 box shown
		/// only while checkedPath is true.
		/// </summary>
		private static View CreateHeader(string textPath, string checkedPath)
		{
			var label = new Label { FontAttributes = FontAttributes.Bold, VerticalOptions = LayoutOptions.Center };
			label.SetBinding(Label.TextProperty, textPath);

			var indicator = new BoxView { WidthRequest = 8, HeightRequest = 8, VerticalOptions = LayoutOptions.Center };
			indicator.SetBinding(VisualElement.IsVisibleProperty, checkedPath);

			return new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				Children = { label, indicator }
			};
		}

		/// <summary>
		/// Two-way binding writes user ticks back to checkedPath; the label is display only.
		/// </summary>
		private static View CreateOption(string checkedPath, string textPath)
		{
			var checkBox = new CheckBox();
			checkBox.SetBinding(CheckBox.IsCheckedProperty, checkedPath, BindingMode.TwoWay);

			var label = new Label { VerticalOptions = LayoutOptions.Center };
			label.SetBinding(Label.TextProperty, textPath);

			return new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				Children = { checkBox, label }
			};
		}

		private static View CreateSelectAll()
		{
			// InputTransparent lets taps pass through the checkbox to the container's gesture
			// recognizer, so the box reflects SpecificRequestsAllCheched one-way but never toggles
			// itself.
			var checkBox = new CheckBox { InputTransparent = true };
			checkBox.SetBinding(CheckBox.IsCheckedProperty, nameof(StayPreferencesViewModel.SpecificRequestsAllCheched), BindingMode.OneWay);

			var tap = new TapGestureRecognizer();
			// Any tap on the row runs SpecificRequestsCommand; the command is responsible for
			// changing the selection.
			tap.SetBinding(TapGestureRecognizer.CommandProperty, nameof(StayPreferencesViewModel.SpecificRequestsCommand));

			var container = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				Children = { checkBox }
			};
			container.GestureRecognizers.Add(tap);
			return container;
		}

		private static View CreateFavoriteMoments()
		{
			var selectLabel = new Label();
			selectLabel.SetBinding(Label.TextProperty, nameof(StayPreferencesViewModel.SelectText));

			// Hides the select prompt while IsFavoriteMomentSelected is true and restores it when
			// the value turns false, because the trigger's setter is undone.
			var selectedTrigger = new DataTrigger(typeof(Label))
			{
				Binding = new Binding(nameof(StayPreferencesViewModel.IsFavoriteMomentSelected)),
				Value = true
			};
			selectedTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = false });
			selectLabel.Triggers.Add(selectedTrigger);

			var moments = new StackLayout();
			BindableLayout.SetItemTemplate(moments, new DataTemplate(() =>
			{
				// Disabled and one-way, so these rows only display each item's Value and cannot be
				// changed here.
				var checkBox = new CheckBox { IsEnabled = false };
				checkBox.SetBinding(CheckBox.IsCheckedProperty, "Value", BindingMode.OneWay);

				var label = new Label { VerticalOptions = LayoutOptions.Center };
				label.SetBinding(Label.TextProperty, "Key");

				return new StackLayout
				{
					Orientation = StackOrientation.Horizontal,
					Children = { checkBox, label }
				};
			}));
			// One row per item in FavoriteMoments is generated from the template above, each
			// reading the item's Key and Value properties.
			moments.SetBinding(BindableLayout.ItemsSourceProperty, nameof(StayPreferencesViewModel.FavoriteMoments));

			return new StackLayout
			{
				Children = { selectLabel, moments }
			};
		}
	}
}
