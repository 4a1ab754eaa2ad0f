// Stand-in for System.Windows.Interactivity.WPF (System.Windows.Interactivity.Behavior<T>), not served by
// any registry here.
namespace System.Windows.Interactivity;

/// <summary>Adds behaviour to an element: OnAttached when attached to it, OnDetaching before it leaves.</summary>
public abstract class Behavior<T> : DependencyObject where T : DependencyObject
{
    protected T AssociatedObject { get; private set; }

    public void Attach(DependencyObject dependencyObject)
    {
        AssociatedObject = (T)dependencyObject;
        OnAttached();
    }

    public void Detach()
    {
        OnDetaching();
        AssociatedObject = null;
    }

    protected virtual void OnAttached() { }

    protected virtual void OnDetaching() { }
}
