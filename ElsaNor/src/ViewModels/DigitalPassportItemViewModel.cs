/*
 * One establishment card in the digital passport list, with its experiences and its favorite,
 * share and navigation actions. The constructor maps the experience models into item view models,
 * shows the first two, and derives the delete, border and travel-book flags from the count and CRM
 * ids. The commands do several things: open the establishment, travel book or personal notes page,
 * share a link, toggle the favorite, and expand or collapse the experience list. A further command
 * deletes an experience and then asks the owning DigitalPassportViewModel to reload its items.
 */
using ElsaNor.Enum;
using ElsaNor.Interfaces.Services;
using ElsaNor.Models.Account;
using ElsaNor.Resources;
using ElsaNor.Utils;
using ElsaNor.ViewModels.Base;
using ElsaNor.ViewParameters;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Maps;

namespace ElsaNor.ViewModels
{
    public class DigitalPassportItemViewModel : BaseViewModel
    {
        private readonly IDigitalPassportService _digitalPassportService;
        private readonly IConfigurationService _configurationService;
        private readonly IUserService _userService;
        
        /// <summary>
        /// While true, SwitchFavoriteCommand cannot execute, so a second tap cannot start a toggle
        /// while one is pending.
        /// </summary>
        private bool _isBusy;
        private bool _isFavorite;

        #region Properties
        
        public long ItemId { get; set; }
        public long EtablissementId { get; set; }

        public string ItemType { get; set; }

        public string Title { get; set; }

        public string SubTitle { get; set; }

        public string Localisation { get; set; }

        public double Rate { get; set; }

        public string[] Images { get; set; }

        public Pin Pin { get; set; }

        public string ShareUrl { get; set; }

        public bool IsBusy
        {
            get => _isBusy;
            set => SetProperty(ref _isBusy, value, () => {
                (SwitchFavoriteCommand as Command).ChangeCanExecute();
            });
        }

        public bool IsFavorite
        {
            get => _isFavorite;
            set => SetProperty(ref _isFavorite, value);
        }
        
        public bool TravelBookVisibility { get; set; }

        /// <summary>
        /// Experiences and VisibleExperiences have no change notification of their own, so
        /// SeeMoreExperiencesAction raises OnPropertyChanged for them after swapping lists.
        /// </summary>
        public List<DigitalPassportExperienceItemViewModel> Experiences { get; set; }

        public List<DigitalPassportExperienceItemViewModel> VisibleExperiences { get; set; }

        public string SeeMoreExperiencesText { get; set; }

        public bool DisplayDeleteButton { get; set; }

        public long FirstExperienceId { get; set; }

        public bool IsBorderVisible { get; set; }

        public string PersonalNotes { get; set; }

        #endregion Properties

        public DigitalPassportViewModel OriginViewModel { get; private set; }

        #region Commands

        public ICommand SeeEstablishmentCommand { get; set; }
        public ICommand SwitchFavoriteCommand { get; set; }
        public ICommand SeeMoreExperiencesCommand { get; set; }
        public ICommand SeeTravelBookCommand { get; }
        public ICommand SeePersonalNotesCommand { get; }
        public ICommand ShareCommand { get; }
        public ICommand DeleteExperienceCommand { get; }

        #endregion Commands

        public DigitalPassportItemViewModel(long itemId, long etablissementId, string itemType, string title, string subTitle, string localisation
            , double rate, string[] images, Pin pin, string shareUrl, bool isFavorite, List<DigitalPassportExperience> experiences, string personalNotes
            , DigitalPassportViewModel originViewModel, INavigationService navigationService
            , IDigitalPassportService digitalPassportService, IConfigurationService configurationService, IUserService userService)
            : base(navigationService)
        {
            _digitalPassportService = digitalPassportService;
            _configurationService = configurationService;
            _userService = userService;

            ItemId = itemId;
            EtablissementId = etablissementId;
            ItemType = itemType;
            Title = title;
            SubTitle = subTitle;
            Localisation = localisation;
            Rate = rate;
            Images = images;
            Pin = pin;
            ShareUrl = shareUrl;
            IsFavorite = isFavorite;
            // Map receives the total count so each item shows its own delete button only when
            // there is more than one experience; null experiences give an empty list.
            Experiences = experiences?.Select(e => Map(e, experiences.Count))?.ToList() ?? new List<DigitalPassportExperienceItemViewModel>(0);
            VisibleExperiences = Experiences.Take(2).ToList();
            // With three experiences, two are visible and the see-more text is set; with two or
            // fewer, the text stays empty.
            SeeMoreExperiencesText = Experiences.Count > 2 ? AppResources.DigitalPassportCTASeeMore.ToUpper() : string.Empty;
            // The card-level delete button covers the single-experience case, the opposite of the
            // per-item buttons. FirstExperienceId falls back to 0 for an empty list, and
            // DeleteExperienceAction ignores 0.
            DisplayDeleteButton = Experiences.Count == 1;
            FirstExperienceId = Experiences.FirstOrDefault()?.Id ?? 0;
            // The travel book is offered when any experience has a CRM id, and the command opens
            // the first such one.
            TravelBookVisibility = Experiences.Exists(exp => exp.CrmId.HasValue);
            // The border shows for every count except exactly one, including zero.
            IsBorderVisible = Experiences?.Count() != 1;
            PersonalNotes = personalNotes;

            OriginViewModel = originViewModel;

            SeeEstablishmentCommand = new Command(async () => await SeeEstablishmentAction());
            SwitchFavoriteCommand = new Command(async () => await SwitchFavoriteAction(), () => !IsBusy);
            SeeMoreExperiencesCommand = new Command(() => SeeMoreExperiencesAction());
            SeeTravelBookCommand = new Command(async () => await SeeTravelBookAction(Experiences.Find(exp => exp.CrmId.HasValue).CrmId));
            SeePersonalNotesCommand = new Command(async () => await SeePersonalNotesAction());
            ShareCommand = new Command(async () => await ShareAction());
            DeleteExperienceCommand = new Command<long>(async (experienceId) => await DeleteExperienceAction(experienceId));
        }

        
        #region Private functions
        
