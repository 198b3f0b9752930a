/*
 * Builds the digital passport page in code: filter buttons and counters form the list header, a
 * map button floats over the item list, and a calendar panel sits in the same absolute layout, all
 * bound to the view model.
 */
using System.Collections.Generic;
using FFImageLoading.Svg.Forms;
using ElsaNor.Controls;
using ElsaNor.Converters;
using ElsaNor.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using CalendarControl = ElsaNor.Controls.Calendar.Calendar;

namespace ElsaNor.Views.Account
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DigitalPassportPage : BaseContentPage
    {
		private CollectionView scroll;
		private CalendarControl Calendar;
		private Frame CalendarContainer;

		private void InitializeComponent()
		{
			ControlTemplate = GetResource<ControlTemplate>("MainTemplate");

			var stringNotNullOrEmptyBoolConverter = new StringNotNullOrEmptyBoolConverter();
			var enumerableSourceVisibleConverter = new EnumerableSourceVisibleConverter();
			Resources.Add("StringNotNullOrEmptyBoolConverter", stringNotNullOrEmptyBoolConverter);
			Resources.Add("EnumerableSourceVisibleConverter", enumerableSourceVisibleConverter);

			var buttonBackgroundColorConverter = new BoolToObjectConverter<Color>
			{
				FalseObject = GetResource<Color>("ColorBlack"),
				TrueObject = GetResource<Color>("ColorWhite")
			};
			Resources.Add("ButtonBackgroundColorConverter", buttonBackgroundColorConverter);

			var buttonColorConverter = new BoolToObjectConverter<Color>
			{
				FalseObject = GetResource<Color>("ColorWhite"),
				TrueObject = GetResource<Color>("ColorPrimary")
			};
			Resources.Add("ButtonColorConverter", buttonColorConverter);

			var buttonFilter = new Style(typeof(Button))
			{
				BasedOn = GetResource<Style>("ButtonSmall")
			};
			Resources.Add("ButtonFilter", buttonFilter);

			var layout = new AbsoluteLayout
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand
			};

			// Filter buttons
			var datesButton = new Button
			{
				Style = buttonFilter,
				BorderWidth = 1.5
			};
			datesButton.SetBinding(VisualElement.BackgroundColorProperty, new Binding("HasDateSelected", converter: buttonBackgroundColorConverter));
			datesButton.SetBinding(Button.BorderColorProperty, new Binding("HasDateSelected", converter: buttonColorConverter));
			datesButton.SetBinding(Button.TextColorProperty, new Binding("HasDateSelected", converter: buttonColorConverter));
			datesButton.Clicked += Calendar_Btn_Clicked;
			datesButton.SetBinding(Button.CommandProperty, "OpenCalendarCommand");
			datesButton.SetBinding(Button.TextProperty, "DatesSelectedText");

			var destinationButton = new Button
			{
				Style = buttonFilter,
				BorderWidth = 1.5
			};
			destinationButton.SetBinding(VisualElement.BackgroundColorProperty, new Binding("HasDestinationSelected", converter: buttonBackgroundColorConverter));
			destinationButton.SetBinding(Button.BorderColorProperty, new Binding("HasDestinationSelected", converter: buttonColorConverter));
			destinationButton.SetBinding(Button.TextColorProperty, new Binding("HasDestinationSelected", converter: buttonColorConverter));
			destinationButton.SetBinding(Button.CommandProperty, "GoToDestinationFilterPageCommand");
			destinationButton.SetBinding(Button.TextProperty, "DestinationSelectedText");

			var filters = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				Spacing = 8
			};
			filters.Children.Add(datesButton);
			filters.Children.Add(destinationButton);

			var filtersScroll = new ScrollView
			{
				HorizontalOptions = LayoutOptions.Start,
				Padding = new Thickness(20, 8, 20, 0),
				Orientation = ScrollOrientation.Horizontal,
				Content = filters
			};

			// Summary
			var descriptionLabel = new Label
			{
				HorizontalTextAlignment = TextAlignment.Center,
				Text = Translate("DigitalPassportPageDescription")
			};

			var establishmentsLabel = new Label
			{
				HorizontalTextAlignment = TextAlignment.Center,
				FontFamily = "Nobel",
				FontSize = GetResource<double>("FontSizeBig")
			};
			establishmentsLabel.SetBinding(Label.TextProperty, "NbEstablishmentsText");
			establishmentsLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("NbEstablishmentsText", converter: stringNotNullOrEmptyBoolConverter));

			var experiencesLabel = new Label
			{
				HorizontalTextAlignment = TextAlignment.Center
			};
			experiencesLabel.SetBinding(Label.TextProperty, "NbExperiencesText");
			experiencesLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("NbExperiencesText", converter: stringNotNullOrEmptyBoolConverter));

			var counters = new StackLayout
			{
				Spacing = 5
			};
			counters.Children.Add(establishmentsLabel);
			counters.Children.Add(experiencesLabel);

			var addButton = new Button
			{
				HorizontalOptions = LayoutOptions.Center,
				Style = GetResource<Style>("ButtonAltSecondary"),
				Text = Translate("DigitalPassportCTAAdd")
			};
			addButton.SetBinding(Button.CommandProperty, "GoToAddEstablishmentCommand");

			var summary = new StackLayout
			{
				HorizontalOptions = LayoutOptions.Center,
				Margin = new Thickness(0, 20),
				Spacing = 24
			};
			summary.Children.Add(descriptionLabel);
			summary.Children.Add(counters);
			summary.Children.Add(addButton);

			var header = new StackLayout
			{
				Spacing = 20
			};
			header.Children.Add(filtersScroll);
			header.Children.Add(summary);

			// Items list
			scroll = new CollectionView
			{
				StyleId = "scroll",
				Margin = new Thickness(10, 0),
				ItemsLayout = new LinearItemsLayout(ItemsLayoutOrientation.Vertical) { ItemSpacing = 20 },
				Header = header
			};
			scroll.SetBinding(ItemsView.ItemsSourceProperty, "Items");
			AbsoluteLayout.SetLayoutBounds(scroll, new Rectangle(0, 0, 1, 1));
			AbsoluteLayout.SetLayoutFlags(scroll, AbsoluteLayoutFlags.All);

			scroll.ItemTemplate = new DataTemplate(() => new ElsaNor.Views.Templates.DigitalPassportItemTemplate { Spacing = 0d, Margin = new Thickness(0d, 10d) });

			layout.Children.Add(scroll);

			// Map button
			var mapMarker = new SvgCachedImage
			{
				WidthRequest = 22,
				HeightRequest = 22,
				ReplaceStringMap = GetResource<Dictionary<string, string>>("SvgFillToColorWhite"),
				Source = (ImageSource)new FFImageLoading.Forms.ImageSourceConverter().ConvertFromInvariantString("resource://ElsaNor.Resources.svg.map_marker.svg"),
				HorizontalOptions = LayoutOptions.Center
			};

			var mapLabel = new Label
			{
				FontSize = GetResource<double>("FontSizeSmall"),
				HorizontalTextAlignment = TextAlignment.Center,
				Text = Translate("SearchMapCta"),
				TextColor = GetResource<Color>("ColorWhite")
			};

			var mapContent = new StackLayout
			{
				Spacing = 2,
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.Center
			};
			mapContent.Children.Add(mapMarker);
			mapContent.Children.Add(mapLabel);

			var mapButton = new CircleFrame
			{
				Margin = new Thickness(0, 0, 10, 20),
				BackgroundColor = GetResource<Color>("ColorSecondary"),
				Content = mapContent
			};
			AbsoluteLayout.SetLayoutBounds(mapButton, Device.Idiom == TargetIdiom.Phone
				? new Rectangle(1, 1, 70, 80)
				: new Rectangle(1, 0, 70, 80));
			AbsoluteLayout.SetLayoutFlags(mapButton, AbsoluteLayoutFlags.PositionProportional);
			mapButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("Items", converter: enumerableSourceVisibleConverter));

			var mapTap = new TapGestureRecognizer();
			mapTap.SetBinding(TapGestureRecognizer.CommandProperty, "OpenMapCommand");
			mapButton.GestureRecognizers.Add(mapTap);

			layout.Children.Add(mapButton);

			// Calendar
			Calendar = new CalendarControl
			{
				StyleId = "Calendar",
				BorderColor = GetResource<Color>("ColorWhite"),
				DatesBackgroundColor = GetResource<Color>("ColorWhite"),
				DisabledBackgroundColor = GetResource<Color>("ColorWhite"),
				DisabledBorderColor = GetResource<Color>("ColorWhite"),
				EnableTitleMonthYearView = true,
				SelectedBorderColor = GetResource<Color>("ColorWhite"),
				SelectedTextColor = GetResource<Color>("ColorPrimary"),
				TitleLeftArrowTextColor = GetResource<Color>("ColorSecondary"),
				TitleRightArrowTextColor = GetResource<Color>("ColorSecondary"),
				HorizontalOptions = LayoutOptions.Center
			};
			Calendar.SetValue(CalendarControl.BorderWidthProperty, 0);
			Calendar.SetBinding(CalendarControl.DateCommandProperty, "SelectedDateCommand");
			Calendar.SetValue(CalendarControl.DatesFontSizeProperty, 12d);
			Calendar.SetValue(CalendarControl.DisabledBorderWidthProperty, 6);
			Calendar.SetValue(CalendarControl.DisabledFontSizeProperty, 12d);
			Calendar.SetValue(CalendarControl.FirstSelectedBackgroundImageProperty, ImageSource.FromFile("ball_left.png"));
			Calendar.SetValue(CalendarControl.LastSelectedBackgroundImageProperty, ImageSource.FromFile("ball_right.png"));
			Calendar.SetValue(CalendarControl.MultiSelectDatesProperty, true);
			Calendar.SetBinding(CalendarControl.MinDateProperty, "MinDate");
			Calendar.SetBinding(CalendarControl.MaxDateProperty, "MaxDate");
			Calendar.SetValue(CalendarControl.SelectRangeProperty, true);
			Calendar.SetValue(CalendarControl.SelectedBackgroundImageProperty, ImageSource.FromFile("ball.png"));
			Calendar.SetValue(CalendarControl.SelectedBorderWidthProperty, 0);
			Calendar.SetBinding(CalendarControl.SelectedDatesProperty, new Binding("Dates", BindingMode.TwoWay));
			Calendar.SetValue(CalendarControl.SelectedFontSizeProperty, 12d);
			Calendar.SetValue(CalendarControl.SelectedRangeBackgroundImageProperty, ImageSource.FromFile("selected.png"));
			Calendar.SetBinding(CalendarControl.StartDayProperty, "StartDay");
			Calendar.SetValue(CalendarControl.TitleLabelFontSizeProperty, 20d);
			Calendar.SetValue(CalendarControl.WeekdaysFontAttributesProperty, FontAttributes.Bold);
			Calendar.SetValue(CalendarControl.WeekdaysFontSizeProperty, 12d);
			Calendar.SetValue(CalendarControl.WeekdaysShowProperty, true);

			var calendarFrame = new Frame
			{
				Content = Calendar
			};
			calendarFrame.SetBinding(BindingContextProperty, "Calendar");
			CompressedLayout.SetIsHeadless(calendarFrame, true);

			var clearButton = new Button
			{
				Style = GetResource<Style>("ButtonSmallAltLightGrey"),
				Text = Translate("CalendarClearText")
			};
			clearButton.Clicked += Calendar_Clear_Btn_Clicked;

			var closeButton = new Button
			{
				Text = Translate("CalendarCloseText")
			};
			closeButton.Clicked += Calendar_Btn_Clicked;
			closeButton.SetBinding(Button.CommandProperty, "Calendar.ValidateDateCommand");

			var calendarButtons = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				Spacing = 21,
				HorizontalOptions = LayoutOptions.Center
			};
			calendarButtons.Children.Add(clearButton);
			calendarButtons.Children.Add(closeButton);

			var calendarContent = new StackLayout();
			calendarContent.Children.Add(calendarFrame);
			calendarContent.Children.Add(calendarButtons);

			CalendarContainer = new Frame
			{
				StyleId = "CalendarContainer",
				Padding = new Thickness(0, 21, 0, 0),
				BackgroundColor = Color.White,
				BorderColor = GetResource<Color>("ColorLightGrey"),
				CornerRadius = 0f,
				HasShadow = false,
				Content = calendarContent
			};
			AbsoluteLayout.SetLayoutBounds(CalendarContainer, Device.Idiom == TargetIdiom.Phone
				? new Rectangle(0, 0, 0, 0)
				: new Rectangle(0, -600, 400, 400));

			layout.Children.Add(CalendarContainer);

			Content = layout;
		}

		private T GetResource<T>(string key)
		{
			// Page resources are checked before application resources, so styles and converters
			// added above take precedence.
			if (Resources.TryGetValue(key, out var value))
				return (T)value;
			return (T)Application.Current.Resources[key];
		}

		private static string Translate(string key)
		{
			return (string)new TranslateExtension { Text = key }.ProvideValue(null);
		}
}
}
