/*
 * Builds the order details view in code, binding header labels, an item grid and a total to the
 * page's data.
 */
using ElsaNor.Controls;
using ElsaNor.Converters;
using ElsaNor.Globalization;
using ElsaNor.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElsaNor.Views.Account
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrderDetailsPage : BaseContentPage
    {
        /// <summary>
        /// The root stays hidden until IsInitialized becomes true.
        /// </summary>
        private void InitializeComponent()
        {
            object Resource(string key) => Application.Current.Resources[key];
            string Translate(string key, bool toUpper = false) =>
                (string)new TranslateExtension { Text = key, ToUpper = toUpper }.ProvideValue(null);

            ControlTemplate = (ControlTemplate)Resource("MainTemplate");

            var stringNotNullOrEmptyBoolConverter = new StringNotNullOrEmptyBoolConverter();
            Resources.Add("StringNotNullOrEmptyBoolConverter", stringNotNullOrEmptyBoolConverter);

            var titleLabel = new Style(typeof(Label));
            titleLabel.Setters.Add(new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Center });
            titleLabel.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = Resource("FontSizeH2") });
            titleLabel.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(0, 0, 0, 2) });
            Resources.Add("TitleLabel", titleLabel);

            var mediumLabel = new Style(typeof(Label));
            mediumLabel.Setters.Add(new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Center });
            mediumLabel.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = Resource("FontSizeBig") });
            Resources.Add("MediumLabel", mediumLabel);

            var titleSection = new Style(typeof(Label));
            titleSection.Setters.Add(new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Center });
            titleSection.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = Resource("FontSizeH4") });
            titleSection.Setters.Add(new Setter { Property = Label.CharacterSpacingProperty, Value = 3.7 });
            titleSection.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(0, 0, 0, 20) });
            Resources.Add("TitleSection", titleSection);

            var root = new StackLayout { IsVisible = false };
            root.Triggers.Add(new DataTrigger(typeof(StackLayout))
            {
                Binding = new Binding("IsInitialized"),
                Value = true,
                Setters = { new Setter { Property = VisualElement.IsVisibleProperty, Value = true } }
            });

            var scrollView = new ScrollView { VerticalOptions = LayoutOptions.FillAndExpand };
            var content = new StackLayout { Padding = new Thickness(0, 0, 0, 30) };

            var header = new StackLayout { Margin = new Thickness(20, 20, 20, 0), Spacing = 5 };

            var orderNumberSpan = new Span();
            orderNumberSpan.SetBinding(Span.TextProperty, new Binding("OrderNumber"));
            var orderNumberLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Center,
                FontFamily = "Nobel",
                FontSize = (double)Resource("FontSizeBig"),
                FormattedText = new FormattedString
                {
                    Spans = { new Span { Text = Translate("OrderNumber", true) }, new Span { Text = " " }, orderNumberSpan }
                }
            };
            header.Children.Add(orderNumberLabel);

            var orderDateSpan = new Span();
            orderDateSpan.SetBinding(Span.TextProperty, new Binding("OrderDate", stringFormat: "{0:d}"));
            var orderDateLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Center,
                FormattedText = new FormattedString
                {
                    Spans = { new Span { Text = Translate("OrderDate") }, new Span { Text = " " }, orderDateSpan }
                }
            };
            header.Children.Add(orderDateLabel);

            var languageSpan = new Span();
            languageSpan.SetBinding(Span.TextProperty, new Binding("Language"));
            var languageLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Center,
                FormattedText = new FormattedString
                {
                    Spans = { new Span { Text = Translate("OrderLanguage") }, new Span { Text = " " }, languageSpan }
                }
            };
            languageLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("Language", converter: stringNotNullOrEmptyBoolConverter));
            header.Children.Add(languageLabel);

            var quantitySpan = new Span();
            quantitySpan.SetBinding(Span.TextProperty, new Binding("Quantity"));
            var quantityLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Center,
                FormattedText = new FormattedString
                {
                    Spans = { new Span { Text = Translate("OrderQuantity") }, new Span { Text = " " }, quantitySpan }
                }
            };
            quantityLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsMultipleOrder"));
            header.Children.Add(quantityLabel);

            var deliveryAddressSpan = new Span();
            deliveryAddressSpan.SetBinding(Span.TextProperty, new Binding("DeliveryAddress"));
            var deliveryAddressLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                FormattedText = new FormattedString
                {
                    Spans = { new Span { Text = Translate("OrderDeliveryAddress") }, new Span { Text = " " }, deliveryAddressSpan }
                }
            };
            deliveryAddressLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("DeliveryAddress", converter: stringNotNullOrEmptyBoolConverter));
            header.Children.Add(deliveryAddressLabel);

            var multipleTotal = new StackLayout
            {
                Margin = new Thickness(0, 10, 0, 0),
                HorizontalOptions = LayoutOptions.Center,
                Spacing = 10,
                IsVisible = false
            };
            multipleTotal.Triggers.Add(new MultiTrigger(typeof(StackLayout))
            {
                Conditions =
                {
                    new BindingCondition { Binding = new Binding("IsMultipleOrder"), Value = true },
                    new BindingCondition { Binding = new Binding("FormattedTotalPrice", converter: stringNotNullOrEmptyBoolConverter), Value = true }
                },
                Setters = { new Setter { Property = VisualElement.IsVisibleProperty, Value = true } }
            });

            var multipleTotalRow = new StackLayout { Orientation = StackOrientation.Horizontal };
            var multipleTotalTitle = new Label
            {
                BackgroundColor = (Color)Resource("ColorBlack"),
                TextColor = (Color)Resource("ColorWhite"),
                Text = Translate("PropertyTotal", true)
            };
            multipleTotalRow.Children.Add(new Frame
            {
                Padding = new Thickness(10),
                BorderColor = (Color)Resource("ColorBlack"),
                BackgroundColor = (Color)Resource("ColorBlack"),
                Content = multipleTotalTitle
            });
            var multipleTotalPrice = new Label();
            multipleTotalPrice.SetBinding(Label.TextProperty, new Binding("FormattedTotalPrice"));
            multipleTotalRow.Children.Add(new Frame
            {
                Padding = new Thickness(25, 10),
                BorderColor = (Color)Resource("ColorBlack"),
                Content = multipleTotalPrice
            });
            multipleTotal.Children.Add(multipleTotalRow);
            multipleTotal.Children.Add(new Label
            {
                HorizontalTextAlignment = TextAlignment.Center,
                Text = Translate("OrderShippingCostIncluded")
            });
            header.Children.Add(multipleTotal);
            content.Children.Add(header);

            var orderItems = new GridList { Margin = new Thickness(20, 20, 20, 0) };
            orderItems.ColumnCount = Device.Idiom == TargetIdiom.Phone ? 1 : 2;
            orderItems.SetValue(GridList.ColumnSpacingProperty, 30d);
            orderItems.SetValue(GridList.RowSpacingProperty, 30d);
            orderItems.SetBinding(GridList.ItemsSourceProperty, new Binding("Items"));
            orderItems.Triggers.Add(new DataTrigger(typeof(GridList))
            {
                Binding = new Binding("IsMultipleOrder"),
                Value = false,
                Setters = { new Setter { Property = GridList.ColumnCountProperty, Value = 1 } }
            });
            var itemTemplateLoader = new OrderItemTemplate { root = this };
            var itemTemplate = new DataTemplate(itemTemplateLoader.LoadDataTemplate);
            itemTemplateLoader.parentValues = new object[] { itemTemplate, orderItems, content, scrollView, root, this };
            orderItems.SetValue(GridList.ItemTemplateProperty, itemTemplate);
            content.Children.Add(orderItems);

            var singleTotal = new StackLayout
            {
                Margin = new Thickness(20, 10, 20, 0),
                HorizontalOptions = LayoutOptions.End,
                Spacing = 10,
                IsVisible = false
            };
            singleTotal.Triggers.Add(new MultiTrigger(typeof(StackLayout))
            {
                Conditions =
                {
                    new BindingCondition { Binding = new Binding("IsMultipleOrder"), Value = false },
                    new BindingCondition { Binding = new Binding("FormattedTotalPrice", converter: stringNotNullOrEmptyBoolConverter), Value = true }
                },
                Setters = { new Setter { Property = VisualElement.IsVisibleProperty, Value = true } }
            });

            var singleTotalRow = new StackLayout { Orientation = StackOrientation.Horizontal };
            var singleTotalTitle = new Label
            {
                BackgroundColor = (Color)Resource("ColorBlack"),
                TextColor = (Color)Resource("ColorWhite"),
                Text = Translate("PropertyTotal", true)
            };
            singleTotalRow.Children.Add(new Frame
            {
                Padding = new Thickness(10),
                BorderColor = (Color)Resource("ColorBlack"),
                BackgroundColor = (Color)Resource("ColorBlack"),
                Content = singleTotalTitle
            });
            var singleTotalPrice = new Label();
            singleTotalPrice.SetBinding(Label.TextProperty, new Binding("FormattedTotalPrice"));
            singleTotalRow.Children.Add(new Frame
            {
                Padding = new Thickness(25, 10),
                BorderColor = (Color)Resource("ColorBlack"),
                Content = singleTotalPrice
            });
            singleTotal.Children.Add(singleTotalRow);
            singleTotal.Children.Add(new Label
            {
                HorizontalTextAlignment = TextAlignment.End,
                Text = Translate("OrderShippingCostIncluded")
            });
            content.Children.Add(singleTotal);

            scrollView.Content = content;
            root.Children.Add(scrollView);
            Content = root;
        }
    }
}
