/*
 * Answers whether the device currently has network access.
 */
namespace ElsaNor.Interfaces.Services
{
    public interface IConnectivityService
    {
        bool HasNetworkAccess();
    }
}
