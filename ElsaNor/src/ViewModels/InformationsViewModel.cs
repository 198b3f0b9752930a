/*
 * Backs the information page with a list of navigation tiles and a few header strings taken from
 * AppResources. Each tile pairs an upper-cased title with a description and a Command that pushes
 * another view model. The personal details tile first refreshes the user and family data, then
 * navigates. The tile set depends on User, so the constructor registers OptionItems under
 * PropertyNameChangeCollectionOnUserChange.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ElsaNor.Config;
using ElsaNor.Interfaces.Services;
using ElsaNor.Models;
using ElsaNor.Models.Domains;
using ElsaNor.Resources;
using ElsaNor.Services;
using ElsaNor.Transverse;
using Xamarin.Forms;

namespace ElsaNor.ViewModels
{
    public class InformationsViewModel : PageViewModel
    {
        /// <summary>
        /// Every read builds a new list with new Command instances, in a fixed order: details, stay
        /// preferences when allowed, desires, subscriptions, password. That gives four or five
        /// tiles.
        /// </summary>
        public List<TileViewModel> OptionItems
        {
            get
            {
                var result = new List<TileViewModel>();

                result.Add(new TileViewModel(
                                        string.Empty,
                                        AppResources.InformationsPagePersonalDetailsOptionTitle.ToUpper(),
                                        AppResources.InformationsPagePersonalDetailsOptionDescription,
                                        new Command(async () =>
                                        {
                                            // Routed through GoToMyDetailsAction rather than
                                            // PushTo directly, so the details page opens with data
                                            // fetched just before navigation.
                                            await GoToMyDetailsAction();
                                        })));

                // Only PR or Amis users get the stay preferences tile; every other user sees four
                // tiles.
                if (User.IsUserPR() || User.IsUserAmis())
                {
                    result.Add(new TileViewModel(
                                       string.Empty,
                                       AppResources.InformationsPageStayPreferencesOptionTitle.ToUpper(),
                                       AppResources.InformationsPageStayPreferencesOptionDescription,
                                       new Command(async () =>
                                       {
                                           await PushTo<StayPreferencesViewModel>();
                                       })));
                }

                result.Add(new TileViewModel(
                                        string.Empty,
                                        AppResources.InformationsPageDesiresOptionTitle.ToUpper(),
                                        AppResources.InformationsPageDesiresOptionDescription,
                                        new Command(async () =>
                                        {
                                            await PushTo<MyDesiresViewModel>();
                                        })));
                result.Add(new TileViewModel(
                                        string.Empty,
                                        AppResources.InformationsPageSubscriptionsOptionTitle.ToUpper(),
                                        AppResources.InformationsPageSubscriptionsOptionDescription,
                                        new Command(async () =>
                                        {
                                            await PushTo<SubscriptionViewModel>();
                                        })));
                result.Add(new TileViewModel(
                                        string.Empty,
                                        AppResources.InformationsPagePasswordOptionTitle.ToUpper(),
                                        AppResources.InformationsPagePasswordOptionDescription,
                                        new Command(async () =>
                                        {
                                            await PushTo<PasswordViewModel>();
                                        })));
                return result;
            }
        }

        /// <summary>
        /// Sets IsBusy, runs both refreshes concurrently with the current language's API value, and
        /// navigates only once both have completed. An exception from either refresh propagates out
        /// of WhenAll before PushTo is reached.
        /// </summary>
        async Task GoToMyDetailsAction()
        {
            IsBusy = true;
            // On va chercher dès maintenant les infos à jour, plutot que de bloquer l'appli à l'ouverture
            await Task.WhenAll(this._userService.RefreshMe(this._configurationService.CurrentLanguageDefinition.ToApiValue),
        this._userService.RefreshFamily(this._configurationService.CurrentLanguageDefinition.ToApiValue));

            await PushTo<AboutMeAndMyFamilyViewModel>();
            // Cleared only after the pushed page's navigation task completes.
            this.IsBusy = false;
        }



        /// <summary>
        /// HeaderTitle and HeaderSubTitle2 are returned as stored, while HeaderSubTitle1 is
        /// upper-cased.
        /// </summary>
        public string HeaderTitle
        {
            get { return AppResources.InformationsPageHeaderTitle; }
        }

        public string HeaderSubTitle1
        {
            get { return AppResources.InformationsPageHeaderSubTitle1.ToUpper(); }
        }

        public string HeaderSubTitle2
        {
            get { return AppResources.InformationsPageHeaderSubTitle2; }
        }

        /// <summary>
        /// All three services go to the base class, where _userService and _configurationService
        /// are read by GoToMyDetailsAction.
        /// </summary>
        public InformationsViewModel(
            INavigationService navigationService,
            IConfigurationService configurationService,
            IUserService userService) : base(navigationService, configurationService, userService)
        {
            PageTitle = AppResources.InformationsPageTitle;
            PropertyNameChangeCollectionOnUserChange.Add(nameof(OptionItems));
        }
    }
}
