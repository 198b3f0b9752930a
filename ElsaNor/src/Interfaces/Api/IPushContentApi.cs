/*
 * Fetches two localized home screen push feeds: the gift-rdb pushes and the sale pushes used by
 * the slider.
 */
using System.Net.Http;
using System.Threading.Tasks;
using Refit;

namespace ElsaNor.Interfaces.Api
{
    public interface IPushContentApi
    {
        [Get("/app/gift-rdb-pushs?_locale={culture}")]
        Task<HttpResponseMessage> GetHomePushContent(string culture);

        [Get("/app/sale-pushs?_locale={culture}")]
        Task<HttpResponseMessage> GetHomeSliderPushContent(string culture);
    }
}
