// Stand-in for ReactiveProperty.WPF (Reactive.Bindings.Interactivity.EventToReactiveProperty), not served by
// any registry here. XAML form: <i:EventTrigger EventName="MouseDoubleClick"><rp:EventToReactiveProperty
// ReactiveProperty="{Binding ...}" /></i:EventTrigger> with xmlns:rp="clr-namespace:Reactive.Bindings.Interactivity;assembly=ReactiveProperty.WPF".
using System.Windows;
using Microsoft.Xaml.Behaviors;
using Reactive.Bindings;

namespace Reactive.Bindings.Interactivity;

/// <summary>Puts the event's arguments into the bound ReactiveProperty.</summary>
public class EventToReactiveProperty : Microsoft.Xaml.Behaviors.TriggerAction
{
    public static readonly DependencyProperty ReactivePropertyProperty = DependencyProperty.Register(
        nameof(ReactiveProperty), typeof(IReactiveProperty), typeof(EventToReactiveProperty));

    public IReactiveProperty ReactiveProperty
    {
        get => (IReactiveProperty)GetValue(ReactivePropertyProperty);
        set => SetValue(ReactivePropertyProperty, value);
    }

    protected override void Invoke(object parameter)
    {
        if (ReactiveProperty != null) ReactiveProperty.Value = parameter;
    }

    protected override Freezable CreateInstanceCore() => new EventToReactiveProperty();
}
