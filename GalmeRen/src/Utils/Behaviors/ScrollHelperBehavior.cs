/*
 * Stops the ScrollViewer inside the attached element from consuming mouse wheel input, so wheel
 * scrolling reaches an outer scrollable container such as the window.
 */
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;

namespace GalmeRen.Utils.Behaviors {
    /// <summary>
    /// ListViewのマウスホイール回転をWindowに伝えるためのビヘイビアー
    /// </summary>
    public class ScrollHelperBehavior : Behavior<FrameworkElement> {
        // 非公開プロパティフィールド
        private const string PropertyName = "HandlesMouseWheelScrolling";

        protected override void OnAttached() {
            base.OnAttached();

            AssociatedObject.Loaded += _OnLoaded;
        }

        private void _OnLoaded(object sender, RoutedEventArgs e) {
            // Only a ScrollViewer found by BehaviorUtil.GetChild is changed; if none is found the
            // element is left as is.
            ScrollViewer viewer = BehaviorUtil.GetChild<ScrollViewer>(AssociatedObject);
            if (viewer != null) {
                // プロパティを設定
                PropertyInfo pinfo = viewer.GetType()
                    .GetProperty(PropertyName, BindingFlags.Instance | BindingFlags.NonPublic);
                pinfo.SetValue(viewer, false);
            }
            // The handler unhooks itself, so this runs only on the first Loaded.
            AssociatedObject.Loaded -= _OnLoaded;
        }
    }
}
