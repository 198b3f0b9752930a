/*
 * Logs analytics events with no parameter, one named parameter, or a dictionary of parameters, and
 * records the current screen.
 */
using System.Collections.Generic;

namespace ElsaNor.Interfaces.Services
{
    public interface IFirebaseAnalyticsService
    {
        void LogEvent(string eventId);

        void LogEvent(string eventId, string paramName, string value);

        void LogEvent(string eventId, IDictionary<string, string> parameters);

        void SetScreenName(string screenName, string className);
    }
}
