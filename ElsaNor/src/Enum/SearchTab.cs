/*
 * Three search tabs; an unset value reads as Etablissement (0).
 */
namespace ElsaNor.Enum
{
    public enum SearchTab
    {
        Etablissement,
        Hotel,
        Restaurant
    }
}
