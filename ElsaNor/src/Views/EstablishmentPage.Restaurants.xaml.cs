/*
 * Builds, in code, the view for one restaurant card, and each element binds to properties of the
 * card's binding context. Sizes switch between phone and larger layouts through isPhone. A grid
 * layers the image, the name and a round chef portrait. Below it sit the chef name, a comment and
 * a row of two command buttons.
 */
using FFImageLoading.Forms;
using ElsaNor.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElsaNor.Views
{
    public partial class EstablishmentPage : BaseContentPage
    {
        private object LoadDataTemplate()
        {
            var isPhone = Device.Idiom == TargetIdiom.Phone;

            var root = new StackLayout
            {
                WidthRequest = isPhone ? 260 : 400,
                Spacing = 16
            };

            // The page's CarouselRestaurants_StackLayout_SizeChanged handler is attached to every
            // card this method creates, so it runs each time a card's size changes.
            root.SizeChanged += CarouselRestaurants_StackLayout_SizeChanged;

            //Image
            var image = new CachedImage
            {
                Opacity = 0.75
            };
            // The string "230" goes to the converter as its parameter; the binding is OneTime, so
            // a later change to ImagePath is not shown.
            image.SetBinding(CachedImage.SourceProperty, new Binding("ImagePath", BindingMode.OneTime, ResourceUtils.GetResource<IValueConverter>("BynderRestaurantUrlConverter"), "230"));

            //Name
            var name = new Label
            {
                Style = ResourceUtils.GetResource<Style>("RestoNameLabel")
            };
            name.SetBinding(Label.TextProperty, new Binding("Name", BindingMode.OneTime));

            var chefImage = new CachedImage();
            chefImage.SetBinding(CachedImage.SourceProperty, new Binding("ChefImagePath", BindingMode.OneTime, ResourceUtils.GetResource<IValueConverter>("Bynder1:1UrlConverter")));

            // This makes a ring: on a phone the outer frame fills a 64×64 cell with radius 32, a
            // circle, and the inner frame's margin of 4 leaves a 56×56 circle with radius 28. The
            // result is a 4-unit white border around the clipped chef image.
            var chefFrame = new Frame
            {
                IsClippedToBounds = true,
                BackgroundColor = Color.White,
                CornerRadius = isPhone ? 32 : 64,
                Content = new Frame
                {
                    IsClippedToBounds = true,
                    Margin = new Thickness(4),
                    CornerRadius = isPhone ? 28 : 60,
                    Content = chefImage
                }
            };
            chefFrame.SetBinding(IsVisibleProperty, new Binding("ChefImagePath", BindingMode.OneTime, ResourceUtils.GetResource<IValueConverter>("StringNotNullOrEmptyBoolConverter")));

            var gridWrapper = new Grid
            {
                RowSpacing = 0,
                ColumnDefinitions = new ColumnDefinitionCollection
                {
                    new ColumnDefinition {Width = GridLength.Star},
                    new ColumnDefinition {Width = isPhone ? 64 : 128},
                    new ColumnDefinition {Width = GridLength.Star}
                },
                RowDefinitions =
                {
                    new RowDefinition{Height = isPhone ? 143 : 219},
                    new RowDefinition{Height = isPhone ? 32 : 64},
                    new RowDefinition{Height = isPhone ? 32 : 64},
                    new RowDefinition{Height = isPhone ? 32 : 64}
                },
                Children =
                {
                    {
                        image,
                        0,
                        3,
                        0,
                        2
                    },
                    {
                        name,
                        0,
                        3,
                        0,
                        1
                    },
                    {
                        chefFrame,
                        1,2,1,3
                    }
                }
            };

            var chefName = new Label
            {
                Style = ResourceUtils.GetResource<Style>("MediumLabel")
            };
            // Visibility follows ChefName, but the text comes from ChefNameText. With no mode
            // given, the visibility binding uses the property's default mode rather than OneTime,
            // so it can change after the card is created.
            chefName.SetBinding(IsVisibleProperty, new Binding("ChefName", converter: ResourceUtils.GetResource<IValueConverter>("StringNotNullOrEmptyBoolConverter")));
            chefName.SetBinding(Label.TextProperty, new Binding("ChefNameText", BindingMode.OneTime));

            var comment = new Label
            {
                Style = ResourceUtils.GetResource<Style>("ChefComment")
            };
            comment.SetBinding(IsVisibleProperty, new Binding("Comment", converter: ResourceUtils.GetResource<IValueConverter>("StringNotNullOrEmptyBoolConverter")));
            comment.SetBinding(Label.TextProperty, new Binding("Comment", BindingMode.OneTime));

            var seeDetailButton = new Button
            {
                Style = ResourceUtils.GetResource<Style>("ButtonAltSecondary"),
                Text = (string)new TranslateExtension { ToUpper = true, Text = "PropertySeeDetailCta" }.ProvideValue(null)
            };
            seeDetailButton.SetBinding(Button.CommandProperty, new Binding("SeeDetailCommand"));

            var bookButton = new Button
            {
                Style = ResourceUtils.GetResource<Style>("ButtonAltSecondary"),
                Text = (string)new TranslateExtension { Text = "PropertyBookText", ToUpper = true }.ProvideValue(null)
            };
            bookButton.SetBinding(Button.CommandProperty, new Binding("BookTableCommand"));
            // The book button shows or hides by CanBookTable only once, when the binding is first
            // applied. Its command binding uses the default mode.
            bookButton.SetBinding(IsVisibleProperty, new Binding("CanBookTable", BindingMode.OneTime));

            // The two buttons sit side by side, centred, with 20 units of space below them that
            // close the card.
            var stackSeeDetail = new StackLayout
            {
                Margin = new Thickness(0, 0, 0, 20),
                Orientation = StackOrientation.Horizontal,
                Spacing = 10,
                HorizontalOptions = LayoutOptions.Center,
                Children =
                {
                    seeDetailButton,
                    bookButton
                }
            };

            root.Children.Add(gridWrapper);
            root.Children.Add(chefName);
            root.Children.Add(comment);
            root.Children.Add(stackSeeDetail);

            return root;
        }
    }
}
