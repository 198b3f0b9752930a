/*
 * Provides countries as async or sync lists and resolves a country id to a string.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ElsaNor.Models;

namespace ElsaNor.Interfaces.Services
{
    public interface ICountryService
    {
        ValueTask<List<Country>> GetCountriesAsync();

        List<Country> GetCountries();

        ValueTask<string> GetCountry(int id);
    }
}
