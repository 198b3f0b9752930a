/*
 * Binds the page's item list and calendar control to view-model properties by name, rendering each
 * list item with a fresh template and giving the calendar its own nested binding context.
 */
using ElsaNor.ViewModels;
using ElsaNor.Views.Templates;
using Xamarin.Forms;

namespace ElsaNor.Views.Account
{
	public partial class DigitalPassportPage
	{
		private void InitializeLayoutBindings()
		{
			scroll.SetBinding(ItemsView.ItemsSourceProperty, nameof(DigitalPassportViewModel.Items));
			// The factory runs once per realized item, so each row gets its own template instance.
			scroll.ItemTemplate = new DataTemplate(() => new DigitalPassportItemTemplate
			{
				Spacing = 0d,
				Margin = new Thickness(0d, 10d)
			});

			// Later calendar paths resolve against this nested context, hence CalendarViewModel
			// names.
			Calendar.SetBinding(BindableObject.BindingContextProperty, nameof(DigitalPassportViewModel.Calendar));
			// Full qualification is needed because the field named Calendar hides the control type
			// here.
			Calendar.SetBinding(global::ElsaNor.Controls.Calendar.Calendar.SelectedDateCommandProperty, nameof(CalendarViewModel.SelectedDateCommand));
			Calendar.SetBinding(global::ElsaNor.Controls.Calendar.Calendar.MinDateProperty, nameof(CalendarViewModel.MinDate));
			Calendar.SetBinding(global::ElsaNor.Controls.Calendar.Calendar.MaxDateProperty, nameof(CalendarViewModel.MaxDate));
			Calendar.SetBinding(global::ElsaNor.Controls.Calendar.Calendar.DatesProperty, nameof(CalendarViewModel.Dates));
			Calendar.SetBinding(global::ElsaNor.Controls.Calendar.Calendar.StartDayProperty, nameof(CalendarViewModel.StartDay));
		}
	}
}
