/*
 * Scroll requests; None, value zero, means no scroll is requested.
 */
namespace GalmeRen.Utils.Behaviors;

public enum Scroll
{
    None = 0,
    LineDown,
    LineUp,
    ToBottom,
    ToTop
}