        private Task SeeTravelBookAction(long? crmId)
        {
            if (crmId.HasValue)
            {
                TravelBookPageParams viewParameters = new TravelBookPageParams(crmId.Value);
                return NavigationService.NavigateToAsync<TravelBookViewModel>(viewParameters);
            }
            return Task.CompletedTask;
        }

        private Task SeeEstablishmentAction()
        {
            var viewParameters = new EstablishmentPageParams(ItemType, Title, Localisation, ItemId);
            return NavigationService.NavigateToAsync<EstablishmentPageViewModel>(viewParameters);
        }

        /// <summary>
        /// The favorite flag flips before the call so the UI updates at once, and flips back if the
        /// service reports failure. Both add and remove use the type "Hotel" with EtablissementId.
        /// </summary>
        private async Task SwitchFavoriteAction()
        {
            IsBusy = true;

            IsFavorite = !IsFavorite;

            bool success;
            if (IsFavorite)
            {
                success = await _userService.AddFavorite(_configurationService.CurrentLanguageDefinition.ToApiValue, "Hotel", EtablissementId);
            }
            else
            {
                success = await _userService.RemoveFavorite(_configurationService.CurrentLanguageDefinition.ToApiValue, "Hotel", EtablissementId);
            }

            if (!success)
            {
                IsFavorite = !IsFavorite;
            }

            IsBusy = false;
        }

        /// <summary>
        /// If every experience is already shown, the list collapses to the first two with the
        /// see-more label; otherwise it expands to the full list with the close label.
        /// </summary>
        private void SeeMoreExperiencesAction()
        {
            if (VisibleExperiences.Count == Experiences.Count)
            {
                VisibleExperiences = Experiences.Take(2).ToList();
                SeeMoreExperiencesText = AppResources.DigitalPassportCTASeeMore.ToUpper();
            }
            else
            {
                VisibleExperiences = Experiences;
                SeeMoreExperiencesText = AppResources.DigitalPassportCTAClose.ToUpper();
            }
            OnPropertyChanged(nameof(VisibleExperiences));
            OnPropertyChanged(nameof(SeeMoreExperiencesText));
        }

        private Task SeePersonalNotesAction()
        {
            var viewParameters = new DigitalPassportPersonalNotesPageParams(EtablissementId, PersonalNotes);
            return NavigationService.NavigateToAsync<DigitalPassportPersonalNotesViewModel>(viewParameters);
        }

        private Task ShareAction()
        {
            // The comparison ignores case; any item type other than Restaurant gets the hotel
            // message and title.
            var text = ItemType.Equals(nameof(LabelType.Restaurant), StringComparison.InvariantCultureIgnoreCase) ? AppResources.ShareRestaurantMessage : AppResources.ShareHotelMessage;
            var title = ItemType.Equals(nameof(LabelType.Restaurant), StringComparison.InvariantCultureIgnoreCase) ? AppResources.ShareRestaurantTitle : AppResources.ShareHotelTitle;

            var request = new ShareTextRequest
            {
                Text = text,
                Title = title,
                Uri = ShareUrl
            };

            return Share.RequestAsync(request);
        }

        /// <summary>
        /// Id 0 is ignored, which covers FirstExperienceId for an empty list. A CRM experience is
        /// deleted by its CrmId and a manual one by its own Id; the origin list is then reloaded
        /// rather than this item being edited in place.
        /// </summary>
        private async Task DeleteExperienceAction(long experienceId)
        {
            if (experienceId == 0)
            {
                return;
            }

            var experience = Experiences.First(e => e.Id == experienceId);

            if (experience.CrmId.HasValue)
            {
                await _digitalPassportService.DeleteExperience(_configurationService.CurrentLanguageDefinition.ToApiValue, experience.CrmId.Value);
            }
            else
            {
                await _digitalPassportService.DeleteManuallyAddedExperience(_configurationService.CurrentLanguageDefinition.ToApiValue, experienceId);
            }

            await OriginViewModel.LoadItems(true);
        }

        private DigitalPassportExperienceItemViewModel Map(DigitalPassportExperience model, int nbExperiences)
        {
            return new DigitalPassportExperienceItemViewModel(model.Id, model.CrmId, model.StartDate, model.EndDate, model.NbNights, nbExperiences > 1);
        }

        #endregion Private functions

    }
}
