using System.Windows;
using ArcSetup.Utils;
using ArcSetup.ViewModels;
using Unity;

namespace ArcSetup.Views
{
    /// <summary>
    /// The wizard's window: one tab a page.
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
            this.DataContext = ContainerHelper.Container.Resolve<MainViewModel>();
        }
    }
}
