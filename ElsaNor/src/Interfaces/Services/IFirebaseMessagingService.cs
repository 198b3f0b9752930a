namespace ElsaNor.Interfaces.Services
{
    /// <summary>
    /// Marks the platform service that receives Firebase push messages and shows them as
    /// notifications; the platform calls it, the shared code needs no members.
    /// </summary>
    public interface IFirebaseMessagingService
    {
    }
}
