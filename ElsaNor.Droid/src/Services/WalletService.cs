/*
 * Wallet passes are not offered on this platform. The availability check always returns false, and
 * adding a pass or checking for one throws NotSupportedException, so callers need the availability
 * check before the other two calls.
 */
using ElsaNor.Interfaces.Services;
using System;
using System.Threading.Tasks;

[assembly: Xamarin.Forms.Dependency(typeof(ElsaNor.Droid.Services.WalletService))]

namespace ElsaNor.Droid.Services
{
    public class WalletService : IWalletService
    {
        public Task AddPass(string serialNumber, object viewModel)
        {
            throw new NotSupportedException();
        }

        public bool IsAvailbleOnDevice()
        {
            return false;
        }

        public bool IsPassAlreadyAdded(string serialNumber)
        {
            throw new NotSupportedException();
        }
    }
}
