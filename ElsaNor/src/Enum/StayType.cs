/*
 * Two stay kinds; an unset value reads as Upcoming (0).
 */
namespace ElsaNor.Enum
{
    public enum StayType
    {
        Upcoming,
        Past
    }
}
