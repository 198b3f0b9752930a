/*
 * Builds in code the view for one stay, a six-row grid whose labels and buttons bind by property
 * name to whatever binding context the grid later gets, so it holds no data itself.
 * CreateStayItemView pulls styles, colors and a converter through GetResource, which looks in the
 * page's resources before the application's. It gets localized, optionally upper-cased text
 * through Translate. The bindings only show values once a context with members such as TitlePush,
 * StartDate and SeeDetailsCommand is set.
 */
using ElsaNor.Behaviors;
using ElsaNor.Globalization;
using ElsaNor.ViewModels;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElsaNor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomePage : BaseContentPage
    {
        private View CreateStayItemView()
        {
            var grid = new Grid
            {
                Style = GetResource<Style>("PushSliderTravel")
            };
            // Rows from the top: title sized to content, a 40-unit separator row, 52 for dates, 30
            // for the stay title, 40 for localisation, then the rest for the buttons.
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(40) });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(52) });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(30) });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(40) });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            var titlePushLabel = new Label
            {
                FontSize = 24,
                LineBreakMode = LineBreakMode.WordWrap,
                FontFamily = "Times"
            };
            titlePushLabel.SetBinding(Label.TextProperty, "TitlePush");
            // With no Grid.SetRow call this label stays in row 0, the auto-height row, so long
            // wrapped titles grow the grid.
            grid.Children.Add(titlePushLabel);

            var separator = new BoxView
            {
                VerticalOptions = LayoutOptions.End,
                HorizontalOptions = LayoutOptions.Start,
                WidthRequest = 20,
                HeightRequest = 2,
                Color = GetResource<Color>("ColorPrimary")
            };
            // The 20-by-2 bar is aligned to the end of its 40-unit row, so it sits just above the
            // dates.
            Grid.SetRow(separator, 1);
            grid.Children.Add(separator);

            var datesLabel = new Label
            {
                TextColor = GetResource<Color>("ColorPrimary"),
                VerticalOptions = LayoutOptions.End
            };
            Grid.SetRow(datesLabel, 2);
            var datesText = new FormattedString();
            var startDateSpan = new Span();
            // The translated text is the binding's format string, so StartDate appears only where
            // that text holds a placeholder such as {0}. The "from" part is upper-cased and the
            // "to" part is not.
            startDateSpan.SetBinding(Span.TextProperty, new Binding("StartDate", stringFormat: Translate("DateFrom", true)));
            datesText.Spans.Add(startDateSpan);
            // A literal space span keeps the two date parts apart inside one label.
            datesText.Spans.Add(new Span { Text = " " });
            var endDateSpan = new Span();
            endDateSpan.SetBinding(Span.TextProperty, new Binding("EndDate", stringFormat: Translate("DateTo", false)));
            datesText.Spans.Add(endDateSpan);
            datesLabel.FormattedText = datesText;
            grid.Children.Add(datesLabel);

            var titleLabel = new Label
            {
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetRow(titleLabel, 3);
            titleLabel.SetBinding(Label.TextProperty, "Title");
            grid.Children.Add(titleLabel);

            var localisationLabel = new Label();
            Grid.SetRow(localisationLabel, 4);
            localisationLabel.SetBinding(Label.TextProperty, "Localisation");
            grid.Children.Add(localisationLabel);

            var buttonsLayout = new StackLayout
            {
                Spacing = 10,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetRow(buttonsLayout, 5);

            var seeDetailsButton = new Button
            {
                Text = Translate("SeeMyReservation", true)
            };
            seeDetailsButton.SetBinding(Button.CommandProperty, "SeeDetailsCommand");
            buttonsLayout.Children.Add(seeDetailsButton);

            var travelBookButton = new Button
            {
                Style = GetResource<Style>("ButtonAlt"),
                Text = Translate("TravelBook", true)
            };
            travelBookButton.SetBinding(Button.CommandProperty, "TravelBookCommand");
            // The button's visibility follows TravelBookUrl through the converter fetched by key,
            // so both the command and the URL come from the same context.
            travelBookButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("TravelBookUrl", converter: GetResource<IValueConverter>("StringNotNullOrEmptyBoolConverter")));
            buttonsLayout.Children.Add(travelBookButton);

            var reservationButton = new Button
            {
                Style = GetResource<Style>("ButtonAlt")
            };
            reservationButton.SetBinding(Button.CommandProperty, "ReservationCommand");
            reservationButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("ReservationUrl", converter: GetResource<IValueConverter>("StringNotNullOrEmptyBoolConverter")));
            reservationButton.Text = Translate("BookATable", true);
            buttonsLayout.Children.Add(reservationButton);

            grid.Children.Add(buttonsLayout);

            return grid;
        }

        /// <summary>
        /// Casts whatever the key holds to T, so a key holding another type throws
        /// InvalidCastException. A key found on the page shadows the application's entry with the
        /// same key.
        /// </summary>
        private T GetResource<T>(string key)
        {
            // The null check lets a page with no Resources fall through to the application
            // dictionary.
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return (T)value;
            }

            return (T)Application.Current.Resources[key];
        }

        private static string Translate(string text, bool toUpper)
        {
            var extension = new TranslateExtension
            {
                ToUpper = toUpper,
                Text = text
            };
            // ProvideValue gets a null service provider, so this works only while the extension
            // uses just Text and ToUpper.
            return (string)extension.ProvideValue(null);
        }
    }
}
