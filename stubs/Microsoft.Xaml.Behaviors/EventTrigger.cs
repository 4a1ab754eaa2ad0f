// Stand-in for Microsoft.Xaml.Behaviors.Wpf (Microsoft.Xaml.Behaviors: EventTrigger, TriggerAction), not
// served by any registry here.
using System.Reflection;
using System.Windows;
using System.Windows.Markup;

namespace Microsoft.Xaml.Behaviors;

/// <summary>Freezable, so that bindings in an action reach the DataContext of the element it is attached to.</summary>
public abstract class TriggerAction : Freezable
{
    protected internal abstract void Invoke(object parameter);
}

/// <summary>Listens to the named event of the object it is attached to and runs its actions.</summary>
[ContentProperty(nameof(Actions))]
public class EventTrigger : Freezable
{
    private static readonly DependencyProperty ActionsProperty = DependencyProperty.Register(
        "ShadowActions", typeof(FreezableCollection<TriggerAction>), typeof(EventTrigger));

    private object _source;
    private Delegate _handler;

    public EventTrigger() => SetValue(ActionsProperty, new FreezableCollection<TriggerAction>());

    public EventTrigger(string eventName) : this() => EventName = eventName;

    public string EventName { get; set; }

    public FreezableCollection<TriggerAction> Actions => (FreezableCollection<TriggerAction>)GetValue(ActionsProperty);

    protected override Freezable CreateInstanceCore() => new EventTrigger();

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
