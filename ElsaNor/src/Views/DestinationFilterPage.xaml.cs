/*
 * Keeps the destination filter results list scrolled to its top: once the page's binding context
 * becomes a DestinationFilterViewModel, each ItemsReload event from that view model scrolls
 * resultList to its first item.
 */
using System;
using ElsaNor.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElsaNor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DestinationFilterPage : BaseContentPage
    {
        public DestinationFilterPage()
        {
            InitializeComponent();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            if (this.BindingContext is DestinationFilterViewModel viewModel)
            {
                viewModel.ItemsReload += ViewModel_ItemsReload;
            }
        }

        void ViewModel_ItemsReload(object sender, EventArgs e)
        {
            // The Count check skips scrolling when the reload leaves no items, since Items[0]
            // would otherwise fail.
            if (sender is DestinationFilterViewModel viewModel
                && viewModel.Items.Count > 0)
            {
                resultList.ScrollTo(viewModel.Items[0], ScrollToPosition.Start, true);
            }
        }
    }
}
