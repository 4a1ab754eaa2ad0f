// Stand-in for gong-wpf-dragdrop (GongSolutions.Wpf.DragDrop.Utilities.VisualTreeExtensions), not served
// by any registry here.
using System.Windows;
using System.Windows.Media;

namespace GongSolutions.Wpf.DragDrop.Utilities;

public static class VisualTreeExtensions
{
    /// <summary>The element itself or its nearest visual parent of type T; null if none.</summary>
    public static T GetVisualAncestor<T>(this DependencyObject element) where T : class
    {
        for (var current = element; current != null; current = VisualTreeHelper.GetParent(current))
            if (current is T found) return found;
        return null;
    }
}
