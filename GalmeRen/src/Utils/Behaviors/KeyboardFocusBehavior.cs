/*
 * Attached property that moves keyboard focus to a chosen element once the element it is set on
 * has loaded.
 */
using System.Windows;
using System.Windows.Input;

namespace GalmeRen.Utils.Behaviors;

/// <summary>
/// XAMLで Loaded されたときに Focus させるため得の Behavior
/// </summary>
public static class KeyboardFocusBehavior {
    public static readonly DependencyProperty FocusTarget = DependencyProperty.RegisterAttached(
        "FocusTarget", typeof(FrameworkElement), typeof(KeyboardFocusBehavior), new PropertyMetadata(_SetFocusTargetCallback));

    public static void SetFocusTarget(UIElement element, FrameworkElement value) {
        element.SetValue(FocusTarget, value);
    }

    public static FrameworkElement GetFocusTarget(UIElement element) {
        return (FrameworkElement)element.GetValue(FocusTarget);
    }

    private static void _SetFocusTargetCallback(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs) {

        // The owner must be a FrameworkElement, since that type raises Loaded; a null target is
        // ignored.
        var owner = (FrameworkElement)dependencyObject;

        var target = GetFocusTarget(owner);
        if (target == null)
            return;

        // The target captured at this point is focused each time the owner raises Loaded.
        owner.Loaded += (s, e) => {
            Keyboard.Focus(target as IInputElement);
        };
    }
}
