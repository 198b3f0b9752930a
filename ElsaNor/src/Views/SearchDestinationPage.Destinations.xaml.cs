/*
 * Builds the list-cell templates for destination search results: forward cells show the bound
 * title followed by a right arrow, and back cells show a left arrow followed by the title. Both
 * share the same item styles and the arrow factory, which loads an embedded SVG image.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Internals;
using FFImageLoading.Svg.Forms;
using ElsaNor.ViewModels;
using ElsaNor.ViewModels.Search;

namespace ElsaNor.Views
{
    public partial class SearchDestinationPage : BaseContentPage
    {
        private DataTemplate CreateDestinationTemplate()
        {
            // The factory runs for each created cell, so every row gets its own layout, label and
            // arrow instead of sharing views.
            return new DataTemplate(() =>
            {
                var content = new StackLayout { Style = FindStyle("resultItemContent") };

                var title = new Label { Style = FindStyle("resultItemText") };
                title.SetBinding(Label.TextProperty, nameof(ResultItemDestinationViewModel.Title));
                content.Children.Add(title);

                content.Children.Add(CreateArrow("resource://ElsaNor.Resources.svg.arrow_right.svg"));

                return new ViewCell { View = content };
            });
        }

        private DataTemplate CreateBackDestinationTemplate()
        {
            return new DataTemplate(() =>
            {
                var content = new StackLayout { Style = FindStyle("resultItemContent") };

                // The arrow is added before the title so it sits on the left, marking a step back.
                content.Children.Add(CreateArrow("resource://ElsaNor.Resources.svg.arrow_left.svg"));

                var title = new Label { Style = FindStyle("resultItemText") };
                title.SetBinding(Label.TextProperty, nameof(ResultItemDestinationViewModel.Title));
                content.Children.Add(title);

                return new ViewCell { View = content };
            });
        }

        private static SvgCachedImage CreateArrow(string source)
        {
            return new SvgCachedImage
            {
                WidthRequest = 25d,
                HeightRequest = 25d,
                Source = (ImageSource)new FFImageLoading.Forms.ImageSourceConverter().ConvertFromInvariantString(source)
            };
        }
    }
}
