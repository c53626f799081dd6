using System;
using System.IO;
using System.Linq;

namespace ArcSetup.Utils
{
    /// <summary>
    /// Looks for programs in the folders of the PATH environment variable.
    /// </summary>
    public static class PathHelper
    {
        public static bool IsOnPath(string fileName)
        {
            string path = Environment.GetEnvironmentVariable("PATH") ?? string.Empty;
            return path.Split(new[] { Path.PathSeparator }, StringSplitOptions.RemoveEmptyEntries)
                .Any(folder => File.Exists(Path.Combine(folder, fileName)));
        }
    }
}
