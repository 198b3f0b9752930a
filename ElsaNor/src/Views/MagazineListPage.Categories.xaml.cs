/*
 * Builds the magazine category header cell in code: a styled stack holding an upper-cased label
 * bound to "Label" and a 2-unit bar whose colour follows "Selected" through a converter. Styles
 * and the converter are found by key, first among the parent objects in parentValues and then in
 * the current application's resources.
 */
using ElsaNor.DataSelectors;
using ElsaNor.Effects;
using ElsaNor.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElsaNor.Views
{
    [XamlFilePath("Views/MagazineListPage.xaml")]
    public partial class MagazineListPage : BaseContentPage
    {
        public MagazineListPage()
        {
            InitializeComponent();
        }

        private sealed class HeaderCategoryTemplate
        {
            /// <summary>
            /// Searched in array order, so the first entry that holds the key wins.
            /// </summary>
            internal object[] parentValues;

            internal object LoadDataTemplate()
            {
                var layout = new StackLayout
                {
                    Style = (Style)FindResource("MagazineHeaderCategTextBox")
                };

                var label = new Label
                {
                    Style = (Style)FindResource("MagazineHeaderCategText")
                };
                label.SetBinding(Label.TextProperty, "Label");
                label.Effects.Add(new UpperCaseEffect());
                layout.Children.Add(label);

                var underline = new BoxView
                {
                    HeightRequest = 2d
                };
                // If the lookup finds nothing, casting null gives a binding with no converter
                // instead of an exception.
                underline.SetBinding(BoxView.ColorProperty, "Selected", converter: (IValueConverter)FindResource("LabelSelectedConverter"));
                layout.Children.Add(underline);

                return layout;
            }

            /// <summary>
            /// Returns null when no source holds the key, and both casts in LoadDataTemplate accept
            /// that null.
            /// </summary>
            private object FindResource(string key)
            {
                if (parentValues != null)
                {
                    foreach (var parent in parentValues)
                    {
                        if (parent is VisualElement element
                            && element.Resources != null
                            && element.Resources.TryGetValue(key, out var value))
                        {
                            return value;
                        }

                        // An Application is not a VisualElement, so its resources need this
                        // separate check.
                        if (parent is Application application
                            && application.Resources != null
                            && application.Resources.TryGetValue(key, out var appValue))
                        {
                            return appValue;
                        }
                    }
                }

                // Reached when parentValues is null or none of its entries holds the key.
                var current = Application.Current;
                if (current?.Resources != null && current.Resources.TryGetValue(key, out var currentValue))
                {
                    return currentValue;
                }

                return null;
            }
        }
    }
}
