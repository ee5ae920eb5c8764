// A stand-in for the unserved Prism library, written from this project's callers.
namespace Prism.Events;

public interface IEventAggregator
{
    TEvent GetEvent<TEvent>() where TEvent : new();
}
