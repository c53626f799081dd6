using System.Configuration;
using ArcSetup.Models;
using ArcSetup.Utils.Events;
using ArcSetup.ViewModels;
using Unity;
using Unity.Injection;

namespace ArcSetup.Utils
{
    /// <summary>
    /// The one Unity container of the program, with its registrations. The views resolve their
    /// view models from it.
    /// </summary>
    public static class ContainerHelper
    {
        public static IUnityContainer Container { get; } = CreateContainer();

        private static IUnityContainer CreateContainer()
        {
            IUnityContainer container = new UnityContainer();
            container.RegisterSingleton<ChildToMainViewModelEvent>();
            container.RegisterType<IAzcmagent, Azcmagent>();
            container.RegisterType<InstallArcAgentViewModel>(
                new InjectionConstructor(ConfigurationManager.AppSettings["AgentPackageUrl"] ?? string.Empty));
            return container;
        }
    }
}
