using ElsaNor.Models;
using ElsaNor.Models.State;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ElsaNor.Interfaces.Services
{
    /// <summary>
    /// Interface of State Service
    /// </summary>
    public interface IStateService
    {

        /// <summary>
        /// Gets and cache state
        /// </summary>
        /// <returns> List of state </returns>
        Task<ApiListItems<State>> GetStates();

    }
}
