/*
 * Two review sources, numbered 0 and 1 in declaration order.
 */
namespace ElsaNor.Enum
{
    public enum ReviewType
    {
        Qualitelis,
        Tripadvisor
    }
}
