/*
 * Request model whose tagged ErrorStatus alone feeds the generated request body.
 */
using GalmeRen.API.Attributes;

namespace GalmeRen.API.Models.Upload;

public record AutoBackupEndRequestModel : RequestModelBase<AutoBackupEndRequestModel>
{
    /// <summary>
    /// 自動バックアップの終了状態
    /// このプロパティをnullにした場合はリクエストボディに含まれません
    /// </summary>

    [RequestBodyParameterKey(0, "error_status", true, false)]
    public int? ErrorStatus { get; set; }

    /// <summary>
    /// Has no attribute, so it is left out of both the body and query parameters.
    /// </summary>
    public string AutoBackupId { get; set; } = string.Empty;
}
