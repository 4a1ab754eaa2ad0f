// Stand-in for gong-wpf-dragdrop (GongSolutions.Wpf.DragDrop.DragDrop: the attached properties IsDragSource,
// DragHandler, IsDropTarget, DropHandler, and its DragInfo), not served by any registry here. Written from
// GalmeRen's views and handlers: a drag started on an item of a source carries its items; over a target it
// builds a DropInfo and calls the handler's DragOver and Drop, and draws the adorner the handler chose.
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;

[assembly: XmlnsDefinition("urn:gong-wpf-dragdrop", "GongSolutions.Wpf.DragDrop")]

namespace GongSolutions.Wpf.DragDrop;

public class DragInfo : IDragInfo
{
    public object Data { get; set; }

    public IEnumerable SourceItems { get; set; }
}

public static class DragDrop
{
    private const string Format = "GongSolutions.Wpf.DragDrop";

    public static readonly DependencyProperty IsDragSourceProperty = DependencyProperty.RegisterAttached(
        "IsDragSource", typeof(bool), typeof(DragDrop), new PropertyMetadata(false, OnIsDragSourceChanged));

    public static readonly DependencyProperty DragHandlerProperty = DependencyProperty.RegisterAttached(
        "DragHandler", typeof(DefaultDragHandler), typeof(DragDrop));

    public static readonly DependencyProperty IsDropTargetProperty = DependencyProperty.RegisterAttached(
        "IsDropTarget", typeof(bool), typeof(DragDrop), new PropertyMetadata(false, OnIsDropTargetChanged));

    public static readonly DependencyProperty DropHandlerProperty = DependencyProperty.RegisterAttached(
        "DropHandler", typeof(IDropTarget), typeof(DragDrop));

    public static bool GetIsDragSource(DependencyObject d) => (bool)d.GetValue(IsDragSourceProperty);
    public static void SetIsDragSource(DependencyObject d, bool value) => d.SetValue(IsDragSourceProperty, value);
    public static DefaultDragHandler GetDragHandler(DependencyObject d) => (DefaultDragHandler)d.GetValue(DragHandlerProperty);
    public static void SetDragHandler(DependencyObject d, DefaultDragHandler value) => d.SetValue(DragHandlerProperty, value);
    public static bool GetIsDropTarget(DependencyObject d) => (bool)d.GetValue(IsDropTargetProperty);
    public static void SetIsDropTarget(DependencyObject d, bool value) => d.SetValue(IsDropTargetProperty, value);
    public static IDropTarget GetDropHandler(DependencyObject d) => (IDropTarget)d.GetValue(DropHandlerProperty);
    public static void SetDropHandler(DependencyObject d, IDropTarget value) => d.SetValue(DropHandlerProperty, value);

    private static Point _dragStart;
    private static object _pressedItem;
    private static DefaultDragHandler _dragHandler;
    private static Adorner _adorner;

