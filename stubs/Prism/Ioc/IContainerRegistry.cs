// A stand-in for the unserved Prism library, written from this project's callers.
namespace Prism.Ioc;

public interface IContainerRegistry
{
    void Register<TFrom, TTo>() where TTo : TFrom;

    void RegisterSingleton<T>();

    /// <summary>
    /// Makes TView the view that regions show under the name of its class.
    /// </summary>
    void RegisterForNavigation<TView>();

    /// <summary>
    /// Makes TView the view that the dialog service shows under name.
    /// </summary>
    void RegisterDialog<TView>(string name);
}
