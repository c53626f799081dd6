using System.Windows;
using System.Windows.Controls;
using ArcSetup.Utils;
using ArcSetup.ViewModels;
using Unity;

namespace ArcSetup.Views
{
    /// <summary>
    /// Start page of the wizard; it loads its view model each time it is shown.
    /// </summary>
    public partial class GetStartedView : UserControl
    {
        public GetStartedView()
        {
            InitializeComponent();
            this.DataContext = ContainerHelper.Container.Resolve<GetStartedViewModel>();
        }

        private void GetStartedView_Loaded(object sender, RoutedEventArgs e)
        {
            ((GetStartedViewModel)DataContext).LoadGetStarted();
        }
    }
}
