// A stand-in for the unserved Prism library, written from this project's callers.
namespace Prism.Ioc;

public interface IContainerProvider
{
    T Resolve<T>();

    object Resolve(Type type);
}
