/*
 * Shows and saves the user's subscription settings. InitializeAsync fetches a Subscription through
 * the user service. The page edits it directly, or through the OptOutPR and OptOutAMI wrappers,
 * which read and write the same object. SaveAction copies the Subscription's fields into a fresh
 * UpdateSubscriptionRequest, sends it, and reports the result through Message and MessageColor.
 * Two further commands open the terms-of-use pages of the two programmes in the web view page.
 */
using ElsaNor.Enum;
using ElsaNor.Interfaces.Services;
using ElsaNor.Models.Account;
using ElsaNor.ViewParameters;
using System;
using System.Reactive;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using static ElsaNor.Resources.AppResources;

namespace ElsaNor.ViewModels
{
    public class SubscriptionViewModel : PageViewModel
    {
        private Subscription _subscription;
        private string _message;
        private Color messageColor;

        /// <summary>
        /// The opt-out wrappers read and write straight through Subscription, so their values are
        /// sent by SaveAction with everything else. The page binds them before Subscription is
        /// loaded, so they read false until then.
        /// </summary>
        public bool OptOutPR
        {
            get => Subscription != null && Subscription.OptOutPR;
            set
            {
                // The setter writes straight into Subscription, with no null check like the getter
                // has.
                Subscription.OptOutPR = value;
                OnPropertyChanged("OptOutPR");
            }
        }

        public bool OptOutAMI
        {
            get => Subscription != null && Subscription.OptOutAMI;
            set
            {
                Subscription.OptOutAMI = value;
                OnPropertyChanged("OptOutAMI");
            }
        }

        /// <summary>
        /// The setter raises only "Subscription". Code that replaces the object also has to raise
        /// OptOutPR and OptOutAMI, as InitializeAsync does.
        /// </summary>
        public Models.Account.Subscription Subscription
        {
            get => _subscription;
            set
            {
                _subscription = value;
                OnPropertyChanged("Subscription");
            }
        }

        public string Message
        {
            get => _message;
            set
            {
                _message = value;
                OnPropertyChanged("Message");
            }
        }
        public Color MessageColor
        {
            get => messageColor;
            set
            {
                messageColor = value;
                OnPropertyChanged("MessageColor");
            }
        }

        public ICommand SaveCommand { get; private set; }
        public ICommand CGUProgrammePRCommand { get; private set; }
        public ICommand CGUProgrammeAmisCommand { get; private set; }

        public SubscriptionViewModel(INavigationService navigationService, IConfigurationService configurationService, IUserService userService) : base(navigationService, configurationService, userService)
        {
            PageTitle = InformationsPageSubscriptionsOptionTitle;

            SaveCommand = CommandFactory(async () => await SaveAction());
            CGUProgrammePRCommand = CommandFactory(async () => await CGUProgrammeActionPR());
            CGUProgrammeAmisCommand = CommandFactory(async () => await CGUProgrammeActionAmis());

            PropertyNameChangeCollectionOnUserChange.Add(nameof(IsUserAmis));
            PropertyNameChangeCollectionOnUserChange.Add(nameof(IsUserPR));
            PropertyNameChangeCollectionOnUserChange.Add(nameof(IsUserStandard));

        }

        /// <summary>
        /// A failed fetch is swallowed: Subscription keeps its previous value and no message is
        /// shown. IsBusy is still cleared.
        /// </summary>
        public override async Task InitializeAsync(object navigationData = null)
        {
            IsBusy = true;
            await base.InitializeAsync(navigationData);
            try
            {
                Subscription = await _userService.GetSubscriptions(_configurationService.CurrentLanguageDefinition.ToApiValue);
                // These two are raised by hand because the wrappers compute their values from
                // Subscription, and its setter only notifies its own name.
                OnPropertyChanged("OptOutAMI");
                OnPropertyChanged("OptOutPR");
            }
            catch (Exception)
            {
            }
            IsBusy = false;
        }

        /// <summary>
        /// IsBusy is cleared on both branches before any message is set. With no Subscription
        /// loaded, nothing is sent and no message appears.
        /// </summary>
        public async Task SaveAction()
        {
            IsBusy = true;
            if (Subscription != null)
            {
                // Sends every editable field in one request, not just the changed ones. The
                // opt-out flags are sent as OutAMI and OutPR.
                bool succeed = await _userService.UpdateSubscriptions(_configurationService.CurrentLanguageDefinition.ToApiValue, new UpdateSubscriptionRequest
                {
                    EasiwareId = Subscription.EasiwareId,
                    Gift = Subscription.Gift,
                    Instants = Subscription.Instants,
                    Newsletter = Subscription.Newsletter,
                    NewsletterAmi = Subscription.NewsletterAmi,
                    NewsletterPR = Subscription.NewsletterPR,
                    OutAMI = Subscription.OptOutAMI,
                    OutPR = Subscription.OptOutPR,
                    Partner = Subscription.Partner,
                    AmiId = Subscription.AmiId,
                    EndDateAmi = Subscription.EndDateAmi,
                    SponsorMemberAmi = Subscription.SponsorMemberAmi
                });
                IsBusy = false;
                if (succeed)
                {
                    Message = SubscriptionsSuccess;
                    MessageColor = Color.Green;
                }
                else
                {
                    Message = SubscriptionsError;
                    MessageColor = Color.Red;
                }
            }
            else
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Opens the PR programme terms in the web view page, with the app's user agent appended to
        /// the default one.
        /// </summary>
        private async Task CGUProgrammeActionPR()
        {
            await PushTo<WebViewViewModel>(new WebViewPageParams
            {
                Url = BeSpoke_SubmitConditionsCGUProgrammeLink,
                PageTitle = SubscriptionsPRLegal,
                UserAgent = new WebViewUserAgent(Constants.WebviewUserAgent, UserAgentReplacementMode.Concat)
            });
        }

        /// <summary>
        /// Same as the PR action, but opens the link to the Amis terms.
        /// </summary>
        private async Task CGUProgrammeActionAmis()
        {
            await PushTo<WebViewViewModel>(new WebViewPageParams
            {
                Url = Subscriptions_CGULesAmisPdfLink,
                PageTitle = SubscriptionsAmiSubscriptionLegal,
                UserAgent = new WebViewUserAgent(Constants.WebviewUserAgent, UserAgentReplacementMode.Concat)
            });
        }
    }
}
