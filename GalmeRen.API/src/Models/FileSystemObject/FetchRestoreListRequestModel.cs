/*
 * Carries the restore-list query parameters: a target date and a limit/offset paging pair, each
 * bound to a query-string key.
 */
using System.Xml.Serialization;
using GalmeRen.API.Attributes;

namespace GalmeRen.API.Models.FileSystemObject;

public record FetchRestoreListRequestModel : RequestModelBase<FetchRestoreListRequestModel>
{
    /// <summary>
    /// These defaults apply when a caller sets nothing: an empty date, and up to 100 entries from
    /// offset 0.
    /// </summary>
    public FetchRestoreListRequestModel()
    {
        this.TargetDate = string.Empty;
        this.Limit = 100;
        this.Offset = 0;
    }

    [QueryStringKey(0, "target_date")]
    public string TargetDate { get; set; }

    [QueryStringKey(1, "limit")]
    public long Limit { get; set; }

    [QueryStringKey(2, "offset")]
    public long Offset { get; set; }
}
