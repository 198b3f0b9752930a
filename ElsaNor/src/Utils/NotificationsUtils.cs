using ElsaNor.Enum;
using ElsaNor.Interfaces.Services;
using ElsaNor.Resources;
using ElsaNor.ViewModels;
using Unity;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace ElsaNor.Utils
{
    /// <summary>
    /// Invites the member, once per installation, to allow notifications: from the second launch
    /// on, or during the first one after a few pages. The "asked" mark is kept in the
    /// LocalMachine cache.
    /// </summary>
    public static class NotificationsUtils
    {
        private const string AskedKey = "NotificationsPermissionAsked";
        // Written by App.OnStart.
        private const string LaunchCountKey = "ApplicationLaunchCount";
        private const int LaunchesBeforeAsking = 2;

        private static bool _asked;

        public static bool NeedToAskPermissionAfterLaunch()
        {
            ICacheService cacheService = GetCacheService();
            return cacheService != null
                && cacheService.GetObjectFromCache<int>(StorageType.LocalMachine, LaunchCountKey) >= LaunchesBeforeAsking
                && MarkAsked(cacheService);
        }

        public static bool NeedToAskPermissionAfterNavigate()
        {
            ICacheService cacheService = GetCacheService();
            return cacheService != null && MarkAsked(cacheService);
        }

        /// <summary>
        /// Tapping the dialog closes it; its button opens the app's settings, where notifications
        /// are allowed.
        /// </summary>
        public static DialogViewModel GetAskPermissionsDialog()
        {
            var dialog = new DialogViewModel
            {
                Title = AppResources.NotificationsAlertTitle,
                Message = AppResources.NotificationsAlertText,
                CtaOneText = AppResources.ProfileSettingsCta
            };
            dialog.CtaOneCommand = new Command(() =>
            {
                AppInfo.ShowSettingsUI();
                // An empty message hides the dialog.
                dialog.Message = null;
            });
            return dialog;
        }

        /// <summary>
        /// True only the first time it is called on this installation.
        /// </summary>
        private static bool MarkAsked(ICacheService cacheService)
        {
            if (_asked || cacheService.GetObjectFromCache<bool>(StorageType.LocalMachine, AskedKey))
            {
                return false;
            }

            _asked = true;
            _ = cacheService.Save(StorageType.LocalMachine, AskedKey, true);
            return true;
        }

        /// <summary>
        /// Null before the app has set up its container.
        /// </summary>
        private static ICacheService GetCacheService()
        {
            return App.DependencyContainer?.Resolve<ICacheService>();
        }
    }
}
