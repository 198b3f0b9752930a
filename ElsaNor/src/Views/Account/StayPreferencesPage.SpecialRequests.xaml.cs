/*
 * Builds the stay-preferences special-requests section in code: a tab carousel, a preferred-room
 * label, an "all" row, one checkbox row per room option and a pets checkbox, stacked vertically in
 * that order. Every binding resolves against the page's BindingContext, which is cast to
 * StayPreferencesViewModel. Option checkboxes bind two-way to flags under SpecialRequestsPath.
 * Labels take their text from view-model properties.
 */
using ElsaNor.Models.Account;
using ElsaNor.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElsaNor.Views.Account
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StayPreferencesPage : BaseContentPage
    {
        /// <summary>
        /// The trailing dot lets an option name be appended directly, giving for example
        /// "StayPreference.Room.SpecialRequests.SpecialNeedsOptionsPets".
        /// </summary>
        private const string SpecialRequestsPath = "StayPreference.Room.SpecialRequests.";

        /// <summary>
        /// Hides the base property with a typed view. A non-null context of another type makes the
        /// getter throw InvalidCastException.
        /// </summary>
        private new StayPreferencesViewModel BindingContext
        {
            get
            {
                return (StayPreferencesViewModel)base.BindingContext;
            }
            set
            {
                base.BindingContext = value;
            }
        }

        private View CreateSpecialRequestsView()
        {
            var tabs = new CarouselView();
            // Both bindings are two-way, so swiping the carousel writes the new position back to
            // the view model.
            tabs.SetBinding(ItemsView.ItemsSourceProperty, nameof(StayPreferencesViewModel.TabItems), BindingMode.TwoWay);
            tabs.SetBinding(CarouselView.PositionProperty, nameof(StayPreferencesViewModel.SeletectedTab), BindingMode.TwoWay);

            var preferedRoomLabel = new Label();
            preferedRoomLabel.SetBinding(Label.TextProperty, nameof(StayPreferencesViewModel.PreferedRoomText));

            var someCheckedIndicator = new BoxView();
            // Visible only while SpecialRequestsOneChecked is true, shown beside the "all"
            // checkbox.
            someCheckedIndicator.SetBinding(VisualElement.IsVisibleProperty, nameof(StayPreferencesViewModel.SpecialRequestsOneChecked));

            // InputTransparent passes taps to the row's recognizer. One-way binding means the box
            // only mirrors SpecialRequestsAllChecked and never writes it.
            var allCheckBox = new CheckBox { InputTransparent = true };
            allCheckBox.SetBinding(CheckBox.IsCheckedProperty, nameof(StayPreferencesViewModel.SpecialRequestsAllChecked), BindingMode.OneWay);

            var allLabel = new Label();
            allLabel.SetBinding(Label.TextProperty, nameof(StayPreferencesViewModel.AllOptionText));

            var allTap = new TapGestureRecognizer();
            allTap.SetBinding(TapGestureRecognizer.CommandProperty, nameof(StayPreferencesViewModel.SpecialRequestsCommand));

            var allRow = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children = { allCheckBox, someCheckedIndicator, allLabel }
            };
            // The whole row is the tap target, so tapping the label or the checkbox runs
            // SpecialRequestsCommand.
            allRow.GestureRecognizers.Add(allTap);

            var layout = new StackLayout { Children = { tabs, preferedRoomLabel, allRow } };
            // Each call appends one row beneath the "all" row, so the order of these calls is the
            // on-screen order.
            AddRoomOption(layout, nameof(SpecialRequests.SpecialNeedsOptionsWithView), nameof(StayPreferencesViewModel.RoomWithViewText));
            AddRoomOption(layout, nameof(SpecialRequests.SpecialNeedsOptionsBalconyTerrace), nameof(StayPreferencesViewModel.RoomWithBalconyText));
            AddRoomOption(layout, nameof(SpecialRequests.SpecialNeedsOptionsNoSmoking), nameof(StayPreferencesViewModel.RoomNonSmokerText));
            AddRoomOption(layout, nameof(SpecialRequests.SpecialNeedsOptionsSmokingAllowance), nameof(StayPreferencesViewModel.RoomSmokerText));
            AddRoomOption(layout, nameof(SpecialRequests.SpecialNeedsOptionsAdjoiningRooms), nameof(StayPreferencesViewModel.RoomAdjoiningRoomsText));
            AddRoomOption(layout, nameof(SpecialRequests.SpecialNeedsOptionsFirstFloor), nameof(StayPreferencesViewModel.RoomOnTheGroundFloorText));
            AddRoomOption(layout, nameof(SpecialRequests.SpecialNeedsOptionsDisabledAccessRoom), nameof(StayPreferencesViewModel.RoomDisableAccessRoomText));
            AddRoomOption(layout, nameof(SpecialRequests.SpecialNeedsOptionsCot), nameof(StayPreferencesViewModel.RoomWithBabyFacilitiesText));

            var petsCheckBox = new CheckBox();
            // Added without a label, straight into the stack rather than through AddRoomOption.
            petsCheckBox.SetBinding(CheckBox.IsCheckedProperty, SpecialRequestsPath + nameof(SpecialRequests.SpecialNeedsOptionsPets), BindingMode.TwoWay);
            layout.Children.Add(petsCheckBox);

            return layout;
        }

        /// <summary>
        /// Appends a horizontal row pairing a two-way checkbox bound to SpecialRequestsPath plus
        /// optionName with a label bound to textPath.
        /// </summary>
        private static void AddRoomOption(Layout<View> layout, string optionName, string textPath)
        {
            var checkBox = new CheckBox();
            checkBox.SetBinding(CheckBox.IsCheckedProperty, SpecialRequestsPath + optionName, BindingMode.TwoWay);

            var label = new Label();
            label.SetBinding(Label.TextProperty, textPath);

            layout.Children.Add(new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children = { checkBox, label }
            });
        }
    }
}
