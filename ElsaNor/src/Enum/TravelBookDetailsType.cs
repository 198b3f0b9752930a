/*
 * Seven detail kinds, numbered 0 to 6 in declaration order.
 */
namespace ElsaNor.Enum
{
    public enum TravelBookDetailsType
    {
        Destination,
        Experience,
        Activity,
        Ambassador,
        Book,
        Movie,
        Playlist
    }
}
