/*
 * Fills the Unity container for the whole app in one pass. It first reads host addresses from
 * config.json, sets up the API-Platform constants and builds two more HTTP clients from those
 * hosts. It then registers one ViewModelMapper that pairs view models with pages, factories that
 * fetch platform services from DependencyService when they are resolved, and the app services as
 * singletons. Unity builds most of those singletons from the container on its own, while
 * ApiManager, ConfigurationService and InterstitialService get explicit constructor arguments,
 * including the HTTP clients.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using ElsaNor.Interfaces;
using ElsaNor.Interfaces.Converters;
using ElsaNor.Interfaces.Services;
using ElsaNor.Services;
using ElsaNor.Services.Account;
using ElsaNor.Services.Akavache;
using ElsaNor.Utils;
using ElsaNor.Utils.ResourceFile;
using ElsaNor.ViewModels;
using ElsaNor.ViewModels.Account;
using ElsaNor.Views;
using ElsaNor.Views.Account;
using ElsaNor.Views.Account.UserInfo;
using ElsaNor.Views.Modals;
using Microsoft.Extensions.Configuration;
using Unity;
using Unity.Injection;
using Xamarin.Forms;

namespace ElsaNor.App_Start
{
    /// <summary>
    /// The app's registrations: the page of each view model, the HTTP clients, the services, and the
    /// platform services that the platform project registers with DependencyService. View models
    /// are resolved by their concrete type.
    /// </summary>
    public static class IOC
    {
        public static void Setup(IUnityContainer container)
        {
            // optional: false makes Build throw when the provider cannot find config.json, and
            // reloadOnChange: false means the file is read only once.
            var hosts = new ConfigurationBuilder().AddJsonFile(new ResourceFileProvider(), "config.json", optional: false, reloadOnChange: false).Build();
            // This has to run before the next line, which reads Constants.ApiPlatformHttpClient.
            Constants.InitApiPlatform(hosts);
            var apiClient = Constants.ApiPlatformHttpClient;
            // Each host value is parsed into a Uri. A key that is absent gives null, and new Uri
            // throws on null, so setup stops at that point. Both clients get the same ten-second
            // span, user agent and "application/json" argument.
            var interstitialClient = HttpClientFactory.Create(new Uri(hosts["InterstitialHost"]), TimeSpan.FromSeconds(10), Constants.ApiUserAgent, "application/json");
            var appStoreClient = HttpClientFactory.Create(new Uri(hosts["AppStoreHost"]), TimeSpan.FromSeconds(10), Constants.ApiUserAgent, "application/json");

            // The container hands out this one mapper instance. Its dictionary initializer throws
            // ArgumentException if a view model type appears twice; a page type, being a value,
            // could repeat.
            container.RegisterInstance(new ViewModelMapper(new Dictionary<Type, Type>
            {
                { typeof(AboutMeAndMyFamilyViewModel), typeof(AboutMeAndMyFamilyPage) },
                { typeof(AboutMeEditViewModel), typeof(AboutMeEditPage) },
                { typeof(AboutMyFamilyEditViewModel), typeof(AboutMyFamilyEditPage) },
                { typeof(AddressEditViewModel), typeof(AddressEditPage) },
                { typeof(BeSpokeViewModel), typeof(BeSpokePage) },
                { typeof(ConnectionViewModel), typeof(ConnectionPage) },
                { typeof(DestinationFilterViewModel), typeof(DestinationFilterPage) },
                { typeof(DigitalPassportAddEstablishmentViewModel), typeof(DigitalPassportAddEstablishmentPage) },
                { typeof(DigitalPassportPersonalNotesViewModel), typeof(DigitalPassportPersonalNotesPage) },
                { typeof(DigitalPassportSearchEstablishmentViewModel), typeof(DigitalPassportSearchEstablishmentPage) },
                { typeof(DigitalPassportViewModel), typeof(DigitalPassportPage) },
                { typeof(EstablishmentOffersViewModel), typeof(OffersModal) },
                { typeof(EstablishmentPageViewModel), typeof(EstablishmentPage) },
                { typeof(EstablishmentReviewsViewModel), typeof(ReviewsPage) },
                { typeof(ExperienceViewModel), typeof(ExperiencePage) },
                { typeof(FavoriteListViewModel), typeof(FavoriteListPage) },
                { typeof(GiftCheckResultViewModel), typeof(GiftCheckResultPage) },
                { typeof(HomeConnectionViewModel), typeof(HomeConnectionPage) },
                { typeof(HomeViewModel), typeof(HomePage) },
                { typeof(InformationsViewModel), typeof(InformationsPage) },
                { typeof(MagazineListViewModel), typeof(MagazineListPage) },
                { typeof(MyBookingsViewModel), typeof(MyBookingsPage) },
                { typeof(MyDesiresViewModel), typeof(MyDesiresPage) },
                { typeof(OffersViewModel), typeof(OffersPage) },
                { typeof(OrderDetailsViewModel), typeof(OrderDetailsPage) },
                { typeof(PasswordViewModel), typeof(PasswordPage) },
                { typeof(ProfileViewModel), typeof(ProfilePage) },
                { typeof(RoomsPageViewModel), typeof(RoomsListPage) },
                { typeof(SearchDestinationViewModel), typeof(SearchDestinationPage) },
                { typeof(SearchInspireMeViewModel), typeof(SearchInspireMePage) },
                { typeof(SearchResultViewModel), typeof(SearchResultPage) },
                { typeof(StayDetailsViewModel), typeof(StayDetailsPage) },
                { typeof(StayPreferencesViewModel), typeof(StayPreferencesPage) },
                { typeof(SubscriptionViewModel), typeof(SubscriptionPage) },
                { typeof(TravelBookViewModel), typeof(TravelBookPage) },
                { typeof(UpdateRequiredViewModel), typeof(UpdateRequiredPage) },
                { typeof(UserSettingsCurrencyViewModel), typeof(UserSettingsCurrencyPage) },
                { typeof(UserSettingsLanguageViewModel), typeof(UserSettingsLanguagePage) },
                { typeof(UserSettingsViewModel), typeof(UserSettingsPage) },
                { typeof(WebViewViewModel), typeof(WebViewPage) },
                { typeof(WorldMapViewModel), typeof(MapPage) },
            }));

            // Implemented by the platform project, which registers them with DependencyService.
            container.RegisterFactory<IFirebaseService>(c => DependencyService.Get<IFirebaseService>());
            // These factories have no lifetime given, so each one runs on every resolve and asks
            // DependencyService at that moment. The platform implementations therefore need to be
            // registered only before the first resolve, not before Setup.
            container.RegisterFactory<IFirebaseAnalyticsService>(c => DependencyService.Get<IFirebaseAnalyticsService>());
            container.RegisterFactory<IAppConfigurationService>(c => DependencyService.Get<IAppConfigurationService>());
            container.RegisterFactory<IReviewService>(c => DependencyService.Get<IReviewService>());
            container.RegisterFactory<IUpdateService>(c => DependencyService.Get<IUpdateService>());
            container.RegisterFactory<IWalletService>(c => DependencyService.Get<IWalletService>());
            container.RegisterFactory<IHttpWatcher>(c => DependencyService.Get<IHttpWatcher>());

            // One API-Platform client for every service, so the token header set on it reaches all.
            container.RegisterInstance(apiClient);
            // A singleton is created on its first resolve and then reused, so every consumer of
            // ICacheService shares one AkavacheService.
            container.RegisterSingleton<ICacheService, AkavacheService>();
            container.RegisterSingleton<IConnectivityService, ConnectivityService>();
            // ApiManager is built with the constructor that matches these four arguments: two
            // resolved services, an error callback that ignores the response and passes only the
            // exception to ErrorReportingService.TrackError, and a null policy builder.
            // InjectionParameter gives that null its PolicyBuilder<HttpResponseMessage> type so
            // Unity can match the constructor.
            container.RegisterSingleton<IApiManager, ApiManager>(new InjectionConstructor(
                new ResolvedParameter<IConnectivityService>(),
                new ResolvedParameter<ICacheService>(),
                new Action<HttpResponseMessage, Exception>((response, exception) => ErrorReportingService.TrackError(exception)),
                new InjectionParameter<Polly.PolicyBuilder<HttpResponseMessage>>(null)));
            // ConfigurationService gets apiClient and appStoreClient as fixed values beside three
            // resolved services. appStoreClient and interstitialClient are never registered on
            // their own, so they reach only the services that name them here.
            container.RegisterSingleton<IConfigurationService, ConfigurationService>(new InjectionConstructor(
                new ResolvedParameter<IApiManager>(),
                apiClient,
                appStoreClient,
                new ResolvedParameter<ICacheService>(),
                new ResolvedParameter<IAppConfigurationService>()));
            // InterstitialService receives the shared IApiManager and the client built for the
            // interstitial host.
            container.RegisterSingleton<IInterstitialService, InterstitialService>(new InjectionConstructor(new ResolvedParameter<IApiManager>(), interstitialClient));
            // The remaining services carry no injection settings, so Unity picks their
            // constructors and resolves each parameter from this container, including the
            // registered API-Platform client.
            container.RegisterSingleton<INavigationService, NavigationService>();
            container.RegisterSingleton<ICurrencyConverter, CurrencyConverter>();
            container.RegisterSingleton<ICivilityService, CivilityService>();
            container.RegisterSingleton<ICountryService, CountryService>();
            container.RegisterSingleton<IStateService, StateService>();
            container.RegisterSingleton<IHomeScreenService, HomeScreenService>();
            container.RegisterSingleton<IMagazineService, MagazineService>();
            container.RegisterSingleton<IPushContentService, PushContentService>();
            container.RegisterSingleton<ISearchService, SearchService>();
            container.RegisterSingleton<IWebsiteAuthentificationService, WebsiteAuthentificationService>();
            container.RegisterSingleton<IUserService, UserService>();
            container.RegisterSingleton<IDigitalPassportService, DigitalPassportService>();
            container.RegisterSingleton<IOfferService, OfferService>();
            container.RegisterSingleton<ITravelBookService, TravelBookService>();
        }
    }
}
