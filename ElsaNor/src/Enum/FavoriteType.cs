/*
 * Four favourite kinds; an unset value reads as Etablissement (0).
 */
namespace ElsaNor.Enum
{
    public enum FavoriteType
    {
        Etablissement,
        Hotel,
        Restaurant,
        HotelRestaurant
    }
}
