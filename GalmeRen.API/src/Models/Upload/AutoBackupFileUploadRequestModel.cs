using System.IO;

namespace GalmeRen.API.Models.Upload;
/// <summary>
/// 自動バックアップでファイルアップロード APIのリクエストモデルです。
/// </summary>
public record AutoBackupFileUploadRequestModel
{
    /// <summary>
    /// アップロードするファイルのパス
    /// </summary>
    public string FilePath { get; set; } = null!;

    /// <summary>
    /// アップロードするファイル名
    /// </summary>
    public string FileName
        => Path.GetFileName(FilePath);

    /// <summary>
    /// バックアップ対象のルートフォルダからの相対パス
    /// </summary>
    public string RelativeFilePath { get; set; } = null!;

    /// <summary>
    /// ファイルの最終アクセス日時（UNIXタイム）
    /// </summary>
    public long LastAccessUnixTime { get; set; }

    /// <summary>
    /// ファイルの最終更新日時（UNIXタイム）
    /// </summary>
    public long LastUpdateUnixTime { get; set; }

    /// <summary>
    /// ファイルが隠しファイルかどうか
    /// </summary>
    public bool IsHidden { get; set; }

    /// <summary>
    /// 	アップロード先のフォルダID
    /// </summary>
    public string ParentFolderId { get; set; } = null!;

    /// <summary>
    /// 自動バックアップの履歴ID
    /// </summary>
    public string AutoBackupId { get; set; } = null!;
}
