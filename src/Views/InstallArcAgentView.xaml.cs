/*
 * Drives screen-reader announcements for the agent install page. The constructor makes an
 * InstallArcAgentViewModel, resolved from the container, the data context. It then binds six
 * dependency properties of this control to that view model's status properties. Whenever one of
 * those statuses changes, its callback picks the progress or failure text block for that step and
 * raises a LiveRegionChanged automation event on it. The Loaded handler calls the view model's
 * LoadInstallArcAgent.
 */
using System.Windows.Automation;
using System.Windows;
using System.Windows.Controls;
using ArcSetup.ViewModels;
using Unity;
using ArcSetup.Utils;
using ArcSetup.Utils.Events;
using ArcSetup.Properties;
using System.Windows.Automation.Peers;
using System.Windows.Data;


namespace ArcSetup.Views
{
    public partial class InstallArcAgentView : UserControl
    {
        /// <summary>
        /// Each binding has no explicit source, so it reads from the DataContext. A view model
        /// status change flows one way into the matching dependency property and triggers that
        /// property's changed callback.
        /// </summary>
        public InstallArcAgentView()
        {
            InitializeComponent();
            // The view model comes from the shared Unity container rather than being created here,
            // so the container's registration decides its lifetime.
            this.DataContext = ContainerHelper.Container.Resolve<InstallArcAgentViewModel>();
            SetBinding(SystemReqCheckProperty, new Binding("SystemReqStatus"));
            SetBinding(SoftwarePreReqCheckProperty, new Binding("SoftwarePreReqStatus"));
            SetBinding(NetworkCheckProperty, new Binding("NetworkCheckStatus"));
            SetBinding(DiskCheckProperty, new Binding("DiskCheckStatus"));
            // The target is the DownloadCheckProperty object, whose registered name is
            // "IsDownloading". SetBinding matches by the property object, so that name does not
            // have to equal the source path "DownloadCheckStatus".
            SetBinding(DownloadCheckProperty, new Binding("DownloadCheckStatus"));
            SetBinding(InstallCheckProperty, new Binding("InstallCheckStatus"));
        }

        /// <summary>
        /// Starts the install steps each time the page is shown.
        /// </summary>
        private void InstallAgentWindow_Loaded(object sender, RoutedEventArgs e)
        {
            ((InstallArcAgentViewModel)DataContext).LoadInstallArcAgent();
        }

        /// <summary>
        /// All six properties share this shape: a nullable CheckStatus with no default given. The
        /// value therefore starts as null, and the first bound status arrives as a change from
        /// null.
        /// </summary>
        public static readonly DependencyProperty SystemReqCheckProperty =
            DependencyProperty.Register("SystemReqStatus", typeof(CheckStatus?),
                typeof(InstallArcAgentView), new FrameworkPropertyMetadata(
                    new PropertyChangedCallback(OnIsSystemCheckChanged)));

        public static readonly DependencyProperty SoftwarePreReqCheckProperty =
            DependencyProperty.Register("SoftwarePreReqStatus", typeof(CheckStatus?),
                typeof(InstallArcAgentView), new FrameworkPropertyMetadata(
                    new PropertyChangedCallback(OnIsSoftwareCheckChanged)));

        public static readonly DependencyProperty NetworkCheckProperty =
            DependencyProperty.Register("NetworkCheckStatus", typeof(CheckStatus?),
                typeof(InstallArcAgentView), new FrameworkPropertyMetadata(
                    new PropertyChangedCallback(OnIsNetworkCheckChanged)));

        public static readonly DependencyProperty DiskCheckProperty =
            DependencyProperty.Register("DiskCheckStatus", typeof(CheckStatus?),
                typeof(InstallArcAgentView), new FrameworkPropertyMetadata(
                    new PropertyChangedCallback(OnIsDiskCheckChanged)));

        public static readonly DependencyProperty DownloadCheckProperty =
            DependencyProperty.Register("IsDownloading", typeof(CheckStatus?),
                typeof(InstallArcAgentView), new FrameworkPropertyMetadata(
                    new PropertyChangedCallback(OnIsDownloadCheckChanged)));

        public static readonly DependencyProperty InstallCheckProperty =
            DependencyProperty.Register("InstallCheckStatus", typeof(CheckStatus?),
                typeof(InstallArcAgentView), new FrameworkPropertyMetadata(
                    new PropertyChangedCallback(OnIsInstallCheckChanged)));

