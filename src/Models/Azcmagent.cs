using ArcSetup.Utils;

namespace ArcSetup.Models
{
    /// <summary>
    /// The agent counts as installed when azcmagent.exe stands in a folder on PATH, where its installer puts it.
    /// </summary>
    public class Azcmagent : IAzcmagent
    {
        public bool IsAzcmagentInstalled()
        {
            return PathHelper.IsOnPath("azcmagent.exe");
        }
    }
}
