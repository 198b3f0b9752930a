/*
 * Fetches an interstitial JSON whose path puts height before width, then language, although the
 * method takes width first.
 */
using System.Net.Http;
using System.Threading.Tasks;
using Refit;

namespace ElsaNor.Interfaces.Api
{
    public interface IInterstitialApi
    {
        [Get("/dsGHsfg4/ad/ios/{height},{width},1.0,{lang}.json")]
        Task<HttpResponseMessage> GetInterstitial(int width, int height, string lang);
    }
}
