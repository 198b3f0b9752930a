/*
 * Builds, in code, the item templates for the page's tab list and its list of stays; the tab
 * labels get their style from FindStyle, which looks in the page's resources first and then in the
 * application's.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using ElsaNor.ViewModels;
using ElsaNor.ViewModels.Account;
using ElsaNor.Views.Templates;

using ElsaNor.Extensions;
using Xamarin.Essentials;
using ElsaNor.Converters;

namespace ElsaNor.Views.Account
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyBookingsPage : BaseContentPage
    {
        #region Constructors

        #endregion

        #region Templates

        DataTemplate CreateTabItemTemplate()
        {
            // The factory runs once for each item, so every tab gets its own layout and labels,
            // bound to that item's view model.
            return new DataTemplate(() =>
            {
                var layout = new StackLayout { VerticalOptions = LayoutOptions.Center };

                var titleLabel = new Label { Style = FindStyle("tabEntryLabel") };
                titleLabel.SetBinding(Label.TextProperty, nameof(TileViewModel.Title));
                layout.Children.Add(titleLabel);

                var secondLineLabel = new Label { Style = FindStyle("tabEntryLabel") };
                // The second label stays hidden unless hasMultiLine is true.
                secondLineLabel.SetBinding(VisualElement.IsVisibleProperty, nameof(TileViewModel.hasMultiLine));
                secondLineLabel.SetBinding(Label.TextProperty, nameof(TileViewModel.TitleLineTwo));
                layout.Children.Add(secondLineLabel);

                return layout;
            });
        }

        DataTemplate CreateStayItemTemplate()
        {
            // Each stay row is a StayItemTemplate with its margin set to zero.
            return new DataTemplate(() => new StayItemTemplate { Margin = new Thickness(0) });
        }

        Style FindStyle(string key)
        {
            // A key found on the page takes precedence over the same key in the application
            // resources.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value as Style;

            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out var appValue))
                return appValue as Style;

            // The label then keeps its default style. The same happens when the key holds
            // something other than a Style, because the "as" cast returns null.
            return null;
        }

        #endregion
    }
}
