/*
 * Sort direction with fixed values: Ascending is 0, Descending is 1.
 */
namespace GalmeRen.API.Const;

public enum SortOrder
{
	Ascending = 0,
	Descending = 1,
}
