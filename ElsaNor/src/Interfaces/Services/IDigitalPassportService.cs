/*
 * Service layer over the digital passport API that takes typed dates instead of strings, returns
 * passport items, and reports each change as a boolean result.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ElsaNor.Models;
using ElsaNor.Models.Account;

namespace ElsaNor.Interfaces.Services
{
    public interface IDigitalPassportService
    {
        Task<List<DigitalPassportItem>> GetDigitalPassportItems(string locale, DateTime? dateFrom, DateTime? dateTo, long[] areas);

        /// <summary>
        /// Adds an experience by establishment id with a start and end date.
        /// </summary>
        Task<bool> AddExperience(string locale, long establishmentId, DateTime startDate, DateTime endDate);

        Task<bool> DeleteExperience(string locale, long crmid);

        Task<bool> DeleteManuallyAddedExperience(string locale, long id);

        Task<bool> UpdateEstablishmentPersonalNotes(string locale, long id, string notes);
    }
}
