/*
 * Builds, in code, the item views for the home page's push slider and sets the templates for the
 * two other home lists. A selector gives each StayItemViewModel the stay card and every other item
 * a push slide: a background image with a bound title and subtitle stacked over it. Styles and the
 * image converter are found by key, first in the page's resources and then in the application's.
 */
using FFImageLoading.Forms;
using FFImageLoading.Transformations;
using FFImageLoading.Svg.Forms;

using Xamarin.Essentials;
using Xamarin.Forms;

using ElsaNor.Models;
using ElsaNor.ViewModels;
using ElsaNor.Controls;


using ElsaNor.ViewModels.Account;

namespace ElsaNor.Views
{
    public partial class HomePage : BaseContentPage
    {
        private void BuildTemplateView()
        {
            // The factory builds a separate view for each carousel item; a stay gets its own card.
            PushSlider.ItemTemplate = new SliderTemplateSelector
            {
                PushTemplate = new DataTemplate(CreatePushSliderItem),
                StayTemplate = new DataTemplate(CreateStayItemView)
            };
            BindableLayout.SetItemTemplate(pushContents, CreateHomePushItemTemplate());
            magazineCategories.ItemTemplate = CreateMagazineCategoryTemplate();
        }

        private sealed class SliderTemplateSelector : DataTemplateSelector
        {
            public DataTemplate PushTemplate { get; set; }

            public DataTemplate StayTemplate { get; set; }

            /// <summary>
            /// Any item that is not a StayItemViewModel, null included, falls back to the push
            /// template.
            /// </summary>
            protected override DataTemplate OnSelectTemplate(object item, BindableObject container) =>
                item is StayItemViewModel ? StayTemplate : PushTemplate;
        }

        private object CreatePushSliderItem()
        {
            var backgroundImageView = new Controls.BackgroundImageView();
            // The converter turns the item's Image value into the background image, so the slide
            // needs its binding context to expose Image, Title and SubTitle.
            backgroundImageView.SetBinding(Controls.BackgroundImageView.BackgroundImageProperty, new Binding("Image", converter: (IValueConverter)FindStaticResource("BynderPushConverter")));
            var PushSliderAbsoluteLayout = (Style)FindStaticResource("PushSliderAbsoluteLayout");
            backgroundImageView.Style = PushSliderAbsoluteLayout;

            var headerStack = new StackLayout
            {
                Margin = new Thickness(20, 0),
                Spacing = 12
            };
            // With these flags, x 0 and width 1 span the full slide width, y 0.5 centres the stack
            // vertically, and the height follows its content; the 20-unit margin insets both
            // sides.
            AbsoluteLayout.SetLayoutBounds(headerStack, new Rectangle(0, 0.5, 1, AbsoluteLayout.AutoSize));
            AbsoluteLayout.SetLayoutFlags(headerStack, AbsoluteLayoutFlags.PositionProportional | AbsoluteLayoutFlags.WidthProportional);

            var HomeSliderTitle = (Style)FindStaticResource("HomeSliderTitle");
            var titleLabel = new Label
            {
                Style = HomeSliderTitle
            };
            titleLabel.SetBinding(Label.TextProperty, new Binding("Title"));
            headerStack.Children.Add(titleLabel);

            var HomeSliderSubTitle = (Style)FindStaticResource("HomeSliderSubTitle");
            var subTitleLabel = new Label
            {
                Style = HomeSliderSubTitle
            };
            subTitleLabel.SetBinding(Label.TextProperty, new Binding("SubTitle"));
            headerStack.Children.Add(subTitleLabel);
            backgroundImageView.Children.Add(headerStack);

            return backgroundImageView;
        }

        /// <summary>
        /// Page resources win over application resources for the same key.
        /// </summary>
        private object FindStaticResource(string key)
        {
            if (this.Resources != null && this.Resources.TryGetValue(key, out var value))
                return value;

            // The application dictionary's indexer throws for a missing key, and the result is
            // null when there is no current application.
            return Application.Current?.Resources[key];
        }
    }
}
