// Stands in for the SpecialDate of the calendar control the app names ElsaNor.Controls.Calendar: a day
// the calendar marks.
using System;

namespace ElsaNor.Controls.Calendar
{
    public class SpecialDate
    {
        public SpecialDate(DateTime date)
        {
            Date = date;
        }

        public DateTime Date { get; }
    }
}
