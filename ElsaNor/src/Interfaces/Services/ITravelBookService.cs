using ElsaNor.Models.Account;
using ElsaNor.Models.Establishment;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ElsaNor.Interfaces.Services
{
    /// <summary>
    /// Interface of TravelBook Service
    /// </summary>
    public interface ITravelBookService
    {

        /// <summary>
        /// Get Travel Book
        /// </summary>
        /// <param name="locale"> Culture Info </param>
        /// <returns> List of TravelBookListItem </returns>
        Task<List<TravelBookListItem>> GetTravelBooks(string locale);

        /// <summary>
        /// Get travel book item
        /// </summary>
        /// <param name="locale"> Culture info </param>
        /// <param name="hotelId"> Hotel id </param>
        /// <returns> TravelBookItem </returns>
        Task<TravelBookItem> GetTravelBook(string locale, long hotelId);

        /// <summary>
        /// Get Suggested Etablissement
        /// </summary>
        /// <param name="culture"> Culture Info </param>
        /// <returns> List of EtablissementModel </returns>
        Task<List<EtablissementModel>> SuggestedEtablissement(string culture);

    }
}
