// Stand-in for System.Windows.Interactivity.WPF (System.Windows.Interactivity: Behavior<T>, Interaction.Behaviors),
// not served by any registry here. XAML form: <si:Interaction.Behaviors><b:SomeBehavior .../></si:Interaction.Behaviors>
// with xmlns:si="http://schemas.microsoft.com/expression/2010/interactivity".
using System.Collections.Specialized;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/expression/2010/interactivity", "System.Windows.Interactivity")]

namespace System.Windows.Interactivity;

/// <summary>Freezable, so that bindings on a behavior reach the DataContext of the element it is attached to.</summary>
public abstract class Behavior : Freezable
{
    public abstract void Attach(DependencyObject dependencyObject);

    public abstract void Detach();

    protected override Freezable CreateInstanceCore() => (Freezable)Activator.CreateInstance(GetType());
}

/// <summary>Adds behaviour to an element: OnAttached when attached to it, OnDetaching before it leaves.</summary>
public abstract class Behavior<T> : Behavior where T : DependencyObject
{
    protected T AssociatedObject { get; private set; }

    public override void Attach(DependencyObject dependencyObject)
    {
        AssociatedObject = (T)dependencyObject;
        OnAttached();
    }

    public override void Detach()
    {
        OnDetaching();
        AssociatedObject = null;
    }

    protected virtual void OnAttached() { }

    protected virtual void OnDetaching() { }
}

public static class Interaction
{
    private static readonly DependencyProperty BehaviorsProperty = DependencyProperty.RegisterAttached(
        "ShadowBehaviors", typeof(BehaviorCollection), typeof(Interaction));

    /// <summary>The element's behaviors; each one added is attached to the element.</summary>
    public static BehaviorCollection GetBehaviors(DependencyObject obj)
    {
        if (obj.GetValue(BehaviorsProperty) is not BehaviorCollection behaviors)
        {
            behaviors = new BehaviorCollection(obj);
            obj.SetValue(BehaviorsProperty, behaviors);
        }
        return behaviors;
    }
}

public class BehaviorCollection : FreezableCollection<Behavior>
{
    internal BehaviorCollection(DependencyObject owner)
    {
        ((INotifyCollectionChanged)this).CollectionChanged += (_, e) =>
        {
            foreach (Behavior behavior in e.NewItems ?? Array.Empty<Behavior>()) behavior.Attach(owner);
            foreach (Behavior behavior in e.OldItems ?? Array.Empty<Behavior>()) behavior.Detach();
        };
    }

    protected override Freezable CreateInstanceCore() => throw new NotSupportedException();
}
