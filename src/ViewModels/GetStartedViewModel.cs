/*
 * Backs the get-started page. When the page loads, it sends the page title to the main view model
 * through the shared event object. If the agent is already present, it also sets a message for the
 * view and logs that case to telemetry. A bound command opens links from the page.
 */
using ArcSetup.Utils.Events;
using System.Diagnostics;
using ArcSetup.Models;
using System.Net.Http;
using ArcSetup.Utils;
using ArcSetup.Utils.Logging;
using System.Net.Http.Headers;
using System.Net.NetworkInformation;
using Unity;
using Unity.Resolution;
using Newtonsoft.Json;
using System.Security.Principal;
using ArcSetup.Properties;

namespace ArcSetup.ViewModels
{
    internal class GetStartedViewModel : BindableBase
    {
        private readonly ChildToMainViewModelEvent childToMainViewModelEvent;
        private readonly IAzcmagent azcmagent;
        private readonly string PageTitle = GetStarted.GetStartedTitle;

        public string alreadyInstalledMessage;

        public DelegateCommand<string> NavigateToUrlCommand { get; set; }

        public string AlreadyInstalledMessage
        {
            get { return alreadyInstalledMessage; }
            set
            {
                SetProperty(ref alreadyInstalledMessage, value);
            }
        }

        /// <summary>
        /// Both dependencies are injected, and the command is wired here so that hyperlinks bound
        /// to NavigateToUrlCommand reach OnResourceHyperlink.
        /// </summary>
        public GetStartedViewModel(ChildToMainViewModelEvent _childToMainViewModelEvent, IAzcmagent _azcmagent)
        {
            childToMainViewModelEvent = _childToMainViewModelEvent;
            azcmagent = _azcmagent;
            NavigateToUrlCommand = new DelegateCommand<string>(OnResourceHyperlink);
        }

        /// <summary>
        /// The message is only ever set, never cleared, so a value from an earlier call stays if a
        /// later check finds no agent.
        /// </summary>
        public void LoadGetStarted()
        {
            childToMainViewModelEvent.OnLoadTitle(PageTitle);
            if (azcmagent.IsAzcmagentInstalled())
            {
                AlreadyInstalledMessage = GetStarted.GetStartedInstalledMessage;
                ArcSetupWindowsTelemetry.Log.Info("ArcSetup was launched on a machine with azcmagent already installed");
            }
        }

        /// <summary>
        /// The bound URL string goes unchanged to Process.Start as the name of what to start.
        /// </summary>
        private void OnResourceHyperlink(string url)
        {
            Process.Start(url);
        }
    }
}
