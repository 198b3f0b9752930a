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
        Pin_Restaurant
    }
}
