/*
 * View model for a page where the user types text to find an establishment, then taps a result to
 * open the add-establishment page. InitializeAsync reads two values from the navigation
 * parameters: the passport-empty flag and the origin view model type. Both are passed on in the
 * parameters built when a result is tapped. SearchEstablishmentsCommand asks the search service
 * for autocomplete results on the establishment tab in the current language and maps at most ten
 * of them into ResultItems. The two placeholder commands switch the search box hint between empty
 * and the localized prompt text.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using System.Windows.Input;
using ElsaNor.Services;
using System.Collections.Generic;
using ElsaNor.Enum;
using ElsaNor.Resources;
using ElsaNor.ViewModels.Search;
using ElsaNor.ViewParameters;
using System.Linq;
using ElsaNor.Interfaces.Services;

namespace ElsaNor.ViewModels
{
    public class DigitalPassportSearchEstablishmentViewModel : PageViewModel
    {
        #region Fields
        private readonly ISearchService _searchService;
        private bool _isDigitalPassportEmpty = false;
        private bool _focusTextSearchOnInit;
        private string _searchPlaceHolderText;

        private string _searchText;
        private List<ResultItemEstablishmentViewModel> _resultItems;
        #endregion


        #region Properties
        /// <summary>
        /// Type of the view model the user came from, read from the navigation parameters and
        /// passed on unchanged to the add-establishment page.
        /// </summary>
        public Type OriginViewModel { get; set; }
        public bool IsDigitalPassportEmpty
        {
            get => _isDigitalPassportEmpty;
            set => SetProperty(ref _isDigitalPassportEmpty, value);
        }

        public bool FocusTextSearchOnInit
        {
            get => _focusTextSearchOnInit;
            set => SetProperty(ref _focusTextSearchOnInit, value);
        }
        public string SearchPlaceHolderText
        {
            get => _searchPlaceHolderText;
            set => SetProperty(ref _searchPlaceHolderText, value);
        }

        public string SearchText
        {
            get => _searchText;
            set
            {
                // Setting the text only stores it and raises change notification. A search runs
                // only when SearchEstablishmentsCommand executes.
                _ = SetProperty(ref _searchText, value);
            }
        }
        public List<ResultItemEstablishmentViewModel> ResultItems
        {
            get => _resultItems;
            set => SetProperty(ref _resultItems, value);
        }
        public ICommand ShowPlaceHolderCommand { get; }
        public ICommand ClearPlaceHolderCommand { get; }
        public ICommand SearchEstablishmentsCommand { get; }
        public ICommand TappedSearchItemCommand { get; }

        public ICommand AddEstablishmentCommand { get; }
        #endregion

        #region Ctor
        public DigitalPassportSearchEstablishmentViewModel(INavigationService navigationService, IConfigurationService configurationService, IUserService userService, ISearchService searchService) : base(navigationService, configurationService, userService)
        {
            _searchService = searchService;
            PageTitle = AppResources.DigitalPassportPageTitle;
            SearchPlaceHolderText = AppResources.DigitalPassportSearchAreaText;
            // Clearing the hint and restoring it are separate commands, so the view can hide the
            // prompt and bring back the same localized text later.
            ClearPlaceHolderCommand = new Command(() => SearchPlaceHolderText = string.Empty);
            ShowPlaceHolderCommand = new Command(() => SearchPlaceHolderText = AppResources.DigitalPassportSearchAreaText);
            SearchEstablishmentsCommand = new Command(async () => await SearchEstablishmentsAction());
            // The tapped list entry is cast to a result view model before being passed to the tap
            // handler.
            TappedSearchItemCommand = new Command<ItemTappedEventArgs>(async (item) => await TappedSearchItemAction(item.Item as ResultItemEstablishmentViewModel));
            AddEstablishmentCommand = new Command(() => { });
        } 
        #endregion

        #region Overrides
        public override Task InitializeAsync(object navigationData = null)
        {
            IsBusy = true;

            // If the parameters are null or of another type, IsDigitalPassportEmpty keeps its
            // current value and OriginViewModel stays as it was.
            if (navigationData != null && navigationData is DigitalPassportSearchEstablishmentPageParams registerPageParams)
            {
                IsDigitalPassportEmpty = registerPageParams.IsDigitalPassportEmpty;
                OriginViewModel = registerPageParams.OriginViewModel;
            }

            IsBusy = false;

            return Task.CompletedTask;
        }
        #endregion

        #region Methods
        private async Task SearchEstablishmentsAction()
        {
            // The text is captured before the await so that a stale response can be detected. For
            // example, a request for "par" is sent, then the user types "pari" before it returns.
            // The captured "par" no longer equals SearchText, so those results are dropped.
            var searchTxt = SearchText;
            var apiSearchResult = await _searchService.GetAutocompleteResult(_configurationService.CurrentLanguageDefinition.ToApiValue, SearchTab.Etablissement, SearchText);
            // A null response or null Items list yields null here, which becomes an empty list
            // below. Otherwise at most the first ten results are mapped.
            var items = apiSearchResult?.Items?.Take(10).Select(Map).ToList();

            if (searchTxt == SearchText)
            {
                ResultItems = items ?? new List<ResultItemEstablishmentViewModel>(0);
            }
        }

        private async Task TappedSearchItemAction(ResultItemEstablishmentViewModel item)
        {
            // The tapped result's id and type, the passport-empty flag and the origin type are all
            // forwarded to the add-establishment page.
            var paginationPageParams = new DigitalPassportAddEstablishmentPageParams(item.Id, item.Type, IsDigitalPassportEmpty, OriginViewModel);
            await PushTo<DigitalPassportAddEstablishmentViewModel>(paginationPageParams);
        }

        /// <summary>
        /// The subtitle includes the state only when it is non-empty. For example, Country
        /// "France", State "" and City "Lyon" give "France - Lyon". The result type is stored
        /// lowercased.
        /// </summary>
        private ResultItemEstablishmentViewModel Map(Models.Search.AutocompleteResultItemModel model)
        {
            return new ResultItemEstablishmentViewModel
            {
                Id = model.Id,
                Title = model.Title,
                SubTitle = !string.IsNullOrEmpty(model.State) ? $"{model.Country} - {model.State} - {model.City}" : $"{model.Country} - {model.City}",
                Type = model.Type.ToString().ToLower()
            };
        }
        #endregion
       
    }
}
