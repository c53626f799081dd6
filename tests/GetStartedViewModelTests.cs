/*
 * Tests GetStartedViewModel by steering the PATH lookup behind Azcmagent with a fresh temp folder
 * per test. xUnit creates a new instance for each test, so each test captures PATH and gets its
 * own folder, and Dispose restores PATH and deletes the folder afterwards.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using ArcSetup.Properties;
using ArcSetup.Utils;
using ArcSetup.ViewModels;
using Unity;
using Xunit;

// The tests change PATH, which the whole process shares.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ArcSetup.Tests
{
    public class GetStartedViewModelTests : IDisposable
    {
        private readonly string originalPath = Environment.GetEnvironmentVariable("PATH");
        private readonly string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("PATH", originalPath);
            Directory.Delete(folder, true);
        }

        [Fact]
        public void LoadWithTheAgentOnPathSetsTheTitleAndTheNoticeOnce()
        {
            // An empty file is enough, since the lookup only checks that the file exists.
            File.WriteAllText(Path.Combine(folder, "azcmagent.exe"), string.Empty);
            Environment.SetEnvironmentVariable("PATH", originalPath + Path.PathSeparator + folder);
            // MainViewModel is resolved before the load so that its handler on the shared
            // ChildToMainViewModelEvent singleton is subscribed when the title is sent.
            MainViewModel mainViewModel = ContainerHelper.Container.Resolve<MainViewModel>();
            GetStartedViewModel getStartedViewModel = ContainerHelper.Container.Resolve<GetStartedViewModel>();
            List<string> changes = new List<string>();
            getStartedViewModel.PropertyChanged += (sender, e) => changes.Add(e.PropertyName);

            getStartedViewModel.LoadGetStarted();
            // The second load must raise no further change: the expected list holds one entry for
            // the two calls.
            getStartedViewModel.LoadGetStarted();

            Assert.Equal(GetStarted.GetStartedTitle, mainViewModel.Title);
            Assert.Equal(GetStarted.GetStartedInstalledMessage, getStartedViewModel.AlreadyInstalledMessage);
            Assert.Equal(new[] { nameof(GetStartedViewModel.AlreadyInstalledMessage) }, changes);
        }

        [Fact]
        public void LoadWithoutTheAgentLeavesTheMessageUnset()
        {
            // PATH holds only the empty folder, so no azcmagent.exe can be found.
            Environment.SetEnvironmentVariable("PATH", folder);
            GetStartedViewModel getStartedViewModel = ContainerHelper.Container.Resolve<GetStartedViewModel>();

            getStartedViewModel.LoadGetStarted();

            Assert.Null(getStartedViewModel.AlreadyInstalledMessage);
        }

        [Fact]
        public void NavigateToUrlCommandOpensTheTarget()
        {
            string opened = Path.Combine(folder, "opened");
            string script = Path.Combine(folder, "open.sh");
            File.WriteAllText(script, "#!/bin/sh\ntouch '" + opened + "'\n");
            // chmod makes the script runnable, and waiting for it ensures the mode is set before
            // the command runs the script.
            Process.Start("chmod", "+x " + script).WaitForExit();
            GetStartedViewModel getStartedViewModel = ContainerHelper.Container.Resolve<GetStartedViewModel>();

            getStartedViewModel.NavigateToUrlCommand.Execute(script);

            // The script may run after Execute returns, so the test polls for up to 10 seconds for
            // the file it touches.
            Assert.True(SpinWait.SpinUntil(() => File.Exists(opened), TimeSpan.FromSeconds(10)));
        }
    }
}
