namespace Renverel.Azure
{
    /// <summary>
    /// The sign-in provider; its lower-case name is the login path, e.g. login/facebook.
    /// </summary>
    public enum AuthenticationProvider
    {
        Facebook
    }
}
