/*
 * Twenty-five map pin kinds, numbered 0 to 24 in declaration order. Inserting a member anywhere
 * but at the end renumbers every member after it.
 */
namespace ElsaNor.Enum
{
    public enum CustomPinType
    {
        Hotel,
        Restaurant,
        Price,
        Airport,
        TrainStation,
        Helicopter,
        Cultural,
        EntertainmentAndCulture,
        TourismAndSport,
        Table,
        Other,
        Pin_Hotel,
        Pin_Restaurant,
        // Used only by the Android map renderers (002).
        ClusterPin,
        ClusterPin5Star,
        ClusterPinGourmet,
        CurrentDestination,
        Destination,
        Origin,
        PinCha,
        PinRca,
        Poi,
        Standard,
        User,
        Waypoint
    }
}
