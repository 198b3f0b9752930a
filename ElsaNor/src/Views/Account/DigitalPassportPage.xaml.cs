/*
 * Code-behind that, on non-phone devices, shows or hides the calendar panel by setting its
 * absolute-layout bounds, and forwards closing and clearing to the view model's calendar commands.
 */
using System;
using ElsaNor.ViewModels;
using Xamarin.Forms;

namespace ElsaNor.Views.Account
{
  public partial class DigitalPassportPage : BaseContentPage
  {
    /// <summary>
    /// Whether the calendar panel is currently shown; each non-phone button press flips it.
    /// </summary>
    private bool _calendarOpened = false;

    public DigitalPassportPage()
    {
      InitializeComponent();
    }

    private void Calendar_Btn_Clicked(object sender, EventArgs e)
    {
      // On phones the button does nothing.
      if (Device.Idiom == TargetIdiom.Phone)
      {
        return;
      }
      var hasCalendarBeenOpened = _calendarOpened;
      if (!hasCalendarBeenOpened)
      {
        AbsoluteLayout.SetLayoutBounds(CalendarContainer, new Rectangle(20,50,400,470));
        _calendarOpened = true;
      }
      else
      {
        // Zero bounds hide the panel; the date is validated only on closing.
        AbsoluteLayout.SetLayoutBounds(CalendarContainer, new Rectangle(0,0,0,0));
        _calendarOpened = false;
        if (BindingContext is DigitalPassportViewModel viewModel)
        {
          viewModel.Calendar.ValidateDateCommand.Execute(null);
        }
      }
    }

    private void Calendar_Clear_Btn_Clicked(object sender, EventArgs e)
    {
      if (BindingContext is DigitalPassportViewModel viewModel)
      {
        viewModel?.Calendar?.ClearDateCommand?.Execute(null);
        // Redraw so the cleared date appears.
        Calendar.ForceRedraw();
      }
    }
  }
}
