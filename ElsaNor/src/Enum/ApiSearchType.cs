/*
 * Five API search kinds, numbered 0 to 4 in declaration order.
 */
namespace ElsaNor.Enum
{
    public enum ApiSearchType
    {
        Destination,
        Inspire,
        Text,
        Proxy,
        Bound
    }
}
