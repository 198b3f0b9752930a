/*
 * Provides the civility list asynchronously or synchronously, and resolves one civility id to its
 * text.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ElsaNor.Models;

namespace ElsaNor.Interfaces.Services
{
    public interface ICivilityService
    {
        ValueTask<List<Civility>> GetCivilitiesAsync();

        List<Civility> GetCivilities();

        ValueTask<string> GetCivility(int id);
    }
}
