using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using ElsaNor.Interfaces.Api;
using ElsaNor.Interfaces.Services;
using ElsaNor.Models;
using ElsaNor.Models.Account;
using ElsaNor.Utils;
using Refit;

namespace ElsaNor.Services.Account
{
    /// <summary>
    /// Lists, categorizes and counts special offers through the offer API. No results are cached
    /// here.
    /// </summary>
    public class OfferService : IOfferService
    {
        #region Fields
        private readonly IApiManager _apiManager;
        private readonly HttpClient _apiClient;
        private readonly IOfferApi _offerApi;

        private readonly Converter<HttpResponseMessage, ApiListItems<EstablishmentOffers>> _apiEstablishmentOffersListConverter = HttpResponseConverter.ConvertSuccessStatus<ApiListItems<EstablishmentOffers>>;
        private readonly Converter<HttpResponseMessage, ApiListItems<OfferType>> _apiOfferTypeConverter = HttpResponseConverter.ConvertSuccessStatus<ApiListItems<OfferType>>;
        private readonly Converter<HttpResponseMessage, ApiListItems<SpecialOffer>> _apiOfferConverter = HttpResponseConverter.ConvertSuccessStatus<ApiListItems<SpecialOffer>>;
        private readonly Converter<HttpResponseMessage, OfferCount> _apiOfferCountConverter = HttpResponseConverter.ConvertSuccessStatus<OfferCount>;

        #endregion

        #region Public methods
        public OfferService(IApiManager apiManager, HttpClient apiClient)
        {
            _apiManager = apiManager ?? throw new ArgumentNullException(nameof(apiManager));
            _apiClient = apiClient ?? throw new ArgumentNullException(nameof(apiClient));
            _offerApi = RestService.For<IOfferApi>(_apiClient);
        }

        /// <summary>
        /// Method to get the establishment offers
        /// </summary>
        /// <param name="offersTypes">List of Type ids</param>
        /// <param name="areas">List of Area Id</param>
        /// <param name="etablissements">List of Establishments Id</param>
        /// <param name="offers">List of Offer Id</param>
        /// <param name="pageNumber">Current page number</param>
        /// <param name="nbItems">Number of items per page</param>
        /// <returns>Returns the establishment offers</returns>
        public async Task<ApiListItems<EstablishmentOffers>> GetEstablishmentOffers(string locale, long[] offersTypes, long[] areas, long[] etablissements, long[] offers, short pageNumber, short nbItems)
        {
	        // The API takes the filters in the order areas, establishments, types, offers, which
	        // differs from this method's parameter order. Match them by name when editing. Paging
	        // is set by pageNumber and nbItems, both short.
	        ApiTask<ApiListItems<EstablishmentOffers>> apiArticleTask = new ApiTask<ApiListItems<EstablishmentOffers>>(() => _offerApi.GetOffers(locale, areas, etablissements, offersTypes, offers, pageNumber, nbItems), _apiEstablishmentOffersListConverter);
            // The whole list object is returned rather than only its Items, unlike the other list
            // methods.
            return await _apiManager.RunRemoteTask(apiArticleTask).ConfigureAwait(false);
        }

        /// <summary>
        /// Get offers categories for the users to view
        /// </summary>
        /// <param name="locale">Language</param>
        /// <returns>Returns the the offers categories requested</returns>
        public async Task<List<OfferType>> GetOffersTypes(string locale)
        {
            ApiTask<ApiListItems<OfferType>> apiArticleTask = new ApiTask<ApiListItems<OfferType>>(() => _offerApi.GetOffersCategories(locale), _apiOfferTypeConverter);
            var result = await _apiManager.RunRemoteTask(apiArticleTask).ConfigureAwait(false);

            // Returns null when the request fails.
            return result?.Items;
        }

        /// <summary>
        /// Method that gets all the offers available for a particular offer type
        /// </summary>
        /// <param name="types">Ids of categories</param>
        /// <returns>List of all the offers in all the categories</returns>
        public async Task<List<SpecialOffer>> GetOffersForType(string locale, long[] types)
        {
            ApiTask<ApiListItems<SpecialOffer>> apiArticleTask = new ApiTask<ApiListItems<SpecialOffer>>(() => _offerApi.GetParticularOffersList(locale, types), _apiOfferConverter);
            var result = await _apiManager.RunRemoteTask(apiArticleTask).ConfigureAwait(false);

            // Returns null when the request fails.
            return result?.Items;
        }

        /// <summary>
        /// Method to count the establishment offers according to the conditions provided by the user
        /// </summary>
        /// <param name="offersTypes">List of Type ids</param>
        /// <param name="areas">List of Area Id</param>
        /// <param name="etablissements">List of Establishments Id</param>
        /// <param name="offers">List of Offer Id</param>
        /// <returns>Returns a count based on user criterias</returns>
        public async Task<OfferCount> CountEstabishmentOffers(string locale, long[] offersTypes, long[] areas, long[] etablissements, long[] offers)
        {
	        // This uses the same filter reordering as GetEstablishmentOffers. Keep both calls in
	        // step so the count matches the list for the same criteria. No paging applies to the
	        // count.
	        ApiTask<OfferCount> apiArticleTask = new ApiTask<OfferCount>(() => _offerApi.CountOffers(locale, areas, etablissements, offersTypes, offers), _apiOfferCountConverter);
            return await _apiManager.RunRemoteTask(apiArticleTask).ConfigureAwait(false);
        }

        #endregion
    }
}
