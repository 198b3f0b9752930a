/*
 * Builds the item template for closing periods: each item shows a title label over a text label,
 * bound to the item's title and text. Each label's style comes from FindStyle, which checks the
 * page's resources before the application's.
 */
using ElsaNor.Controls;
using ElsaNor.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElsaNor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EstablishmentPage : BaseContentPage
    {
        // Item template for a closing period: a title over its description.
        private DataTemplate CreateClosingInfoTemplate()
        {
            // The factory runs once per rendered item, so every item gets its own pair of labels.
            return new DataTemplate(() =>
            {
                var titleLabel = new Label();
                // The binding path is resolved against each item's BindingContext.
                titleLabel.SetBinding(Label.TextProperty, nameof(ReadMoreText.Title));
                titleLabel.Style = FindStyle("ClosingInfoTitle");

                var textLabel = new Label();
                textLabel.SetBinding(Label.TextProperty, nameof(ReadMoreText.Text));
                textLabel.Style = FindStyle("ClosingInfoText");

                return new StackLayout
                {
                    Spacing = 3,
                    Margin = new Thickness(0, 0, 0, 6),
                    Children = { titleLabel, textLabel }
                };
            });
        }

        private Style FindStyle(string key)
        {
            // A style defined on the page overrides one with the same key in the application
            // resources.
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return (Style)value;
            }

            return (Style)Application.Current.Resources[key];
        }
    }
}
