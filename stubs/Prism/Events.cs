// Stand-in for Prism.Core (Prism.Events: IEventAggregator, EventAggregator, PubSubEvent, SubscriptionToken),
// not served by any registry here. Subscribers are called on the publisher's thread.
namespace Prism.Events;

public interface IEventAggregator
{
    TEventType GetEvent<TEventType>() where TEventType : new();
}

/// <summary>Holds one instance of each event type.</summary>
public class EventAggregator : IEventAggregator
{
    private readonly Dictionary<Type, object> _events = new();

    public TEventType GetEvent<TEventType>() where TEventType : new()
    {
        lock (_events)
        {
            if (!_events.TryGetValue(typeof(TEventType), out var found))
                _events[typeof(TEventType)] = found = new TEventType();
            return (TEventType)found;
        }
    }
}

public class PubSubEvent<TPayload>
{
    private readonly List<Action<TPayload>> _subscribers = new();

    /// <summary>Disposing the returned token ends the subscription.</summary>
    public SubscriptionToken Subscribe(Action<TPayload> action)
    {
        lock (_subscribers) _subscribers.Add(action);
        return new SubscriptionToken(() => { lock (_subscribers) _subscribers.Remove(action); });
    }

    public void Publish(TPayload payload)
    {
        Action<TPayload>[] subscribers;
        lock (_subscribers) subscribers = _subscribers.ToArray();
        foreach (var subscriber in subscribers) subscriber(payload);
    }
}

public sealed class SubscriptionToken : IDisposable
{
    private Action _unsubscribe;

    internal SubscriptionToken(Action unsubscribe) => _unsubscribe = unsubscribe;

    public void Dispose() => Interlocked.Exchange(ref _unsubscribe, null)?.Invoke();
}
