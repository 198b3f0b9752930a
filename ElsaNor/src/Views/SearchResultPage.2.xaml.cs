/*
 * Connects the search-result page's sort picker and calendar to its view model. Once a binding
 * context is set, the page listens for picker selection and calendar property changes. Choosing a
 * sort item sets the view model's order and column, then reloads results. A closing calendar
 * passes its start and end dates to the parent it reports.
 */
using System;
using ElsaNor.Controls;
using ElsaNor.Controls.Calendar.Models;
using ElsaNor.Services;
using ElsaNor.ViewModels;
using ElsaNor.Views.Interfaces;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElsaNor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SearchResultPage : BaseContentPage
    {
        public SearchResultPage()
        {
            InitializeComponent();

            BindingContextChanged += SearchResultPage_BindingContextChanged;
        }

        public void SearchResultPage_BindingContextChanged(object sender, EventArgs eventArgs)
        {
            SortByPicker.SelectedIndexChanged += SortByPicker_SelectedIndexChanged;
            Calendar.PropertyChanged += CalendarOnPropertyChanged;
        }

        private void CalendarOnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(Controls.Calendar.Calendar.State):
                    // Dates are copied only while the calendar is closing, and only if
                    // IsParentPreviousData yields a parent.
                    if (Calendar.State == ElsaNor.Controls.Calendar.Enums.CalendarState.Closing &&
                        Calendar.IsParentPreviousData(out var parent))
                    {
                        parent.SetStart(Calendar.StartDate);
                        parent.SetEnd(Calendar.EndDate);
                    }
                    break;
            }
        }

        private void SortByPicker_SelectedIndexChanged(object sender, EventArgs eventArgs)
        {
            // The change is ignored unless the context is a SearchResultViewModel with a selected
            // sort item.
            if (!(BindingContext is SearchResultViewModel viewModel))
                return;

            var selectedItem = viewModel.SelectedSortItem;
            if (selectedItem == null)
                return;

            viewModel.OrderBy = selectedItem.Order;
            viewModel.OrderColumn = selectedItem.Column;

            // Results are reloaded from the first page so they follow the new order and column.
            viewModel.LoadFirstPageCommand.Execute(null);
        }
    }
}
