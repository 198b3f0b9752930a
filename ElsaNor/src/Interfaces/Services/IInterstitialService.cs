/*
 * Returns the interstitial model for the given screen size and language.
 */
using System.Threading.Tasks;
using ElsaNor.Models.Content;

namespace ElsaNor.Interfaces.Services
{
    public interface IInterstitialService
    {
        Task<InterstitialModel> GetInterstitial(int width, int height, string lang);
    }
}
