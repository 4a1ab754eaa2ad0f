/*
 * Keeps a bound IList in step with a Selector's selection and handles keyboard entry into a
 * ListBox, ListView or DataGrid. Selection changes are copied item by item into SelectedItems, and
 * a right click outside any DataGridCell deselects every item. When keyboard focus arrives, the
 * first or last item is selected or made current. The dataGridFocus flag records that focus is
 * already inside, so later focus moves within the control skip that step.
 */
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using GalmeRen.UserControls.FolderList.ViewModels;
using GongSolutions.Wpf.DragDrop.Utilities;

namespace GalmeRen.Utils.Behaviors;

public class BindSelectedItemsBehavior : System.Windows.Interactivity.Behavior<Selector> {
    public IList SelectedItems {
        get => (IList)GetValue(SelectedItemsProperty);
        set => SetValue(SelectedItemsProperty, value);
    }
    
    /// <summary>
    /// The behavior only adds and removes items on this list, so it must be bound to a non-null,
    /// writable list before the selection changes.
    /// </summary>
    public static DependencyProperty SelectedItemsProperty = DependencyProperty.Register(nameof(SelectedItems), typeof(IList), typeof(BindSelectedItemsBehavior));

    private bool dataGridFocus = false;

    protected override void OnAttached() {   
        base.OnAttached();
        var selectorControl = AssociatedObject;

        if (selectorControl != null) {
            selectorControl.SelectionChanged += _SelectionChanged;
            selectorControl.GotKeyboardFocus += _GotKeyboardFocus;
            selectorControl.LostKeyboardFocus += _LostKeyboardFocus;
            selectorControl.MouseRightButtonDown += _MouseRightButtonDown;
        }
    }

    protected override void OnDetaching() {
        var selectorControl = AssociatedObject;
        if (selectorControl != null) {
            selectorControl.SelectionChanged -= _SelectionChanged;
            selectorControl.GotKeyboardFocus -= _GotKeyboardFocus;
            selectorControl.LostKeyboardFocus -= _LostKeyboardFocus;
            selectorControl.MouseRightButtonDown -= _MouseRightButtonDown;
        }
        base.OnDetaching();
    }

    private void _SelectionChanged(object sender, SelectionChangedEventArgs e) {
        // Changes raised while the control is hidden are not mirrored into SelectedItems.
        if (((UIElement)sender).IsVisible == true) {
            foreach (object addedItem in e.AddedItems) {
                SelectedItems.Add(addedItem);
            }
            foreach (object removedItem in e.RemovedItems) {
                SelectedItems.Remove(removedItem);
            }
            var selctor = (Selector)sender;
            // An empty selection resets the focus flag, so the next time focus arrives the
            // first-entry step runs again.
            if (selctor.SelectedItem == null) {
                SetIsDataGridFocused(false);
            }
        }
    }

    private void _MouseRightButtonDown(object sender, MouseEventArgs e) {
        var cell = GetHitTestElement4Type<DataGridCell>(sender, e.GetPosition((UIElement)sender));
        // Only right clicks on empty space, not on a cell, clear the selection, and every item in
        // SelectedItems must be a FolderListItemViewModel.
        if (cell == null) {
            // The items are copied first, so the loop does not enumerate SelectedItems while
            // clearing IsSelected may change it.
            var list = new List<FolderListItemViewModel>();
            foreach (FolderListItemViewModel item in SelectedItems) {
                list.Add(item);
            }
            foreach (FolderListItemViewModel item in list) {
                item.IsSelected.Value = false;
            }
            SelectedItems.Clear();
        }
    }

    private static T? GetHitTestElement4Type<T>(object? sender, Point elementPosition) where T : UIElement {
        if ((sender is not Visual visual)) {
            return default;
        }
        // Hit tests at the point and looks up the hit visual's ancestry for a T, giving null when
        // nothing is hit or there is no such ancestor.
        return VisualTreeHelper.HitTest(visual, elementPosition)?.VisualHit?.GetVisualAncestor<T>();
    }

    private void _GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e) {
        var control = (Selector)sender;
        bool isFirstGotFocus = !GetIsDataGridFocused();
        if (isFirstGotFocus) {
            SetIsDataGridFocused(true);
        }
        // Focus coming back from a menu item leaves the current cell alone.
        if((e.OldFocus is MenuItem)) {
        } else if (e.NewFocus == control) {
            AdjustCurrentCellBySelectedItem(control, true);
        } else if (isFirstGotFocus == true){
            // For a child getting focus for the first time, a held Shift key picks the last item
            // and otherwise the first.
            AdjustCurrentCellBySelectedItem(control, !(e.KeyboardDevice.IsKeyDown(Key.LeftShift) || e.KeyboardDevice.IsKeyDown(Key.RightShift)));
        }
    }

    private void _LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e) {
        var control = (Selector)sender;
        if (control.IsKeyboardFocusWithin == false) {
            SetIsDataGridFocused(false);
        }
    }

    private void AdjustCurrentCellBySelectedItem(Selector target, bool IsForward) {
        // A held left button means a click is choosing the item, so nothing is adjusted, and an
        // empty list has nothing to pick.
        if(Mouse.LeftButton == MouseButtonState.Pressed){
        } else if (target.Items.Count == 0) {
        } else if((typeof(ListBox) == target.GetType()) || (typeof(ListView) == target.GetType())) {
            var control = (ListBox)target;
            if(control.SelectedItem == null) {
                control.SelectedItem = (IsForward)? control.Items[0] : control.Items[control.Items.Count - 1];
            }
        } else {
            var control = (DataGrid)target;
            // Forward uses the column at display index 0, and backward uses the last one, e.g.
            // display index 2 of 3 columns.
            var column = (IsForward) ? control.ColumnFromDisplayIndex(0) : control.ColumnFromDisplayIndex(control.Columns.Count - 1);
            var selectedItem = control.SelectedItem;
            if (selectedItem != null) {
                control.CurrentCell = new DataGridCellInfo(selectedItem, column);
            }else {
                column = (IsForward) ? control.ColumnFromDisplayIndex(0) : control.ColumnFromDisplayIndex(control.Columns.Count - 1);
                // ContainerFromIndex gives null for a row that is not generated yet, and then
                // nothing is selected.
                var row = (IsForward) ? (DataGridRow)control.ItemContainerGenerator.ContainerFromIndex(0) : (DataGridRow)control.ItemContainerGenerator.ContainerFromIndex(control.Items.Count - 1);
                if (row != null) {
                    row.IsSelected = true;
                    control.CurrentCell = new DataGridCellInfo(row.Item, column);
                }
            }
        }
    }

    private void SetIsDataGridFocused(bool focus) {
        dataGridFocus = focus;
    }

    private bool GetIsDataGridFocused() {
        return dataGridFocus;
    }
}
