/*
 * Finds the first descendant of a given type in the visual tree below an element, without testing
 * the element itself.
 */
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace GalmeRen.Utils.Behaviors; 
internal static class BehaviorUtil { 
    internal static T? GetChild<T>(DependencyObject? d) where T : DependencyObject {
        if ((d == null)) {
            return null;
        }
        // Depth-first and lazy: each child, then its subtree, is tried before the next sibling,
        // and the search stops at the first match.
        return Enumerable.Range(0, VisualTreeHelper.GetChildrenCount(d)).Select(x => VisualTreeHelper.GetChild(d, x)).Select(x => { 
            var x2 = (x as T);
            if ((x2 == null)) {
                x2 = GetChild<T>(x);
            }
            return x2;
        }).FirstOrDefault(x => (x != null));
    } 
} 
