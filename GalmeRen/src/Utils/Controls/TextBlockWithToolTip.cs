/*
 * Turns ToolTipText into a speech-bubble tooltip and decides each time it opens whether to show
 * it. When the text changes, SetToolTip builds a grid of left arrow, themed text border and right
 * arrow, and stores a delegate that toggles the two arrows. OnToolTipOpening applies
 * ToolTipShowCondition, using IsTextTrimmed for the overflow case. It then waits for
 * render-priority layout, compares screen positions to pick the arrow facing the text, and shifts
 * the tooltip so its bottom lines up with the control's bottom. Dispose only detaches the opening
 * handler.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Shapes;
using GalmeRen.Const;
using GalmeRen.Core.Utils;

namespace GalmeRen.Utils.Controls
{
    public class TextBlockWithToolTip : TextBlock, IDisposable
    {
        public string ToolTipText
        {
            get { return (string)GetValue(ToolTipTextProperty); }
            set { SetValue(ToolTipTextProperty, value); }
        }

        public EnumToolTipShowCondition ToolTipShowCondition
        {
            get { return (EnumToolTipShowCondition)GetValue(ToolTipShowConditionProperty); }
            set { SetValue(ToolTipShowConditionProperty, value); }
        }

        /// <summary>
        /// Replaced each time SetToolTip builds a tooltip; it captures that tooltip's two arrow
        /// paths. It stays null until ToolTipText is first set to a non-empty value.
        /// </summary>
        private Action<PlacementMode> _setTailPlacement;

        public TextBlockWithToolTip()
        {
            ToolTipOpening += OnToolTipOpening;
        }
        
        public static readonly DependencyProperty ToolTipTextProperty =
            DependencyProperty.Register(
                nameof(ToolTipText),
                typeof(string),
                typeof(TextBlockWithToolTip),
                new PropertyMetadata(null, new PropertyChangedCallback(SetToolTip)));
        
        /// <summary>
        /// The default None suppresses the tooltip, because OnToolTipOpening shows it only for
        /// Always, or for Overflow when the text is trimmed.
        /// </summary>
        public static readonly DependencyProperty ToolTipShowConditionProperty =
            DependencyProperty.Register(
                nameof(ToolTipShowCondition),
                typeof(EnumToolTipShowCondition),
                typeof(TextBlockWithToolTip),
                new PropertyMetadata(EnumToolTipShowCondition.None));

        private static void SetToolTip(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is TextBlockWithToolTip textBlock)
            {
                // A null or empty text removes the tooltip entirely instead of showing an empty
                // bubble.
                if (string.IsNullOrEmpty(textBlock.ToolTipText))
                {
                    textBlock.ToolTip = null;
                    return;
                }

                var themeColor = textBlock.FindResource("PrimaryColor") as SolidColorBrush;
                var backgroundColor = textBlock.FindResource("SubBgColor") as SolidColorBrush;

                var grid = new Grid();
                // The outer 10-pixel columns hold the arrows and the star column holds the text,
                // so the bubble width comes from the border's MaxWidth of 150.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(10) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(10) });

                // The left arrow's tip is at 0,5, pointing left. The bottom margin of 4 keeps both
                // arrows near the bottom of the bubble, and the -1 margins make them overlap the
                // border by a pixel.
                var leftPath = new Path
                {
                    Data = Geometry.Parse("M 10,0 L 10,10 L 0,5"),
                    Stroke = themeColor,
                    Fill = themeColor,
                    VerticalAlignment = VerticalAlignment.Bottom,
                    Margin = new Thickness(0, 0, 0, 4)
                };
                var rightPath = new Path
                {
                    Data = Geometry.Parse("M 0,0 L 0,10 L 10,5"),
                    Stroke = themeColor,
                    Fill = themeColor,
                    VerticalAlignment = VerticalAlignment.Bottom,
                    Margin = new Thickness(-1, 0, 0, 4)
                };

                // OnToolTipOpening uses this delegate to toggle the arrows without searching the
                // grid.
                textBlock._setTailPlacement = (mode) => ChangeTailVisibility(leftPath, rightPath, mode);

                var border = new Border
                {
                    Child = new TextBlock
                    {
                        Text = textBlock.ToolTipText,
                        Foreground = backgroundColor,
                        Padding = new Thickness(5),
                        TextWrapping = TextWrapping.Wrap,
                        TextAlignment = TextAlignment.Left,
                        FontFamily = textBlock.FontFamily
                    },
                    Background = themeColor,
                    Margin = new Thickness(-1,0,0,0),
                    CornerRadius = new CornerRadius(4),
                    MaxWidth = 150
                };

                grid.Children.Add(leftPath);
                grid.Children.Add(border);
                grid.Children.Add(rightPath);
                Grid.SetColumn(leftPath, 0);
                Grid.SetColumn(border, 1);
                Grid.SetColumn(rightPath, 2);

                // The transparent background and border leave only the grid's arrows and rounded
                // border visible.
                textBlock.ToolTip = new ToolTip
                {
                    Background = System.Windows.Media.Brushes.Transparent,
                    BorderBrush = System.Windows.Media.Brushes.Transparent,
                    Content = grid,
                    Placement = PlacementMode.Right
                };

                // A show duration of Int32.MaxValue keeps the tooltip open for as long as the
                // pointer stays over the control.
                ToolTipService.SetShowDuration(textBlock, Int32.MaxValue);
            }
        }

        private async void OnToolTipOpening(object sender, ToolTipEventArgs e)
        {
            if (ToolTipShowCondition == EnumToolTipShowCondition.Always ||
                (ToolTipShowCondition == EnumToolTipShowCondition.Overflow && IsTextTrimmed()))
            {
                var toolTip = ToolTip as ToolTip;
                if (toolTip != null)
                {
                    // This relies on SetToolTip adding the border second, after the left arrow, so
                    // it sits at Children[1]. Any other content yields null and the font step is
                    // skipped.
                    var textBlock = (((toolTip.Content as Grid)?.Children[1] as Border)?.Child as TextBlock);
                    var fontSize = textBlock?.FontSize;

                    // Awaiting at Render priority lets pending layout run, so ActualHeight is
                    // current when it is read.
                    var textBlockHeight = await Dispatcher.InvokeAsync(() => ActualHeight, System.Windows.Threading.DispatcherPriority.Render);
                    await Dispatcher.InvokeAsync(() =>
                    {
                        if(fontSize != null)
                            textBlock.FontSize = (double)fontSize!;
                    }, System.Windows.Threading.DispatcherPriority.Render);

                    try
                    {
                        // PointToScreen throws InvalidOperationException when a visual is not
                        // connected to a presentation source. The catch then marks the event
                        // handled, so no tooltip shows.
                        var height = await Dispatcher.InvokeAsync(() => toolTip.ActualHeight, System.Windows.Threading.DispatcherPriority.Render);
                        var point = PointToScreen(new Point(0, 0));
                        var toolTipPoint = toolTip.PointToScreen(new Point(0, 0));
                        var tailPlacement = _setTailPlacement;
                        if (tailPlacement != null)
                        {
                            // If the control's left edge is right of the tooltip's left edge, the
                            // tooltip opened on the left. For example, with point.X 300 and
                            // toolTipPoint.X 150, Left is chosen, which shows the right-hand arrow
                            // pointing back at the text.
                            var leftTail = point.X > toolTipPoint.X;
                            tailPlacement.Invoke(leftTail  ? PlacementMode.Left : PlacementMode.Right);
                        }
                        // Example: a control 20 high and a tooltip 50 high give an offset of -30,
                        // which lifts the tooltip so both bottoms align.
                        toolTip.VerticalOffset = textBlockHeight - height;

                        point = default;
                        toolTipPoint = default;
                    }
                    catch
                    {
                        e.Handled = true;
                    }
                }
            }
            else
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Measures the whole text as one unwrapped line. It counts as trimmed when the width of
        /// all allowed lines is less than that line. Example: MaxHeight 40 and line height 16 give
        /// 2 lines (2.5 truncated), so an ActualWidth of 100 allows 200 and a text width of 250
        /// returns true.
        /// </summary>
        private bool IsTextTrimmed()
        {
            var formattedText = new FormattedText(Text, CultureInfo.CurrentCulture, FlowDirection.LeftToRight,
                new Typeface(FontFamily, FontStyle, FontWeight, FontStretch), FontSize, Foreground,
                VisualTreeHelper.GetDpi(this).PixelsPerDip);
            // With no MaxHeight set, a single line is assumed.
            var maxLines = 1;
            if (MaxHeight != Double.PositiveInfinity)
            {
                try
                {
                    maxLines = (int)(MaxHeight / formattedText.Height);
                }
                catch (Exception e)
                {
                    LogSingleton.Instance.Debug(e);
                    maxLines = 1;
                }
            }

            if (ActualWidth * maxLines < formattedText.Width)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Left hides the left arrow and shows the right one, and Right does the opposite. Any
        /// other mode leaves both arrows as they are.
        /// </summary>
        private static void ChangeTailVisibility(FrameworkElement left, FrameworkElement right, PlacementMode mode)
        {
            if (mode == PlacementMode.Left)
            {
                left.Visibility = Visibility.Collapsed;
                right.Visibility = Visibility.Visible;
            }
            else if (mode == PlacementMode.Right)
            {
                left.Visibility = Visibility.Visible;
                right.Visibility = Visibility.Collapsed;
            }
        }

        public void Dispose()
        {
            ToolTipOpening -= OnToolTipOpening;
        }
    }
}
