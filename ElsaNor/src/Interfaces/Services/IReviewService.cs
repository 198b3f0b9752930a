namespace ElsaNor.Interfaces.Services
{
    /// <summary>
    /// Review interfaces
    /// </summary>
    public interface IReviewService
    {

        /// <summary>
        /// Openning review request
        /// </summary>
        void RequestReview();

        /// <summary>
        /// Openning review request with url
        /// </summary>
        void RequestReviewUrl();

    }
}
