// Stand-in for LiveCharts (LiveCharts: ChartValues, StackMode), not served by any registry here.
namespace LiveCharts;

public class ChartValues<T>(IEnumerable<T> values) : List<T>(values);

public enum StackMode
{
    /// <summary>Each series adds its value to those before it.</summary>
    Values,
}
