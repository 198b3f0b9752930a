using ElsaNor.ViewModels;
using Xamarin.Forms;

namespace ElsaNor.DataSelectors
{
    /// <summary>
    /// The contributors card (the item that carries Contributors) gets its own template; articles
    /// get MagazineItemTemplate.
    /// </summary>
    public class MagazineItemTemplateSelector : DataTemplateSelector
    {
        public DataTemplate MagazineItemTemplate { get; set; }
        public DataTemplate ContributorsItemTemplate { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            return (item as MagazineItemViewModel)?.Contributors != null ? ContributorsItemTemplate : MagazineItemTemplate;
        }
    }
}
