// A stand-in for the unserved Prism library, written from this project's callers.
using Prism.Ioc;
using Unity;

namespace Prism.Unity;

/// <summary>
/// Hands registration and resolution to a Unity container; views for navigation and dialogs are
/// registered as object under their names.
/// </summary>
internal class UnityContainerAdapter : IContainerProvider, IContainerRegistry
{
    private readonly IUnityContainer _container;

    public UnityContainerAdapter(IUnityContainer container)
    {
        _container = container;
    }

    public T Resolve<T>() => _container.Resolve<T>();

    public object Resolve(Type type) => _container.Resolve(type);

    public void Register<TFrom, TTo>() where TTo : TFrom => _container.RegisterType<TFrom, TTo>();

    public void RegisterSingleton<T>() => _container.RegisterSingleton<T>();

    public void RegisterForNavigation<TView>() => _container.RegisterType(typeof(object), typeof(TView), typeof(TView).Name);

    public void RegisterDialog<TView>(string name) => _container.RegisterType(typeof(object), typeof(TView), name);
}
