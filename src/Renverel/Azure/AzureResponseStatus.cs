namespace Renverel.Azure
{
    /// <summary>
    /// Success when the service answered 2xx and its reply was read; Failure otherwise.
    /// </summary>
    public enum AzureResponseStatus
    {
        Success,
        Failure
    }
}
