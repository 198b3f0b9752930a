/*
 * Two offer tabs; an unset value reads as ByEstablishment (0).
 */
namespace ElsaNor.Enum
{
    public enum OffersTab
    {
        ByEstablishment,
        ByOffer
    }
}
