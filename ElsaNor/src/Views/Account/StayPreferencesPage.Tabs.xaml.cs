/*
 * Builds tab title labels bound to each item's Title, styled with "tabEntryLabel" from the page's
 * resources or, failing that, the application's.
 */
using Xamarin.Forms;
namespace ElsaNor.Views.Account
{
    public partial class StayPreferencesPage : BaseContentPage
    {
        /// <summary>
        /// Each read of this property creates a new template.
        /// </summary>
        DataTemplate TabTitleTemplate => new DataTemplate(() => {
            var label = new Label();
            label.Style = FindStyle("tabEntryLabel");
            label.SetBinding(Label.TextProperty, "Title");
            return label;
        });

        /// <summary>
        /// Page resources take precedence; returns null when neither holds the key or the value is
        /// not a Style.
        /// </summary>
        Style FindStyle(string key) {
            if (Resources != null && Resources.TryGetValue(key, out var value)) {
                return value as Style;
            }
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value)) {
                return value as Style;
            }
            return null;
        }
    }
}
