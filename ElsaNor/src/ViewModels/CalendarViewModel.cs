/*
 * Backs a date-range calendar shown as a modal. The selected days live in Dates, and SelectedDate
 * derives From and Until from them as the earliest and latest day, then raises DateChanged.
 * FillDates works the other way and expands From..Until into one entry per day. The clear command
 * resets the range and closes the modal, while the validate and close commands only close it. The
 * constructor must create ValidateDateCommand and Dates before its first SelectedDate call,
 * because that method reads both.
 */
using ElsaNor.Controls.Calendar;
using ElsaNor.Interfaces.Services;
using System;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Input;
using MvvmHelpers;
using Xamarin.Forms;

namespace ElsaNor.ViewModels
{
    public class CalendarViewModel : PageViewModel
    {
        /// <summary>
        /// Selected days. SelectedDate derives From and Until from this collection, and FillDates
        /// replaces it.
        /// </summary>
        private ObservableRangeCollection<DateTime> _dates;
        private DateTime _from;
        private DateTime _until;
        private ICommand _clearDateCommand;
        private DayOfWeek _startDay;
        /// <summary>
        /// The field initializer runs for each instance, so the earliest selectable day is the date
        /// on which the view model was created.
        /// </summary>
        private DateTime? _minDate = DateTime.Today;
        private DateTime? _maxDate;
        private ObservableRangeCollection<SpecialDate> _specialDates;
        private ICommand _validateDateCommand;

        public ObservableRangeCollection<DateTime> Dates
        {
            get => _dates;
            set
            {
                // Work happens only for a different instance. The handler moves from the old
                // collection to the new one, so the old one stops calling into this object, and
                // then Dates is raised. Assigning null is allowed and leaves no subscription.
                if (_dates != value)
                {
                    if (_dates != null)
                    {
                        _dates.CollectionChanged -= _dates_CollectionChanged;
                    }

                    _dates = value;

                    if (_dates != null)
                    {
                        _dates.CollectionChanged += _dates_CollectionChanged;
                    }

                    OnPropertyChanged(nameof(Dates));
                }
            }
        }

        public DateTime From
        {
            get => _from;
            set
            {
                _from = value;
                OnPropertyChanged(nameof(From));
            }
        }

        public DateTime Until
        {
            get => _until;
            set
            {
                _until = value;
                OnPropertyChanged(nameof(Until));
            }
        }

        public ICommand ClearDateCommand
        {
            get => _clearDateCommand;
            set
            {
                _clearDateCommand = value;
                OnPropertyChanged(nameof(ClearDateCommand));
            }
        }

        public DayOfWeek StartDay
        {
            get => _startDay;
            set
            {
                _startDay = value;
                OnPropertyChanged(nameof(StartDay));
            }
        }

        public DateTime? MinDate
        {
            get => _minDate;
            set => SetProperty(ref _minDate, value);
        }

        public DateTime? MaxDate
        {
            get => _maxDate;
            set => SetProperty(ref _maxDate, value);
        }

        public ObservableRangeCollection<SpecialDate> SpecialDates
        {
            get => _specialDates;
            // Unlike Dates there is no equality check. Reassigning the same instance unsubscribes
            // and then resubscribes, so the handler is never attached twice, and the change is
            // raised every time.
            set
            {
                if (_specialDates != null)
                {
                    _specialDates.CollectionChanged -= _specialDate_CollectionChanged;
                }

                _specialDates = value;

                if (_specialDates != null)
                {
                    _specialDates.CollectionChanged += _specialDate_CollectionChanged;
                }

                OnPropertyChanged(nameof(SpecialDates));
            }
        }

        private void _dates_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
        }

