// Stand-in for LiveCharts.Wpf (LiveCharts.Wpf: CartesianChart, Axis, Separator, StackedRowSeries), not
// served by any registry here. The chart draws stacked horizontal bars, one row per value index, with
// the first X axis's separators and labels.
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using LiveCharts;

namespace LiveCharts.Wpf;

public class Separator
{
    public double Step { get; set; } = double.NaN;

    public Brush Stroke { get; set; } = Brushes.LightGray;
}

public class Axis
{
    /// <summary>Label i is drawn at value i.</summary>
    public IList<string> Labels { get; set; }

    /// <summary>NaN: from the data.</summary>
    public double MinValue { get; set; } = double.NaN;

    public double MaxValue { get; set; } = double.NaN;

    public double FontSize { get; set; } = 12;

    public Brush Foreground { get; set; } = Brushes.Black;

    public Separator Separator { get; set; } = new();
}

public class StackedRowSeries
{
    public ChartValues<double> Values { get; set; }

    public string Title { get; set; }

    public Brush Fill { get; set; }

    public Brush Stroke { get; set; }

    public double StrokeThickness { get; set; }

    /// <summary>
    /// StackMode is stored but never read: rows always stack the raw values, unlike LiveCharts,
    /// where StackMode.Percentage scales each row to 100%.
    /// </summary>
    public StackMode StackMode { get; set; }
}

public class CartesianChart : Control
{
    public List<StackedRowSeries> Series { get; } = new();

    public List<Axis> AxisX { get; } = new();

    public List<Axis> AxisY { get; } = new();

    /// <summary>The chart is drawn at once; it has no animations.</summary>
    public bool DisableAnimations { get; set; }

    /// <summary>Null: no tooltip. The chart shows none.</summary>
    public object DataTooltip { get; set; }

    protected override void OnRender(DrawingContext drawingContext)
    {
        var rows = Series.Select(series => series.Values?.Count ?? 0).DefaultIfEmpty().Max();
        if (rows == 0) return;
        var axisX = AxisX.FirstOrDefault() ?? new Axis();
        var axisY = AxisY.FirstOrDefault() ?? new Axis();
        double Value(StackedRowSeries series, int row) => row < (series.Values?.Count ?? 0) ? series.Values[row] : 0;
        var min = double.IsNaN(axisX.MinValue) ? 0 : axisX.MinValue;
        var max = double.IsNaN(axisX.MaxValue) ? Enumerable.Range(0, rows).Max(row => Series.Sum(series => Value(series, row))) : axisX.MaxValue;
        if (max <= min) return;

        var pixelsPerDip = VisualTreeHelper.GetDpi(this).PixelsPerDip;
        FormattedText Text(string text, Axis axis) => new(text ?? "", CultureInfo.CurrentCulture, FlowDirection.LeftToRight,
            new Typeface(FontFamily, FontStyle, FontWeight, FontStretch), axis.FontSize, axis.Foreground, pixelsPerDip);
        // Row labels take the left, X labels the bottom.
        var left = axisY.Labels?.Select(label => Text(label, axisY).Width).DefaultIfEmpty().Max() ?? 0;
        var plot = new Rect(left, 0, Math.Max(0, ActualWidth - left), Math.Max(0, ActualHeight - Text("0", axisX).Height));
        double X(double value) => plot.Left + (value - min) / (max - min) * plot.Width;
        var rowHeight = plot.Height / rows;

        // Without a positive Step, separators are drawn only at min and max, unlike LiveCharts,
        // where a NaN Step is worked out from the data.
        var step = axisX.Separator.Step > 0 ? axisX.Separator.Step : max - min;
        var separatorPen = new Pen(axisX.Separator.Stroke, 1);
        for (var value = min; value <= max + step / 1e6; value += step)
        {
            drawingContext.DrawLine(separatorPen, new Point(X(value), plot.Top), new Point(X(value), plot.Bottom));
            var index = (int)Math.Round(value);
            var label = Text(axisX.Labels == null ? value.ToString(CultureInfo.CurrentCulture) : index >= 0 && index < axisX.Labels.Count ? axisX.Labels[index] : "", axisX);
            drawingContext.DrawText(label, new Point(X(value) - label.Width / 2, plot.Bottom));
        }

        var rowPen = new Pen(axisY.Separator.Stroke, 1);
        for (var row = 0; row < rows; row++)
        {
            var top = plot.Top + row * rowHeight;
            drawingContext.DrawLine(rowPen, new Point(plot.Left, top + rowHeight), new Point(plot.Right, top + rowHeight));
            if (axisY.Labels != null && row < axisY.Labels.Count)
            {
                var label = Text(axisY.Labels[row], axisY);
                drawingContext.DrawText(label, new Point(0, top + (rowHeight - label.Height) / 2));
            }
            // The bar takes the middle 60% of its row; each series starts where the one before ended.
            var sum = 0.0;
            foreach (var series in Series)
            {
                var value = Value(series, row);
                var bar = new Rect(X(sum), top + rowHeight * 0.2, Math.Max(0, X(sum + value) - X(sum)), rowHeight * 0.6);
                drawingContext.DrawRectangle(series.Fill, series.Stroke == null ? null : new Pen(series.Stroke, series.StrokeThickness), bar);
                sum += value;
            }
        }
    }
}
