/*
 * Four destination levels, Continent (0) through City (3), in declaration order.
 */
namespace ElsaNor.Enum
{
    public enum DestinationType
    {
        Continent,
        Country,
        Region,
        City
    }
}
