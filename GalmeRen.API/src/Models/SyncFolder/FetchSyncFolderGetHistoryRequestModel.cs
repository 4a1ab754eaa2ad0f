/*
 * Holds the paging and sorting parameters for a sync folder history request. Each query-facing
 * property is tagged by QueryStringKey with a key name and an ordinal from 0 to 3. The sort
 * direction is stored as a SortOrder enum but reaches the query only as the OrderByStr text.
 * SortBy, Limit and Offset are plain settable values with no validation or clamping, so a negative
 * Limit or Offset is kept as given.
 */
using System.Diagnostics;
using System.Net.Http.Headers;
using System.Xml.Serialization;
using GalmeRen.API.Attributes;
using GalmeRen.API.Const;

namespace GalmeRen.API.Models.SyncFolder;

/// <summary>
/// Fetch syncing folders' statement information request model
/// </summary>
public record FetchSyncFolderGetHistoryRequestModel : RequestModelBase<FetchSyncFolderGetHistoryRequestModel>
{
    /// <summary>
    /// Backing fields are hidden from the debugger so only the properties show. OrderBy itself has
    /// no QueryStringKey; it is exposed only through OrderByStr, which maps Ascending to "asc" and
    /// every other SortOrder value to "desc".
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private SortOrder orderBy;
    /// <summary>
    /// Stays null unless a caller sets it.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string? sortBy;
    /// <summary>
    /// Limit and Offset are 0 until a caller sets them.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private long limit;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private long offset;

    /// <summary>
    /// Order by string
    /// </summary>
    [QueryStringKey(0, "order_by", false, false)]
    public string OrderByStr => OrderBy is SortOrder.Ascending ? "asc" : "desc";

    /// <summary>
    /// Sort order
    /// </summary>
    /// <returns></returns>
    public SortOrder OrderBy
    {
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        get => orderBy;
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        set => orderBy = value;
    }

    /// <summary>
    /// Sort by objects
    /// </summary>
    [QueryStringKey(1, "sort_by", false, false)]
    public string? SortBy
    {
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        get => sortBy;
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        set => sortBy = value;
    }

    /// <summary>
    /// Max request items
    /// </summary>
    [QueryStringKey(2, "limit", false, false)]
    public long Limit
    {
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        get => limit;
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        set => limit = value;
    }

    /// <summary>
    /// Request offset
    /// </summary>
    [QueryStringKey(3, "offset", false, false)]
    public long Offset
    {
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        get => offset;
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        set => offset = value;
    }
}
