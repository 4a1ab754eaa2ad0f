// Stand-in for Microsoft.Xaml.Behaviors.Wpf (Microsoft.Xaml.Behaviors: EventTrigger, TriggerAction), not
// served by any registry here.
using System.Collections.ObjectModel;
using System.Reflection;

namespace Microsoft.Xaml.Behaviors;

public abstract class TriggerAction
{
    protected internal abstract void Invoke(object parameter);
}

/// <summary>Listens to the named event of the object it is attached to and runs its actions.</summary>
[System.Windows.Markup.ContentProperty(nameof(Actions))]
public class EventTrigger(string eventName)
{
    /// <summary>For XAML, which names the event through EventName.</summary>
    public EventTrigger() : this(null) { }

    public string EventName { get; set; } = eventName;

    private object _source;
    private Delegate _handler;

    public Collection<TriggerAction> Actions { get; } = new();

    public void Attach(object source)
    {
        var info = source.GetType().GetEvent(EventName) ?? throw new ArgumentException($"{source.GetType()} has no event {EventName}.");
        // Any event whose arguments derive from EventArgs binds to OnSourceEvent.
        var onSourceEvent = typeof(EventTrigger).GetMethod(nameof(OnSourceEvent), BindingFlags.NonPublic | BindingFlags.Instance);
        _handler = Delegate.CreateDelegate(info.EventHandlerType, this, onSourceEvent);
        info.AddEventHandler(source, _handler);
        _source = source;
    }

    public void Detach()
    {
        _source?.GetType().GetEvent(EventName).RemoveEventHandler(_source, _handler);
        _source = null;
    }

    private void OnSourceEvent(object sender, EventArgs eventArgs) => OnEvent(eventArgs);

    /// <summary>Runs the actions; a subclass may run them only for some events.</summary>
    protected virtual void OnEvent(EventArgs eventArgs) => InvokeActions(eventArgs);

    protected void InvokeActions(object parameter)
    {
        foreach (var action in Actions) action.Invoke(parameter);
    }
}
