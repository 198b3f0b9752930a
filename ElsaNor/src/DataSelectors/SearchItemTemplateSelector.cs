using ElsaNor.ViewModels.Search;
using Xamarin.Forms;

namespace ElsaNor.DataSelectors
{
    /// <summary>
    /// Establishments get EtablisementTemplate. A destination without a Children list is the
    /// header row that leads back up the tree and gets DestinationBackTemplate; other destinations
    /// get DestinationTemplate.
    /// </summary>
    public class SearchItemTemplateSelector : DataTemplateSelector
    {
        public DataTemplate EtablisementTemplate { get; set; }
        public DataTemplate DestinationTemplate { get; set; }
        public DataTemplate DestinationBackTemplate { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            if (item is ResultItemDestinationViewModel destination)
            {
                return destination.Children == null ? DestinationBackTemplate : DestinationTemplate;
            }
            return EtablisementTemplate;
        }
    }
}
