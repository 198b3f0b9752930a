/*
 * A view model for a page that shows four fixed tiles and many localized texts, and lets the
 * connected user upgrade their account after accepting conditions. The constructor builds the
 * commands and tiles and adds CanUpgradeToPR's name to the base class's
 * PropertyNameChangeCollectionOnUserChange. AcceptuCGU and IsBusy together decide whether
 * UpgradeAccountCommand may run. The upgrade calls the user service with the current language and
 * moves on to InformationsViewModel only when that call returns true. The two conditions commands
 * open a web view page on a resource link.
 */
using ElsaNor.Models.Account;
using ElsaNor.Resources;
using System.Collections.Generic;
using ElsaNor.Extensions;
using System.Threading.Tasks;
using Xamarin.Forms;
using ElsaNor.ViewParameters;
using ElsaNor.Enum;
using ElsaNor.Interfaces.Services;

namespace ElsaNor.ViewModels
{
    public class BeSpokeViewModel : PageViewModel
    {
        private IEnumerable<TileViewModel> _tiles;
        /// <summary>
        /// Backs AcceptuCGU and starts false, so the upgrade command stays disabled until the user
        /// accepts the conditions.
        /// </summary>
        private bool _acceptCGU;

        public IEnumerable<TileViewModel> Tiles
        {
            get => this._tiles;
            set
            {
                this._tiles = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// True only when a user is connected and IsUserStandard returns true. With no connected
        /// user, the null-conditional gives null and ?? turns it into false.
        /// </summary>
        public bool CanUpgradeToPR => this._userService.ConnectedUser?.IsUserStandard() ?? false;
        public bool AcceptuCGU
        {
            get => this._acceptCGU;
            set
            {
                this._acceptCGU = value;
                OnPropertyChanged();
                // This makes bound controls re-query the canExecute predicate so the upgrade
                // button follows the checkbox. The call is skipped while the command is still
                // null.
                this.UpgradeAccountCommand?.ChangeCanExecute();
            }
        }

        public string HeaderIntro1 => AppResources.BeSpoke_Intro1;
        public string HeaderIntro2 => AppResources.BeSpoke_Intro2;
        public string HeaderIntroVisual => AppResources.BeSpoke_IntroVisual;
        public string HeaderTitle1 => AppResources.BeSpoke_MainTitle1;
        public string HeaderTitle2 => AppResources.BeSpoke_MainTitle2;
        public string HeaderTitle3 => AppResources.BeSpoke_MainTitle3;
        public string SubmitConditions1 => AppResources.BeSpoke_SubmitConditions1;
        public string SubmitConditions2 => AppResources.BeSpoke_SubmitConditions2;
        public string SubmitConditions3 => AppResources.BeSpoke_SubmitConditions3;
        public string SubmitConditions4 => AppResources.BeSpoke_SubmitConditions4;
        public string SubmitConditionsCGUProgramme => AppResources.BeSpoke_SubmitConditionsCGUProgramme;
        public string SubmitConditionsCGUHosp => AppResources.BeSpoke_SubmitConditionsCGUHosp;
        public string SubmitCta => AppResources.BeSpoke_SubmitCta;
        public string SubmitTitle => AppResources.BeSpoke_SubmitTitle;
        public string SubmitYes => AppResources.BeSpoke_SubmitYes;

        public Command UpgradeAccountCommand { get; private set; }
        public Command CGUProgrammeCommand { get; private set; }
        public Command CGUHospCommand { get; private set; }

        public BeSpokeViewModel(INavigationService navigationService, IConfigurationService configurationService, IUserService userService) : base(navigationService, configurationService, userService)
        {
            // The predicate reads both flags each time it is queried. For example, AcceptuCGU
            // false disables the command whatever IsBusy is, and IsBusy true disables it even when
            // the conditions are accepted.
            this.UpgradeAccountCommand = new Command(async () => await UpdateAccountAction(), () => !IsBusy && this.AcceptuCGU);
            this.CGUProgrammeCommand = new Command(async () => await CGUProgrammeAction());
            this.CGUHospCommand = new Command(async () => await CGUHostAction());
            ShowNavigation = false;

            // The tiles are built once, in fixed order: travel, offers, events, recognition. Each
            // takes a visual, a title and a description resource string.
            List<TileViewModel> newItems = new List<TileViewModel>();
            newItems.Add(new TileViewModel(AppResources.BeSpoke_TravelVisual, AppResources.BeSpoke_TravelTitle, AppResources.BeSpoke_TravelDescription));
            newItems.Add(new TileViewModel(AppResources.BeSpoke_OffersVisual, AppResources.BeSpoke_OffersTitle, AppResources.BeSpoke_OffersDescription));
            newItems.Add(new TileViewModel(AppResources.BeSpoke_EventsVisual, AppResources.BeSpoke_EventsTitle, AppResources.BeSpoke_EventsDescription));
            newItems.Add(new TileViewModel(AppResources.BeSpoke_RecognitionVisual, AppResources.BeSpoke_RecognitionTitle, AppResources.BeSpoke_RecognitionDescription));
            // Assigning through the property rather than the field raises PropertyChanged for
            // Tiles.
            this.Tiles = newItems;

            this.PropertyNameChangeCollectionOnUserChange.Add(nameof(this.CanUpgradeToPR));
        }

        /// <summary>
        /// IsBusy is set before the service call and cleared after it. The language is sent as the
        /// ApiValue of the current language definition. A false result leaves the user on this page
        /// with no message.
        /// </summary>
        private async Task UpdateAccountAction()
        {
            this.IsBusy = true;

            if (await this._userService.UpgradeToPR(this._configurationService.CurrentLanguageDefinition.ToApiValue))
                await this.PushTo<InformationsViewModel>();

            this.IsBusy = false;
        }

        /// <summary>
        /// Opens the hosting conditions in a web view, with the resource link as URL and the
        /// conditions label as page title. The app's web view user agent is combined in Concat
        /// mode.
        /// </summary>
        private async Task CGUHostAction()
        {
            await this.PushTo<WebViewViewModel>(new WebViewPageParams
            {
                Url = AppResources.BeSpoke_SubmitConditionsCGUHospLink,
                PageTitle = AppResources.BeSpoke_SubmitConditionsCGUHosp,
                UserAgent = new WebViewUserAgent(Constants.WebviewUserAgent, UserAgentReplacementMode.Concat)
            });
        }

        /// <summary>
        /// The same as CGUHostAction, except that it uses the programme conditions link and title.
        /// </summary>
        private async Task CGUProgrammeAction()
        {
            await this.PushTo<WebViewViewModel>(new WebViewPageParams
            {
                Url = AppResources.BeSpoke_SubmitConditionsCGUProgrammeLink,
                PageTitle = AppResources.BeSpoke_SubmitConditionsCGUProgramme,
                UserAgent = new WebViewUserAgent(Constants.WebviewUserAgent, UserAgentReplacementMode.Concat)
            });
        }
    }
}
