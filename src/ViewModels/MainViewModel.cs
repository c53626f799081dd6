using ArcSetup.Utils;
using ArcSetup.Utils.Events;

namespace ArcSetup.ViewModels
{
    /// <summary>
    /// View model of the main window. It owns the window title, which the pages set through
    /// ChildToMainViewModelEvent.
    /// </summary>
    internal class MainViewModel : BindableBase
    {
        private string title;

        public string Title
        {
            get { return title; }
            set { SetProperty(ref title, value); }
        }

        public MainViewModel(ChildToMainViewModelEvent _childToMainViewModelEvent)
        {
            _childToMainViewModelEvent.LoadTitle += pageTitle => Title = pageTitle;
        }
    }
}
