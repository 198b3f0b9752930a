/*
 * Two orientations; an unset value reads as Portrait (0).
 */
namespace ElsaNor.Enum
{
    public enum DeviceOrientation
    {
        Portrait,
        Landscape
    }
}
