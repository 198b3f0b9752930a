/*
 * Two replacement modes; an unset value reads as Concat (0).
 */
namespace ElsaNor.Enum
{
    public enum UserAgentReplacementMode
    {
        Concat,
        Append
    }
}
