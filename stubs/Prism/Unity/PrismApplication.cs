// A stand-in for the unserved Prism library, written from this project's callers.
using System.Windows;
using Prism.Events;
using Prism.Ioc;
using Prism.Regions;
using Prism.Services.Dialogs;
using Unity;

namespace Prism.Unity;

/// <summary>
/// On start-up: makes the Unity container, registers the container itself, the event aggregator,
/// region manager and dialog service as singletons, lets the application register its types, then
/// shows the shell as the main window.
/// </summary>
public abstract class PrismApplication : Application
{
    /// <summary>
    /// The running application's container, for the attached properties that resolve view models and views.
    /// </summary>
    internal static IContainerProvider CurrentContainer { get; private set; } = null!;

    protected IContainerProvider Container { get; private set; } = null!;

    protected abstract Window CreateShell();

    protected abstract void RegisterTypes(IContainerRegistry containerRegistry);

    protected override void OnStartup(StartupEventArgs e)
    {
        base.OnStartup(e);

        var unityContainer = new UnityContainer();
        var container = new UnityContainerAdapter(unityContainer);
        unityContainer.RegisterInstance<IContainerProvider>(container);
        unityContainer.RegisterSingleton<IEventAggregator, EventAggregator>();
        unityContainer.RegisterSingleton<IRegionManager, RegionManager>();
        unityContainer.RegisterSingleton<IDialogService, DialogService>();
        Container = container;
        CurrentContainer = container;

        RegisterTypes(container);

        MainWindow = CreateShell();
        MainWindow.Show();
    }
}
