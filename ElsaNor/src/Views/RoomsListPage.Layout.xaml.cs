/*
 * Builds the rooms list page in code: it registers converters and styles, lays out a vertical
 * scroll of date, room and person filters, an available-tonight switch and two room grids, and
 * overlays a calendar frame in the absolute layout. Controls bind by property name to the page's
 * binding context, while the calendar binds through its host's "Calendar" context.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Essentials;
using ElsaNor.Services;
using ElsaNor.Extensions;
using ElsaNor.Controls.Calendar;
using ElsaNor.Controls;
using ElsaNor.Converters;
using ElsaNor.Helpers;
using ElsaNor.Resources;
using ElsaNor.ViewModels;
using CalendarControl = ElsaNor.Controls.Calendar.Calendar;

namespace ElsaNor.Views
{
    public partial class RoomsListPage : BaseContentPage
    {
        public Frame CalendarContainer { get; set; }
        public CalendarControl Calendar { get; set; }

        private void InitializeComponent()
        {
            ControlTemplate = (ControlTemplate)LookupStaticResource("MainTemplate");

            var enumerableSourceVisibleConverter = new EnumerableSourceVisibleConverter();
            Resources.Add("EnumerableSourceVisibleConverter", enumerableSourceVisibleConverter);

            var buttonColorConverter = new BoolToObjectConverter<Color>
            {
                FalseObject = (Color)LookupStaticResource("ColorWhite"),
                TrueObject = (Color)LookupStaticResource("ColorPrimary")
            };
            Resources.Add("ButtonColorConverter", buttonColorConverter);

            var buttonBackgroundColorConverter = new BoolToObjectConverter<Color>
            {
                FalseObject = (Color)LookupStaticResource("ColorBlack"),
                TrueObject = (Color)LookupStaticResource("ColorWhite")
            };
            Resources.Add("ButtonBackgorundColorConverter", buttonBackgroundColorConverter);

            var pickerStyle = new Style(typeof(ExtendedPicker));
            pickerStyle.Setters.Add(new Setter { Property = Picker.FontFamilyProperty, Value = "NobelBook" });
            pickerStyle.Setters.Add(new Setter { Property = Picker.FontSizeProperty, Value = LookupStaticResource("FontSizeSmaller") });
            pickerStyle.Setters.Add(new Setter { Property = Picker.TextColorProperty, Value = LookupStaticResource("ColorSecondary") });
            pickerStyle.Setters.Add(new Setter { Property = ExtendedPicker.PaddingProperty, Value = new Thickness(13, 7, 13, 5) });
            pickerStyle.Setters.Add(new Setter { Property = ExtendedPicker.BorderWidthProperty, Value = 1.5f });
            pickerStyle.Setters.Add(new Setter
            {
                Property = Xamarin.Forms.PlatformConfiguration.iOSSpecific.Picker.UpdateModeProperty,
                Value = Xamarin.Forms.PlatformConfiguration.iOSSpecific.UpdateMode.WhenFinished
            });
            Resources.Add(pickerStyle);

            var notAvailableTitleStyle = new Style(typeof(Label));
            notAvailableTitleStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = LookupStaticResource("FontSizeBig") });
            notAvailableTitleStyle.Setters.Add(new Setter { Property = Label.CharacterSpacingProperty, Value = 1.5 });
            notAvailableTitleStyle.Setters.Add(new Setter { Property = Label.FontFamilyProperty, Value = "Nobel" });
            notAvailableTitleStyle.Setters.Add(new Setter { Property = VisualElement.OpacityProperty, Value = 1d });
            Resources.Add("NotAvailableTitle", notAvailableTitleStyle);

            var roomItemTemplate = CreateRoomTemplate();
            Resources.Add("roomItemTemplate", roomItemTemplate);

            var rootLayout = new AbsoluteLayout();

            var scrollView = new ScrollView
            {
                Margin = new Thickness(20, 20),
                Orientation = ScrollOrientation.Vertical
            };
            AbsoluteLayout.SetLayoutBounds(scrollView, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(scrollView, AbsoluteLayoutFlags.All);
            scrollView.Scrolled += Handle_Scrolled;

            var contentLayout = new StackLayout
            {
                Padding = new Thickness(0, 0, 0, 50),
                Spacing = 24
            };

            var filtersScrollView = new ScrollView { Orientation = ScrollOrientation.Horizontal };
            var filtersLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 8
            };

            var datesButton = new Button();
            datesButton.SetBinding(Button.BorderColorProperty, "HasDateSelected", converter: buttonColorConverter);
            datesButton.Clicked += Handle_Clicked;
            datesButton.Style = (Style)LookupStaticResource("ButtonSmallAlt");
            datesButton.SetBinding(Button.TextProperty, "DatesSelectedText");
            datesButton.SetBinding(Button.CommandProperty, "OpenCalendarCommand");
            datesButton.SetBinding(VisualElement.BackgroundColorProperty, "HasDateSelected", converter: buttonBackgroundColorConverter);
            datesButton.SetBinding(Button.TextColorProperty, "HasDateSelected", converter: buttonColorConverter);
            filtersLayout.Children.Add(datesButton);

            var roomsPicker = new ExtendedPicker();
            roomsPicker.SetBinding(Picker.TitleProperty, "RoomsText");
            roomsPicker.SetBinding(ExtendedPicker.BorderColorProperty, "SelectedRoom.Selected", converter: buttonColorConverter);
            roomsPicker.SetBinding(VisualElement.IsVisibleProperty, "RoomsFilter", converter: enumerableSourceVisibleConverter);
            roomsPicker.ItemDisplayBinding = new Binding("Label");
            roomsPicker.SetBinding(Picker.ItemsSourceProperty, "RoomsFilter");
            roomsPicker.SetBinding(Picker.SelectedItemProperty, "SelectedRoom", BindingMode.TwoWay);
            roomsPicker.SetBinding(VisualElement.BackgroundColorProperty, "SelectedRoom.Selected", converter: buttonBackgroundColorConverter);
            roomsPicker.SetBinding(Picker.TextColorProperty, "SelectedRoom.Selected", converter: buttonColorConverter);
            filtersLayout.Children.Add(roomsPicker);

            var personsPicker = new ExtendedPicker();
            personsPicker.SetBinding(Picker.TitleProperty, "PersonsText");
            personsPicker.SetBinding(ExtendedPicker.BorderColorProperty, "SelectedPerson.Selected", converter: buttonColorConverter);
            personsPicker.SetBinding(VisualElement.IsVisibleProperty, "PersonsFilter", converter: enumerableSourceVisibleConverter);
            personsPicker.ItemDisplayBinding = new Binding("Label");
            personsPicker.SetBinding(Picker.ItemsSourceProperty, "PersonsFilter");
            personsPicker.SetBinding(Picker.SelectedItemProperty, "SelectedPerson", BindingMode.TwoWay);
            personsPicker.SetBinding(VisualElement.BackgroundColorProperty, "SelectedPerson.Selected", converter: buttonBackgroundColorConverter);
            personsPicker.SetBinding(Picker.TextColorProperty, "SelectedPerson.Selected", converter: buttonColorConverter);
            filtersLayout.Children.Add(personsPicker);

            filtersScrollView.Content = filtersLayout;
            contentLayout.Children.Add(filtersScrollView);

            var availableTonightLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 12,
                HorizontalOptions = LayoutOptions.End
            };
            var availableTonightLabel = new Label { VerticalTextAlignment = TextAlignment.Center };
            availableTonightLabel.SetBinding(Label.TextProperty, "AvailableTonightText");
            availableTonightLayout.Children.Add(availableTonightLabel);
            var availableTonightSwitch = new Switch();
            availableTonightSwitch.SetBinding(Switch.IsToggledProperty, "AvailableTonightToggled", BindingMode.TwoWay);
            availableTonightLayout.Children.Add(availableTonightSwitch);
            contentLayout.Children.Add(availableTonightLayout);

            var noRoomAvailableLabel = new Label
            {
                HorizontalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            noRoomAvailableLabel.SetBinding(VisualElement.IsVisibleProperty, "HasAvailableRoom", converter: new BoolToObjectConverter<bool> { TrueObject = false, FalseObject = true });
            noRoomAvailableLabel.SetBinding(Label.TextProperty, "NoRoomAvailableText");
            contentLayout.Children.Add(noRoomAvailableLabel);

            var availableRoomsList = new GridList();
            availableRoomsList.SetValue(GridList.ColumnSpacingProperty, 25d);
            availableRoomsList.SetBinding(GridList.ItemsSourceProperty, "AvailableRooms");
            availableRoomsList.ItemTemplate = roomItemTemplate;
            availableRoomsList.SetValue(GridList.RowSpacingProperty, 64d);
            availableRoomsList.Triggers.Add(CreateLandscapeColumnsTrigger());
            contentLayout.Children.Add(availableRoomsList);

            var roomsNotAvailableLabel = new Label
            {
                Style = notAvailableTitleStyle,
                IsVisible = false
            };
            roomsNotAvailableLabel.SetBinding(Label.TextProperty, "RoomsNotAvailableText");
            var roomsNotAvailableTrigger = new MultiTrigger(typeof(Label));
            roomsNotAvailableTrigger.Conditions.Add(new BindingCondition
            {
                Binding = new Binding("UnavailableRooms", converter: enumerableSourceVisibleConverter),
                Value = "true"
            });
            roomsNotAvailableTrigger.Conditions.Add(new BindingCondition
            {
                Binding = new Binding("AvailableRooms", converter: enumerableSourceVisibleConverter),
                Value = "true"
            });
            roomsNotAvailableTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
            roomsNotAvailableLabel.Triggers.Add(roomsNotAvailableTrigger);
            contentLayout.Children.Add(roomsNotAvailableLabel);

            var unavailableRoomsList = new GridList();
            if (Device.Idiom == TargetIdiom.Phone)
                unavailableRoomsList.ColumnCount = 1;
            else if (Device.Idiom == TargetIdiom.Tablet)
                unavailableRoomsList.ColumnCount = 2;
            unavailableRoomsList.SetValue(GridList.ColumnSpacingProperty, 25d);
            unavailableRoomsList.SetBinding(GridList.ItemsSourceProperty, "UnavailableRooms");
            unavailableRoomsList.ItemTemplate = roomItemTemplate;
            unavailableRoomsList.SetValue(GridList.RowSpacingProperty, 64d);
            unavailableRoomsList.Triggers.Add(CreateLandscapeColumnsTrigger());
            contentLayout.Children.Add(unavailableRoomsList);

            scrollView.Content = contentLayout;
            rootLayout.Children.Add(scrollView);

            var calendarContainer = new Frame
            {
                StyleId = "CalendarContainer",
                Padding = new Thickness(0, 21, 0, 0),
                BackgroundColor = Color.White,
                BorderColor = (Color)LookupStaticResource("ColorLightGrey"),
                CornerRadius = 0f,
                HasShadow = false
            };
            AbsoluteLayout.SetLayoutBounds(calendarContainer, Device.Idiom == TargetIdiom.Phone
                ? new Rectangle(0, 0, 0, 0)
                : new Rectangle(0, -600, 400, 400));
            CalendarContainer = calendarContainer;

            var calendarLayout = new StackLayout();

            var calendarHost = new Frame();
            calendarHost.SetBinding(BindableObject.BindingContextProperty, "Calendar");
            CompressedLayout.SetIsHeadless(calendarHost, true);

            var calendar = new CalendarControl
            {
                StyleId = "Calendar",
                BorderColor = (Color)LookupStaticResource("ColorWhite"),
                DatesBackgroundColor = (Color)LookupStaticResource("ColorWhite"),
                DisabledBackgroundColor = (Color)LookupStaticResource("ColorWhite"),
                DisabledBorderColor = (Color)LookupStaticResource("ColorWhite"),
                EnableTitleMonthYearView = true,
                SelectedBorderColor = (Color)LookupStaticResource("ColorWhite"),
                SelectedTextColor = (Color)LookupStaticResource("ColorPrimary"),
                TitleLeftArrowTextColor = (Color)LookupStaticResource("ColorSecondary"),
                TitleRightArrowTextColor = (Color)LookupStaticResource("ColorSecondary"),
                HorizontalOptions = LayoutOptions.Center
            };
            calendar.SetValue(CalendarControl.BorderWidthProperty, 0);
            calendar.SetBinding(CalendarControl.DateCommandProperty, "SelectedDateCommand");
            calendar.SetValue(CalendarControl.DatesFontSizeProperty, 12d);
            calendar.SetValue(CalendarControl.DisabledBorderWidthProperty, 6);
            calendar.SetValue(CalendarControl.DisabledFontSizeProperty, 12d);
            calendar.SetValue(CalendarControl.FirstSelectedBackgroundImageProperty, new FileImageSource { File = "resource://ElsaNor.Resources.assets.ball_left.png" });
            calendar.SetValue(CalendarControl.LastSelectedBackgroundImageProperty, new FileImageSource { File = "resource://ElsaNor.Resources.assets.ball_right.png" });
            calendar.SetValue(CalendarControl.MultiSelectDatesProperty, true);
            calendar.SetBinding(CalendarControl.MinDateProperty, new Binding(".", source: DateTime.Today));
            calendar.SetValue(CalendarControl.SelectRangeProperty, true);
            calendar.SetValue(CalendarControl.SelectedBackgroundImageProperty, new FileImageSource { File = "resource://ElsaNor.Resources.assets.ball.png" });
            calendar.SetValue(CalendarControl.SelectedBorderWidthProperty, 0);
            calendar.SetBinding(CalendarControl.SelectedDatesProperty, "Dates", BindingMode.TwoWay);
            calendar.SetValue(CalendarControl.SelectedFontSizeProperty, 12d);
            calendar.SetValue(CalendarControl.SelectedRangeBackgroundImageProperty, new FileImageSource { File = "resource://ElsaNor.Resources.assets.selected.png" });
            calendar.SetBinding(CalendarControl.StartDayProperty, "StartDay");
            calendar.SetValue(CalendarControl.TitleLabelFontSizeProperty, 20d);
            calendar.SetValue(CalendarControl.WeekdaysFontAttributesProperty, FontAttributes.Bold);
            calendar.SetValue(CalendarControl.WeekdaysFontSizeProperty, 12d);
            calendar.SetValue(CalendarControl.WeekdaysShowProperty, true);
            Calendar = calendar;

            calendarHost.Content = calendar;
            calendarLayout.Children.Add(calendarHost);

            var calendarButtonsLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 21,
                HorizontalOptions = LayoutOptions.Center
            };

            var clearDatesButton = new Button();
            clearDatesButton.Clicked += Handle_Clicked_Clear;
            clearDatesButton.Style = (Style)LookupStaticResource("ButtonAltLightGrey");
            clearDatesButton.SetBinding(Button.TextProperty, "ClearDatesText");
            calendarButtonsLayout.Children.Add(clearDatesButton);

            var closeButton = new Button();
            closeButton.Clicked += Handle_Clicked;
            closeButton.SetBinding(Button.CommandProperty, "Calendar.ValidateDateCommand");
            closeButton.SetBinding(Button.TextProperty, "CloseText");
            calendarButtonsLayout.Children.Add(closeButton);

            calendarLayout.Children.Add(calendarButtonsLayout);
            calendarContainer.Content = calendarLayout;
            rootLayout.Children.Add(calendarContainer);

            Content = rootLayout;
        }

        private static DataTrigger CreateLandscapeColumnsTrigger()
        {
            // The grid gets three columns while the bound DeviceOrientation equals "Landscape".
            // When the trigger stops matching, the grid returns to its own column count.
            var trigger = new DataTrigger(typeof(GridList))
            {
                Binding = new Binding("DeviceOrientation"),
                Value = "Landscape"
            };
            trigger.Setters.Add(new Setter { Property = GridList.ColumnCountProperty, Value = 3 });
            return trigger;
        }

        /// <summary>
        /// Looks in the page's resources first, then in the application's. It returns null when
        /// neither holds the key.
        /// </summary>
        private object LookupStaticResource(string key)
        {
            if (Resources.TryGetValue(key, out var value))
                return value;
            var applicationResources = Application.Current?.Resources;
            if (applicationResources != null && applicationResources.TryGetValue(key, out value))
                return value;
            return null;
        }
    }
}
