/*
 * Builds the page in code: a tab bar, then a stays section and an orders section, each shown or
 * hidden by a view-model flag.
 */
using System;
using System.Reactive.Linq;
using ElsaNor.Controls;
using ElsaNor.Converters;
using ElsaNor.Enum;
using ElsaNor.Globalization;
using ElsaNor.ViewModels.Account;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElsaNor.Views.Account
{
    public partial class MyBookingsPage : BaseContentPage
    {
        /// <summary>
        /// Set to the stays scroll view that InitializeComponent builds.
        /// </summary>
        private ScrollView Scroll;

        private void InitializeComponent()
        {
            var resources = Application.Current.Resources;
            var isPhone = Device.Idiom == TargetIdiom.Phone;
            var colorPrimary = (Color)resources["ColorPrimary"];

            string Translate(string key, bool toUpper = false)
            {
                return (string)new TranslateExtension { Text = key, ToUpper = toUpper }.ProvideValue(null);
            }

            ControlTemplate = (ControlTemplate)resources["MainTemplate"];

            var enumerableSourceVisibleConverter = new EnumerableSourceVisibleConverter();
            Resources.Add("StringNotNullOrEmptyBoolConverter", new StringNotNullOrEmptyBoolConverter());
            Resources.Add("ReverseBoolConverter", new ReverseBoolConverter());
            Resources.Add("EnumerableSourceVisibleConverter", enumerableSourceVisibleConverter);

            var selectedState = new VisualState { Name = "Selected" };
            selectedState.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = colorPrimary });
            var commonStates = new VisualStateGroup { Name = "CommonStates" };
            commonStates.States.Add(new VisualState { Name = "Normal" });
            commonStates.States.Add(selectedState);

            var tabEntryLabel = new Style(typeof(Label));
            tabEntryLabel.Setters.Add(new Setter { Property = Label.CharacterSpacingProperty, Value = 1d });
            tabEntryLabel.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(0, 8, 0, 0) });
            tabEntryLabel.Setters.Add(new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Center });
            tabEntryLabel.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = resources["FontSizeSmaller"] });
            tabEntryLabel.Setters.Add(new Setter { Property = Label.LineBreakModeProperty, Value = LineBreakMode.NoWrap });
            tabEntryLabel.Setters.Add(new Setter { Property = VisualStateManager.VisualStateGroupsProperty, Value = new VisualStateGroupList { commonStates } });
            Resources.Add("tabEntryLabel", tabEntryLabel);

            var tabTemplate = CreateTabItemTemplate();
            Resources.Add("tabTemplate", tabTemplate);

            // Tabs
            var tabControl = new TabControl
            {
                BorderColor = (Color)resources["ColorLightGrey"]
            };
            tabControl.SetValue(TabControl.BorderWidthProperty, 1.5f);
            tabControl.ForcedNbOfColumnsDefinition = isPhone ? 2 : 3;
            tabControl.SetValue(TabControl.ItemRowDefinitionProperty, new GridLength(50));
            tabControl.ItemTemplate = tabTemplate;
            tabControl.SetBinding(TabControl.ItemsSourceProperty, "TabItems");
            tabControl.SelectedBorderColor = colorPrimary;
            tabControl.SetBinding(TabControl.SelectedChangedCommandProperty, "SelectedTabChangedCommand");
            tabControl.SetBinding(TabControl.SelectedIndexProperty, "SeletectedTab", BindingMode.TwoWay);

            // Bookings
            Button CreateStayTypeButton(StayType stayType, string textKey)
            {
                var button = new Button { Margin = new Thickness(20, 0) };
                button.SetBinding(Button.CommandProperty, "StayTypeTappedCommand");
                button.CommandParameter = stayType;
                button.Style = (Style)resources["ButtonSmallAltSecondary"];
                button.Text = Translate(textKey, true);
                button.WidthRequest = isPhone ? 150 : 200;

                var selectedTrigger = new DataTrigger(typeof(Button)) { Binding = new Binding("StayType"), Value = stayType };
                selectedTrigger.Setters.Add(new Setter { Property = Button.BorderColorProperty, Value = colorPrimary });
                selectedTrigger.Setters.Add(new Setter { Property = Button.TextColorProperty, Value = colorPrimary });
                button.Triggers.Add(selectedTrigger);
                return button;
            }

            var stayTypes = new FlexLayout
            {
                Margin = new Thickness(0, 20),
                JustifyContent = FlexJustify.Start
            };
            stayTypes.Children.Add(CreateStayTypeButton(StayType.Past, "PastStays"));
            stayTypes.Children.Add(CreateStayTypeButton(StayType.Upcoming, "UpcomingStays"));

            var stays = new GridList { Margin = new Thickness(20, 0) };
            stays.ColumnCount = isPhone ? 1 : 2;
            stays.SetValue(GridList.ColumnSpacingProperty, 30d);
            stays.SetBinding(IsVisibleProperty, new Binding("Stays", converter: enumerableSourceVisibleConverter));
            stays.SetBinding(GridList.ItemsSourceProperty, "Stays");
            stays.SetValue(GridList.RowSpacingProperty, 30d);
            stays.SetValue(GridList.ItemTemplateProperty, CreateStayItemTemplate());

            var emptyStaysLabel = new Label
            {
                Margin = new Thickness(0, 20, 0, 0),
                HorizontalOptions = LayoutOptions.Center,
                IsVisible = false,
                Text = Translate("UpcomingStaysListIsEmptyText")
            };
            var noStaysTrigger = new DataTrigger(typeof(Label))
            {
                Binding = new Binding("Stays", converter: enumerableSourceVisibleConverter),
                Value = "false"
            };
            noStaysTrigger.Setters.Add(new Setter { Property = IsVisibleProperty, Value = true });
            emptyStaysLabel.Triggers.Add(noStaysTrigger);
            var pastStaysTrigger = new DataTrigger(typeof(Label)) { Binding = new Binding("StayType"), Value = StayType.Past };
            pastStaysTrigger.Setters.Add(new Setter { Property = Label.TextProperty, Value = Translate("PastStaysListIsEmptyText") });
            emptyStaysLabel.Triggers.Add(pastStaysTrigger);

            var staysPanel = new StackLayout();
            staysPanel.Children.Add(stayTypes);
            staysPanel.Children.Add(stays);
            staysPanel.Children.Add(emptyStaysLabel);

            var scroll = new ScrollView { Content = staysPanel };
            scroll.SetBinding(IsVisibleProperty, "ShowBookingsTab");
            Scroll = scroll;

            // Orders
            var ordersPanel = new StackLayout
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Margin = new Thickness(10, 0)
            };
            ordersPanel.SetBinding(IsVisibleProperty, "ShowOrderTab");

            var emptyOrdersLabel = new Label
            {
                Margin = new Thickness(0, 80, 0, 0),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                Text = Translate("OrdersListIsEmptyText")
            };
            emptyOrdersLabel.SetBinding(IsVisibleProperty, "OrderListEmpty");
            var emptyOrdersView = new StackLayout { HeightRequest = 100 };
            emptyOrdersView.Children.Add(emptyOrdersLabel);

            var orders = new CollectionView
            {
                ItemsLayout = new GridItemsLayout(ItemsLayoutOrientation.Vertical)
                {
                    HorizontalItemSpacing = 30,
                    VerticalItemSpacing = 30,
                    Span = isPhone ? 1 : 2
                },
                EmptyView = emptyOrdersView,
                ItemTemplate = CreateOrderItemTemplate()
            };
            orders.SetBinding(ItemsView.ItemsSourceProperty, "Orders");
            ordersPanel.Children.Add(orders);

            var content = new StackLayout();
            content.Children.Add(tabControl);
            content.Children.Add(scroll);
            content.Children.Add(ordersPanel);
            Content = content;
        }
    }
}
