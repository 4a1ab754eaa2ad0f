using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace GalmeRen.Utils.Adorners
{
    /// <summary>
    /// 項目のない所からのドラッグで矩形を描き、矩形にかかった項目を選択するアドーナー
    /// </summary>
    public class RubberBandAdorner : Adorner
    {
        private static readonly Brush FillBrush = new SolidColorBrush(Color.FromArgb(48, 36, 131, 255));
        private static readonly Pen BorderPen = new Pen(new SolidColorBrush(Color.FromArgb(160, 36, 131, 255)), 1);

        private readonly Selector? selector;
        private Point? startPoint;
        private Point endPoint;

        public RubberBandAdorner(UIElement adornedElement) : base(adornedElement)
        {
            // 描画だけを行い、マウス操作は装飾対象の要素で受ける
            IsHitTestVisible = false;
            selector = adornedElement as Selector;
            adornedElement.PreviewMouseLeftButtonDown += OnMouseDown;
            adornedElement.MouseMove += OnMouseMove;
            adornedElement.PreviewMouseLeftButtonUp += OnMouseUp;
        }

        private void OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            // 項目の上で押された場合は通常の選択・ドラッグに任せる
            if (selector == null || ItemsControl.ContainerFromElement(selector, e.OriginalSource as DependencyObject) != null)
            {
                return;
            }
            startPoint = e.GetPosition(AdornedElement);
            endPoint = startPoint.Value;
        }

        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            if (startPoint == null || e.LeftButton != MouseButtonState.Pressed)
            {
                return;
            }
            if (!AdornedElement.IsMouseCaptured)
            {
                AdornedElement.CaptureMouse();
            }
            endPoint = e.GetPosition(AdornedElement);
            SelectItems(new Rect(startPoint.Value, endPoint));
            InvalidateVisual();
        }

        private void OnMouseUp(object sender, MouseButtonEventArgs e)
        {
            if (startPoint == null)
            {
                return;
            }
            startPoint = null;
            AdornedElement.ReleaseMouseCapture();
            InvalidateVisual();
        }

        /// <summary>
        /// 矩形と重なる項目を選択し、重ならない項目の選択を外す
        /// </summary>
        private void SelectItems(Rect band)
        {
            for (int i = 0; i < selector!.Items.Count; i++)
            {
                if (selector.ItemContainerGenerator.ContainerFromIndex(i) is not FrameworkElement container || !container.IsVisible)
                {
                    continue;
                }
                var bounds = container.TransformToAncestor(selector).TransformBounds(new Rect(container.RenderSize));
                Selector.SetIsSelected(container, bounds.IntersectsWith(band));
            }
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            // ドラッグ中だけ矩形を描く
            if (startPoint != null)
            {
                drawingContext.DrawRectangle(FillBrush, BorderPen, new Rect(startPoint.Value, endPoint));
            }
        }
    }
}
