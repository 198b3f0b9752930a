/*
 * Keeps the search page in step with its search view model. Once bound, the page moves keyboard
 * focus into the search entry when the view model asks for it, and scrolls the result list back to
 * its first item whenever results are reloaded.
 */
using System;
using System.ComponentModel;
using ElsaNor.ViewModels;
using ElsaNor.ViewModels.Search;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElsaNor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SearchDestinationPage : BaseContentPage
    {
        public SearchDestinationPage()
        {
            InitializeComponent();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // Handlers are attached only when the new context is a SearchDestinationViewModel; any
            // other context attaches nothing.
            if (this.BindingContext is SearchDestinationViewModel viewModel)
            {
                viewModel.ResultItemsReload += Viewmodel_ResultItemsReload;
                viewModel.PropertyChanged += Viewmodel_PropertyChanged;
            }
        }

        void Viewmodel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(SearchDestinationViewModel.FocusTextSearchOnInit))
            {
                if (this.BindingContext is SearchDestinationViewModel viewModel && viewModel.FocusTextSearchOnInit)
                {
                    this.searchFrameEntry.FocusEntry();
                    // Clearing the flag after focusing makes each focus request act once.
                    viewModel.FocusTextSearchOnInit = false;
                }
            }
        }

        void Viewmodel_ResultItemsReload(object sender, EventArgs e)
        {
            // An empty result list is skipped because there is no first item to scroll to.
            if (sender is SearchDestinationViewModel viewModel && viewModel.ResultItems.Count > 0)
            {
                this.resultList.ScrollTo(viewModel.ResultItems[0], ScrollToPosition.Start, true);
            }
        }
    }
}