    private static void OnIsDragSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var element = (UIElement)d;
        element.PreviewMouseLeftButtonDown -= OnPreviewMouseLeftButtonDown;
        element.PreviewMouseMove -= OnPreviewMouseMove;
        element.PreviewMouseLeftButtonUp -= OnPreviewMouseLeftButtonUp;
        if ((bool)e.NewValue)
        {
            element.PreviewMouseLeftButtonDown += OnPreviewMouseLeftButtonDown;
            element.PreviewMouseMove += OnPreviewMouseMove;
            element.PreviewMouseLeftButtonUp += OnPreviewMouseLeftButtonUp;
        }
    }

    private static void OnIsDropTargetChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var element = (UIElement)d;
        element.DragOver -= OnDragOver;
        element.DragLeave -= OnDragLeave;
        element.Drop -= OnDrop;
        element.AllowDrop = (bool)e.NewValue;
        if ((bool)e.NewValue)
        {
            element.DragOver += OnDragOver;
            element.DragLeave += OnDragLeave;
            element.Drop += OnDrop;
        }
    }

    /// <summary>
    /// The item container of owner (ListViewItem, DataGridRow) or the tree item that holds the element, or null;
    /// containers of other items controls inside owner (DataGrid column headers and cells) do not count.
    /// </summary>
    private static FrameworkElement ContainerOf(object source, object owner)
    {
        for (var d = source as DependencyObject; d != null && d != owner;
             d = d is Visual ? VisualTreeHelper.GetParent(d) : LogicalTreeHelper.GetParent(d))
            if (d is FrameworkElement element && ItemsControl.ItemsControlFromItemContainer(element) is { } itemsControl &&
                (itemsControl == owner || element is TreeViewItem)) return element;
        return null;
    }

    private static object ItemOf(FrameworkElement container) =>
        container == null ? null : ItemsControl.ItemsControlFromItemContainer(container).ItemContainerGenerator.ItemFromContainer(container);

    private static void OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
        _dragStart = e.GetPosition((IInputElement)sender);
        _pressedItem = ItemOf(ContainerOf(e.OriginalSource, sender));
    }

    private static void OnPreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e) => _pressedItem = null;

    private static void OnPreviewMouseMove(object sender, MouseEventArgs e)
    {
        if (_pressedItem == null || e.LeftButton != MouseButtonState.Pressed) return;
        var moved = e.GetPosition((IInputElement)sender) - _dragStart;
        if (Math.Abs(moved.X) < SystemParameters.MinimumHorizontalDragDistance &&
            Math.Abs(moved.Y) < SystemParameters.MinimumVerticalDragDistance) return;

        var item = _pressedItem;
        _pressedItem = null;
        // The selection is dragged when the pressed item is part of it, else the pressed item alone.
        IList selected = sender switch
        {
            MultiSelector grid => grid.SelectedItems,
            ListBox list => list.SelectedItems,
            _ => null,
        };
        var dragInfo = new DragInfo
        {
            Data = item,
            SourceItems = selected != null && selected.Contains(item) ? selected.Cast<object>().ToList() : new List<object> { item },
        };
        _dragHandler = GetDragHandler((DependencyObject)sender);
        var result = System.Windows.DragDrop.DoDragDrop((DependencyObject)sender, new DataObject(Format, dragInfo), DragDropEffects.Copy | DragDropEffects.Move);
        _dragHandler?.DragDropOperationFinished(result, dragInfo);
        _dragHandler = null;
    }

    private static DropInfo CreateDropInfo(object sender, DragEventArgs e)
    {
        var target = (UIElement)sender;
        var container = ContainerOf(e.OriginalSource, sender);
        var dragInfo = e.Data.GetDataPresent(Format) ? (DragInfo)e.Data.GetData(Format) : null;
        return new DropInfo
        {
            // A drag from inside carries its items; one from outside (Explorer) its DataObject.
            Data = dragInfo != null ? dragInfo.SourceItems : e.Data,
            DragInfo = dragInfo,
            TargetItem = ItemOf(container),
            VisualTarget = target,
            VisualTargetItem = container,
            DropPosition = e.GetPosition(target),
            Effects = DragDropEffects.None,
        };
    }

    private static void RemoveAdorner()
    {
        if (_adorner == null) return;
        AdornerLayer.GetAdornerLayer(_adorner.AdornedElement)?.Remove(_adorner);
        _adorner = null;
    }

    private static void OnDragOver(object sender, DragEventArgs e)
    {
        var dropInfo = CreateDropInfo(sender, e);
        GetDropHandler((DependencyObject)sender)?.DragOver(dropInfo);
        e.Effects = dropInfo.Effects;
        e.Handled = true;

        RemoveAdorner();
        if (dropInfo.DropTargetAdorner != null && dropInfo.VisualTargetItem != null &&
            AdornerLayer.GetAdornerLayer(dropInfo.VisualTargetItem) is { } layer)
        {
            _adorner = (Adorner)Activator.CreateInstance(dropInfo.DropTargetAdorner, dropInfo.VisualTargetItem, dropInfo);
            layer.Add(_adorner);
        }
    }

    private static void OnDragLeave(object sender, DragEventArgs e) => RemoveAdorner();

    private static void OnDrop(object sender, DragEventArgs e)
    {
        RemoveAdorner();
        var dropInfo = CreateDropInfo(sender, e);
        var handler = GetDropHandler((DependencyObject)sender);
        handler?.DragOver(dropInfo);
        if (dropInfo.Effects != DragDropEffects.None) handler?.Drop(dropInfo);
        if (dropInfo.DragInfo != null) _dragHandler?.Dropped(dropInfo);
        e.Effects = dropInfo.Effects;
        e.Handled = true;
    }
}
