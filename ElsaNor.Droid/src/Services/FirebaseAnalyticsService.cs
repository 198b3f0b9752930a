using Firebase.Analytics;
using ElsaNor.Interfaces.Services;

using System.Collections.Generic;

[assembly: Xamarin.Forms.Dependency(typeof(ElsaNor.Droid.Services.FirebaseAnalyticsService))]

namespace ElsaNor.Droid.Services
{
    /// <summary>
    /// Forwards events to Firebase Analytics with every parameter sent as a string.
    /// </summary>
    public class FirebaseAnalyticsService : IFirebaseAnalyticsService
    {
        private readonly FirebaseAnalytics _firebaseAnalytics = FirebaseAnalytics.GetInstance(Android.App.Application.Context);

        public void LogEvent(string eventId)
        {
            LogEvent(eventId, null);
        }

        /// <summary>
        /// A single parameter is wrapped into a one-entry dictionary.
        /// </summary>
        public void LogEvent(string eventId, string paramName, string value)
        {
            LogEvent(eventId, new Dictionary<string, string>()
            {
                { paramName, value }
            });
        }

        public void LogEvent(string eventId, IDictionary<string, string> parameters)
        {
            if (parameters == null)
            {
                _firebaseAnalytics.LogEvent(eventId, null);
                return;
            }

            var bundle = new Android.OS.Bundle();

            foreach (var parameter in parameters)
            {
                bundle.PutString(parameter.Key, parameter.Value);
            }

            _firebaseAnalytics.LogEvent(eventId, bundle);
        }

        public void SetScreenName(string screenName, string className)
        {
            _firebaseAnalytics.SetCurrentScreen(Xamarin.Essentials.Platform.CurrentActivity, screenName, className);
        }
    }
}
