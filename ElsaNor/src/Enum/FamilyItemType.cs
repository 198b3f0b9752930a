/*
 * Three family item kinds; an unset value reads as Partner (0).
 */
namespace ElsaNor.Enum
{
    public enum FamilyItemType
    {
        Partner,
        Child,
        New
    }
}
