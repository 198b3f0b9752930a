/*
 * Builds the view for one stay room in code: an image carousel, the room name and description, a
 * tappable price-details link, a rate plan panel that can be hidden, and a total price strip.
 * Every bound value uses a StayRoomViewModel property name as its path, so the view expects such
 * an object as its inherited BindingContext. Tap gestures bind to that object's commands, and
 * bound flags such as IsDetailsVisible and IsRatesVisible decide which sections appear. Styles,
 * colors and sizes come from FindResource, which tries the page first and then the application.
 * Fixed text comes from Translate.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ElsaNor.Globalization;
using ElsaNor.ViewModels.Account;

namespace ElsaNor.Views.Account
{
    public partial class StayDetailsPage : BaseContentPage
    {
        private View CreateStayRoomView()
        {
            var layout = new StackLayout { Spacing = 5 };

            // On phones, a -20 horizontal margin pushes the carousel 20 units past each side of
            // its parent, and the height is 276; other idioms get no margin and a height of 321.
            var images = new CarouselView
            {
                Margin = Device.Idiom == TargetIdiom.Phone ? new Thickness(-20, 0) : new Thickness(0),
                HeightRequest = Device.Idiom == TargetIdiom.Phone ? 276 : 321,
                ItemTemplate = CreateRoomImageTemplate()
            };
            // The converter turns the Images collection into a bool, so the carousel's visibility
            // follows the same property that supplies its items.
            images.SetBinding(VisualElement.IsVisibleProperty, nameof(StayRoomViewModel.Images),
                converter: (IValueConverter)FindResource("EnumerableSourceVisibleConverter"));
            images.SetBinding(ItemsView.ItemsSourceProperty, nameof(StayRoomViewModel.Images));
            layout.Children.Add(images);

            var name = new Label
            {
                Margin = new Thickness(0, 10, 0, 5),
                FontFamily = "Nobel",
                FontSize = (double)FindResource("FontSizeBig")
            };
            name.SetBinding(Label.TextProperty, nameof(StayRoomViewModel.Name));
            layout.Children.Add(name);

            // This heading is translated once when the view is built and is not bound, so it keeps
            // that text for the life of the view.
            layout.Children.Add(new Label
            {
                FontFamily = "Nobel",
                Text = Translate("StayRoomDescription")
            });

            var description = new Label();
            description.SetBinding(Label.TextProperty, nameof(StayRoomViewModel.LongDescription));
            layout.Children.Add(description);

            var detailedPrice = new Label { Style = (Style)FindResource("UnderlineLabel") };
            detailedPrice.SetBinding(Label.TextProperty, nameof(StayRoomViewModel.DetailedPriceText), BindingMode.OneWay);
            // The label has no button behind it, so the tap recognizer is what makes it run
            // SeeDetailsCommand.
            AddTapCommand(detailedPrice, nameof(StayRoomViewModel.SeeDetailsCommand));
            layout.Children.Add(detailedPrice);

            var details = new StackLayout
            {
                Margin = new Thickness(0, 10, 0, 0),
                BackgroundColor = (Color)FindResource("ColorTabBar")
            };
            // The whole rate plan panel, including the price rows, shows only while
            // IsDetailsVisible is true.
            details.SetBinding(VisualElement.IsVisibleProperty, nameof(StayRoomViewModel.IsDetailsVisible));

            // The grid has two columns in one auto-height row: an 8-unit column that holds the
            // colored marker strip and an auto-width column that holds the rate plan content.
            var grid = new Grid();
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(8) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var marker = new StackLayout { BackgroundColor = (Color)FindResource("ColorPrimary") };
            Grid.SetRow(marker, 0);
            Grid.SetColumn(marker, 0);
            grid.Children.Add(marker);

            var ratePlan = new StackLayout { Padding = new Thickness(10) };
            Grid.SetRow(ratePlan, 0);
            Grid.SetColumn(ratePlan, 1);

            var ratePlanName = new Label { FontFamily = "Nobel" };
            ratePlanName.SetBinding(Label.TextProperty, nameof(StayRoomViewModel.RatePlanName));
            ratePlan.Children.Add(ratePlanName);

            var ratePlanDescription = new Label
            {
                Margin = new Thickness(0, 10, 0, 0),
                LineHeight = (double)FindResource("LineHeightSmall")
            };
            ratePlanDescription.SetBinding(Label.TextProperty, nameof(StayRoomViewModel.RatePlanDescription));
            ratePlan.Children.Add(ratePlanDescription);

            var policies = new Label
            {
                Style = (Style)FindResource("UnderlineLabel"),
                Text = Translate("PropertyGuaranteeAndCancellationPolicies")
            };
            // The policies link shows only when CancelPenaltyDescription is non-empty, while the
            // penalty text below it follows IsGuaranteeVisible, so the link and its text are shown
            // or hidden separately.
            policies.SetBinding(VisualElement.IsVisibleProperty, nameof(StayRoomViewModel.CancelPenaltyDescription),
                converter: (IValueConverter)FindResource("StringNotNullOrEmptyBoolConverter"));
            AddTapCommand(policies, nameof(StayRoomViewModel.PenaltyTappedCommand));
            ratePlan.Children.Add(policies);

            var penalty = new Label { LineHeight = (double)FindResource("LineHeightSmall") };
            penalty.SetBinding(VisualElement.IsVisibleProperty, nameof(StayRoomViewModel.IsGuaranteeVisible));
            penalty.SetBinding(Label.TextProperty, nameof(StayRoomViewModel.CancelPenaltyDescription));
            ratePlan.Children.Add(penalty);

            // With SpaceBetween in a row, any later children would spread across the width, and
            // the single priceStack starts at the left edge.
            var priceRow = new FlexLayout
            {
                Margin = new Thickness(0, 10, 0, 10),
                AlignContent = FlexAlignContent.Center,
                AlignItems = FlexAlignItems.Center,
                Direction = FlexDirection.Row,
                JustifyContent = FlexJustify.SpaceBetween
            };

            var priceStack = new StackLayout();
            var priceBeforeTax = new Label { Style = (Style)FindResource("PriceLabel") };
            priceBeforeTax.SetBinding(Label.TextProperty, nameof(StayRoomViewModel.FormattedPriceBeforeTax));
            priceStack.Children.Add(priceBeforeTax);

            var breakdown = new Label
            {
                Style = (Style)FindResource("UnderlineButton"),
                Text = Translate("PropertyViewPriceBreakdown")
            };
            AddTapCommand(breakdown, nameof(StayRoomViewModel.RatesTappedCommand));
            priceStack.Children.Add(breakdown);

            priceRow.Children.Add(priceStack);
            ratePlan.Children.Add(priceRow);

            var rates = new StackLayout();
            rates.SetBinding(VisualElement.IsVisibleProperty, nameof(StayRoomViewModel.IsRatesVisible));
            // The first breakdown line reuses FormattedPriceBeforeTax, the same value shown as the
            // headline price above it.
            rates.Children.Add(CreatePriceLine("PropertyRoomTotal", nameof(StayRoomViewModel.FormattedPriceBeforeTax)));
            rates.Children.Add(CreatePriceLine("PropertyTaxesAndCharges", nameof(StayRoomViewModel.FormattedFeesAndTaxes)));
            rates.Children.Add(CreatePriceLine("PropertyTotal", nameof(StayRoomViewModel.FormattedPriceAfterTax)));
            ratePlan.Children.Add(rates);

            grid.Children.Add(ratePlan);
            details.Children.Add(grid);
            // The nesting runs from layout to details to grid to ratePlan, so hiding details also
            // hides the price breakdown inside it, whatever IsRatesVisible says.
            layout.Children.Add(details);

            var total = new StackLayout { Orientation = StackOrientation.Horizontal };
            // The total strip hides when FormattedPriceAfterTax is null or empty, which avoids an
            // empty price box.
            total.SetBinding(VisualElement.IsVisibleProperty, nameof(StayRoomViewModel.FormattedPriceAfterTax),
                converter: (IValueConverter)FindResource("StringNotNullOrEmptyBoolConverter"));

            // White text on a black label inside a black frame makes a filled badge, while the
            // price frame that follows has only a black border.
            total.Children.Add(new Frame
            {
                Padding = new Thickness(10),
                BorderColor = (Color)FindResource("ColorBlack"),
                BackgroundColor = (Color)FindResource("ColorBlack"),
                Content = new Label
                {
                    BackgroundColor = (Color)FindResource("ColorBlack"),
                    TextColor = (Color)FindResource("ColorWhite"),
                    FontSize = (double)FindResource("FontSizeSmaller"),
                    Text = Translate("StayRoomTotalPrice")
                }
            });

            var totalPrice = new Label { FontSize = (double)FindResource("FontSizeSmaller") };
            totalPrice.SetBinding(Label.TextProperty, nameof(StayRoomViewModel.FormattedPriceAfterTax));
            total.Children.Add(new Frame
            {
                Padding = new Thickness(25, 10),
                BorderColor = (Color)FindResource("ColorBlack"),
                Content = totalPrice
            });

            layout.Children.Add(total);

            return layout;
        }

        /// <summary>
        /// Builds a label from three spans: the translated title, a literal " : " and a span bound
        /// to pricePath. For example, "PropertyTotal" with FormattedPriceAfterTax shows the
        /// translated title, the separator and then the price. The bound span resolves through the
        /// BindingContext the label inherits.
        /// </summary>
        private Label CreatePriceLine(string titleKey, string pricePath)
        {
            var price = new Span();
            price.SetBinding(Span.TextProperty, pricePath);

            var text = new FormattedString();
            text.Spans.Add(new Span { Text = Translate(titleKey) });
            text.Spans.Add(new Span { Text = " : " });
            text.Spans.Add(price);

            return new Label
            {
                Margin = new Thickness(0, 3, 0, 0),
                FormattedText = text
            };
        }

        /// <summary>
        /// The command is bound by path, not passed as an instance, so it resolves against whatever
        /// BindingContext the view inherits when the view is attached. No CommandParameter is set.
        /// </summary>
        private static void AddTapCommand(View view, string commandPath)
        {
            var tap = new TapGestureRecognizer();
            tap.SetBinding(TapGestureRecognizer.CommandProperty, commandPath);
            view.GestureRecognizers.Add(tap);
        }

        /// <summary>
        /// Calls the markup extension directly with a null service provider and casts the result to
        /// string.
        /// </summary>
        private static string Translate(string key)
        {
            return (string)new TranslateExtension { Text = key }.ProvideValue(null);
        }

        /// <summary>
        /// Page-level Resources take precedence. A key missing there falls through to the
        /// application dictionary, whose indexer throws KeyNotFoundException for an unknown key.
        /// Callers cast the result, so a resource of the wrong type throws InvalidCastException.
        /// </summary>
        private object FindResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            return Application.Current.Resources[key];
        }
    }
}
