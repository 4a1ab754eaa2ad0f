/*
 * Request with two required but nullable body parameters: the login ID and the email.
 */
using GalmeRen.API.Attributes;

namespace GalmeRen.API.Models.SyncFolder;

/// <summary>
/// Azukere上の同期対象フォルダに登録されているアカウントIDを取得するリクエストモデル
/// </summary>
public record FetchSyncFolderCheckIdRequestModel : RequestModelBase<FetchSyncFolderCheckIdRequestModel>
{
    /// <summary>
    /// FletsアカウントID
    /// </summary>
    [RequestBodyParameterKey(0, "login_id")]
    public required string? LoginId { get; set; }

    /// <summary>
    /// Email address, given index 1 next to the login ID's index 0.
    /// </summary>
    [RequestBodyParameterKey(1, "email")]
    public required string? Email { get; set; }
}
