// Stand-in for Microsoft.Xaml.Behaviors.Wpf (Microsoft.Xaml.Behaviors: Interaction.Triggers, InvokeCommandAction
// and the XAML namespace), not served by any registry here. Written from the XAML of 002 that runs a view
// model's command when a view is loaded.
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/xaml/behaviors", "Microsoft.Xaml.Behaviors")]

namespace Microsoft.Xaml.Behaviors;

public static class Interaction
{
    private static readonly DependencyProperty TriggersProperty = DependencyProperty.RegisterAttached(
        "ShadowTriggers", typeof(TriggerCollection), typeof(Interaction));

    /// <summary>The element's triggers; each trigger added listens to the element's event.</summary>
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

public class TriggerCollection(DependencyObject owner) : Collection<EventTrigger>
{
    protected override void InsertItem(int index, EventTrigger item)
    {
        base.InsertItem(index, item);
        item.Attach(owner);
    }
}

/// <summary>Runs the command that its binding finds in the DataContext of the element that raised the event.</summary>
public class InvokeCommandAction : TriggerAction
{
    public BindingBase Command { get; set; }

    protected internal override void Invoke(object parameter)
    {
        var probe = new FrameworkElement { DataContext = ((parameter as RoutedEventArgs)?.Source as FrameworkElement)?.DataContext };
        probe.SetBinding(FrameworkElement.TagProperty, Command);
        if (probe.Tag is ICommand command && command.CanExecute(null)) command.Execute(null);
    }
}
