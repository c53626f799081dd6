namespace ArcSetup.Models
{
    /// <summary>
    /// The agent that the setup installs.
    /// </summary>
    public interface IAzcmagent
    {
        bool IsAzcmagentInstalled();
    }
}