        /// <summary>
        /// Announces the download step. WPF calls this only when the effective value differs from
        /// the old one, so a repeated Failure is not announced twice. A move from null to Loading
        /// to Failure announces DownloadTextBlock first, then DownloadFailedTextBlock.
        /// </summary>
        private static void OnIsDownloadCheckChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            // The property is registered on this type, so the cast normally succeeds; the guard
            // returns for any other object.
            InstallArcAgentView installArcAgentView = dependencyObject as InstallArcAgentView;
            if (installArcAgentView == null)
                return;

            // A status reset to null announces nothing. Unboxing null to CheckStatus would throw,
            // so this check must stay ahead of the casts.
            if (e.NewValue != null)
            {
                // Only Loading and Failure produce an announcement; any other CheckStatus value
                // falls through silently.
                if ((CheckStatus)e.NewValue == CheckStatus.Loading)
                {
                    // Reuses the element's existing automation peer if there is one, otherwise
                    // creates it, because raising the event needs a peer.
                    var customPeer = UIElementAutomationPeer.FromElement(installArcAgentView.DownloadTextBlock)
                                        ?? UIElementAutomationPeer.CreatePeerForElement(installArcAgentView.DownloadTextBlock);
                    // LiveRegionChanged tells UI Automation clients that this text block's content
                    // changed, so a screen reader can read it without focus moving.
                    customPeer.RaiseAutomationEvent(AutomationEvents.LiveRegionChanged);
                }
                else if ((CheckStatus)e.NewValue == CheckStatus.Failure)
                {
                    var customPeer = UIElementAutomationPeer.FromElement(installArcAgentView.DownloadFailedTextBlock)
                                        ?? UIElementAutomationPeer.CreatePeerForElement(installArcAgentView.DownloadFailedTextBlock);
                    customPeer.RaiseAutomationEvent(AutomationEvents.LiveRegionChanged);
                }
            }
        }

        /// <summary>
        /// Same pattern for the system-requirements step: Loading announces SystemTextBlock, and
        /// Failure announces SystemFailedTextBlock.
        /// </summary>
        private static void OnIsSystemCheckChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            InstallArcAgentView installArcAgentView = dependencyObject as InstallArcAgentView;
            if (installArcAgentView == null)
                return;

