/*
 * A text block styled as a link that runs a bound command on left click and shows a custom callout
 * tooltip. Setting ToolTipText rebuilds the tooltip: a left-pointing arrow beside a rounded,
 * wrapping text box, placed to the right of the text. Each time the tooltip opens, its vertical
 * offset is recalculated from the rendered heights so the callout lines up with the text. Event
 * handlers hooked in the constructor are removed by Dispose.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace GalmeRen.Utils.Controls
{
    public class LinkStyleTextBlockWithToolTip : TextBlock, IDisposable
    {
        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.Register("Command", typeof(ICommand), typeof(LinkStyleTextBlockWithToolTip), new PropertyMetadata(null));

        public ICommand? Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        public static readonly DependencyProperty ToolTipTextProperty =
            DependencyProperty.Register("ToolTipText", typeof(string), typeof(LinkStyleTextBlockWithToolTip), new PropertyMetadata(null, _SetToolTip));

        public string ToolTipText
        {
            get { return (string)GetValue(ToolTipTextProperty); }
            set { SetValue(ToolTipTextProperty, value); }
        }

        public LinkStyleTextBlockWithToolTip()
        {
            // FindResource throws if HyperlinkTextColor cannot be found, and a resource that is
            // not a SolidColorBrush leaves Foreground null through the as cast.
            Foreground = FindResource("HyperlinkTextColor") as SolidColorBrush;

            // ツールチップの位置調整
            MouseLeftButtonDown += _OnMouseLeftButtonDown;
            ToolTipOpening += _OnToolTipOpening;
        }

        private static void _SetToolTip(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var ins = d as LinkStyleTextBlockWithToolTip;

            if (ins != null)
            {
                // Reads the property rather than e.NewValue; both hold the new text inside this
                // callback. Null or empty text removes the tooltip entirely.
                if (string.IsNullOrEmpty(ins.ToolTipText))
                {
                    ins.ToolTip = null;
                }
                else
                {
                    var coreColor = ins.FindResource("PrimaryColor") as SolidColorBrush;
                    var subColor = ins.FindResource("SubBgColor") as SolidColorBrush;

                    var tooltip = new Grid();
                    // Column 0 is a fixed 10 px, matching the arrow geometry's width, and column 1
                    // takes the remaining width for the text body.
                    tooltip.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(10, GridUnitType.Pixel) });
                    tooltip.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

                    // A triangle with points (10,0), (10,10) and (0,5) that points left toward the
                    // text. It is bottom-aligned with a 4 px bottom margin, so it sits near the
                    // callout's lower edge.
                    var arrow = new Path()
                    {
                        Data = Geometry.Parse("M 10,0 L 10,10 L 0,5"),
                        Stroke = coreColor,
                        Fill = coreColor,
                        VerticalAlignment = VerticalAlignment.Bottom,
                        Margin = new Thickness(0, 0, 0, 4)
                    };

                    // The -1 left margin overlaps the arrow by one pixel so no gap shows between
                    // them, and MaxWidth 150 makes longer text wrap.
                    var body = new Border()
                    {
                        Child = new TextBlock { Text = ins.ToolTipText, Foreground = subColor, Padding = new Thickness(5), TextWrapping = TextWrapping.Wrap, TextAlignment = TextAlignment.Left },
                        Background = coreColor,
                        Margin = new Thickness(-1, 0, 0, 0),
                        CornerRadius = new CornerRadius(4),
                        MaxWidth = 150
                    };

                    tooltip.Children.Add(arrow);
                    tooltip.Children.Add(body);

                    Grid.SetColumn(arrow, 0);
                    Grid.SetColumn(body, 1);

                    // A transparent background and border hide the default tooltip chrome, so only
                    // the grid's shapes show.
                    ins.ToolTip = new ToolTip
                    {
                        Background = Brushes.Transparent,
                        BorderBrush = Brushes.Transparent,
                        Content = tooltip,
                        Placement = System.Windows.Controls.Primitives.PlacementMode.Right
                    };

                    // Int32.MaxValue milliseconds keeps the tooltip open for as long as the
                    // pointer stays. It is set only here, so clearing the text later leaves this
                    // value in place.
                    ToolTipService.SetShowDuration(ins, Int32.MaxValue);
                }
            }
        }

        private async void _OnToolTipOpening(object sender, ToolTipEventArgs e)
        {
            if (ToolTip is ToolTip tooltip)
            {
                // UIスレッドで現在の実際の高さを取得
                var targetHeight = await this.Dispatcher.InvokeAsync(() => this.ActualHeight, System.Windows.Threading.DispatcherPriority.Render);
                var toolTipHeight = await this.Dispatcher.InvokeAsync(() => tooltip.ActualHeight, System.Windows.Threading.DispatcherPriority.Render);
                // Example: text 20 px high and a tooltip 40 px high give 20 - 40 + 7 = -13, which
                // moves the tooltip up so its bottom ends 7 px below the text's bottom.
                tooltip.VerticalOffset = targetHeight - toolTipHeight + 7;
            }
        }

        private void _OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Clicking runs Command with a null parameter only when it is set and CanExecute
            // returns true.
            if (Command?.CanExecute(null) ?? false)
            {
                Command.Execute(null);
            }
        }

        public void Dispose()
        {
            MouseLeftButtonDown -= _OnMouseLeftButtonDown;
            ToolTipOpening -= _OnToolTipOpening;
        }
    }
}
