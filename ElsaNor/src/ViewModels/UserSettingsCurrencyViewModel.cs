/*
 * Lets the user pick a display currency from a list. InitializeAsync loads the currencies from the
 * configuration service, wraps each in a CurrencyViewModel, and marks the one whose Code matches
 * the current currency. Tapping a row marks it, fetches the currency list again to find the full
 * model with the same Id, stores it as the current currency, and moves to the home page. The page
 * title and two headings are re-read from resources when the language changes.
 */
using Refit;
using ElsaNor.Interfaces.Services;
using ElsaNor.Models.Configuration;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using static ElsaNor.Resources.AppResources;

namespace ElsaNor.ViewModels
{
    public class UserSettingsCurrencyViewModel : PageViewModel
    {
        private IEnumerable<CurrencyViewModel> _currencies;
        public IEnumerable<CurrencyViewModel> Currencies
        {
            get => _currencies;
            set
            {
                _currencies = value;
                OnPropertyChanged(nameof(Currencies));
            }
        }

        private CurrencyViewModel _selectedCurrency;

        /// <summary>
        /// Keeps one row marked: the previous row is unmarked before the new one is marked. Setting
        /// null just unmarks the old row.
        /// </summary>
        public CurrencyViewModel SelectedCurrency
        {
            get => _selectedCurrency;
            set
            {
                if (_selectedCurrency != null)
                {
                    _selectedCurrency.Selected = false;
                }
                _selectedCurrency = value;
                if (_selectedCurrency != null)
                {
                    _selectedCurrency.Selected = true;
                }
                OnPropertyChanged(nameof(SelectedCurrency));
            }
        }

        /// <summary>
        /// Taps on anything other than a CurrencyViewModel, or a null argument, are ignored.
        /// </summary>
        private async Task ChangeCurrencyAction(Xamarin.Forms.ItemTappedEventArgs args)
        {
            var tappedItem = args?.Item;
            CurrencyViewModel selectedCurrency = tappedItem as CurrencyViewModel;

            if (selectedCurrency != null)
            {
                // The row is marked before the lookup, so it stays marked even if no model with
                // that Id is found. In that case the current currency and the page stay unchanged.
                SelectedCurrency = selectedCurrency;
                // The list is fetched again so the full CurrencyModel can be stored, rather than
                // the row's Id, Code and Label.
                CurrencyModel currencyModel = (await _configurationService.GetCurrencies(_configurationService.CurrentLanguageDefinition?.ToApiValue)).FirstOrDefault(c => c.Id == selectedCurrency.Id);

                if (currencyModel != null)
                {
                    _configurationService.CurrentCurrency = currencyModel;
                    await PushTo<HomeViewModel>(null, true);
                }
            }
        }

        public System.Windows.Input.ICommand ChangeCurrencyCommand { get; set; }

        public UserSettingsCurrencyViewModel(INavigationService navigationService, IConfigurationService configurationService, IUserService userService) : base(navigationService, configurationService, userService)
        {
            PageTitle = SettingsCurrencyPageTitle;

            ChangeCurrencyCommand = new Command<ItemTappedEventArgs>(async parameter => await ChangeCurrencyAction(parameter));
        }

        /// <summary>
        /// A null result from GetCurrencies gives an empty list, so Currencies is never null after
        /// this runs.
        /// </summary>
        public override async Task InitializeAsync(object navigationData = null)
        {
            Currencies = (await _configurationService.GetCurrencies(_configurationService.CurrentLanguageDefinition?.ToApiValue))?.Select(Map)?.ToList() ?? new List<CurrencyViewModel>();

            if (_configurationService.CurrentCurrency != null && Currencies.Any())
            {
                // Matched by Code here but by Id when tapped. With no Code match, FirstOrDefault
                // gives null and no row is marked.
                SelectedCurrency = Currencies.FirstOrDefault(c => c.Code == _configurationService.CurrentCurrency.Code);
            }
        }

        /// <summary>
        /// Keeps only Id, Code and Label, which are all the row needs.
        /// </summary>
        private static CurrencyViewModel Map(CurrencyModel c)
            => new CurrencyViewModel(c.Id, c.Code, c.Label);

        /// <summary>
        /// Title1 and Title2 read resources when read, so raising their names is enough for the
        /// page to show the new language.
        /// </summary>
        public override void ChangeMultilingualProperties()
        {
            base.ChangeMultilingualProperties();
            PageTitle = SettingsCurrencyPageTitle;
            OnPropertyChanged(nameof(Title1));
            OnPropertyChanged(nameof(Title2));
        }

        public string Title1 => SettingsCurrencyTitle1;
        public string Title2 => SettingsCurrencyTitle2;
    }
}
