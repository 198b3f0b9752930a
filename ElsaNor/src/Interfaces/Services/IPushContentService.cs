using ElsaNor.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ElsaNor.Interfaces.Services
{
    /// <summary>
    /// Interface of PushContentService
    /// </summary>
    public interface IPushContentService
    {
        /// <summary>
        /// Get push content 
        /// </summary>
        /// <returns> List Home Push Content </returns>
        Task<ApiListItems<HomePushContent>> GetPushContents();
        Task<ApiListItems<HomeSliderPushContent>> GetSliderPushContents();

      
        /// <summary>
        /// The offline variants are synchronous and return the list directly rather than a Task.
        /// </summary>
        ApiListItems<HomeSliderPushContent> GetOfflineSliderPushContents();
        ApiListItems<HomePushContent> GetOfflinePushContents();


    }
}
