/*
 * Six tab bar entries; an unset value reads as NoTabbedBar (0).
 */
namespace ElsaNor.Enum
{
    public enum TabbedBarItems
    {
        NoTabbedBar,
        Search,
        Offers,
        Magazine,
        Gifts,
        Profile
    }
}
