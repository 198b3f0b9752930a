/*
 * Two label kinds; an unset value reads as Hotel (0).
 */
namespace ElsaNor.Enum
{
    public enum LabelType
    {
        Hotel,
        Restaurant
    }
}
