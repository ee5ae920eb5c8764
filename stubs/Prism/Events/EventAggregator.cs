// A stand-in for the unserved Prism library, written from this project's callers.
namespace Prism.Events;

public class EventAggregator : IEventAggregator
{
    private readonly Dictionary<Type, object> _events = [];

    /// <summary>
    /// One event instance per type and aggregator, made on first request.
    /// </summary>
    public TEvent GetEvent<TEvent>() where TEvent : new()
    {
        if (!_events.TryGetValue(typeof(TEvent), out object? pubSubEvent))
        {
            pubSubEvent = new TEvent();
            _events.Add(typeof(TEvent), pubSubEvent);
        }
        return (TEvent)pubSubEvent;
    }
}
