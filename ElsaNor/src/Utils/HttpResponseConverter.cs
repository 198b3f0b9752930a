/*
 * Deserializes JSON response bodies into T with one shared serializer. Both entry points block on
 * the content stream. Any exception is reported and turned into default(T). ConvertSuccessStatus
 * returns default(T) for non-success statuses without parsing, while Convert parses the body
 * whatever the status.
 */
using Newtonsoft.Json;
using ElsaNor.Services;
using System;
using System.IO;
using System.Net.Http;

namespace ElsaNor.Utils
{
    public static class HttpResponseConverter
    {
        private static readonly JsonSerializer _serializer = new JsonSerializer();

        public static T ConvertSuccessStatus<T>(this HttpResponseMessage response)
        {
            try
            {
                // The body stream is fetched by blocking on the task, and this happens before the
                // status is checked.
                var result = response.Content.ReadAsStreamAsync().Result;
                if (response.IsSuccessStatusCode)
                {
                    return DeserializeJsonFromStream<T>(result);
                }
            }
            catch (Exception ex)
            {
                ErrorReportingService.TrackError(ex);
            }

            return default(T);
        }

        public static T Convert<T>(HttpResponseMessage response)
        {
            try
            {
                var stream = response.Content.ReadAsStreamAsync().Result;
                return DeserializeJsonFromStream<T>(stream);
            }
            catch (Exception ex)
            {
                ErrorReportingService.TrackError(ex);
            }

            return default(T);
        }

        private static T DeserializeJsonFromStream<T>(Stream stream)
        {
            // A null or unreadable stream gives default(T). Otherwise the readers, and with them
            // the stream, are disposed after deserializing.
            if (stream == null || !stream.CanRead)
                return default(T);

            using (var sr = new StreamReader(stream))
            using (var jtr = new JsonTextReader(sr))
            {
                return _serializer.Deserialize<T>(jtr);
            }
        }
    }
}
