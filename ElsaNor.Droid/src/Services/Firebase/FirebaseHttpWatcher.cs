/*
 * Implements the HTTP watcher interface for the dependency service. Every method returns
 * immediately without doing anything, so calls made through it on Android have no effect.
 */
using ElsaNor.Interfaces;


[assembly: Xamarin.Forms.Dependency(typeof(ElsaNor.Droid.Services.Firebase.FirebaseHttpWatcher))]

namespace ElsaNor.Droid.Services.Firebase
{
    public class FirebaseHttpWatcher : IHttpWatcher
    {
        public void Start(string url, string httpMethod)
        {

        }

        public void SetRequestPayloadSize(int size)
        {

        }

        public void SetReponseCode(int responseCode)
        {

        }

        public void Stop()
        {

        }
    }
}
