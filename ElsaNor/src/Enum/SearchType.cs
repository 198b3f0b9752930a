/*
 * Seven search kinds, numbered 0 to 6 in declaration order.
 */
namespace ElsaNor.Enum
{
    public enum SearchType
    {
        Destinations,
        Text,
        AroundMe,
        Experiences,
        RecentSearch,
        WorldMap,
        Thematics
    }
}
