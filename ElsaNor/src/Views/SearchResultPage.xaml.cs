/*
 * Code-behind for a search result page that shows a result list and a calendar panel, and forwards
 * button, swipe and tap events to the bound SearchResultViewModel. On phones the clicked handler
 * toggles the calendar panel by resizing CalendarContainer, and the calendarOpened field records
 * which state it is in. Closing the panel by click validates the chosen dates, while closing it by
 * swipe reloads the first page of results instead.
 */
using System;
using ElsaNor.Controls;
using ElsaNor.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElsaNor.Views
{
    public partial class SearchResultPage : BaseContentPage
    {

        /// <summary>
        /// Shared by the click and swipe handlers so each knows whether the panel is currently
        /// sized open.
        /// </summary>
        bool calendarOpened = false;

        public SearchResultPage()
        {
            InitializeComponent();
            resultList.ItemTemplate = CreateHotelItemTemplate();
        }

        void Handle_Clicked(object sender, System.EventArgs e)
        {
            // On tablets this click changes nothing, so calendarOpened stays false there.
            if (Device.Idiom != TargetIdiom.Tablet)
            {
                if (!calendarOpened)
                {
                    // Opening gives the panel a 400 by 470 area at offset 20,50, and closing
                    // collapses it to a zero-size rectangle rather than removing it.
                    AbsoluteLayout.SetLayoutBounds(CalendarContainer, new Rectangle(20, 50, 400, 470));
                    calendarOpened = true;
                }
                else
                {
                    AbsoluteLayout.SetLayoutBounds(CalendarContainer, new Rectangle(0, 0, 0, 0));
                    calendarOpened = false;
                    // A non-SearchResultViewModel binding context still closes the panel but skips
                    // date validation.
                    var viewModel = BindingContext as SearchResultViewModel;
                    if (viewModel != null)
                    {
                        viewModel.Calendar.ValidateDateCommand.Execute(null);
                    }
                }
            }
        }

        void Handle_Clicked_1(object sender, System.EventArgs e)
        {
            var viewModel = BindingContext as SearchResultViewModel;
            if (viewModel != null)
            {
                viewModel?.Calendar?.ClearDateCommand?.Execute(null);
                // The redraw runs only when the binding context is a SearchResultViewModel.
                Calendar.ForceRedraw();
            }
        }

        void Handle_Swiped(object sender, Xamarin.Forms.SwipedEventArgs e)
        {
            if (calendarOpened)
            {
                AbsoluteLayout.SetLayoutBounds(CalendarContainer, new Rectangle(0, 0, 0, 0));
                calendarOpened = false;

                var sourceBindingContext = BindingContext;
                var viewModel = sourceBindingContext as SearchResultViewModel;
                if (viewModel != null)
                {
                    // The reload is queued on the main thread and runs only if CanExecute allows
                    // it at that moment.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        if (viewModel.LoadFirstPageCommand.CanExecute(null))
                        {
                            viewModel.LoadFirstPageCommand.Execute(null);
                        }
                    });
                }
            }
        }

        void Handle_Sort_Tapped(object sender, System.EventArgs e)
        {
            // Focusing the picker is queued on the main thread rather than done inline.
            Device.BeginInvokeOnMainThread(() => SortByPicker.Focus());
        }
    }
}
