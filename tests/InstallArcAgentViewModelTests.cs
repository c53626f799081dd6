/*
 * Drives InstallArcAgentViewModel end to end against a local HttpListener that serves a fixed byte
 * array as the package. The constructor picks a free loopback port, starts the serving loop on the
 * thread pool, puts the stubs folder ahead of PATH and resolves the view model with the listener's
 * URL. Dispose closes the listener, which ends the loop, and restores PATH. statusCode is shared
 * with the loop, so a test switches the reply between runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using ArcSetup.Utils;
using ArcSetup.ViewModels;
using Unity;
using Unity.Resolution;
using Xunit;

namespace ArcSetup.Tests
{
    /// <summary>
    /// Runs the install page's steps against a package served on 127.0.0.1, with the Windows Installer
    /// stand-in of stubs/ on PATH.
    /// </summary>
    public class InstallArcAgentViewModelTests : IDisposable
    {
        private static readonly byte[] package = { 0xD0, 0xCF, 0x11, 0xE0, 1, 2, 3 };
        private readonly string originalPath = Environment.GetEnvironmentVariable("PATH");
        private readonly HttpListener listener = new HttpListener();
        private readonly InstallArcAgentViewModel installArcAgentViewModel;
        /// <summary>
        /// 200 serves the package; any other code sends an empty reply with that status, which
        /// fails the network check.
        /// </summary>
        private int statusCode = 200;

        public InstallArcAgentViewModelTests()
        {
            // Port 0 lets the system pick a free port, which is read and then released for the
            // HttpListener to bind.
            TcpListener portFinder = new TcpListener(IPAddress.Loopback, 0);
            portFinder.Start();
            string address = "http://127.0.0.1:" + ((IPEndPoint)portFinder.LocalEndpoint).Port + "/";
            portFinder.Stop();
            listener.Prefixes.Add(address);
            listener.Start();
            Task.Run(Serve);
            // BaseDirectory climbs four levels to the folder above the build output, where stubs
            // sits.
            string stubs = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", "stubs"));
            Environment.SetEnvironmentVariable("PATH", stubs + Path.PathSeparator + originalPath);
            // The override replaces the URL that ContainerHelper injects from the app settings.
            installArcAgentViewModel = ContainerHelper.Container.Resolve<InstallArcAgentViewModel>(
                new ParameterOverride("_agentPackageUrl", address + "agent.msi"));
        }

        public void Dispose()
        {
            listener.Close();
            Environment.SetEnvironmentVariable("PATH", originalPath);
        }

        private async Task Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context = await listener.GetContextAsync();
                context.Response.StatusCode = statusCode;
                if (statusCode == 200)
                {
                    context.Response.OutputStream.Write(package, 0, package.Length);
                }
                context.Response.Close();
            }
        }

        [Fact]
        public async Task RunDownloadsAndInstallsThePackage()
        {
            await installArcAgentViewModel.LoadInstallArcAgent();

            Assert.All(new[]
            {
                installArcAgentViewModel.SystemReqStatus, installArcAgentViewModel.SoftwarePreReqStatus,
                installArcAgentViewModel.NetworkCheckStatus, installArcAgentViewModel.DiskCheckStatus,
                installArcAgentViewModel.DownloadCheckStatus, installArcAgentViewModel.InstallCheckStatus
            }, status => Assert.Equal(CheckStatus.Success, status));
            // PackagePath is a fixed file in the temp folder, so this reads back what Download
            // wrote during this run.
            Assert.Equal(package, File.ReadAllBytes(InstallArcAgentViewModel.PackagePath));
        }

        [Fact]
        public async Task RunStopsAtTheUnreachablePackageAndRetryGoesOnFromThere()
        {
            statusCode = 404;
            // The 404 fails the third step, and steps four to six keep their null status.
            await installArcAgentViewModel.LoadInstallArcAgent();

            Assert.Equal(CheckStatus.Failure, installArcAgentViewModel.NetworkCheckStatus);
            Assert.Null(installArcAgentViewModel.DiskCheckStatus);
            Assert.Null(installArcAgentViewModel.DownloadCheckStatus);
            Assert.Null(installArcAgentViewModel.InstallCheckStatus);

            statusCode = 200;
            List<string> changes = new List<string>();
            installArcAgentViewModel.PropertyChanged += (sender, e) =>
                changes.Add(e.PropertyName + " " + sender.GetType().GetProperty(e.PropertyName).GetValue(sender));
            // Execute starts a new run because the previous one is done; awaiting
            // LoadInstallArcAgent then waits for that run while it is still going.
            installArcAgentViewModel.RetryCommand.Execute(null);
            await installArcAgentViewModel.LoadInstallArcAgent();

            // The first two steps were already Success and raise nothing; each later step reports
            // Loading then Success, in step order.
            Assert.Equal(new[]
            {
                "NetworkCheckStatus Loading", "NetworkCheckStatus Success", "DiskCheckStatus Loading", "DiskCheckStatus Success",
                "DownloadCheckStatus Loading", "DownloadCheckStatus Success", "InstallCheckStatus Loading", "InstallCheckStatus Success"
            }, changes);
        }
    }
}
