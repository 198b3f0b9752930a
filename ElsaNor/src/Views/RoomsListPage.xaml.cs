/*
 * Toggles a calendar overlay by resizing its container inside an AbsoluteLayout; the click and
 * scroll handlers share the calendarOpened flag.
 */
using System;
using ElsaNor.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace ElsaNor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [XamlFilePath("Views/RoomsListPage.xaml")]
    public partial class RoomsListPage : BaseContentPage
    {
        /// <summary>
        /// True while CalendarContainer has its visible bounds; the handlers read it to decide
        /// whether to show or hide.
        /// </summary>
        public bool calendarOpened;
        public RoomsListPage()
        {
            InitializeComponent();
        }
        void Handle_Clicked(object sender, System.EventArgs e)
        {
            // On tablets this button does nothing.
            if (Device.Idiom != TargetIdiom.Tablet)
            {
                if (!calendarOpened)
                {
                    AbsoluteLayout.SetLayoutBounds(CalendarContainer, new Rectangle(20, 50, 400, 470));
                    calendarOpened = true;
                }
                else
                {
                    // A zero-size rectangle hides the container. Closing with the button also
                    // validates the chosen date, but closing by scrolling does not.
                    AbsoluteLayout.SetLayoutBounds(CalendarContainer, new Rectangle(0, 0, 0, 0));
                    calendarOpened = false;
                    var _viewModel = BindingContext as RoomsPageViewModel;
                    _viewModel?.Calendar.ValidateDateCommand.Execute(null);
                }
            }
        }

        void Handle_Scrolled(object sender, Xamarin.Forms.ScrolledEventArgs e)
        {
            // Scrolling only closes an open calendar and never opens it.
            if(calendarOpened) { 
                AbsoluteLayout.SetLayoutBounds(CalendarContainer, new Rectangle(0, 0, 0, 0));
                calendarOpened = false;
            }
        }

        void Handle_Clicked_Clear(object sender, System.EventArgs e)
        {
            var _viewModel = BindingContext as RoomsPageViewModel;
            // If Calendar or its clear command is null, nothing is executed, but the redraw still
            // runs.
            if (_viewModel != null)
            {
                _viewModel.Calendar?.ClearDateCommand?.Execute(null);
                Calendar.ForceRedraw();
            }
        }
    }
}
