/*
 * Keeps a bound IList in step with a ListView's selection by replaying each SelectionChanged delta
 * onto it: added items are appended and removed items are removed. The handler is hooked in
 * OnAttached and unhooked in OnDetaching, so the list is only updated while the behavior is
 * attached.
 */
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;

namespace GalmeRen.Utils.Behaviors {
    public class ListViewBindSelectedItemsBehavior : Behavior<ListView> {
        public static DependencyProperty SelectedItemsProperty =
            DependencyProperty.Register(nameof(SelectedItems), typeof(IList), typeof(ListViewBindSelectedItemsBehavior));

        public IList SelectedItems {
            get {
                return (IList)GetValue(SelectedItemsProperty);
            }
            set {
                SetValue(SelectedItemsProperty, value);
            }
        }

        protected override void OnAttached() {
            base.OnAttached();
            var listViewItem = AssociatedObject;
            if (listViewItem != null) {
                listViewItem.SelectionChanged += _SelectionChanged;
            }
        }

        protected override void OnDetaching() {
            var listViewItem = AssociatedObject;
            if (listViewItem != null) {
                listViewItem.SelectionChanged -= _SelectionChanged;
            }
            base.OnDetaching();
        }

        private void _SelectionChanged(object sender, SelectionChangedEventArgs e) {
            // Changes raised while the ListView is not visible are skipped, so the bound list
            // keeps its previous contents and never sees those deltas.
            if (((UIElement)sender).IsVisible) {
                foreach (var item in e.AddedItems)
                    SelectedItems.Add(item);
                foreach (var item in e.RemovedItems)
                    SelectedItems.Remove(item);
            }
        }
    }
}
