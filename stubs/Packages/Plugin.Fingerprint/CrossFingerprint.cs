// Stands in for Plugin.Fingerprint (1.x API): this machine has no fingerprint sensor, so none is
// available and every authentication ends as NotAvailable.
using System.Threading;
using System.Threading.Tasks;
using Plugin.Fingerprint.Abstractions;

namespace Plugin.Fingerprint
{
    public static class CrossFingerprint
    {
        public static IFingerprint Current { get; } = new NoSensor();

        private class NoSensor : IFingerprint
        {
            public Task<bool> IsAvailableAsync(bool allowAlternativeAuthentication = false)
            {
                return Task.FromResult(false);
            }

            /// <summary>
            /// The reason and the token are ignored and no prompt is shown, whereas
            /// Plugin.Fingerprint shows the reason in the system's fingerprint dialog.
            /// </summary>
            public Task<FingerprintAuthenticationResult> AuthenticateAsync(string reason, CancellationToken cancellationToken = default)
            {
                return Task.FromResult(new FingerprintAuthenticationResult
                {
                    Status = FingerprintAuthenticationResultStatus.NotAvailable,
                    ErrorMessage = "No fingerprint sensor on this device."
                });
            }
        }
    }
}

namespace Plugin.Fingerprint.Abstractions
{
    public interface IFingerprint
    {
        Task<bool> IsAvailableAsync(bool allowAlternativeAuthentication = false);

        Task<FingerprintAuthenticationResult> AuthenticateAsync(string reason, CancellationToken cancellationToken = default);
    }

    public enum FingerprintAuthenticationResultStatus
    {
        Succeeded,
        FallbackRequested,
        Canceled,
        NotAvailable
    }

    public class FingerprintAuthenticationResult
    {
        public FingerprintAuthenticationResultStatus Status { get; set; }

        public string ErrorMessage { get; set; }
    }
}
