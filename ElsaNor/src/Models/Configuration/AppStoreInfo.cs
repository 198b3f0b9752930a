namespace ElsaNor.Models.Configuration
{
    /// <summary>
    /// The store lookup's answer for this app.
    /// </summary>
    public class AppStoreInfo
    {
    }
}
