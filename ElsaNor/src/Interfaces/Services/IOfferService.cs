/*
 * Declares offer lookups: offer types, special offers per type, and establishment offers filtered
 * by id arrays for type, area, establishment and offer.
 */
using ElsaNor.Models;
using ElsaNor.Models.Account;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ElsaNor.Interfaces.Services
{
    /// <summary>
    /// Interface of Offer service
    /// </summary>
    public interface IOfferService
    {
        /// <summary>
        /// Paged by pageNumber and nbItems.
        /// </summary>
        Task<ApiListItems<EstablishmentOffers>> GetEstablishmentOffers(string locale, long[] offersTypes, long[] areas, long[] etablissements, long[] offers, short pageNumber, short nbItems);
        Task<List<OfferType>> GetOffersTypes(string locale);
        Task<List<SpecialOffer>> GetOffersForType(string locale, long[] types);
        /// <summary>
        /// Takes the same filters as GetEstablishmentOffers but no paging arguments.
        /// </summary>
        Task<OfferCount> CountEstabishmentOffers(string locale, long[] offersTypes, long[] areas, long[] etablissements, long[] offers);
    }
}
