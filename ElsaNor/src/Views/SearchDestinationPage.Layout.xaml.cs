/*
 * Builds the search page entirely in code. Styles, item templates and a template selector are
 * registered in the page resources first. Then a tab strip, a search entry, a scrollable row of
 * search-type buttons, a results heading and a result list are created, each bound by property
 * name to the page's binding context. Resource lookups fall back from the page resources to the
 * application resources.
 */
using FFImageLoading.Forms;
using FFImageLoading.Svg.Forms;
using ElsaNor.Behaviors;
using ElsaNor.Controls;
using ElsaNor.Converters;
using ElsaNor.DataSelectors;
using ElsaNor.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElsaNor.Views
{
    public partial class SearchDestinationPage : BaseContentPage
    {
        private void InitializeComponent()
        {
            ControlTemplate = (ControlTemplate)FindResource("MainTemplate");

            var tabEntryLabel = new Style(typeof(Label));
            tabEntryLabel.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(0, 8, 0, 0) });
            tabEntryLabel.Setters.Add(new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Center });
            tabEntryLabel.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = FindResource("FontSizeSmaller") });
            tabEntryLabel.Setters.Add(new Setter { Property = Label.LineBreakModeProperty, Value = LineBreakMode.NoWrap });
            tabEntryLabel.Setters.Add(new Setter { Property = Label.VerticalTextAlignmentProperty, Value = TextAlignment.Center });
            tabEntryLabel.Setters.Add(new Setter
            {
                Property = VisualStateManager.VisualStateGroupsProperty,
                Value = CreateSelectionStates(new Setter { Property = Label.TextColorProperty, Value = FindResource("ColorPrimary") })
            });
            Resources.Add("tabEntryLabel", tabEntryLabel);

            var tabEntryImage = new Style(typeof(SvgCachedImage));
            tabEntryImage.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = 24d });
            tabEntryImage.Setters.Add(new Setter
            {
                Property = VisualStateManager.VisualStateGroupsProperty,
                Value = CreateSelectionStates(
                    new Setter { Property = SvgCachedImage.ReplaceStringMapProperty, Value = FindResource("SvgFillToColorPrimary") },
                    new Setter { Property = CachedImage.SourceProperty, Value = new Binding("IconName") })
            });
            Resources.Add("tabEntryImage", tabEntryImage);

            var tabTemplate = TileTemplate;
            Resources.Add("tabTemplate", tabTemplate);

            var resultItemContent = new Style(typeof(StackLayout));
            resultItemContent.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = 69d });
            resultItemContent.Setters.Add(new Setter { Property = StackLayout.SpacingProperty, Value = 15d });
            resultItemContent.Setters.Add(new Setter { Property = StackLayout.OrientationProperty, Value = StackOrientation.Horizontal });
            resultItemContent.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center });
            resultItemContent.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(20, 0) });
            Resources.Add("resultItemContent", resultItemContent);

            var resultItemText = new Style(typeof(Label));
            resultItemText.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.FillAndExpand });
            resultItemText.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center });
            Resources.Add("resultItemText", resultItemText);

            var underlineLabel = new Style(typeof(Label));
            underlineLabel.Setters.Add(new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Center });
            underlineLabel.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = FindResource("ColorPrimary") });
            underlineLabel.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = FindResource("FontSizeNormal") });
            underlineLabel.Setters.Add(new Setter { Property = Label.CharacterSpacingProperty, Value = 2.4 });
            underlineLabel.Setters.Add(new Setter { Property = Label.TextDecorationsProperty, Value = TextDecorations.Underline });
            Resources.Add("UnderlineLabel", underlineLabel);

            var etablisementTemplate = CreateEstablishmentResultTemplate();
            Resources.Add("etablisementTemplate", etablisementTemplate);

            var destinationTemplate = CreateDestinationTemplate();
            Resources.Add("destinationTemplate", destinationTemplate);

            var destinationBackTemplate = CreateBackDestinationTemplate();
            Resources.Add("destinationBackTemplate", destinationBackTemplate);

            var searchItemTemplateSelector = new SearchItemTemplateSelector();
            searchItemTemplateSelector.DestinationBackTemplate = destinationBackTemplate;
            searchItemTemplateSelector.DestinationTemplate = destinationTemplate;
            searchItemTemplateSelector.EtablisementTemplate = etablisementTemplate;
            Resources.Add("searchItemTemplateSelector", searchItemTemplateSelector);
            Resources.Add("ResourceSvgConverter", new ResourceSvgConverter());

            var content = new StackLayout();
            content.Spacing = Device.Idiom == TargetIdiom.Phone ? 13d : 24d;

            var tabControl = new TabControl();
            tabControl.BorderColor = (Color)FindResource("ColorLightGrey");
            tabControl.SetValue(TabControl.BorderWidthProperty, 1.5f);
            tabControl.SetValue(TabControl.ItemRowDefinitionProperty, new GridLength(65));
            tabControl.ItemTemplate = tabTemplate;
            tabControl.SetBinding(TabControl.ItemsSourceProperty, "TabItems");
            tabControl.SelectedBorderColor = (Color)FindResource("ColorPrimary");
            tabControl.SetBinding(TabControl.SelectedIndexProperty, new Binding("SeletectedTab", BindingMode.TwoWay));
            tabControl.SetBinding(TabControl.SelectedChangedCommandProperty, "TabControlSelectedChangedCommand");
            content.Children.Add(tabControl);

            searchFrameEntry = new FramedEntry();
            searchFrameEntry.StyleId = "searchFrameEntry";
            searchFrameEntry.Margin = new Thickness(20, 0);
            searchFrameEntry.SetBinding(FramedEntry.PlaceholderProperty, "SearchPlaceHolderText");
            searchFrameEntry.SetBinding(FramedEntry.ReturnCommandProperty, "SearchCompletedCommand");
            searchFrameEntry.SetBinding(FramedEntry.TextProperty, "SearchText");
            searchFrameEntry.Behaviors.Add(CreateEventCommand("TextChanged", "SearchAutocompleteCommand"));
            searchFrameEntry.Behaviors.Add(CreateEventCommand("Focused", "ClearPlaceHolderCommand"));
            searchFrameEntry.Behaviors.Add(CreateEventCommand("Unfocused", "ShowPlaceHolderCommand"));
            content.Children.Add(searchFrameEntry);

            var searchTypeScroll = new ScrollView
            {
                Margin = new Thickness(20, 0, 0, 10),
                HorizontalScrollBarVisibility = ScrollBarVisibility.Never,
                Orientation = ScrollOrientation.Horizontal
            };
            var searchTypes = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 8
            };

            var destinationsButton = CreateSearchTypeButton("Destinations", "SearchModuleDestinationText", null);
            AddSelectedTrigger(destinationsButton, "Destinations");
            searchTypes.Children.Add(destinationsButton);

            var recentSearchButton = CreateSearchTypeButton("RecentSearch", "SearchModuleRecentSearchText", null);
            AddSelectedTrigger(recentSearchButton, "RecentSearch");
            searchTypes.Children.Add(recentSearchButton);

            searchTypes.Children.Add(CreateSearchTypeButton("AroundMe", "SearchModuleCloseToMeText", "icongeoloc.png"));

            var worldMapButton = CreateSearchTypeButton("WorldMap", "SearchModuleMapText", "iconmapmarker.png");
            worldMapButton.Margin = new Thickness(0, 0, 20, 0);
            searchTypes.Children.Add(worldMapButton);

            searchTypeScroll.Content = searchTypes;
            content.Children.Add(searchTypeScroll);

            var resultsLabel = new Label
            {
                Margin = new Thickness(20, 0),
                FontAttributes = FontAttributes.Italic,
                FontFamily = "Times",
                FontSize = (double)FindResource("FontSizeBig"),
                IsVisible = false,
                Text = Translate("SearchModuleResultsText", false)
            };
            var textSearchTrigger = new DataTrigger(typeof(Label)) { Binding = new Binding("SearchType"), Value = "Text" };
            textSearchTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
            resultsLabel.Triggers.Add(textSearchTrigger);
            content.Children.Add(resultsLabel);

            resultList = new ListView();
            resultList.StyleId = "resultList";
            resultList.ItemTemplate = searchItemTemplateSelector;
            resultList.SetBinding(ListView.ItemsSourceProperty, "ResultItems");
            resultList.RowHeight = 70;
            resultList.Margin = new Thickness(0, 0, 0, 30);
            resultList.SelectionMode = ListViewSelectionMode.None;
            resultList.SeparatorColor = (Color)FindResource("ColorLightGrey");
            resultList.SeparatorVisibility = SeparatorVisibility.Default;
            resultList.Behaviors.Add(CreateEventCommand("ItemTapped", "TappedItemCommand"));

            var seeMoreLabel = new Label
            {
                Style = underlineLabel,
                Text = Translate("SearchModuleSeeMoreResultsText", false),
                IsVisible = false
            };
            var seeMoreTrigger = new MultiTrigger(typeof(Label));
            seeMoreTrigger.Conditions.Add(new BindingCondition { Binding = new Binding("SearchType"), Value = "Text" });
            seeMoreTrigger.Conditions.Add(new BindingCondition { Binding = new Binding("IsSeeMoreResultsVisible"), Value = "true" });
            seeMoreTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
            seeMoreLabel.Triggers.Add(seeMoreTrigger);
            var seeMoreTap = new TapGestureRecognizer();
            seeMoreTap.SetBinding(TapGestureRecognizer.CommandProperty, "SearchCompletedCommand");
            seeMoreLabel.GestureRecognizers.Add(seeMoreTap);
            resultList.Footer = seeMoreLabel;
            content.Children.Add(resultList);

            Content = content;
        }

        /// <summary>
        /// Page resources take precedence over application ones; a key missing from both makes the
        /// application dictionary indexer throw.
        /// </summary>
        private object FindResource(string key)
        {
            if (Resources.TryGetValue(key, out var value))
                return value;
            return Application.Current.Resources[key];
        }

        private static string Translate(string key, bool toUpper)
        {
            var extension = new TranslateExtension { Text = key, ToUpper = toUpper };
            // The text is resolved once, when the control is built, so a later language change
            // does not update it.
            return (string)extension.ProvideValue(null);
        }

        private static VisualStateGroupList CreateSelectionStates(params Setter[] selectedSetters)
        {
            // Only the Selected state carries setters; Normal is empty, so leaving Selected
            // restores the style's base values.
            var commonStates = new VisualStateGroup { Name = "CommonStates" };
            commonStates.States.Add(new VisualState { Name = "Normal" });
            var selected = new VisualState { Name = "Selected" };
            foreach (var setter in selectedSetters)
                selected.Setters.Add(setter);
            commonStates.States.Add(selected);

            var groups = new VisualStateGroupList();
            groups.Add(commonStates);
            return groups;
        }

        private static EventToCommandBehavior CreateEventCommand(string eventName, string commandPath)
        {
            var behavior = new EventToCommandBehavior();
            behavior.SetBinding(EventToCommandBehavior.CommandProperty, commandPath);
            behavior.SetValue(EventToCommandBehavior.EventNameProperty, eventName);
            return behavior;
        }

        private Button CreateSearchTypeButton(string searchType, string textKey, string image)
        {
            var button = new Button();
            button.SetBinding(Button.CommandProperty, "SearchTypeTappedCommand");
            button.CommandParameter = searchType;
            // A null image gives a text-only button, as for the Destinations and RecentSearch
            // buttons.
            if (image != null)
                button.SetValue(Button.ImageProperty, (FileImageSource)image);
            button.Style = (Style)FindResource("ButtonSmallAltSecondary");
            button.Text = Translate(textKey, true);
            return button;
        }

        private void AddSelectedTrigger(Button button, string searchType)
        {
            // Highlights the button only while the bound SearchType equals its own value; for
            // example, "RecentSearch" colors just that button.
            var selectedTrigger = new DataTrigger(typeof(Button)) { Binding = new Binding("SearchType"), Value = searchType };
            selectedTrigger.Setters.Add(new Setter { Property = Button.BorderColorProperty, Value = FindResource("ColorPrimary") });
            selectedTrigger.Setters.Add(new Setter { Property = Button.TextColorProperty, Value = FindResource("ColorPrimary") });
            button.Triggers.Add(selectedTrigger);
        }
    }
}
