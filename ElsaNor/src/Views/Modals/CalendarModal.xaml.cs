/*
 * Code-behind for a calendar modal page whose click handler clears the date through the bound view
 * model's command, then redraws the calendar control.
 */
using System;
using Xamarin.Forms; using Xamarin.Forms.Xaml;
using Xamarin.Forms.Xaml;

namespace ElsaNor.Views.Modals
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CalendarModal : BaseContentPage
    {
        public CalendarModal()
        {
            InitializeComponent();
        }

        private void Handle_Clicked_1(object sender, EventArgs e)
        {
            var modal = BindingContext as ViewModels.CalendarViewModel;
            // A binding context that is not a CalendarViewModel makes the click a no-op.
            if (modal != null)
            {
                modal.ClearDateCommand?.Execute(null);
                // Redrawing after the command lets the calendar show the cleared date.
                Calendar.ForceRedraw();
            }
        }
    }
}
