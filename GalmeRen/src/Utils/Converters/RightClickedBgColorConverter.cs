/*
 * Picks a background brush from a bool by passing an opaque light gray brush first and a
 * transparent one second to BoolConverter.
 */
using System.Windows.Media;

namespace GalmeRen.Utils.Converters
{
    public sealed class RightClickedBgColorConverter : BoolConverter<Brush>
    {
        /// <summary>
        /// Alpha 0 makes this brush fully transparent. Both brushes are static and shared by every
        /// instance.
        /// </summary>
        private static readonly Brush NormalBackgroundColor = new SolidColorBrush(Color.FromArgb(0, 255, 255, 255));
        private static readonly Brush RightClickedBackgroundColor = new SolidColorBrush(Color.FromArgb(255, 240, 240, 240));

        public RightClickedBgColorConverter() : base(RightClickedBackgroundColor, NormalBackgroundColor)
        {
        }
    }
}
