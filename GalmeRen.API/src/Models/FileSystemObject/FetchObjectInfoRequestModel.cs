using System;

using GalmeRen.API.Attributes;
using GalmeRen.API.Const;

namespace GalmeRen.API.Models.FileSystemObject;
#pragma warning disable CS1591

/// <summary>
/// オブジェクト情報を取得するリクエストパラメータ
/// </summary>
public record FetchObjectInfoRequestModel : RequestModelBase<FetchObjectInfoRequestModel>
{
    /// <summary>
    /// ソート順
    /// (API用の文字列に変換した値)
    /// </summary>
    [QueryStringKey(0, "order_by", isSkippable: false)]
    public string OrderByStr
    {
        // Any value other than Asc is sent as "desc".
        get => OrderBy == SortOrder.Ascending ? "asc" : "desc";
    }

    /// <summary>
    /// ソート順
    /// </summary>
    public SortOrder OrderBy { get; set; }

    /// <summary>
    /// ソート対象
    /// </summary>
    [QueryStringKey(1, "sort_by", isSkippable: false)]
    public string SortBy { get; set; }

    /// <summary>
    /// Defaults to 100 items per page; always sent, even when left at its default.
    /// </summary>
    [QueryStringKey(2, "limit", isSkippable: false)]
    public long Limit { get; set; } = 100;

    /// <summary>
    /// Starts at 0; advance by Limit to page, e.g. the third page of 100 uses offset 200.
    /// </summary>
    [QueryStringKey(3, "offset", isSkippable: false)]
    public long Offset { get; set; } = 0;

    [QueryStringKey(4, "kind", isSkippable: false)]
    public string KindStr
    {
        // The enum member name, lowercased; an undefined Kind value gives a null name and throws
        // here.
        get => Enum.GetName(typeof(Kind), Kind).ToLower();
    }

    /// <summary>
    /// フォルダのみ、ファイルのみ、フォルダ、ファイルすべて
    /// </summary>
    public Kind Kind { get; set; }

    [QueryStringKey(5, "from_date_time", isSkippable: false)]
    public string FromDateTimeStr
    {
        // Sent as an empty string when unset, since isSkippable is false; the separator is
        // always "/", whatever the current culture.
        get => FromDateTime?.ToString("yyyy/MM/dd", System.Globalization.CultureInfo.InvariantCulture) ?? "";
    }

    public DateTime? FromDateTime { get; set; }

    [QueryStringKey(6, "to_date_time", isSkippable: false)]
    public string ToDateTimeStr
    {
        // Formatted like FromDateTimeStr; only the date part is sent, so the time of day is
        // dropped.
        get => ToDateTime?.ToString("yyyy/MM/dd", System.Globalization.CultureInfo.InvariantCulture) ?? "";
    }

    public DateTime? ToDateTime { get; set; }
}
#pragma warning restore CS1591
