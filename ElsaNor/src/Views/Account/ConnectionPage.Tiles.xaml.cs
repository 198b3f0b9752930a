/*
 * Builds in code the item template for the page's GridView: each item is a horizontal row with a
 * circular primary-coloured frame holding a 25×25 SVG icon, beside a stacked title and grey
 * description. The controls bind to TileViewModel's IconName, Title and Description on each item's
 * binding context. Colours, font sizes and the SVG colour-replacement map come from
 * GetStaticResource, which prefers the page's own resources over the application's.
 */
using System.Collections.Generic;
using FFImageLoading.Forms;
using FFImageLoading.Svg.Forms;
using ElsaNor.Controls;
using ElsaNor.ViewModels;
using Xamarin.Forms;

namespace ElsaNor.Views.Account
{
    public partial class ConnectionPage : BaseContentPage
    {
        public ConnectionPage()
        {
            InitializeComponent();

            // Passing the method instead of one view makes the template call LoadDataTemplate for
            // each item it realizes, so no control is shared between items.
            GridView.ItemTemplate = new DataTemplate(LoadDataTemplate);
        }

        private object LoadDataTemplate()
        {
            var mainStackLayout = new StackLayout()
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 15,
            };

            var itemLayout = new CircleFrame()
            {
                VerticalOptions = LayoutOptions.Start,
                Padding = 15,
                BackgroundColor = (Color)GetStaticResource("ColorPrimary")
            };

            var iconImage = new SvgCachedImage()
            {
                HeightRequest = 25,
                WidthRequest = 25,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                ReplaceStringMap = (Dictionary<string, string>)GetStaticResource("SvgFillToColorWhite")
            };
            iconImage.SetBinding(CachedImage.SourceProperty, new Binding(nameof(TileViewModel.IconName), stringFormat: "resource://ElsaNor.Resources.svg.{0}.svg"));
            itemLayout.Content = iconImage;
            mainStackLayout.Children.Add(itemLayout);

            var infoLayout = new StackLayout()
            {
                Spacing = 7
            };

            var titleLabel = new Label()
            {
                TextColor = (Color)GetStaticResource("ColorBlack"),
                FontSize = (double)GetStaticResource("FontSizeBig")
            };
            titleLabel.SetBinding(Label.TextProperty, new Binding(nameof(TileViewModel.Title)));
            infoLayout.Children.Add(titleLabel);

            var descLabel = new Label()
            {
                TextColor = (Color)GetStaticResource("ColorGrey"),
                FontSize = (double)GetStaticResource("FontSizeNormal")
            };
            descLabel.SetBinding(Label.TextProperty, new Binding(nameof(TileViewModel.Description)));
            infoLayout.Children.Add(descLabel);

            mainStackLayout.Children.Add(infoLayout);

            return mainStackLayout;
        }

        private object GetStaticResource(string key)
        {
            // Page-level resources win over application resources with the same key.
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value;
            }

            // A key missing from both dictionaries is not caught here, and callers cast the result
            // directly.
            return Application.Current.Resources[key];
        }
    }
}