            if (e.NewValue != null)
            {
                if ((CheckStatus)e.NewValue == CheckStatus.Loading)
                {
                    var customPeer = UIElementAutomationPeer.FromElement(installArcAgentView.SystemTextBlock)
                                        ?? UIElementAutomationPeer.CreatePeerForElement(installArcAgentView.SystemTextBlock);
                    customPeer.RaiseAutomationEvent(AutomationEvents.LiveRegionChanged);
                }
                else if ((CheckStatus)e.NewValue == CheckStatus.Failure)
                {
                    // Failure targets a separate text block from Loading, so the failure message
                    // is what gets announced, not the progress text.
                    var customPeer = UIElementAutomationPeer.FromElement(installArcAgentView.SystemFailedTextBlock)
                                        ?? UIElementAutomationPeer.CreatePeerForElement(installArcAgentView.SystemFailedTextBlock);
                    customPeer.RaiseAutomationEvent(AutomationEvents.LiveRegionChanged);
                }
            }

        }

        /// <summary>
        /// Software prerequisites step: Loading announces SoftwareTextBlock, and Failure announces
        /// SoftwareFailedTextBlock. Null and other values do nothing.
        /// </summary>
        private static void OnIsSoftwareCheckChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {

            InstallArcAgentView installArcAgentView = dependencyObject as InstallArcAgentView;
            if (installArcAgentView == null)
                return;

            if (e.NewValue != null)
            {
                if ((CheckStatus)e.NewValue == CheckStatus.Loading)
                {
                    var customPeer = UIElementAutomationPeer.FromElement(installArcAgentView.SoftwareTextBlock)
                                        ?? UIElementAutomationPeer.CreatePeerForElement(installArcAgentView.SoftwareTextBlock);
                    customPeer.RaiseAutomationEvent(AutomationEvents.LiveRegionChanged);
                }
                else if ((CheckStatus)e.NewValue == CheckStatus.Failure)
                {
                    var customPeer = UIElementAutomationPeer.FromElement(installArcAgentView.SoftwareFailedTextBlock)
                                        ?? UIElementAutomationPeer.CreatePeerForElement(installArcAgentView.SoftwareFailedTextBlock);
                    customPeer.RaiseAutomationEvent(AutomationEvents.LiveRegionChanged);
                }
            }
        }

        /// <summary>
        /// Network step: Loading announces NetworkTextBlock, and Failure announces
        /// NetworkFailedTextBlock, each only on an actual change of value.
        /// </summary>
        private static void OnIsNetworkCheckChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            InstallArcAgentView installArcAgentView = dependencyObject as InstallArcAgentView;
            if (installArcAgentView == null)
                return;

            if (e.NewValue != null)
            {
                if ((CheckStatus)e.NewValue == CheckStatus.Loading)
                {
                    var customPeer = UIElementAutomationPeer.FromElement(installArcAgentView.NetworkTextBlock)
                                        ?? UIElementAutomationPeer.CreatePeerForElement(installArcAgentView.NetworkTextBlock);
                    customPeer.RaiseAutomationEvent(AutomationEvents.LiveRegionChanged);
                }
                else if ((CheckStatus)e.NewValue == CheckStatus.Failure)
                {
                    var customPeer = UIElementAutomationPeer.FromElement(installArcAgentView.NetworkFailedTextBlock)
                                        ?? UIElementAutomationPeer.CreatePeerForElement(installArcAgentView.NetworkFailedTextBlock);
                    customPeer.RaiseAutomationEvent(AutomationEvents.LiveRegionChanged);
                }
            }
        }

        /// <summary>
        /// Disk step: Loading announces DiskTextBlock, and Failure announces DiskFailedTextBlock. A
        /// Loading to Loading update raises no callback and so no announcement.
        /// </summary>
        private static void OnIsDiskCheckChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            InstallArcAgentView installArcAgentView = dependencyObject as InstallArcAgentView;
            if (installArcAgentView == null)
                return;

            if (e.NewValue != null)
            {
                if ((CheckStatus)e.NewValue == CheckStatus.Loading)
                {
                    var customPeer = UIElementAutomationPeer.FromElement(installArcAgentView.DiskTextBlock)
                                        ?? UIElementAutomationPeer.CreatePeerForElement(installArcAgentView.DiskTextBlock);
                    customPeer.RaiseAutomationEvent(AutomationEvents.LiveRegionChanged);
                }
                else if ((CheckStatus)e.NewValue == CheckStatus.Failure)
                {
                    var customPeer = UIElementAutomationPeer.FromElement(installArcAgentView.DiskFailedTextBlock)
                                        ?? UIElementAutomationPeer.CreatePeerForElement(installArcAgentView.DiskFailedTextBlock);
                    customPeer.RaiseAutomationEvent(AutomationEvents.LiveRegionChanged);
                }
            }
        }

        /// <summary>
        /// Install step: Loading announces InstallationTextBlock, and Failure announces
        /// InstallationFailedTextBlock. Each callback names its own text blocks, so adding a step
        /// needs three things: a new dependency property, a SetBinding line in the constructor and
        /// a callback like this one.
        /// </summary>
        private static void OnIsInstallCheckChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            InstallArcAgentView installArcAgentView = dependencyObject as InstallArcAgentView;
            if (installArcAgentView == null)
                return;

            if (e.NewValue != null)
            {
                if ((CheckStatus)e.NewValue == CheckStatus.Loading)
                {
                    // The peer lookup and event raise here match the other five callbacks,
                    // differing only in which text block is passed.
                    var customPeer = UIElementAutomationPeer.FromElement(installArcAgentView.InstallationTextBlock)
                                        ?? UIElementAutomationPeer.CreatePeerForElement(installArcAgentView.InstallationTextBlock);
                    customPeer.RaiseAutomationEvent(AutomationEvents.LiveRegionChanged);
                }
                else if ((CheckStatus)e.NewValue == CheckStatus.Failure)
                {
                    var customPeer = UIElementAutomationPeer.FromElement(installArcAgentView.InstallationFailedTextBlock)
                                        ?? UIElementAutomationPeer.CreatePeerForElement(installArcAgentView.InstallationFailedTextBlock);
                    customPeer.RaiseAutomationEvent(AutomationEvents.LiveRegionChanged);
                }
            }
        }
    }
}
