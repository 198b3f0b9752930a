/*
 * Read-only view model for one restaurant entry, with display data fixed at construction and two
 * commands. BookTableCommand opens the booking URL in a modal web view, and SeeDetailCommand
 * pushes an establishment page through the parent page view model. CanBookTable is derived once
 * from the booking system and booking URL.
 */
using ElsaNor.Interfaces.Services;
using ElsaNor.Resources;
using ElsaNor.ViewParameters;
using ElsaNor.ViewModels;
using ElsaNor.Views.Modals;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace ElsaNor.ViewModels
{
    public class RestaurantLightViewModel : BaseViewModel
    {
        #region Properties
        public long Id { get; }
        public string Name { get; }         
        public string BookingUrl { get; }        
        public string BookingSystem { get; }        
        public string ImagePath { get; }        
        public string ChefImagePath { get; }        
        public string ChefName { get; }        
        public string Comment { get; }
        /// <summary>
        /// True only when both BookingSystem and BookingUrl are non-empty; computed in the
        /// constructor and never recomputed.
        /// </summary>
        public bool CanBookTable { get; }

        public ICommand BookTableCommand { get; }

        public ICommand SeeDetailCommand { get; set; }

        #region Texts

        #region Restaurant Chef

        /// <summary>
        /// Formats the PropertyChefNameText resource with the chef's name as argument 0 and the
        /// PropertyChefText resource as argument 1.
        /// </summary>
        public string ChefNameText => string.Format(AppResources.PropertyChefNameText, ChefName, AppResources.PropertyChefText);


        #endregion
        #endregion
        #endregion


        public RestaurantLightViewModel(
            INavigationService navigationService,
            IConfigurationService configurationService,
            IUserService userService,
            PageViewModel parentPageViewModel,
            IWebsiteAuthentificationService websiteAuthentificationService,

            long id,
            string name,
            string bookingUrl,
            string bookingSystem,
            string imagePath,
            string chefImagePath,
            string chefName,
            string comment
        ) : base(navigationService)
        {
            BookTableCommand = new Command(async () =>
            {
                await BookTableAction(navigationService, configurationService, userService, websiteAuthentificationService);

            });

            // Takes the target id as the command parameter; its can-execute check reads the
            // parent's IsBusy each time the command is queried.
            SeeDetailCommand = new Command<long>(async (currentId) =>
            {
                await SeeDetailAction(currentId, parentPageViewModel);
            }, (_) => !parentPageViewModel.IsBusy);

            Id = id;
            Name = name;
            BookingUrl = bookingUrl;
            BookingSystem = bookingSystem;
            ImagePath = imagePath;
            ChefImagePath = chefImagePath;
            ChefName = chefName;
            Comment = comment;
            CanBookTable = !string.IsNullOrEmpty(BookingSystem) && !string.IsNullOrEmpty(BookingUrl);
        }

        private Task SeeDetailAction(long currentId, PageViewModel parentPageViewModel)
        {
            // Passes both this entry's Id and the id supplied through the command parameter, along
            // with the fixed "Restaurant" type and the restaurant name.
            var param = new EstablishmentPageParams(
                "Restaurant",
                Name,
                string.Empty,
                Id,
                currentId,
                false,
                null);
            return parentPageViewModel.PushTo<EstablishmentPageViewModel>(param, true, true);           
        }

        private Task BookTableAction(INavigationService navigationService, IConfigurationService configurationService, IUserService userService, IWebsiteAuthentificationService websiteAuthentificationService)
        {
            // Builds the web view model from the services captured by the constructor, with
            // navigation and target-blank links allowed inside it.
            var webviewModel = new WebViewViewModel(navigationService, configurationService, userService, websiteAuthentificationService)
            {
                Url = BookingUrl,
                CanNavigate = true,
                AllowTargetBlank = true
            };
            // Shown modally through the base class's NavigationService rather than the parent
            // page.
            return NavigationService.PushModal(typeof(ModalWebView), webviewModel);
        }
    }
}
