/*
 * Holds the sort order, paging, kind and date-range values for a request. Callers set the typed
 * properties, and read-only string properties derive the text that the QueryStringKey attributes
 * tag with a key name and position.
 */
using System.Globalization;
using GalmeRen.API.Attributes;
using GalmeRen.API.Const;

namespace GalmeRen.API.Models.FileSystemObject;

public record FetchAllObjectInfoRequestModel : RequestModelBase<FetchAllObjectInfoRequestModel>
{
    #region プロパティ

    [QueryStringKey(0, "order_by", false, false)]
    public string OrderByStr
    {
        // Only Ascending yields "asc"; every other SortOrder value yields "desc".
        get { return OrderBy == SortOrder.Ascending ? "asc" : "desc"; }
    }

    public SortOrder OrderBy { get; set; } = default!;

    [QueryStringKey(1, "limit", false, false)]
    public long Limit { get; set; } = 100;

    [QueryStringKey(2, "offset", false, false)]
    public long Offset { get; set; } = 0;

    [QueryStringKey(3, "kind", false, false)]
    public string KindStr
    {
        // Sends the enum member name in lower case; a Kind value with no named member makes
        // GetName return null, so ToLower throws.
        get { return System.Enum.GetName(typeof(Kind), Kind)!.ToLower(); }
    }

    public Kind Kind { get; set; } = default!;

    [QueryStringKey(4, "from_date_time", false, false)]
    public string FromDateTimeStr
    {
        // A null date sends an empty string; the date is always formatted with "/" as the
        // separator, regardless of the current culture.
        get { return FromDateTime?.ToString("yyyy/MM/dd", CultureInfo.InvariantCulture) ?? ""; }
    }

    public DateTime? FromDateTime { get; set; } = default!;

    [QueryStringKey(5, "to_date_time", false, false)]
    public string ToDateTimeStr
    {
        // Formatted like FromDateTimeStr: time of day is dropped.
        get { return ToDateTime?.ToString("yyyy/MM/dd", CultureInfo.InvariantCulture) ?? ""; }
    }

    public DateTime? ToDateTime { get; set; } = default!;

    #endregion
}
