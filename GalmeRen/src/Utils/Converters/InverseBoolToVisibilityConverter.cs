/*
 * Bool-to-Visibility converter that passes Collapsed first and Visible second to BoolConverter,
 * which does the mapping.
 */
using System.Windows;

namespace GalmeRen.Utils.Converters
{
    public sealed class InverseBoolToVisibilityConverter : BoolConverter<Visibility>
    {
        public InverseBoolToVisibilityConverter() : base(Visibility.Collapsed, Visibility.Visible)
        {
        }
    }
}
