/*
 * Three roles; an unset value reads as ROLE_USER (0).
 */
namespace ElsaNor.Enum
{
    public enum UserRole
    {
        ROLE_USER,
        ROLE_PR,
        ROLE_AMI
    }
}
