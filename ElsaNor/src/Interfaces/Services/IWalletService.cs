/*
 * Declares wallet pass support: device availability, a check by serial number, and adding a pass.
 */
using System.Threading.Tasks;

namespace ElsaNor.Interfaces.Services
{
    public interface IWalletService
    {
        Task AddPass(string serialNumber, object viewModel);
        bool IsAvailbleOnDevice();
        bool IsPassAlreadyAdded(string serialNumber);
    }
}
