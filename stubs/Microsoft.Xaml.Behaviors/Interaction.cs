// Stand-in for Microsoft.Xaml.Behaviors.Wpf (Microsoft.Xaml.Behaviors: Interaction.Triggers, InvokeCommandAction),
// not served by any registry here: the XAML form <i:Interaction.Triggers><i:EventTrigger EventName="Loaded">
// <i:InvokeCommandAction Command="{Binding ...}" /></i:EventTrigger></i:Interaction.Triggers>.
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Input;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/xaml/behaviors", "Microsoft.Xaml.Behaviors")]

namespace Microsoft.Xaml.Behaviors;

public static class Interaction
{
    private static readonly DependencyProperty TriggersProperty = DependencyProperty.RegisterAttached(
        "ShadowTriggers", typeof(TriggerCollection), typeof(Interaction));

    /// <summary>The element's triggers; each one added listens to the element's event.</summary>
    public static TriggerCollection GetTriggers(DependencyObject obj)
    {
        if (obj.GetValue(TriggersProperty) is not TriggerCollection triggers)
        {
            triggers = new TriggerCollection(obj);
            obj.SetValue(TriggersProperty, triggers);
        }
        return triggers;
    }
}

public class TriggerCollection : FreezableCollection<EventTrigger>
{
    internal TriggerCollection(DependencyObject owner)
    {
        ((INotifyCollectionChanged)this).CollectionChanged += (_, e) =>
        {
            foreach (EventTrigger trigger in e.NewItems ?? Array.Empty<EventTrigger>()) trigger.Attach(owner);
            foreach (EventTrigger trigger in e.OldItems ?? Array.Empty<EventTrigger>()) trigger.Detach();
        };
    }

    /// <summary>
    /// Cloning this collection (Clone, GetAsFrozen and the like) throws NotSupportedException in
    /// this stub, unlike the library, whose TriggerCollection creates a new collection here.
    /// </summary>
    protected override Freezable CreateInstanceCore() => throw new NotSupportedException();
}

/// <summary>
/// Runs its command, when it can run, with CommandParameter, or else with the event's arguments when
/// PassEventArgsToCommand is set.
/// </summary>
public class InvokeCommandAction : TriggerAction
{
    public static readonly DependencyProperty CommandProperty = DependencyProperty.Register(
        nameof(Command), typeof(ICommand), typeof(InvokeCommandAction));

    public static readonly DependencyProperty CommandParameterProperty = DependencyProperty.Register(
        nameof(CommandParameter), typeof(object), typeof(InvokeCommandAction));

    public ICommand Command
    {
        get => (ICommand)GetValue(CommandProperty);
        set => SetValue(CommandProperty, value);
    }

    public static readonly DependencyProperty PassEventArgsToCommandProperty = DependencyProperty.Register(
        nameof(PassEventArgsToCommand), typeof(bool), typeof(InvokeCommandAction));

    public object CommandParameter
    {
        get => GetValue(CommandParameterProperty);
        set => SetValue(CommandParameterProperty, value);
    }

    public bool PassEventArgsToCommand
    {
        get => (bool)GetValue(PassEventArgsToCommandProperty);
        set => SetValue(PassEventArgsToCommandProperty, value);
    }

    protected internal override void Invoke(object parameter)
    {
        var argument = CommandParameter ?? (PassEventArgsToCommand ? parameter : null);
        if (Command?.CanExecute(argument) == true) Command.Execute(argument);
    }

    protected override Freezable CreateInstanceCore() => new InvokeCommandAction();
}
