/*
 * Notify area size; None is 0 and so the default value.
 */
namespace GalmeRen.API.Models.Indicator;

public enum NotifyAreaSize
{
	None,
	Large,
	Small
}
