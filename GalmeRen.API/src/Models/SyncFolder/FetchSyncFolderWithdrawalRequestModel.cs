using GalmeRen.API.Attributes;

namespace GalmeRen.API.Models.SyncFolder;

/// <summary>
/// 退会時のフォルダ情報
/// </summary>
public record FetchSyncFolderWithdrawalRequestModel : RequestModelBase<FetchSyncFolderWithdrawalRequestModel>
{
    /// <summary>
    /// フォルダ ファイルID
    /// </summary>
    [RequestBodyParameterKey(0, "file_id")]
    public string ObjectId { get; set; } = default!;
}
