/*
 * Builds, in code, the visual for one filter tab: a two-row grid holding an upper-cased label
 * bound to Label, with a thin bar below whose color follows Selected through a converter. Styles
 * and the converter are looked up by key, first in the resources of the elements in parentValues,
 * then in the application's resources.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using FFImageLoading.Forms;
using ElsaNor.Effects;
using ElsaNor.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElsaNor.Views.Account
{
    public partial class TravelBookPage : BaseContentPage
    {
        private sealed partial class FilterTabTemplate
        {
            /// <summary>
            /// May be null, in which case only application resources are searched.
            /// </summary>
            internal object[] parentValues;

            internal object LoadDataTemplate()
            {
                var grid = new Grid
                {
                    Style = (Style)FindResource("FilterGrid")
                };
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                // The fixed 2-unit second row holds the selection bar.
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(2) });

                var label = new Label
                {
                    Style = (Style)FindResource("FilterText")
                };
                label.SetBinding(Label.TextProperty, nameof(FilterItemViewModel.Label));
                label.Effects.Add(new UpperCaseEffect());
                grid.Children.Add(label);

                var selectionBar = new BoxView();
                Grid.SetRow(selectionBar, 1);
                var selectedConverter = (IValueConverter)FindResource("LabelSelectedConverter");
                // Both binding paths resolve against the binding context the grid receives, so
                // that object must expose Label and Selected.
                selectionBar.SetBinding(BoxView.ColorProperty, new Binding(nameof(FilterItemViewModel.Selected), converter: selectedConverter));
                grid.Children.Add(selectionBar);

                return grid;
            }

            private object FindResource(string key)
            {
                if (parentValues != null)
                {
                    // The first match wins, so earlier entries shadow later ones and
                    // application-level resources.
                    foreach (var parent in parentValues)
                    {
                        if (parent is VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out var value))
                        {
                            return value;
                        }
                    }
                }

                if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out var applicationValue))
                {
                    return applicationValue;
                }

                // A missing key throws rather than returning null, so a misspelled key fails when
                // the template is built.
                throw new KeyNotFoundException($"StaticResource not found for key {key}");
            }
        }
    }
}
