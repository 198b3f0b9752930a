/*
 * Keeps the map's pins and the item list in step with a SearchResultMapViewModel. When the binding
 * context or its Items property changes, ReloadPins rebuilds the pins and selects the first list
 * item. Picking an item scrolls the list to it, and scrolling by hand selects whichever item is
 * first in view. The SelectScrolled flag keeps these two paths from fighting.
 */
using ElsaNor.Controls;
using ElsaNor.ViewModels;
using MvvmHelpers;
using System;
using System.ComponentModel;
using Xamarin.Forms;

namespace ElsaNor.Views
{
    public partial class SearchResultMap : BaseContentPage
    {
        private void Viewmodel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only an Items change, matched without regard to case, rebuilds the pins.
            if (sender is SearchResultMapViewModel viewmodel && e.PropertyName.Equals(nameof(viewmodel.Items), StringComparison.CurrentCultureIgnoreCase))
            {
                ReloadPins(viewmodel);
            }
        }

        /// <summary>
        /// True lets scrolling change the selection; it is false while a scroll started by a
        /// selection is running.
        /// </summary>
        bool SelectScrolled = true;
        public SearchResultMap()
        {
            InitializeComponent();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            if (BindingContext is SearchResultMapViewModel viewmodel)
            {
                ReloadPins(viewmodel);
                // Removing before adding leaves one subscription if the same viewmodel is bound
                // again.
                viewmodel.PropertyChanged -= Viewmodel_PropertyChanged;
                viewmodel.PropertyChanged += Viewmodel_PropertyChanged;
            }
        }

        private void ReloadPins(SearchResultMapViewModel viewmodel)
        {
            viewmodel.IsBusy = true;
            this.resultMap.Pins.Clear();
            foreach (var item in viewmodel.Items)
            {
                this.resultMap.Pins.Add(item.Pin);
            }
            // A non-empty list gets its first item selected, which also goes through
            // CollectionView_SelectionChanged.
            if (collection.ItemsSource is ObservableRangeCollection<HotelItemViewModel> items)
            {
                if (items != null && items.Count > 0)
                {
                    this.collection.SelectedItem = items[0];
                }
            }
            this.resultMap.PinsChanged();
            viewmodel.IsBusy = false;
        }

        private void CollectionView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            CollectionView collecton = (CollectionView)sender;
            // Without this, the scroll from ScrollTo could select an item passed on the way.
            SelectScrolled = false;
            collecton.ScrollTo(collecton.SelectedItem);
        }

        private void CollectionView_Scrolled(object sender, ItemsViewScrolledEventArgs e)
        {
            if (sender is CollectionView collecton)
            {
                if (collecton.ItemsSource is ObservableRangeCollection<HotelItemViewModel> items && e.FirstVisibleItemIndex >= 0 && e.FirstVisibleItemIndex < items.Count)
                {
                    if (items[e.FirstVisibleItemIndex] != collecton.SelectedItem)
                    {
                        // For example, item 3 first in view, item 1 selected, flag true: item 3
                        // becomes selected.
                        if (SelectScrolled)
                            collecton.SelectedItem = items[e.FirstVisibleItemIndex];
                    }
                    else
                    {
                        // Once the selected item reaches first place in view, scrolling may change
                        // the selection again.
                        if (!SelectScrolled)
                            SelectScrolled = true;
                    }
                }
            }
        }
    }
}
