/*
 * Code-behind for a XAML page that clears a list's selection whenever an item is tapped, so no row
 * stays selected.
 */
using ElsaNor.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElsaNor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SearchResultFilters : BaseContentPage
    {
        public SearchResultFilters()
        {
            InitializeComponent();
        }

        void Handle_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // The cast below requires the sender to be a ListView.
            if (e == null)
            {
                return;
            }

            ((ListView)sender).SelectedItem = null;
        }
    }
}
