/*
 * Forwards each JSON deserialization error from the serializer's error event to the error
 * reporting service.
 */
using Newtonsoft.Json.Serialization;
using ElsaNor.Services;

namespace ElsaNor.Utils
{
    public static class Logger
    {
        public static void LogJsonDeserializeError(object sender, ErrorEventArgs e)
        {
            ErrorReportingService.TrackError(e.ErrorContext.Error);
        }
    }
}
