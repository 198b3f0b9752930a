/*
 * Builds the page's styles, templates and layout in code; the bound SearchType decides which list
 * is shown.
 */
using FFImageLoading.Forms;
using FFImageLoading.Svg.Forms;
using ElsaNor.Controls;
using ElsaNor.Converters;
using Xamarin.Forms;

using Rectangle = Xamarin.Forms.Rectangle;

namespace ElsaNor.Views
{
	public partial class SearchInspireMePage : BaseContentPage
	{
		/// <summary>
		/// Entries must be added to Resources before the lists read them back through Resource.
		/// </summary>
		private void InitializeComponent()
		{
			object Resource(string key) => Resources.TryGetValue(key, out var value) ? value : Application.Current.Resources[key];

			ControlTemplate = (ControlTemplate)Resource("MainTemplate");

			var tabEntry = new Style(typeof(StackLayout));
			tabEntry.Setters.Add(new Setter { Property = Xamarin.Forms.Layout.PaddingProperty, Value = new Thickness(12, 5, 8, 5) });
			Resources.Add("tabEntry", tabEntry);

			var separator = new Style(typeof(BoxView));
			separator.Setters.Add(new Setter { Property = BoxView.ColorProperty, Value = Resource("ColorLightGrey") });
			separator.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = 1d });
			Resources.Add(separator);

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

