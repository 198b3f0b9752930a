namespace ElsaNor.Enum
{
    public enum ConnectionTab
    {
        Login,
        // The callers open the login tab as SignIn and the view model reads it as Login.
        SignIn = Login,
        Create
    }
}
