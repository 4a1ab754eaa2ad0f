using GalmeRen.API.Attributes;
namespace GalmeRen.API.Models.FileSystemObject;

/// <summary>
/// コピーリクエストモデル。
/// </summary>
public record CopyObjectRequestModel : RequestModelBase<CopyObjectRequestModel>
{
    #region リクエストボディ

    /// <summary>
    /// コピー対象のファイルID。
    /// </summary>
    [ RequestBodyParameterKey( 0 , "file_id[]" ) ]
    public string? FileId { get; set; }

    /// <summary>
    /// 上書きオプション。
    /// 1: 上書き, 0: 非上書き ※デフォルト
    /// </summary>
    [ RequestBodyParameterKey( 1 , "overwrite" ) ]
    public int Overwrite { get; set; }

    /// <summary>
    /// 4GB超過時の自動削除警告機能のオプション。
    /// 1: 有効, 0: 無効 ※デフォルト
    /// </summary>
    [ RequestBodyParameterKey( 2 , "auto_delete_warning" ) ]
    public int AutoDeleteWarning { get; set; }

    /// <summary>
    /// フォルダパス配下を再帰的にコピーするオプション。
    /// 1: コピーする, 0: コピーしない ※デフォルト
    /// </summary>
    [ RequestBodyParameterKey( 3 , "recursive" ) ]
    public int Recursive { get; set; }

    #endregion
}
