/*
 * Runs a command when the left mouse button goes down on a named element inside a DataGrid cell,
 * passing that cell's DataContext. The preview handler matches the element under the mouse by
 * Name, swallows the press and climbs parents to reach the cell.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace GalmeRen.Utils.Behaviors;

internal class DataGridClickedBehavior : System.Windows.Interactivity.Behavior<DataGrid> {
    public static readonly DependencyProperty CommandProperty = DependencyProperty
        .Register(nameof(Command), typeof(ICommand), typeof(DataGridClickedBehavior));
    
    public static readonly DependencyProperty TargetElementNameProperty = DependencyProperty
        .Register(nameof(TargetElementName), typeof(string), typeof(DataGridClickedBehavior));

    public ICommand Command {
        get => (ICommand)GetValue(CommandProperty);
        set => SetValue(CommandProperty, value);
    }

    public string TargetElementName {
        get => (string)GetValue(TargetElementNameProperty);
        set => SetValue(TargetElementNameProperty, value);
    }

    protected override void OnAttached() {
        base.OnAttached();

        AssociatedObject.PreviewMouseLeftButtonDown += _OnPreviewMouseLeftButtonDown;
    }

    protected override void OnDetaching() {
        AssociatedObject.PreviewMouseLeftButtonDown -= _OnPreviewMouseLeftButtonDown;
        base.OnDetaching();
    }

    private void _OnPreviewMouseLeftButtonDown(object sender,MouseButtonEventArgs e){
        // Presses on anything not named TargetElementName pass through to the DataGrid untouched.
        if( e.MouseDevice.DirectlyOver is not FrameworkElement element || element.Name != TargetElementName) {
            return;
        }
        // The press is marked handled even when no cell or runnable command is found, so the
        // DataGrid does not process it.
        e.Handled = true;
        var cell = FindDataGridCell(element);
        if ( (cell != null) && (Command?.CanExecute(cell.DataContext) == true) ){   
            Command.Execute(cell.DataContext);
        }
    }

    internal static DataGridCell? FindDataGridCell(FrameworkElement? element) {
        if (element == null) {
            return null;
        }
        if (element is DataGridCell cell) {
            return cell;
        }
        // Tries the logical parent chain first and falls back to the templated parent, which
        // reaches cells from elements that a template created.
        return FindDataGridCell(element.Parent as FrameworkElement) ?? FindDataGridCell(element.TemplatedParent as FrameworkElement);
    }
}
