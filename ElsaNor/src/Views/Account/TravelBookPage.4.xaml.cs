/*
 * Forwards list item selections on this page to the details view model's item-selected command.
 */
using ElsaNor.ViewModels;
using Unity;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElsaNor.Views.Account
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TravelBookPage : BaseContentPage
    {
        /// <summary>
        /// If GetBindingContext returns null, the selection is dropped without running any command.
        /// </summary>
        void OnItemSelected(object sender, SelectedItemChangedEventArgs args) => (this).GetBindingContext<TravelBookDetailsViewModel>()?.OnItemSelectedCommand.Execute(args.SelectedItem);
    }
}
