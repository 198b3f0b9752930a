namespace ElsaNor.Interfaces.Services
{
    /// <summary>
    /// Interface for the update service
    /// </summary>
    public interface IUpdateService
    {

        /// <summary>
        /// Gets the latest version available in the store
        /// </summary>
        string GetLatestStoreVersion();

        /// <summary>
        /// Opening store
        /// </summary>
        void OpenStore();

    }
}
