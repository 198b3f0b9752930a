/*
 * Navigation for a Xamarin.Forms app: it keeps the application's main page as a NavigationPage and
 * pushes, pops or replaces pages by view model type, page type or modal. Generic navigation
 * resolves a page type through the ViewModelMapper and a view model from the Unity container, then
 * schedules InitializeAsync on the main thread after the page is shown. Each navigation reports
 * the page name to analytics and stores the navigation data plus the user's language and currency
 * as crash-report keys. A counter shared by the navigation paths shows a notification-permission
 * dialog on the third counted page view when NotificationsUtils asks for it.
 */
using ElsaNor.Interfaces.Factories;
using ElsaNor.Interfaces.Services;
using ElsaNor.Utils;
using ElsaNor.ViewModels;
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using Unity;
using Xamarin.Forms;
namespace ElsaNor.Services
{
    public class NavigationService : INavigationService
    {
        protected readonly ViewModelMapper _viewModelMapper;
        private readonly IFirebaseAnalyticsService _firebaseAnalyticsService;
        private readonly IFirebaseService _firebaseService;
        private readonly IConfigurationService _configurationService;

        /// <summary>
        /// Counts page views for the permission prompt; the dialog is offered only when an
        /// increment makes it exactly 3, so it appears at most once per service instance.
        /// </summary>
        private int _nbPageView = 0;

        protected Application CurrentApplication
        {
            get { return Application.Current; }
        }

        public NavigationService(ViewModelMapper viewModelMapper, IFirebaseAnalyticsService firebaseAnalyticsService, IFirebaseService firebaseService, IConfigurationService configurationService)
        {
            // Every dependency is required; a null argument throws ArgumentNullException at
            // construction rather than failing later during navigation.
            _viewModelMapper = viewModelMapper ?? throw new ArgumentNullException(nameof(viewModelMapper));
            _firebaseAnalyticsService = firebaseAnalyticsService ?? throw new ArgumentNullException(nameof(firebaseAnalyticsService));
            _firebaseService = firebaseService ?? throw new ArgumentNullException(nameof(firebaseService));
            _configurationService = configurationService ?? throw new ArgumentNullException(nameof(configurationService));
        }

        public async Task InitializeAsync()
        {
            await NavigateToAsync<HomeViewModel>();
        }

        public Task NavigateToAsync<TViewModel>(bool force = false, bool animated = true) where TViewModel : BaseViewModel
        {
            return InternalNavigateToAsync(typeof(TViewModel), null, force, animated);
        }

        /// <summary>
        /// Navigates with a page type and an already-built view model, so no container lookup or
        /// InitializeAsync call happens here. A null viewModel gives a null type, which matches a
        /// current or root page that has no binding context.
        /// </summary>
        public async Task NavigateToAsync(Type pageViewType, object viewModel, bool force = false, bool animated = true)
        {
            var vmType = viewModel?.GetType();
            var navigation = CurrentApplication.MainPage as NavigationPage;

            if (navigation != null)
            {
                // When the current page already shows this view model type, only its binding
                // context is swapped, unless force is set.
                if (!force && navigation.CurrentPage.BindingContext?.GetType() == vmType)
                {
                    navigation.CurrentPage.BindingContext = viewModel;
                    return;
                }

                // This check ignores force: a matching root view model type always pops to the
                // root and rebinds it instead of pushing a duplicate.
                if (navigation.RootPage.BindingContext?.GetType() == vmType)
                {
                    await navigation.PopToRootAsync();
                    navigation.CurrentPage.BindingContext = viewModel;
                    return;
                }
            }

            var watch = Stopwatch.StartNew();
            // The type must produce a BaseContentPage, because the result is used below without a
            // null check.
            var view = Activator.CreateInstance(pageViewType) as BaseContentPage;

            if (viewModel is BaseViewModel baseViewModel)
            {
                ExtendCrashReports(baseViewModel.ToString());
            }
            else
            {
                ExtendCrashReports(viewModel);
            }

            TrackEventPageNavigate(view);
            view.BindingContext = viewModel;

            // A HomePage is never pushed; it always becomes the root of a fresh NavigationPage,
            // discarding the old stack.
            if (navigation != null
                && !(view is Views.HomePage))
            {
                await navigation.PushAsync(view, animated);
                watch.Stop();
            }
            else
            {
                CurrentApplication.MainPage = new NavigationPage(view);
                watch.Stop();
            }

            // Unlike CheckAskPushPermission, this path keeps counting past 3, so once the count
            // passes 3 the dialog can no longer be triggered.
            if (CurrentApplication.MainPage is NavigationPage mainNav
                && mainNav.RootPage is Views.HomePage &&
                viewModel is PageViewModel pageViewModel)
            {
                _nbPageView++;
                if (_nbPageView == 3 && NotificationsUtils.NeedToAskPermissionAfterNavigate())
                {
                    pageViewModel.Dialog = NotificationsUtils.GetAskPermissionsDialog();
                }
            }
        }

