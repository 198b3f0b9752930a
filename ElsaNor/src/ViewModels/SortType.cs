/*
 * Sort orders for lists, with None as the default zero value.
 */
namespace ElsaNor.Enum
{
    public enum SortType
    {
        None,
        Name,
        PriceAsc,
        PriceDesc
    }
}
