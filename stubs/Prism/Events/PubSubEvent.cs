// A stand-in for the unserved Prism library, written from this project's callers.
namespace Prism.Events;

public class PubSubEvent
{
    private readonly List<Action> _subscribers = [];

    public void Subscribe(Action action)
    {
        _subscribers.Add(action);
    }

    public void Publish()
    {
        foreach (Action action in _subscribers.ToArray())
        {
            action();
        }
    }
}
