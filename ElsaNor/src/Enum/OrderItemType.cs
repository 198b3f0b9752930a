/*
 * Three order item kinds; an unset value reads as Default (0).
 */
namespace ElsaNor.Enum
{
    public enum OrderItemType
    {
        Default,
        Coffret,
        Cheque
    }
}
