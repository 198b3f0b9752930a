/*
 * Builds the magazine list page in code: it registers styles, templates and converters as page
 * resources, then creates a ListView of the view model's articles with a header holding the logo
 * and a category strip.
 */
using FFImageLoading.Forms;
using FFImageLoading.Svg.Forms;
using ElsaNor.Controls;
using ElsaNor.Converters;
using ElsaNor.DataSelectors;
using ElsaNor.ViewModels;
using Xamarin.Forms;

namespace ElsaNor.Views
{
    public partial class MagazineListPage : BaseContentPage
    {
        private ListView list;

        /// <summary>
        /// Each resource has to be added before any later line looks it up by key.
        /// </summary>
        private void InitializeComponent()
        {
            ControlTemplate = (ControlTemplate)FindResource("MainTemplate");

            Resources.Add("MagazineHeader", new Style(typeof(StackLayout))
            {
                Setters =
                {
                    new Setter { Property = StackLayout.OrientationProperty, Value = new OnIdiom<StackOrientation> { Phone = StackOrientation.Vertical, Tablet = StackOrientation.Horizontal } },
                    new Setter { Property = View.HorizontalOptionsProperty, Value = new OnIdiom<LayoutOptions> { Tablet = LayoutOptions.Center } },
                    new Setter { Property = Xamarin.Forms.Layout.PaddingProperty, Value = new Thickness(0, 20, 0, 6) }
                }
            });

            var logoStyle = new Style(typeof(SvgCachedImage));
            logoStyle.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = Device.Idiom == TargetIdiom.Phone ? 77d : 35d });
            logoStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Start });
            Resources.Add("MagazineHeaderLogo", logoStyle);

            Resources.Add("MagazineHeaderCateg", new Style(typeof(HorizontalList))
            {
                Setters =
                {
                    new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.FillAndExpand },
                    new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.End },
                    new Setter { Property = ScrollView.OrientationProperty, Value = ScrollOrientation.Horizontal },
                    new Setter { Property = ScrollView.HorizontalScrollBarVisibilityProperty, Value = ScrollBarVisibility.Never },
                    new Setter { Property = View.MarginProperty, Value = new OnIdiom<Thickness> { Phone = new Thickness(0, 32, 0, 0), Tablet = new Thickness(50, 0, 0, 0) } }
                }
            });

            Resources.Add("MagazineHeaderCategTextBox", new Style(typeof(StackLayout))
            {
                Setters =
                {
                    new Setter { Property = View.MarginProperty, Value = new OnIdiom<Thickness> { Phone = new Thickness(0, 0, 32, 0), Tablet = new Thickness(0, 0, 45, 0) } }
                }
            });

            Resources.Add("MagazineHeaderText", new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter { Property = Label.FontSizeProperty, Value = FindResource("FontSizeNormal") },
                    new Setter { Property = Label.FontFamilyProperty, Value = "Nobel" }
                }
            });

            Resources.Add("MagazineHeaderCategText", new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Center },
                    new Setter { Property = Label.FontSizeProperty, Value = FindResource("FontSizeNormal") }
                }
            });

            Resources.Add("MagazineContainer", new Style(typeof(ListView))
            {
                Setters =
                {
                    new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.FillAndExpand },
                    new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.FillAndExpand },
                    new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.Transparent },
                    new Setter { Property = View.MarginProperty, Value = new Thickness(20, 0) }
                }
            });

            Resources.Add("MagazineArticleBox", new Style(typeof(StackLayout))
            {
                Setters =
                {
                    new Setter { Property = VisualElement.WidthRequestProperty, Value = new OnIdiom<double> { Phone = 317d, Tablet = 518d } },
                    new Setter { Property = View.MarginProperty, Value = new Thickness(0, 16) },
                    new Setter { Property = StackLayout.OrientationProperty, Value = StackOrientation.Vertical },
                    new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.FillAndExpand }
                }
            });

            Resources.Add("MagazineArticleImage", new Style(typeof(CachedImage))
            {
                BasedOn = (Style)FindResource("BynderImage"),
                Setters =
                {
                    new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.FillAndExpand },
                    new Setter { Property = VisualElement.HeightRequestProperty, Value = new OnIdiom<double> { Phone = 317d, Tablet = 518d } }
                }
            });

            Resources.Add("MagazineArticleCateg", new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter { Property = Label.FontFamilyProperty, Value = "MagazineCondensed" },
                    new Setter { Property = Label.FontSizeProperty, Value = 22d },
                    new Setter { Property = View.MarginProperty, Value = new Thickness(0, 13, 0, 0) }
                }
            });

            Resources.Add("MagazineArticleSubTitle", new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter { Property = Label.FontFamilyProperty, Value = "MagazineCondensed" },
                    new Setter { Property = Label.TextColorProperty, Value = FindResource("ColorPrimary") },
                    new Setter { Property = Label.FontSizeProperty, Value = 19d },
                    new Setter { Property = View.MarginProperty, Value = new Thickness(0, 4, 0, 0) }
                }
            });

            Resources.Add("MagazineArticleTitle", new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter { Property = Label.FontFamilyProperty, Value = "Magazine" },
                    new Setter { Property = Label.FontSizeProperty, Value = 32d },
                    new Setter { Property = View.MarginProperty, Value = new Thickness(0, 18, 0, 0) },
                    new Setter { Property = Label.LineBreakModeProperty, Value = LineBreakMode.WordWrap }
                }
            });

            Resources.Add("MagazineContributorTitleThe", new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter { Property = Label.FontSizeProperty, Value = FindResource("FontSizeH1") },
                    new Setter { Property = Label.TextColorProperty, Value = FindResource("ColorPrimary") },
                    new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Center },
                    new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.CenterAndExpand }
                }
            });

            Resources.Add("MagazineContributorTitle", new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter { Property = Label.FontSizeProperty, Value = FindResource("FontSizeH3") },
                    new Setter { Property = Label.TextColorProperty, Value = FindResource("ColorPrimary") },
                    new Setter { Property = Label.FontFamilyProperty, Value = "Magazine" },
                    new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Center },
                    new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.CenterAndExpand },
                    new Setter { Property = View.MarginProperty, Value = new Thickness(0, 8, 0, 0) }
                }
            });

            Resources.Add("MagazineContributorList", new Style(typeof(CollectionView))
            {
                Setters =
                {
                    new Setter { Property = View.MarginProperty, Value = new Thickness(0, 14, 0, 0) },
                    new Setter { Property = VisualElement.HeightRequestProperty, Value = 250d }
                }
            });

            Resources.Add("MagazineContributorImage", new Style(typeof(CachedImage))
            {
                BasedOn = (Style)FindResource("BynderImage"),
                Setters =
                {
                    new Setter { Property = VisualElement.WidthRequestProperty, Value = 146d },
                    new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Center }
                }
            });

            Resources.Add("MagazineContributorName", new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter { Property = View.MarginProperty, Value = new Thickness(0, 10, 0, 3) },
                    new Setter { Property = Label.FontSizeProperty, Value = FindResource("FontSizeBig") },
                    new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Center },
                    new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.CenterAndExpand }
                }
            });

            Resources.Add("MagazineContributorJob", new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter { Property = Label.FontSizeProperty, Value = FindResource("FontSizeSmall") },
                    new Setter { Property = Label.TextColorProperty, Value = FindResource("ColorPrimary") },
                    new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Center },
                    new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.CenterAndExpand }
                }
            });

            Resources.Add("Separator", new Style(typeof(SvgCachedImage))
            {
                Setters =
                {
                    new Setter { Property = CachedImage.SourceProperty, Value = new FFImageLoading.Forms.ImageSourceConverter().ConvertFromInvariantString("resource://ElsaNor.Resources.svg.separator_dotted.svg") },
                    new Setter { Property = CachedImage.AspectProperty, Value = Aspect.AspectFill },
                    new Setter { Property = VisualElement.HeightRequestProperty, Value = 16d },
                    new Setter { Property = CachedImage.DownsampleHeightProperty, Value = 16d }
                }
            });

            var magazineItemTemplate = (DataTemplate)LoadDataTemplate();
            Resources.Add("magazineItemTemplate", magazineItemTemplate);

            var contributorsItemTemplate = new DataTemplate(LoadContributorsCell);
            Resources.Add("contributorsItemTemplate", contributorsItemTemplate);

            Resources.Add("magazineItemTemplateSelector", new MagazineItemTemplateSelector
            {
                ContributorsItemTemplate = contributorsItemTemplate,
                MagazineItemTemplate = magazineItemTemplate
            });

            Resources.Add("LabelSelectedConverter", new BoolToObjectConverter<Color>
            {
                FalseObject = Color.Transparent,
                TrueObject = (Color)FindResource("ColorPrimary")
            });

            Resources.Add("ResourceSvgConverter", new ResourceSvgConverter());

            list = new ListView(ListViewCachingStrategy.RetainElement)
            {
                HasUnevenRows = true,
                ItemTemplate = (DataTemplate)Resources["magazineItemTemplateSelector"]
            };
            list.SetBinding(ListView.ItemsSourceProperty, nameof(MagazineListViewModel.MagazineArticleItems));
            list.SelectionMode = ListViewSelectionMode.None;
            list.Style = (Style)Resources["MagazineContainer"];

            var header = new StackLayout { Style = (Style)Resources["MagazineHeader"] };

            var logo = new SvgCachedImage();
            logo.SetBinding(CachedImage.SourceProperty, new Binding(nameof(MagazineListViewModel.LogoSource), converter: (IValueConverter)Resources["ResourceSvgConverter"]));
            logo.Style = (Style)Resources["MagazineHeaderLogo"];
            header.Children.Add(logo);

            var categories = new HorizontalList();
            categories.SetBinding(HorizontalList.ItemsSourceProperty, nameof(MagazineListViewModel.Categories));
            categories.SetBinding(HorizontalList.SelectedItemProperty, nameof(MagazineListViewModel.CurrentCateg), BindingMode.TwoWay);
            categories.Style = (Style)Resources["MagazineHeaderCateg"];
            categories.SetValue(HorizontalList.ItemTemplateProperty, new DataTemplate(new HeaderCategoryTemplate { parentValues = new object[] { this } }.LoadDataTemplate));
            header.Children.Add(categories);

            list.Header = header;
            Content = list;
        }

        /// <summary>
        /// A key in the page's resources takes priority over an application-wide resource with the
        /// same key.
        /// </summary>
        private object FindResource(string key)
        {
            if (Resources.TryGetValue(key, out var value))
                return value;
            return Application.Current.Resources[key];
        }
    }
}