        public Task NavigateToAsync<TViewModel>(object parameter, bool force = false, bool animated = true, bool popCurrentPage = false) where TViewModel : BaseViewModel
        {
            return InternalNavigateToAsync(typeof(TViewModel), parameter, force, animated, popCurrentPage);
        }

        public async Task NavigateBackAsync()
        {
            if (CurrentApplication.MainPage != null)
            {
                await CurrentApplication.MainPage.Navigation.PopAsync();
            }
        }

        /// <summary>
        /// Pops one page at a time and recurses until the current page's view model has the given
        /// type. For a stack [Home, A, B] with target A, B is popped and the next call returns. If
        /// only one page remains and it does not match, a page for that type is navigated to
        /// instead.
        /// </summary>
        public async Task NavigateBackToViewModelAsync(Type viewModeType)
        {
            if (CurrentApplication.MainPage is NavigationPage navigation)
            {
                if (navigation.CurrentPage?.BindingContext?.GetType() == viewModeType)
                {
                    return;
                }
                else if (navigation.Navigation.NavigationStack.Count > 1)
                {
                    await navigation.Navigation.PopAsync();
                    await NavigateBackToViewModelAsync(viewModeType);
                }
                else
                {
                    await InternalNavigateToAsync(viewModeType, null, false);
                }
            }
        }

        /// <summary>
        /// Returns null when the main page is not a NavigationPage or the current page's binding
        /// context is not a BaseViewModel.
        /// </summary>
        public Type GetCurrentNavigationViewModelType()
        {
            if (CurrentApplication.MainPage is NavigationPage navigation)
            {
                if (navigation.CurrentPage.BindingContext is BaseViewModel viewModel)
                {
                    return viewModel.GetType();
                }
            }

            return null;
        }
        public async Task NavigationToRootAsync()
        {
            if (CurrentApplication.MainPage != null)
            {
                await CurrentApplication.MainPage.Navigation.PopToRootAsync();
            }
        }