        /// <summary>
        /// Any add, remove or reset inside the collection is reported as a change of the whole
        /// SpecialDates property, so bindings that only watch the property refresh.
        /// </summary>
        private void _specialDate_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            OnPropertyChanged(nameof(SpecialDates));
        }

        /// <summary>
        /// Raised with null event args after From and Until have been recomputed or cleared.
        /// </summary>
        public event EventHandler DateChanged;

        public CalendarViewModel(INavigationService navigationService, IConfigurationService configurationService, IUserService userService) : base(navigationService, configurationService, userService)
        {
            // Resets both ends to the DateTime.MinValue sentinel that SelectedDate also uses for
            // an empty selection. It empties Dates in place, which keeps its subscription,
            // notifies listeners and then closes the modal before refreshing the validate command.
            ClearDateCommand = new Command(async () =>
            {
                From = DateTime.MinValue;
                Until = DateTime.MinValue;
                Dates.Clear();
                OnPropertyChanged(nameof(Dates));
                DateChanged?.Invoke(this, null);
                await NavigationService.PopModal();
                ((Command)ValidateDateCommand).ChangeCanExecute();
            });

            // Replaces the base close command with one that likewise only pops the modal.
            CloseModalNavigationCommand = new Command(async () =>
            {
                await NavigationService.PopModal();
            });

            // This must be assigned before SelectedDate runs below, because SelectedDate casts it
            // to Command and calls ChangeCanExecute on it.
            ValidateDateCommand = new Command(async () =>
            {
                await NavigationService.PopModal();
            });

            _startDay = DayOfWeek.Monday;

            // Dates must exist before SelectedDate calls Dates.Any(). Going through the setter
            // also attaches the collection handler.
            Dates = new ObservableRangeCollection<DateTime>();

            // With the still-empty collection, this sets From and Until to DateTime.MinValue.
            SelectedDate();

            IsBusy = false;
        }

        /// <summary>
        /// The getter builds a new Command each time it is read, so each binding gets its own
        /// instance.
        /// </summary>
        public ICommand SelectedDateCommand => new Command(SelectedDate);

        public ICommand ValidateDateCommand
        {
            get => _validateDateCommand;
            set
            {
                _validateDateCommand = value;
                OnPropertyChanged(nameof(ValidateDateCommand));
            }
        }

        /// <summary>
        /// Recomputes the range from the selected days. For example, Dates {5 Mar, 2 Mar, 9 Mar}
        /// orders to 2, 5, 9, which gives From 2 Mar and Until 9 Mar. Ordering uses the Date part,
        /// so time of day does not affect it, though the stored values keep their time.
        /// </summary>
        private void SelectedDate()
        {
            if (Dates.Any())
            {
                var ordered = Dates.OrderBy(d => d.Date);

                From = ordered.FirstOrDefault();
                Until = ordered.LastOrDefault();
            }
            else
            {
                // With no selection, MinValue marks both ends as unset.
                From = DateTime.MinValue;
                Until = DateTime.MinValue;
            }

            OnPropertyChanged(nameof(Dates));
            DateChanged?.Invoke(this, null);

            ((Command)ValidateDateCommand).ChangeCanExecute();
        }

        /// <summary>
        /// The base notifications are queued on the main thread, while these two are raised at once
        /// on the caller's thread.
        /// </summary>
        public override void ChangeMultilingualProperties()
        {
            base.ChangeMultilingualProperties();
            OnPropertyChanged(nameof(CloseText));
            OnPropertyChanged(nameof(ClearDatesText));
        }
        /// <summary>
        /// Upper-cased with the current culture each time it is read.
        /// </summary>
        public string CloseText => Resources.AppResources.CalendarCloseText.ToUpper();
        public string ClearDatesText => Resources.AppResources.CalendarClearText.ToUpper();

        /// <summary>
        /// Expands the range into one entry per day with both ends included, so From 2 Mar and
        /// Until 4 Mar give 2, 3 and 4 Mar. When From is later than Until nothing changes. When
        /// both ends hold the MinValue sentinel, the result holds that single value. DateChanged is
        /// not raised here.
        /// </summary>
        public void FillDates()
        {
            if (From <= Until)
            {
                DateTime date = From;
                var dateList = new System.Collections.Generic.List<DateTime>();

                //Fill all the dates between From and Until
                for (; date <= Until; date = date.AddDays(1))
                    dateList.Add(date);

                // Replacing the collection rather than refilling it goes through the setter, which
                // moves the handler and raises Dates once.
                Dates = new ObservableRangeCollection<DateTime>(dateList);
            }
        }
    }
}
