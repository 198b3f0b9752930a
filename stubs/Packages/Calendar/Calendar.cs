// Stands in for the calendar control the app names ElsaNor.Controls.Calendar.Calendar (a XamForms-style
// calendar). It shows one month as buttons: a title with "<" and ">" to change month, the weekday names
// and one button per day ("[12]" when selected; days outside MinDate..MaxDate are disabled). Picking a
// day (its button or SelectDate) updates SelectedDates (else Dates) in place, then runs DateCommand and
// SelectedDateCommand with the day.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace ElsaNor.Controls.Calendar
{
    public class Calendar : ContentView
    {
        private DateTime _month;

        public static readonly BindableProperty MinDateProperty = Create(nameof(MinDate), typeof(DateTime?), null, true);
        public static readonly BindableProperty MaxDateProperty = Create(nameof(MaxDate), typeof(DateTime?), null, true);
        public static readonly BindableProperty SelectedDateProperty = Create(nameof(SelectedDate), typeof(DateTime?), null);
        public static readonly BindableProperty SelectedDatesProperty = Create(nameof(SelectedDates), typeof(IList<DateTime>), null, true);
        public static readonly BindableProperty DatesProperty = Create(nameof(Dates), typeof(IList<DateTime>), null, true);
        /// <summary>
        /// SpecialDates, the four background images and EnableTitleMonthYearView are kept but never
        /// read here, so none of them changes the shown month as they do in the library control.
        /// </summary>
        public static readonly BindableProperty SpecialDatesProperty = Create(nameof(SpecialDates), typeof(IList<SpecialDate>), null);
        public static readonly BindableProperty MultiSelectDatesProperty = Create(nameof(MultiSelectDates), typeof(bool), false);
        public static readonly BindableProperty SelectRangeProperty = Create(nameof(SelectRange), typeof(bool), false);
        public static readonly BindableProperty StartDayProperty = Create(nameof(StartDay), typeof(DayOfWeek), DayOfWeek.Sunday, true);
        public static readonly BindableProperty DateCommandProperty = Create(nameof(DateCommand), typeof(ICommand), null);
        public static readonly BindableProperty SelectedDateCommandProperty = Create(nameof(SelectedDateCommand), typeof(ICommand), null);
        public static readonly BindableProperty WeekdaysShowProperty = Create(nameof(WeekdaysShow), typeof(bool), true, true);
        public static readonly BindableProperty WeekdaysFontSizeProperty = Create(nameof(WeekdaysFontSize), typeof(double), 12d);
        public static readonly BindableProperty WeekdaysFontAttributesProperty = Create(nameof(WeekdaysFontAttributes), typeof(FontAttributes), FontAttributes.None);
        public static readonly BindableProperty TitleLabelFontSizeProperty = Create(nameof(TitleLabelFontSize), typeof(double), 24d);
        public static readonly BindableProperty TitleLeftArrowTextColorProperty = Create(nameof(TitleLeftArrowTextColor), typeof(Color), Color.Default);
        public static readonly BindableProperty TitleRightArrowTextColorProperty = Create(nameof(TitleRightArrowTextColor), typeof(Color), Color.Default);
        public static readonly BindableProperty EnableTitleMonthYearViewProperty = Create(nameof(EnableTitleMonthYearView), typeof(bool), false);
        public static readonly BindableProperty BorderColorProperty = Create(nameof(BorderColor), typeof(Color), Color.Default);
        public static readonly BindableProperty BorderWidthProperty = Create(nameof(BorderWidth), typeof(int), 1);
        public static readonly BindableProperty DatesBackgroundColorProperty = Create(nameof(DatesBackgroundColor), typeof(Color), Color.Default);
        public static readonly BindableProperty DatesFontSizeProperty = Create(nameof(DatesFontSize), typeof(double), 14d);
        public static readonly BindableProperty DisabledBackgroundColorProperty = Create(nameof(DisabledBackgroundColor), typeof(Color), Color.Default);
        public static readonly BindableProperty DisabledBorderColorProperty = Create(nameof(DisabledBorderColor), typeof(Color), Color.Default);
        public static readonly BindableProperty DisabledBorderWidthProperty = Create(nameof(DisabledBorderWidth), typeof(int), 1);
        public static readonly BindableProperty DisabledFontSizeProperty = Create(nameof(DisabledFontSize), typeof(double), 14d);
        public static readonly BindableProperty SelectedBackgroundColorProperty = Create(nameof(SelectedBackgroundColor), typeof(Color), Color.Default);
        public static readonly BindableProperty SelectedBorderColorProperty = Create(nameof(SelectedBorderColor), typeof(Color), Color.Default);
        public static readonly BindableProperty SelectedBorderWidthProperty = Create(nameof(SelectedBorderWidth), typeof(int), 1);
        public static readonly BindableProperty SelectedFontSizeProperty = Create(nameof(SelectedFontSize), typeof(double), 14d);
        public static readonly BindableProperty SelectedTextColorProperty = Create(nameof(SelectedTextColor), typeof(Color), Color.Default);
        public static readonly BindableProperty SelectedBackgroundImageProperty = Create(nameof(SelectedBackgroundImage), typeof(ImageSource), null);
        public static readonly BindableProperty FirstSelectedBackgroundImageProperty = Create(nameof(FirstSelectedBackgroundImage), typeof(ImageSource), null);
        public static readonly BindableProperty LastSelectedBackgroundImageProperty = Create(nameof(LastSelectedBackgroundImage), typeof(ImageSource), null);
        public static readonly BindableProperty SelectedRangeBackgroundImageProperty = Create(nameof(SelectedRangeBackgroundImage), typeof(ImageSource), null);

        public Calendar()
        {
            _month = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
            ForceRedraw();
        }

        public DateTime? MinDate { get => (DateTime?)GetValue(MinDateProperty); set => SetValue(MinDateProperty, value); }
        public DateTime? MaxDate { get => (DateTime?)GetValue(MaxDateProperty); set => SetValue(MaxDateProperty, value); }
        public DateTime? SelectedDate { get => (DateTime?)GetValue(SelectedDateProperty); set => SetValue(SelectedDateProperty, value); }
        public IList<DateTime> SelectedDates { get => (IList<DateTime>)GetValue(SelectedDatesProperty); set => SetValue(SelectedDatesProperty, value); }
        public IList<DateTime> Dates { get => (IList<DateTime>)GetValue(DatesProperty); set => SetValue(DatesProperty, value); }
        public IList<SpecialDate> SpecialDates { get => (IList<SpecialDate>)GetValue(SpecialDatesProperty); set => SetValue(SpecialDatesProperty, value); }
        public bool MultiSelectDates { get => (bool)GetValue(MultiSelectDatesProperty); set => SetValue(MultiSelectDatesProperty, value); }
        public bool SelectRange { get => (bool)GetValue(SelectRangeProperty); set => SetValue(SelectRangeProperty, value); }
        public DayOfWeek StartDay { get => (DayOfWeek)GetValue(StartDayProperty); set => SetValue(StartDayProperty, value); }
        public ICommand DateCommand { get => (ICommand)GetValue(DateCommandProperty); set => SetValue(DateCommandProperty, value); }
        public ICommand SelectedDateCommand { get => (ICommand)GetValue(SelectedDateCommandProperty); set => SetValue(SelectedDateCommandProperty, value); }
        public bool WeekdaysShow { get => (bool)GetValue(WeekdaysShowProperty); set => SetValue(WeekdaysShowProperty, value); }
        public double WeekdaysFontSize { get => (double)GetValue(WeekdaysFontSizeProperty); set => SetValue(WeekdaysFontSizeProperty, value); }
        public FontAttributes WeekdaysFontAttributes { get => (FontAttributes)GetValue(WeekdaysFontAttributesProperty); set => SetValue(WeekdaysFontAttributesProperty, value); }
        public double TitleLabelFontSize { get => (double)GetValue(TitleLabelFontSizeProperty); set => SetValue(TitleLabelFontSizeProperty, value); }
        public Color TitleLeftArrowTextColor { get => (Color)GetValue(TitleLeftArrowTextColorProperty); set => SetValue(TitleLeftArrowTextColorProperty, value); }
        public Color TitleRightArrowTextColor { get => (Color)GetValue(TitleRightArrowTextColorProperty); set => SetValue(TitleRightArrowTextColorProperty, value); }
        public bool EnableTitleMonthYearView { get => (bool)GetValue(EnableTitleMonthYearViewProperty); set => SetValue(EnableTitleMonthYearViewProperty, value); }
        public Color BorderColor { get => (Color)GetValue(BorderColorProperty); set => SetValue(BorderColorProperty, value); }
        public int BorderWidth { get => (int)GetValue(BorderWidthProperty); set => SetValue(BorderWidthProperty, value); }
        public Color DatesBackgroundColor { get => (Color)GetValue(DatesBackgroundColorProperty); set => SetValue(DatesBackgroundColorProperty, value); }
        public double DatesFontSize { get => (double)GetValue(DatesFontSizeProperty); set => SetValue(DatesFontSizeProperty, value); }
        public Color DisabledBackgroundColor { get => (Color)GetValue(DisabledBackgroundColorProperty); set => SetValue(DisabledBackgroundColorProperty, value); }
        public Color DisabledBorderColor { get => (Color)GetValue(DisabledBorderColorProperty); set => SetValue(DisabledBorderColorProperty, value); }
        public int DisabledBorderWidth { get => (int)GetValue(DisabledBorderWidthProperty); set => SetValue(DisabledBorderWidthProperty, value); }
        public double DisabledFontSize { get => (double)GetValue(DisabledFontSizeProperty); set => SetValue(DisabledFontSizeProperty, value); }
        public Color SelectedBackgroundColor { get => (Color)GetValue(SelectedBackgroundColorProperty); set => SetValue(SelectedBackgroundColorProperty, value); }
        public Color SelectedBorderColor { get => (Color)GetValue(SelectedBorderColorProperty); set => SetValue(SelectedBorderColorProperty, value); }
        public int SelectedBorderWidth { get => (int)GetValue(SelectedBorderWidthProperty); set => SetValue(SelectedBorderWidthProperty, value); }
        public double SelectedFontSize { get => (double)GetValue(SelectedFontSizeProperty); set => SetValue(SelectedFontSizeProperty, value); }
        public Color SelectedTextColor { get => (Color)GetValue(SelectedTextColorProperty); set => SetValue(SelectedTextColorProperty, value); }
        public ImageSource SelectedBackgroundImage { get => (ImageSource)GetValue(SelectedBackgroundImageProperty); set => SetValue(SelectedBackgroundImageProperty, value); }
        public ImageSource FirstSelectedBackgroundImage { get => (ImageSource)GetValue(FirstSelectedBackgroundImageProperty); set => SetValue(FirstSelectedBackgroundImageProperty, value); }
        public ImageSource LastSelectedBackgroundImage { get => (ImageSource)GetValue(LastSelectedBackgroundImageProperty); set => SetValue(LastSelectedBackgroundImageProperty, value); }
        public ImageSource SelectedRangeBackgroundImage { get => (ImageSource)GetValue(SelectedRangeBackgroundImageProperty); set => SetValue(SelectedRangeBackgroundImageProperty, value); }

        /// <summary>
        /// Picks a day. Without MultiSelectDates it replaces the selection. With SelectRange, a second
        /// pick different from a lone first one selects every day between them, and any other pick
        /// starts again from that day. Otherwise each pick adds or removes that day. Days outside
        /// MinDate..MaxDate are refused (false).
        /// </summary>
        public bool SelectDate(DateTime date)
        {
            date = date.Date;
            if ((MinDate.HasValue && date < MinDate.Value.Date) || (MaxDate.HasValue && date > MaxDate.Value.Date))
            {
                return false;
            }

            var selection = SelectedDates ?? Dates;
            if (selection == null)
            {
                selection = SelectedDates = new List<DateTime>();
            }

            if (MultiSelectDates && SelectRange && selection.Count == 1 && selection[0].Date != date)
            {
                DateTime first = selection[0].Date;
                DateTime from = first < date ? first : date;
                DateTime until = first < date ? date : first;
                selection.Clear();
                for (DateTime day = from; day <= until; day = day.AddDays(1))
                {
                    selection.Add(day);
                }
            }
            else if (MultiSelectDates && !SelectRange)
            {
                if (!selection.Remove(date))
                {
                    selection.Add(date);
                }
            }
            else
            {
                selection.Clear();
                selection.Add(date);
            }

            SelectedDate = date;
            foreach (var command in new[] { DateCommand, SelectedDateCommand })
            {
                if (command?.CanExecute(date) == true)
                {
                    command.Execute(date);
                }
            }

            ForceRedraw();
            return true;
        }

        /// <summary>
        /// Builds the shown month again from the current values.
        /// </summary>
        public void ForceRedraw()
        {
            var selection = (SelectedDates ?? Dates)?.Select(d => d.Date).ToList() ?? new List<DateTime>();
            var title = new Label
            {
                Text = _month.ToString("MMMM yyyy"),
                FontSize = TitleLabelFontSize,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            var previous = new Button { Text = "<", TextColor = TitleLeftArrowTextColor, Command = new Command(() => ShowMonth(-1)) };
            var next = new Button { Text = ">", TextColor = TitleRightArrowTextColor, Command = new Command(() => ShowMonth(1)) };
            var days = new Grid { ColumnSpacing = 0, RowSpacing = 0 };
            int row = 0;
            if (WeekdaysShow)
            {
                var names = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.AbbreviatedDayNames;
                for (int column = 0; column < 7; column++)
                {
                    days.Children.Add(new Label { Text = names[((int)StartDay + column) % 7], FontSize = WeekdaysFontSize, FontAttributes = WeekdaysFontAttributes }, column, 0);
                }

                row = 1;
            }

            int offset = ((int)_month.DayOfWeek - (int)StartDay + 7) % 7;
            for (DateTime day = _month; day.Month == _month.Month; day = day.AddDays(1))
            {
                bool enabled = (!MinDate.HasValue || day >= MinDate.Value.Date) && (!MaxDate.HasValue || day <= MaxDate.Value.Date);
                bool selected = selection.Contains(day);
                DateTime picked = day;
                var button = new Button
                {
                    Text = selected ? $"[{day.Day}]" : day.Day.ToString(),
                    IsEnabled = enabled,
                    FontSize = selected ? SelectedFontSize : enabled ? DatesFontSize : DisabledFontSize,
                    TextColor = selected ? SelectedTextColor : Color.Default,
                    BackgroundColor = selected ? SelectedBackgroundColor : enabled ? DatesBackgroundColor : DisabledBackgroundColor,
                    BorderColor = selected ? SelectedBorderColor : enabled ? BorderColor : DisabledBorderColor,
                    BorderWidth = selected ? SelectedBorderWidth : enabled ? BorderWidth : DisabledBorderWidth,
                    Command = new Command(() => SelectDate(picked))
                };
                int cell = offset + day.Day - 1;
                days.Children.Add(button, cell % 7, row + cell / 7);
            }

            Content = new StackLayout
            {
                Children =
                {
                    new StackLayout { Orientation = StackOrientation.Horizontal, Children = { previous, title, next } },
                    days
                }
            };
        }

        private void ShowMonth(int months)
        {
            _month = _month.AddMonths(months);
            ForceRedraw();
        }

        /// <summary>
        /// Shows the month of the first selected day, else of MinDate, then builds it again.
        /// </summary>
        private void OnDatesChanged()
        {
            DateTime? shown = (SelectedDates ?? Dates)?.DefaultIfEmpty().Min() is DateTime first && first != default ? first : MinDate;
            if (shown.HasValue && (shown.Value < _month || shown.Value >= _month.AddMonths(1)))
            {
                _month = new DateTime(shown.Value.Year, shown.Value.Month, 1);
            }

            ForceRedraw();
        }

        private static BindableProperty Create(string name, Type type, object defaultValue, bool redraw = false)
        {
            return BindableProperty.Create(name, type, typeof(Calendar), defaultValue,
                propertyChanged: redraw ? (bindable, oldValue, newValue) => ((Calendar)bindable).OnDatesChanged() : (BindableProperty.BindingPropertyChangedDelegate)null);
        }
    }
}
