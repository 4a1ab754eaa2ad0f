using GalmeRen.API.Attributes;

namespace GalmeRen.API.Models.SyncFolder;

/// <summary>
/// Azukereからオブジェクトを削除するリクエストを定義する
/// </summary>
public record FetchSyncFolderDeleteRequestModel : RequestModelBase<FetchSyncFolderDeleteRequestModel>
{
    /// <summary>
    /// 削除対象オブジェクトID
    /// </summary>
    [RequestBodyParameterKey(0, "file_id")]
    public required string? ObjectId { get; set; }
}
