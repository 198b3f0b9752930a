/*
 * Builds the item template for the magazine article list, where each cell is a tappable vertical
 * stack holding a cached image, a header row with an SVG category logo and category label, an
 * uppercased subtitle, a title and a separator. Every value comes from bindings against the item's
 * view model, so one template serves all items. Styles and converters are looked up by key in the
 * page's resources.
 */
using System;
using System.Windows.Input;
using ElsaNor.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ElsaNor.Models;

namespace ElsaNor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MagazineListPage : BaseContentPage
    {
        /// <summary>
        /// The result is typed object, so it must be cast or assigned wherever a DataTemplate is
        /// expected.
        /// </summary>
        private object LoadDataTemplate()
        {
            // This lambda runs each time a cell is created, not when LoadDataTemplate is called,
            // so a missing resource key fails only when the first cell is built.
            return new DataTemplate(() => {
                var stackMain = new StackLayout() { Style = (Style)this.Resources["MagazineArticleBox"] };
                var tap = new TapGestureRecognizer();
                // The path resolves against the cell's BindingContext, so a tap anywhere on the
                // stack runs that item's own ClickCommand.
                tap.SetBinding(TapGestureRecognizer.CommandProperty, nameof(MagazineItemViewModel.ClickCommand));
                stackMain.GestureRecognizers.Add(tap);

                var image = new FFImageLoading.Forms.CachedImage()
                {
                    Style = (Style)this.Resources["MagazineArticleImage"],
                };
                // This converter is fetched through FindResource rather than the page's Resources
                // indexer used for every other lookup.
                image.SetBinding(FFImageLoading.Forms.CachedImage.SourceProperty, new Binding()
                {
                    Path = $"{nameof(MagazineItemViewModel.Image)}",
                    Converter = (IValueConverter)FindResource("BynderMagazineUrlConverter"),
                });
                stackMain.Children.Add(image);

                var stackHeader = new StackLayout()
                {
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 5,
                };
                // The fixed height of 22 and the bottom alignment set below keep the logo level
                // with the category label's baseline in the horizontal row.
                var imgCategory = new FFImageLoading.Svg.Forms.SvgCachedImage()
                {
                    HeightRequest = 22,
                };
                imgCategory.SetBinding(FFImageLoading.Svg.Forms.SvgCachedImage.SourceProperty, new Binding()
                {
                    Path = $"{nameof(MagazineItemViewModel.LogoCategory)}",
                    Converter = (IValueConverter)this.Resources["ResourceSvgConverter"],
                });
                imgCategory.VerticalOptions = LayoutOptions.End;

                stackHeader.Children.Add(imgCategory);

                var lblCategory = new Label()
                {
                    Style = (Style)this.Resources["MagazineArticleCateg"],
                };
                lblCategory.SetBinding(Label.TextProperty, 
                    new Binding() { Path = $"{nameof(MagazineItemViewModel.Category)}" });
                // UpperCaseEffect changes only the displayed text; the bound Category value stays
                // unchanged.
                lblCategory.Effects.Add(new Effects.UpperCaseEffect());
                stackHeader.Children.Add(lblCategory);

                stackMain.Children.Add(stackHeader);

                var lblSubtitle = new Label()
                {
                    Style = (Style)this.Resources["MagazineArticleSubTitle"],
                };
                lblSubtitle.SetBinding(Label.TextProperty, 
                    new Binding() { Path = $"{nameof(MagazineItemViewModel.BaseLine)}" });
                lblSubtitle.Effects.Add(new Effects.UpperCaseEffect());
                stackMain.Children.Add(lblSubtitle);

                var lblTitle = new Label()
                {
                    Style = (Style)this.Resources["MagazineArticleTitle"],
                };
                lblTitle.SetBinding(Label.TextProperty, 
                    new Binding() { Path = $"{nameof(MagazineItemViewModel.Title)}" });
                stackMain.Children.Add(lblTitle);

                // The separator has no binding, so it looks the same on every cell, and its
                // 16-unit top margin spaces it from the title.
                var imgSeparator = new FFImageLoading.Svg.Forms.SvgCachedImage()
                {
                    Margin = new Thickness(0,16,0,0),
                    Style = (Style)this.Resources["Separator"],
                };
                stackMain.Children.Add(imgSeparator);

                // The stack is wrapped in a ViewCell because the template must return a cell, not
                // a bare view.
                return new ViewCell() { View = stackMain };

            });
        }
    }
}
