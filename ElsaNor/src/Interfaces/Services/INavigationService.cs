/*
 * Declares a navigation contract in which pages are addressed by view-model type, with operations
 * to go forward, back to a given view model or to the root, and to push or pop modals; all but two
 * members are asynchronous.
 */
using System.Threading.Tasks;
using ElsaNor.ViewModels;

namespace ElsaNor.Interfaces.Services
{
    public interface INavigationService
    {
        void SetNavigationPage(System.Type viewModelType);
        Task ClearModalStack();
        Task InitializeAsync();
        Task NavigateBackAsync();
        Task NavigateBackToViewModelAsync(System.Type viewModelType);
        Task NavigateToAsync<TViewModel>(bool force = false, bool animated = true) where TViewModel : BaseViewModel;
        /// <summary>
        /// Overload that passes a parameter to the target; force, animated and popCurrentPage
        /// default to false, true and false.
        /// </summary>
        Task NavigateToAsync<TViewModel>(object parameter, bool force = false, bool animated = true, bool popCurrentPage = false) where TViewModel : BaseViewModel;
        Task NavigateToAsync(System.Type pageViewType, object viewModel, bool force = false, bool animated = true);
        Task NavigationToRootAsync();
        Task PopModal();
        Task PushModal(System.Type modalViewType, object bindingContext);
        Task PushModal<TViewModel>(object parameter) where TViewModel : BaseViewModel;
        System.Type GetCurrentNavigationViewModelType();
    }
}
