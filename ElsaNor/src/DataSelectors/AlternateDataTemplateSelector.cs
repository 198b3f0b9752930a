/*
 * Chooses a template from the item's position in the container's items source, found by a linear
 * search with Equals. Equal items share the index of the first match. An item that is not found,
 * or a missing source, counts as position 0 and gets EvenTemplate.
 */
using System.Collections;
using Xamarin.Forms;

namespace ElsaNor.DataSelectors
{
    /// <summary>
    /// Alternates two templates down a list: items at even positions (the first is 0) get
    /// EvenTemplate, the others UnevenTemplate.
    /// </summary>
    public class AlternateDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate EvenTemplate { get; set; }
        public DataTemplate UnevenTemplate { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            var items = container is ItemsView<Cell> list ? list.ItemsSource
                : container is ItemsView view ? view.ItemsSource
                : BindableLayout.GetItemsSource(container);
            // Example: the item at index 3 gives 3 % 2 = 1, so it gets UnevenTemplate.
            return IndexOf(items, item) % 2 == 0 ? EvenTemplate : UnevenTemplate;
        }

        private static int IndexOf(IEnumerable items, object item)
        {
            var index = 0;
            foreach (var candidate in items ?? new object[0])
            {
                if (Equals(candidate, item))
                {
                    return index;
                }
                index++;
            }
            return 0;
        }
    }
}
