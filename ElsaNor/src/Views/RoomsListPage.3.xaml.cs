/*
 * Builds the rooms page in code, binding every control to view-model properties by name.
 */
using Xamarin.Essentials;
using Xamarin.Forms;
using ElsaNor.Helpers;
using ElsaNor.Services;
using ElsaNor.Themes;
using ElsaNor.ViewModels;

namespace ElsaNor.Views
{
    public partial class RoomsListPage : BaseContentPage
    {
        /// <summary>
        /// The calendar's bindings resolve against its own Calendar sub-model, since its
        /// BindingContext is rebound.
        /// </summary>
        private void InitializeComponent()
        {
            this.CalendarContainer = new Frame();
            this.Calendar = new ElsaNor.Controls.Calendar.Calendar();
            this.CalendarContainer.Content = this.Calendar;

            var picker = new Button();
            var clearDatesButton = new Button();
            var roomsPicker = new Picker();
            var personsPicker = new Picker();
            var availableTonightCheckbox = new MaterialCheckBox();
            var noAvailableRooms = new Label();
            var availableRoomsList = new ListView();
            var noRoomsNotAvailable = new Label();
            var unavailableRoomsList = new ListView();

            this.CalendarContainer.SetBinding(VisualElement.IsVisibleProperty,
                new Binding(nameof(RoomsPageViewModel.HasDateSelected)));

            picker.SetBinding(Button.TextProperty,
                new Binding(nameof(RoomsPageViewModel.DatesSelectedText)));
            picker.SetBinding(Button.CommandProperty,
                new Binding(nameof(RoomsPageViewModel.OpenCalendarCommand)));

            clearDatesButton.SetBinding(VisualElement.IsVisibleProperty,
                new Binding(nameof(RoomsPageViewModel.HasDateSelected)));

            roomsPicker.SetBinding(VisualElement.IsEnabledProperty,
                new Binding(nameof(RoomsPageViewModel.HasDateSelected)));
            roomsPicker.SetBinding(Picker.TitleProperty,
                new Binding(nameof(RoomsPageViewModel.RoomsText)));
            roomsPicker.SetBinding(Picker.SelectedIndexProperty,
                new Binding($"{nameof(RoomsPageViewModel.SelectedRoom)}.{nameof(FilterItemViewModel.Selected)}",
                    converter: new BoolToDoubleConverter()));
            roomsPicker.SetBinding(Picker.ItemsSourceProperty,
                nameof(RoomsPageViewModel.RoomsFilter));
            roomsPicker.SetBinding(Picker.SelectedItemProperty,
                nameof(RoomsPageViewModel.SelectedRoom));

            personsPicker.SetBinding(Picker.TitleProperty,
                new Binding(nameof(RoomsPageViewModel.PersonsText)));
            personsPicker.SetBinding(Picker.SelectedIndexProperty,
                new Binding($"{nameof(RoomsPageViewModel.SelectedPerson)}.{nameof(FilterItemViewModel.Selected)}",
                    converter: new BoolToDoubleConverter()));
            personsPicker.SetBinding(Picker.ItemsSourceProperty,
                nameof(RoomsPageViewModel.PersonsFilter));
            personsPicker.SetBinding(Picker.SelectedItemProperty,
                nameof(RoomsPageViewModel.SelectedPerson));

            availableTonightCheckbox.SetBinding(MaterialCheckBox.TextProperty,
                new Binding(nameof(RoomsPageViewModel.AvailableTonightText)));
            availableTonightCheckbox.SetBinding(MaterialCheckBox.CheckedProperty,
                new Binding(nameof(RoomsPageViewModel.AvailableTonightToggled),
                            mode:BindingMode.TwoWay));

            availableRoomsList.SetBinding(VisualElement.IsVisibleProperty,
                new Binding(nameof(RoomsPageViewModel.HasAvailableRoom)));

            noAvailableRooms.SetBinding(Label.TextProperty,
                new Binding(nameof(RoomsPageViewModel.NoRoomAvailableText)));

            availableRoomsList.SetBinding(ListView.ItemsSourceProperty,
                new Binding(nameof(RoomsPageViewModel.AvailableRooms)));

            noRoomsNotAvailable.SetBinding(Label.TextProperty,
                new Binding(nameof(RoomsPageViewModel.RoomsNotAvailableText)));

            unavailableRoomsList.SetBinding(ListView.ItemsSourceProperty,
                new Binding(nameof(RoomsPageViewModel.UnavailableRooms)));

            this.Calendar.SetBinding(BindableObject.BindingContextProperty,
                new Binding(nameof(RoomsPageViewModel.Calendar)));
            this.Calendar.SetBinding(ElsaNor.Controls.Calendar.Calendar.SelectedDateCommandProperty,
                new Binding(nameof(CalendarViewModel.SelectedDateCommand)));
            this.Calendar.SetBinding(ElsaNor.Controls.Calendar.Calendar.DatesProperty,
                new Binding(nameof(CalendarViewModel.Dates)));
            this.Calendar.SetBinding(ElsaNor.Controls.Calendar.Calendar.StartDayProperty,
                new Binding(nameof(CalendarViewModel.StartDay)));

            clearDatesButton.SetBinding(Button.TextProperty,
                new Binding(nameof(RoomsPageViewModel.ClearDatesText)));
            clearDatesButton.SetBinding(Button.CommandProperty,
                new Binding(nameof(RoomsPageViewModel.Calendar) + "." + nameof(CalendarViewModel.ValidateDateCommand)));

            this.Content = new Grid
            {
                Children =
                {
                    new ScrollView
                    {
                        Content = new StackLayout
                        {
                            Children =
                            {
                                picker,
                                roomsPicker,
                                personsPicker,
                                availableTonightCheckbox,
                                noAvailableRooms,
                                availableRoomsList,
                                noRoomsNotAvailable,
                                unavailableRoomsList
                            }
                        }
                    },
                    new StackLayout
                    {
                        Children =
                        {
                            this.CalendarContainer,
                            clearDatesButton
                        }
                    }
                }
            };
        }
    }
}
