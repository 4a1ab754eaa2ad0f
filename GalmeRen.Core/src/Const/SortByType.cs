/*
 * Chooses the sort key, either name or save time.
 */
namespace GalmeRen.Core.Const;

public enum SortByType
{
    Name,
    SaveTime,
}
