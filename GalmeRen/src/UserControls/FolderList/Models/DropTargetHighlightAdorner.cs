/*
 * Draws a translucent dark-blue rectangle with a thin blue border over the item under the pointer
 * during a drag; the drop handler picks this adorner for drops on a row. The constructor prepares
 * frozen drawing objects and, for a grid row, a width equal to the sum of the column widths.
 * OnRender then places the rectangle over the target item in the adorned element's coordinates.
 */
using GongSolutions.Wpf.DragDrop;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace GalmeRen.UserControls.FolderList.Models
{
    public class DropTargetHighlightAdorner : DropTargetAdorner
    {
        private Pen _pen;
        private Brush _brush;
        private double _highlightWidth;

        public DropTargetHighlightAdorner(UIElement adornedElement, DropInfo dropInfo) 
            : base(adornedElement, dropInfo)
        {
            // Pen and brush are frozen, making them read-only so the same objects serve every
            // render.
            _pen = new Pen(Brushes.Blue, 0.5);
            _pen.Freeze();
            //青いブラシを作る
            _brush = new SolidColorBrush(Colors.DarkBlue) { 
                    Opacity = 0.2
                };
            _brush.Freeze();
            // 描画要素を物理的な画面ピクセルに合わせる

            this.SetValue(UIElement.SnapsToDevicePixelsProperty, true);

            // For a grid row the highlight spans only the columns, not the empty space right of
            // the last one.
            var targetItem = base.DropInfo.VisualTargetItem;
            if (targetItem != null)
            {
                if (targetItem is DataGridRow)
                {
                    _highlightWidth = 0;
                    foreach (var col in ((DataGrid)dropInfo.VisualTarget).Columns) {
                        _highlightWidth += col.Width.DisplayValue;
                    }
                }
            }
        }
 

        ~DropTargetHighlightAdorner()
        {
            _pen = null;
            _brush = null;
        }
        

    
        protected override void OnRender(DrawingContext drawingContext)
        {
            var targetItem = base.DropInfo.VisualTargetItem;
            if (targetItem != null)
            {
                // The position is taken relative to the adorned element and moved in by one pixel,
                // and the size below is reduced by two, so the box sits one pixel inside each
                // edge. For example, a 400 by 30 row at 0,60 gives a rectangle at 1,61 of 398 by
                // 28.
                var targetPoint = targetItem.TranslatePoint(new Point(), base.AdornedElement);
                targetPoint.Offset(1, 1);

                var tagetHeight = targetItem.RenderSize.Height;
                var targetWidth = targetItem.RenderSize.Width;

                // A tree item's RenderSize also covers its expanded children, so the height
                // becomes twice the font size to cover roughly its own line.
                if (targetItem is TreeViewItem) {
                    tagetHeight = ((Control)targetItem).FontSize * 2;
                }
                if (targetItem is DataGridRow) {
                    // Taken from the grid's columns here if the row was not known when the
                    // adorner was built.
                    var grid = base.DropInfo.VisualTarget as DataGrid;
                    // The sum is kept in the field, so later renders reuse it instead of adding
                    // the columns again.
                    if (_highlightWidth <= 0 && grid != null) {
                        foreach (var col in grid.Columns) {
                            _highlightWidth += col.Width.DisplayValue;
                        }
                    }
                    if (_highlightWidth > 0) {
                        targetWidth = _highlightWidth;
                    }
                }

                //塗るための大きさを決める
                var rect = new Rect(
                    targetPoint,
                    new Size(targetWidth - 2, tagetHeight - 2));

                //四角を描く
                drawingContext.DrawRectangle(_brush, _pen, rect);
            }
        }
    
    
    }
}