			var searchSelectedCircle = new Style(typeof(CircleFrame));
			searchSelectedCircle.Setters.Add(new Setter { Property = VisualElement.WidthRequestProperty, Value = 20d });
			searchSelectedCircle.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = 20d });
			searchSelectedCircle.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Resource("ColorPrimary") });
			searchSelectedCircle.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = false });
			Resources.Add("searchSelectedCircle", searchSelectedCircle);

			var searchSelectedLbl = new Style(typeof(Label));
			searchSelectedLbl.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center });
			searchSelectedLbl.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Center });
			searchSelectedLbl.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = Color.White });
			searchSelectedLbl.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = Resource("FontSizeSmaller") });
			Resources.Add("searchSelectedLbl", searchSelectedLbl);

			var inspirationItemTitle = new Style(typeof(Label));
			inspirationItemTitle.Setters.Add(new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Center });
			inspirationItemTitle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = Color.White });
			inspirationItemTitle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = Resource("FontSizeBig") });
			Resources.Add("InspirationItemTitle", inspirationItemTitle);

			var inspirationItemSubtitle = new Style(typeof(Label));
			inspirationItemSubtitle.Setters.Add(new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Center });
			inspirationItemSubtitle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = Color.White });
			inspirationItemSubtitle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = Resource("FontSizeSmall") });
			Resources.Add("InspirationItemSubtitle", inspirationItemSubtitle);

			var thematicsItemSvg = new Style(typeof(SvgCachedImage));
			thematicsItemSvg.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Center });
			thematicsItemSvg.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = 32d });
			thematicsItemSvg.Setters.Add(new Setter { Property = SvgCachedImage.ReplaceStringMapProperty, Value = Resource("SvgFillToColorSecondary") });
			thematicsItemSvg.Setters.Add(new Setter
			{
				Property = CachedImage.ErrorPlaceholderProperty,
				Value = new FFImageLoading.Forms.ImageSourceConverter().ConvertFromInvariantString("resource://ElsaNor.Resources.svg.inspireme_0.svg")
			});
			Resources.Add("thematicsItemSvg", thematicsItemSvg);

			var thematicsItemTitle = new Style(typeof(Label));
			thematicsItemTitle.Setters.Add(new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Center });
			thematicsItemTitle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = Resource("FontSizeSmall") });
			thematicsItemTitle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = Resource("ColorSecondary") });
			Resources.Add("thematicsItemTitle", thematicsItemTitle);

			Resources.Add("ResourceSvgConverter", new ResourceSvgConverter());
			Resources.Add("StringNotNullOrEmptyBoolConverter", new StringNotNullOrEmptyBoolConverter());

			Resources.Add("InspirationItem", CreateInspireMeItemTemplate());
			Resources.Add("ThematicsItem", CreateThematicsItemTemplate());

			var labelStateGroup = new VisualStateGroup { Name = "CommonStates" };
			labelStateGroup.States.Add(new VisualState { Name = "Normal" });
			var labelSelectedState = new VisualState { Name = "Selected" };
			labelSelectedState.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = Resource("ColorPrimary") });
			labelStateGroup.States.Add(labelSelectedState);
			var labelStateGroups = new VisualStateGroupList();
			labelStateGroups.Add(labelStateGroup);

			var tabEntryLabel = new Style(typeof(Label));
			tabEntryLabel.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(0, 8, 0, 0) });
			tabEntryLabel.Setters.Add(new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Center });
			tabEntryLabel.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = Resource("FontSizeSmaller") });
			tabEntryLabel.Setters.Add(new Setter { Property = Label.LineBreakModeProperty, Value = LineBreakMode.NoWrap });
			tabEntryLabel.Setters.Add(new Setter { Property = VisualStateManager.VisualStateGroupsProperty, Value = labelStateGroups });
			Resources.Add("tabEntryLabel", tabEntryLabel);

			var imageStateGroup = new VisualStateGroup { Name = "CommonStates" };
			imageStateGroup.States.Add(new VisualState { Name = "Normal" });
			var imageSelectedState = new VisualState { Name = "Selected" };
			imageSelectedState.Setters.Add(new Setter { Property = SvgCachedImage.ReplaceStringMapProperty, Value = Resource("SvgFillToColorPrimary") });
			imageSelectedState.Setters.Add(new Setter { Property = CachedImage.SourceProperty, Value = new Binding("IconName") });
			imageStateGroup.States.Add(imageSelectedState);
			var imageStateGroups = new VisualStateGroupList();
			imageStateGroups.Add(imageStateGroup);

			var tabEntryImage = new Style(typeof(SvgCachedImage));
			tabEntryImage.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = 24d });
			tabEntryImage.Setters.Add(new Setter { Property = VisualStateManager.VisualStateGroupsProperty, Value = imageStateGroups });
			Resources.Add("tabEntryImage", tabEntryImage);

			Resources.Add("tabTemplate", CreateTileTemplate());

			var root = new StackLayout { Spacing = 24 };

			var tabs = new TabControl { BorderColor = (Color)Resource("ColorLightGrey") };
			tabs.SetValue(TabControl.BorderWidthProperty, 1.5f);
			tabs.SetValue(TabControl.ItemRowDefinitionProperty, new GridLength(65));
			tabs.ItemTemplate = (DataTemplate)Resource("tabTemplate");
			tabs.SetBinding(TabControl.ItemsSourceProperty, "TabItems");
			tabs.SelectedBorderColor = (Color)Resource("ColorPrimary");
			tabs.SetBinding(TabControl.SelectedIndexProperty, "SeletectedTab", BindingMode.TwoWay);
			root.Children.Add(tabs);

			View CreateSearchTypeTab(string searchType, string textPath)
			{
				var tab = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 4 };
				var tap = new TapGestureRecognizer { CommandParameter = searchType };
				tap.SetBinding(TapGestureRecognizer.CommandProperty, "SearchTypeTappedCommand");
				tab.GestureRecognizers.Add(tap);

				var content = new StackLayout { Spacing = 4 };

				var title = new Label { FontSize = (double)Resource("FontSizeSmaller") };
				title.SetBinding(Label.TextProperty, textPath);
				title.TextColor = (Color)Resource("ColorSecondary");
				content.Children.Add(title);

				var underline = new BoxView { Color = Color.Transparent };
				var selectedTrigger = new DataTrigger(typeof(BoxView)) { Binding = new Binding("SearchType"), Value = searchType };
				selectedTrigger.Setters.Add(new Setter { Property = BoxView.ColorProperty, Value = Resource("ColorPrimary") });
				underline.Triggers.Add(selectedTrigger);
				content.Children.Add(underline);

				tab.Children.Add(content);
				return tab;
			}

			var searchTypes = new StackLayout
			{
				Margin = new Thickness(20, 0),
				Orientation = StackOrientation.Horizontal,
				Spacing = 15,
				HorizontalOptions = LayoutOptions.Center
			};
			searchTypes.Children.Add(CreateSearchTypeTab("Experiences", "InspirationsTabText"));
			searchTypes.Children.Add(CreateSearchTypeTab("Thematics", "ThematicsTabText"));
			root.Children.Add(searchTypes);

			var overlay = new AbsoluteLayout { VerticalOptions = LayoutOptions.FillAndExpand };

			var scroll = new ScrollView();
			AbsoluteLayout.SetLayoutBounds(scroll, new Rectangle(0, 0, 1, 1));
			AbsoluteLayout.SetLayoutFlags(scroll, AbsoluteLayoutFlags.All);

			var lists = new StackLayout { Padding = new Thickness(0, 0, 0, 100) };

			var inspirations = new GridList
			{
				ColumnCount = new OnIdiom<int> { Phone = 1, Tablet = 2 },
				ColumnSpacing = new OnIdiom<double> { Phone = 2, Tablet = 4 },
				IsVisible = false,
				ItemTemplate = (DataTemplate)Resource("InspirationItem")
			};
			inspirations.SetBinding(GridList.ItemsSourceProperty, "Inspirations");
			inspirations.SetBinding(GridList.TappedCommandProperty, "TappedItemCommand");
			inspirations.RowSpacing = new OnIdiom<double> { Phone = 2, Tablet = 4 };
			var inspirationsTrigger = new DataTrigger(typeof(GridList)) { Binding = new Binding("SearchType"), Value = "Experiences" };
			inspirationsTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
			inspirations.Triggers.Add(inspirationsTrigger);
			lists.Children.Add(inspirations);

			var thematics = new GridPicker
			{
				BorderColor = (Color)Resource("ColorLightGrey"),
				ColumnCount = new OnIdiom<int> { Phone = 2, Tablet = 3 }
			};
			thematics.SetValue(GridPicker.ColumnSpacingProperty, 1d);
			thematics.IsVisible = false;
			thematics.ItemTemplate = (DataTemplate)Resource("ThematicsItem");
			thematics.SetBinding(GridPicker.ItemsSourceProperty, "Thematics");
			thematics.SetBinding(GridPicker.TappedCommandProperty, "TappedItemCommand");
			thematics.RowHeight = new OnIdiom<double> { Phone = 108, Tablet = 157 };
			thematics.SetValue(GridPicker.RowSpacingProperty, 1d);
			thematics.SelectColor = (Color)Resource("ColorPrimary");
			var thematicsTrigger = new DataTrigger(typeof(GridPicker)) { Binding = new Binding("SearchType"), Value = "Thematics" };
			thematicsTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
			thematics.Triggers.Add(thematicsTrigger);
			lists.Children.Add(thematics);

			scroll.Content = lists;
			overlay.Children.Add(scroll);
			root.Children.Add(overlay);

			Content = root;
		}
	}
}
