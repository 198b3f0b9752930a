/*
 * Returns the home screen content model.
 */
using System.Threading.Tasks;
using ElsaNor.Models.Content;

namespace ElsaNor.Interfaces.Services
{
    public interface IHomeScreenService
    {
        Task<HomeScreen> GetHomeScreen();
    }
}
