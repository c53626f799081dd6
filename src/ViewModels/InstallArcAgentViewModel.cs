/*
 * Runs the agent install as a chain of checks: 64-bit system, msiexec.exe on PATH, package URL
 * reachable, free disk, download, then a silent msiexec install. Each step's result lands in one
 * slot of a shared status array, and six read-only properties expose those slots. RunSteps raises
 * PropertyChanged under the matching name from statusNames, so steps, statuses and statusNames
 * must keep the same order. Page loads and the retry command share one run task, so a call made
 * while a run is going joins it instead of starting another.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using ArcSetup.Utils;

namespace ArcSetup.ViewModels
{
    /// <summary>
    /// Install page of the wizard. It runs six steps in order, each through Loading to Success or
    /// Failure, and stops at the first failure; a retry runs again from the failed step.
    /// </summary>
    internal class InstallArcAgentViewModel : BindableBase
    {
        /// <summary>
        /// 100 MiB: 100 × 1024 × 1024 = 104,857,600 bytes; the L suffix keeps the product in long.
        /// </summary>
        private const long MinimumFreeDiskSpace = 100L * 1024 * 1024;
        internal static readonly string PackagePath = Path.Combine(Path.GetTempPath(), "azcmagent.msi");

        private static readonly HttpClient httpClient = new HttpClient();
        private static readonly string[] statusNames =
        {
            nameof(SystemReqStatus), nameof(SoftwarePreReqStatus), nameof(NetworkCheckStatus),
            nameof(DiskCheckStatus), nameof(DownloadCheckStatus), nameof(InstallCheckStatus)
        };

        private readonly string agentPackageUrl;
        private readonly Func<Task<bool>>[] steps;
        /// <summary>
        /// Null means the step has not run yet; each index matches steps and statusNames.
        /// </summary>
        private readonly CheckStatus?[] statuses = new CheckStatus?[statusNames.Length];
        /// <summary>
        /// Starts completed so that the first load begins a run.
        /// </summary>
        private Task run = Task.CompletedTask;

        public CheckStatus? SystemReqStatus { get { return statuses[0]; } }
        public CheckStatus? SoftwarePreReqStatus { get { return statuses[1]; } }
        public CheckStatus? NetworkCheckStatus { get { return statuses[2]; } }
        public CheckStatus? DiskCheckStatus { get { return statuses[3]; } }
        public CheckStatus? DownloadCheckStatus { get { return statuses[4]; } }
        public CheckStatus? InstallCheckStatus { get { return statuses[5]; } }

        public DelegateCommand<object> RetryCommand { get; set; }

        public InstallArcAgentViewModel(string _agentPackageUrl)
        {
            agentPackageUrl = _agentPackageUrl;
            steps = new Func<Task<bool>>[] { CheckSystem, CheckSoftware, CheckNetwork, CheckDisk, Download, Install };
            RetryCommand = new DelegateCommand<object>(parameter => LoadInstallArcAgent());
        }

        /// <summary>
        /// Call this each time the page is shown. It starts a run off the UI thread that skips the steps
        /// already at Success; while a run is going it starts none and returns that run.
        /// </summary>
        public Task LoadInstallArcAgent()
        {
            if (run.IsCompleted)
            {
                run = Task.Run(RunSteps);
            }
            return run;
        }

        private async Task RunSteps()
        {
            for (int i = 0; i < steps.Length; i++)
            {
                // Steps that passed in an earlier run are skipped, so a retry after a failure at
                // index 2 resumes at 2 and leaves 0 and 1 untouched.
                if (statuses[i] == CheckStatus.Success)
                {
                    continue;
                }
                SetProperty(ref statuses[i], CheckStatus.Loading, statusNames[i]);
                bool passed;
                try
                {
                    passed = await steps[i]();
                }
                catch (Exception)
                {
                    passed = false;
                }
                SetProperty(ref statuses[i], passed ? CheckStatus.Success : CheckStatus.Failure, statusNames[i]);
                if (!passed)
                {
                    // Later steps keep their null status, so the page shows nothing for them.
                    return;
                }
            }
        }

        private Task<bool> CheckSystem()
        {
            return Task.FromResult(Environment.Is64BitOperatingSystem);
        }

        private Task<bool> CheckSoftware()
        {
            return Task.FromResult(PathHelper.IsOnPath("msiexec.exe"));
        }

        private async Task<bool> CheckNetwork()
        {
            // ResponseHeadersRead lets the check finish once the headers arrive, without reading
            // the package body.
            using (HttpResponseMessage response = await httpClient.GetAsync(agentPackageUrl, HttpCompletionOption.ResponseHeadersRead))
            {
                return response.IsSuccessStatusCode;
            }
        }

        private Task<bool> CheckDisk()
        {
            // Checks the drive holding the temp folder, where Download writes the package.
            DriveInfo drive = new DriveInfo(Path.GetPathRoot(Path.GetTempPath()));
            return Task.FromResult(drive.AvailableFreeSpace >= MinimumFreeDiskSpace);
        }

        private async Task<bool> Download()
        {
            File.WriteAllBytes(PackagePath, await httpClient.GetByteArrayAsync(agentPackageUrl));
            return true;
        }

        private Task<bool> Install()
        {
            // /i installs the given package and /qn runs it with no UI; WaitForExit blocks the
            // run's thread until msiexec ends, and exit code 0 means success.
            using (Process process = Process.Start(new ProcessStartInfo("msiexec.exe", "/i \"" + PackagePath + "\" /qn") { UseShellExecute = false }))
            {
                process.WaitForExit();
                return Task.FromResult(process.ExitCode == 0);
            }
        }
    }
}
