using MessagePack;

namespace GalmeRen.Core.Models;

/// <summary>
/// Common shape for files and folders on either side of backup and restore. HasError has only a
/// getter, so implementers derive it rather than having it assigned.
/// </summary>
public interface IFileSystemObject
{
    /// <summary>
    /// ファイルシステムのオブジェクトID
    /// </summary>
    public string ObjectId { get; set; }
    /// <summary>
    /// ファイルのパス
    /// </summary>
    public string ObjectFullPath { get; set; }
    /// <summary>
    /// ファイルサイズ（byte）
    /// </summary>
    public long FileSize { get; set; }
    /// <summary>
    /// フォルダフラグ
    /// </summary>
    public bool IsFolder { get; set; }
    /// <summary>
    /// ファイルの最終更新日時
    /// </summary>
    public DateTime LastUpdatedAt { get; set; }
    /// <summary>
    /// 隠しファイル・フォルダかどうかのフラグ
    /// </summary>
    public bool IsHidden { get; set; }
    /// <summary>
    /// バックアップ・復元対象のファイルかどうかのフラグ。
    /// シンボリックリンクファイルはバックアップ・復元しないため False。
    /// </summary>
    public bool IsTarget { get; set; }
    /// <summary>
    /// バックアップ対象ファイルに対して読み取り権限が無いか、復元対象ファイルに対して書き込み権限が無いと真
    /// </summary>
    public bool IsNoAuthority { get; set; }
    /// <summary>
    /// エラーが発生しているかどうかのフラグ、読み取るにあたって何らかのエラーが発生している場合True
    /// </summary>
    public bool HasError { get; }

    /// <summary>
    /// ファイルシステムのオブジェクト名(フォルダ名 or ファイル名)
    /// </summary>
    [IgnoreMember]
    public string FileName => Path.GetFileName(ObjectFullPath);
}
