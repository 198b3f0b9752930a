using ElsaNor.Enum;
using ElsaNor.Interfaces.Services;

namespace ElsaNor.Utils
{
    /// <summary>
    /// Asks the store for a review once per installation, on a launch after the member has
    /// opened the app a few times. The "asked" mark is kept in the LocalMachine cache.
    /// </summary>
    public static class ReviewUtils
    {
        private const string ReviewRequestedKey = "ReviewRequested";
        // Written by App.OnStart.
        private const string LaunchCountKey = "ApplicationLaunchCount";
        private const int LaunchesBeforeReview = 5;

        public static void RequestReviewOnLaunchIfNeeded(IReviewService reviewService, ICacheService cacheService)
        {
            if (cacheService.GetObjectFromCache<bool>(StorageType.LocalMachine, ReviewRequestedKey)
                || cacheService.GetObjectFromCache<int>(StorageType.LocalMachine, LaunchCountKey) < LaunchesBeforeReview)
            {
                return;
            }

            _ = cacheService.Save(StorageType.LocalMachine, ReviewRequestedKey, true);
            reviewService.RequestReview();
        }
    }
}
