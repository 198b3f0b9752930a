/*
 * Four storage kinds; an unset value reads as InMemory (0).
 */
namespace ElsaNor.Enum
{
    public enum StorageType
    {
        InMemory,
        LocalMachine,
        Secure,
        UserAccount
    }
}
