/*
 * Two booking tabs; an unset value reads as Stay (0).
 */
namespace ElsaNor.Enum
{
    public enum BookingTab
    {
        Stay,
        Order
    }
}
