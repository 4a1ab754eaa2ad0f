// Stand-in for gong-wpf-dragdrop (GongSolutions.Wpf.DragDrop: IDropTarget, IDropInfo, DropInfo, IDragInfo,
// DefaultDragHandler, DefaultDropHandler, DropTargetAdorner), not served by any registry here. Only the
// types and members that GalmeRen's handlers and adorner use.
using System.Collections;
using System.Windows;
using System.Windows.Documents;

namespace GongSolutions.Wpf.DragDrop;

public interface IDragInfo
{
    /// <summary>The item the drag started on.</summary>
    object Data { get; }

    IEnumerable SourceItems { get; }
}

public interface IDropInfo
{
    /// <summary>What is dragged: a DataObject from outside, else the dragged item or items.</summary>
    object Data { get; }

    /// <summary>Null when the drag came from outside the application.</summary>
    IDragInfo DragInfo { get; }

    object TargetItem { get; }

    UIElement VisualTarget { get; }

    UIElement VisualTargetItem { get; }

    Point DropPosition { get; }

    DragDropEffects Effects { get; set; }

    /// <summary>The DropTargetAdorner type that marks the target.</summary>
    Type DropTargetAdorner { get; set; }
}

public class DropInfo : IDropInfo
{
    public object Data { get; set; }

    public IDragInfo DragInfo { get; set; }

    public object TargetItem { get; set; }

    public UIElement VisualTarget { get; set; }

    public UIElement VisualTargetItem { get; set; }

    public Point DropPosition { get; set; }

    public DragDropEffects Effects { get; set; }

    public Type DropTargetAdorner { get; set; }
}

public interface IDropTarget
{
    void DragOver(IDropInfo dropInfo);

    void Drop(IDropInfo dropInfo);
}

/// <summary>Drag source handler; subclasses act when a drop is done and when the drag operation ends.</summary>
public class DefaultDragHandler
{
    public virtual void Dropped(IDropInfo dropInfo) { }

    public virtual void DragDropOperationFinished(DragDropEffects operationResult, IDragInfo dragInfo) { }
}

public class DefaultDropHandler
{
    /// <summary>The dragged items: the data itself when it is a collection (not a string), else the one item.</summary>
    public static IEnumerable ExtractData(object data) => data is IEnumerable items and not string ? items : new[] { data };
}

/// <summary>Adorner drawn over the drop target; subclasses draw it in OnRender.</summary>
public abstract class DropTargetAdorner : Adorner
{
    protected DropTargetAdorner(UIElement adornedElement, DropInfo dropInfo) : base(adornedElement)
    {
        DropInfo = dropInfo;
        IsHitTestVisible = false;
    }

    public DropInfo DropInfo { get; }
}
