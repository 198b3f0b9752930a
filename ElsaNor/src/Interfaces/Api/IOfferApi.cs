/*
 * Refit client for special offers: a paged search over areas, establishments, categories and offer
 * ids, a count endpoint with the same filters, the category list, and offers filtered by category
 * id. Each array filter is sent once per element under its bracketed key.
 */
using System.Net.Http;
using System.Threading.Tasks;
using Refit;

namespace ElsaNor.Interfaces.Api
{
    public interface IOfferApi
    {
        /// <summary>
        /// page and itemsPerPage become plain query values, so by default the first page of 10
        /// items is requested.
        /// </summary>
        [Get("/special-offers/search-by-etalissements")]
        Task<HttpResponseMessage> GetOffers([AliasAs("_locale")] string culture, 
                                            [AliasAs("areas[]"), Query(CollectionFormat.Multi)] long[] areas = null,
                                            [AliasAs("etablissements[]"), Query(CollectionFormat.Multi)] long[] etablissements = null,
                                            [AliasAs("categories[]"), Query(CollectionFormat.Multi)] long[] categories = null,
                                            [AliasAs("offers[]"), Query(CollectionFormat.Multi)] long[] offers = null,
                                            int page = 1,
                                            int itemsPerPage = 10);

        [Get("/special-offer/categories")]
        Task<HttpResponseMessage> GetOffersCategories([AliasAs("_locale")] string culture);

        /// <summary>
        /// Category ids here go under category.id[] rather than the categories[] key the search
        /// uses.
        /// </summary>
        [Get("/special_offers")]
        Task<HttpResponseMessage> GetParticularOffersList([AliasAs("_locale")] string culture, [AliasAs("category.id[]"), Query(CollectionFormat.Multi)]long[] categories);

        /// <summary>
        /// Takes the same filter keys as GetOffers without paging, e.g. categories {2, 5} is sent
        /// as categories[]=2&amp;categories[]=5.
        /// </summary>
        [Get("/special-offers/search-by-etalissements/count")]
        Task<HttpResponseMessage> CountOffers([AliasAs("_locale")] string culture, 
                                            [AliasAs("areas[]"), Query(CollectionFormat.Multi)] long[] areas = null,
                                            [AliasAs("etablissements[]"), Query(CollectionFormat.Multi)] long[] etablissements = null,
                                            [AliasAs("categories[]"), Query(CollectionFormat.Multi)] long[] categories = null,
                                            [AliasAs("offers[]"), Query(CollectionFormat.Multi)] long[] offers = null);
    }
}
