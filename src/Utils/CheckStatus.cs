namespace ArcSetup.Utils
{
    /// <summary>
    /// The state of one step of the install page.
    /// </summary>
    public enum CheckStatus
    {
        Loading,
        Success,
        Failure
    }
}
