/*
 * Two orientation settings; an unset value reads as All (0).
 */
namespace ElsaNor.Enum
{
    public enum DeviceOrientationAllowed
    {
        All,
        Portrait
    }
}
