namespace ElsaNor.Enum
{
    public enum ConnectionTab
    {
        Login,
        SignIn,
        Create
    }
}
