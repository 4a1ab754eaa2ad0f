/*
 * Scrolls the attached element's inner ScrollViewer back to the top whenever the element becomes
 * visible, so a list shown again starts from its first item.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;

namespace GalmeRen.Utils.Behaviors {
    /// <summary>
    /// 画像用のListBoxの表示時にリストのスクロールを表示に合わせて先頭に戻すためのビヘイビアー
    /// </summary>
    public class ScrollTopBehavior : Behavior<FrameworkElement> {
        protected override void OnAttached() {
            base.OnAttached();
            this.AssociatedObject.IsVisibleChanged += this._OnIsVisibleChanged;
        }

        protected override void OnDetaching() {
            this.AssociatedObject.IsVisibleChanged -= this._OnIsVisibleChanged;
            base.OnDetaching();
        }

        private void _OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e) {
            // Only the change to visible acts; hiding keeps the offset, and if no ScrollViewer is
            // found nothing happens.
            if ((bool)e.NewValue == true) {
                ScrollViewer viewer = BehaviorUtil.GetChild<ScrollViewer>(this.AssociatedObject);
                viewer?.ScrollToVerticalOffset(0);
            }
        }
    }
}
