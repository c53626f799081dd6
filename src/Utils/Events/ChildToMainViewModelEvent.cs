using System;

namespace ArcSetup.Utils.Events
{
    /// <summary>
    /// Carries messages from the pages' view models to MainViewModel. The container holds one instance.
    /// </summary>
    public class ChildToMainViewModelEvent
    {
        public event Action<string> LoadTitle;

        public void OnLoadTitle(string title)
        {
            LoadTitle?.Invoke(title);
        }
    }
}
