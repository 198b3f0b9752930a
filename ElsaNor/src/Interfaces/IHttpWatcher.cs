/*
 * Exposes hooks to time one HTTP call: start with URL and method, payload size and response code
 * setters, and stop.
 */
namespace ElsaNor.Interfaces
{
    public interface IHttpWatcher
    {
        void Start(string url, string httpMethod);

        void SetRequestPayloadSize(int size);

        void SetReponseCode(int responseCode);

        void Stop();
    }
}