        /// <summary>
        /// Builds the modal page through the mapper and container; initialization is queued on the
        /// main thread before the modal push is awaited, so it may still be running after this
        /// method returns.
        /// </summary>
        public async Task PushModal<TViewModel>(object parameter) where TViewModel : BaseViewModel
        {
            var page = CreateAndBindPage(typeof(TViewModel));
            if (parameter is BaseViewModel baseViewModel)
            {
                ExtendCrashReports(baseViewModel.ToString());
            }
            else
            {
                ExtendCrashReports(parameter);
            }

            TrackEventPageNavigate(page);

            if (page.BindingContext is BaseViewModel viewModel)
            {
                // Initialization runs once per view model instance unless ForceInitEachTime is
                // set.
                if (!viewModel.IsInitialized || viewModel.ForceInitEachTime)
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        var watch = Stopwatch.StartNew();
                        await viewModel.InitializeAsync(parameter);
                        viewModel.IsInitialized = true;
                        watch.Stop();
                    });
                }
            }
            await CurrentApplication.MainPage.Navigation.PushModalAsync(page);
        }

        /// <summary>
        /// Unlike the generic overload, the caller supplies the binding context, so no
        /// InitializeAsync is called.
        /// </summary>
        public async Task PushModal(Type modalViewType, object bindingContext)
        {
            var watch = Stopwatch.StartNew();
            var page = Activator.CreateInstance(modalViewType) as Page;
            if (bindingContext is BaseViewModel baseViewModel)
            {
                ExtendCrashReports(baseViewModel.ToString());
            }
            else
            {
                ExtendCrashReports(bindingContext);
            }

            TrackEventPageNavigate(page);
            page.BindingContext = bindingContext;
            await CurrentApplication.MainPage.Navigation.PushModalAsync(page);
            watch.Stop();
        }

        public async Task PopModal()
        {
            // With no main page the null-conditional count is null, and null > 0 is false, so
            // nothing is popped.
            if (CurrentApplication.MainPage?.Navigation?.ModalStack.Count > 0)
                await CurrentApplication.MainPage.Navigation.PopModalAsync();
        }

        public async Task ClearModalStack()
        {
            // Pops one modal per iteration and re-reads the stack each time, ending when it is
            // empty or the main page is gone.
            while (CurrentApplication.MainPage?.Navigation?.ModalStack.Count > 0)
            {
                await CurrentApplication.MainPage.Navigation.PopModalAsync();
            }
        }

        /// <summary>
        /// Replaces the whole navigation stack with a new NavigationPage; the view model is bound
        /// but InitializeAsync is not called here.
        /// </summary>
        public void SetNavigationPage(Type viewModelType)
        {
            var page = CreateAndBindPage(viewModelType);
            Application.Current.MainPage = new NavigationPage(page);
        }

        /// <summary>
        /// Core of the generic navigation: skips when the current page already has the requested
        /// view model type (unless force), closes every modal, then either returns to an existing
        /// root page or creates, pushes and initializes a new page. The parameter is passed to the
        /// view model's InitializeAsync.
        /// </summary>
        protected async Task InternalNavigateToAsync(Type viewModelType, object parameter, bool force, bool animated = true, bool popCurrentPage = false)
        {
            var navigation = CurrentApplication.MainPage as NavigationPage;
            if (!force && navigation?.CurrentPage?.BindingContext?.GetType() == viewModelType)
            {
                return;
            }

            await ClearModalStack();
            var watch = Stopwatch.StartNew();

            // A root page with the requested view model type is reused by popping to it instead of
            // being pushed again.
            if (IsRootPage(viewModelType, navigation))
            {
                await navigation.PopToRootAsync();
                watch.Stop();
                var page = navigation.RootPage;
                TrackEventPageNavigate(page);

                // Without force the reused root keeps its current state; with force it is
                // re-initialized only if it was never initialized or requests it each time.
                if (force)
                {
                    watch.Restart();
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        if (page.BindingContext is BaseViewModel viewModel)
                        {
                            if (!viewModel.IsInitialized || viewModel.ForceInitEachTime)
                            {
                                await viewModel.InitializeAsync(parameter);
                                viewModel.IsInitialized = true;
                            }
                        }
                    });
                    watch.Stop();
                }
                CheckAskPushPermission(page);
                return;
            }

            var view = CreateAndBindPage(viewModelType);
            if (navigation == null)
            {
                CurrentApplication.MainPage = navigation = new NavigationPage(view);
            }
            else
            {
                // Crash-report data is only recorded when a navigation stack already existed.
                if (parameter is BaseViewModel baseViewModel)
                {
                    ExtendCrashReports(baseViewModel.ToString());
                }
                else
                {
                    ExtendCrashReports(parameter);
                }
            }
            watch.Stop();
            TrackEventPageNavigate(view);

            // Captured before the push so that, with popCurrentPage, the previous page can be
            // removed and Back skips it.
            var pageToRemove = navigation.CurrentPage;
            await navigation.PushAsync(view, animated);
            if (popCurrentPage)
            {
                navigation.Navigation.RemovePage(pageToRemove);
            }

            watch.Restart();
            // InitializeAsync is queued on the main thread rather than awaited, so this method
            // completes once the page is pushed, possibly before the view model has loaded its
            // data.
            Device.BeginInvokeOnMainThread(async () =>
            {
                if (view.BindingContext is BaseViewModel viewModel)
                {
                    if (!viewModel.IsInitialized || viewModel.ForceInitEachTime)
                    {
                        await viewModel.InitializeAsync(parameter);
                        viewModel.IsInitialized = true;
                    }
                }
            });
            watch.Stop();
            pageToRemove = null;
            CheckAskPushPermission(view);
        }

        private static bool IsRootPage(Type viewModelType, NavigationPage navigation)
        {
            return navigation?.RootPage?.BindingContext?.GetType() == viewModelType;
        }

        /// <summary>
        /// Counts only pages bound to a PageViewModel and stops counting at 3, so the third such
        /// navigation sets the permission dialog when NotificationsUtils says it is needed.
        /// </summary>
        private void CheckAskPushPermission(Page page)
        {
            if (_nbPageView < 3
                && page.BindingContext is PageViewModel pageViewModel)
            {
                _nbPageView++;
                if (_nbPageView == 3 && NotificationsUtils.NeedToAskPermissionAfterNavigate())
                {
                    pageViewModel.Dialog = NotificationsUtils.GetAskPermissionsDialog();
                }
            }
        }

        /// <summary>
        /// Pops the top modal and returns true, or returns false when there is no main page or no
        /// modal to pop.
        /// </summary>
        protected async Task<bool> InternalPopModal()
        {
            if (CurrentApplication.MainPage?.Navigation?.ModalStack.Count > 0)
            {
                await CurrentApplication.MainPage.Navigation.PopModalAsync();
                return true;
            }

            return false;
        }

        /// <summary>
        /// The page type comes from the ViewModelMapper and the view model from the Unity
        /// container; a container result that is not a BaseViewModel leaves the binding context
        /// null.
        /// </summary>
        protected Page CreateAndBindPage(Type viewModelType)
        {
            var page = Activator.CreateInstance(_viewModelMapper.GetPageTypeForViewModel(viewModelType)) as Page;
            page.BindingContext = App.DependencyContainer.Resolve(viewModelType) as BaseViewModel;
            return page;
        }

        /// <summary>
        /// Sends both a screen-name update and a "PageName" event for each navigation; derived
        /// services may override it.
        /// </summary>
        protected virtual void TrackEventPageNavigate(Page view)
        {
            var viewFullName = view.ToString();

            // The last dot segment of the page's string form is used as the screen name, e.g.
            // "ElsaNor.Views.HomePage" gives "HomePage".
            var pageName = viewFullName.Split('.').Last();
            _firebaseAnalyticsService.SetScreenName(pageName, viewFullName);
            _firebaseAnalyticsService.LogEvent("PageName", "Name", pageName);
        }

        /// <summary>
        /// Callers pass the string form of a BaseViewModel, or the raw object otherwise; the value
        /// is serialized to JSON with reference loops ignored and stored under "NavigationData". A
        /// null value skips that key but still refreshes "UserData".
        /// </summary>
        protected virtual void ExtendCrashReports(object data)
        {
            try
            {
                if (data != null)
                {
                    string json = Newtonsoft.Json.JsonConvert.SerializeObject(data, new Newtonsoft.Json.JsonSerializerSettings
                    {
                        ReferenceLoopHandling = Newtonsoft.Json.ReferenceLoopHandling.Ignore
                    });
                    _firebaseService.AddCustomKey("NavigationData", json);
                }

                // The user data JSON is built by hand from the current language value and currency
                // code.
                var userdata = $"{{ \"Language\" : \"{_configurationService.CurrentLanguageDefinition.value}\", \"Currency\" : \"{_configurationService.CurrentCurrency.Code}\" }}";
                _firebaseService.AddCustomKey("UserData", userdata);
            }
            catch (Exception)
            {
            }
        }
    }
}
