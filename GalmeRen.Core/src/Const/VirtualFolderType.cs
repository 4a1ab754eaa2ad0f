namespace GalmeRen.Core.Const;

/// <summary>
/// ダイレクトバックアップのフォルダの分類を表わす
/// </summary>

public enum VirtualFolderType
{
    /// <summary>
    /// その他のフォルダ
    /// </summary>
    Other,

    /// <summary>
    /// オンラインストレージルートフォルダ
    /// </summary>
    OnlineRootFolder,

    /// <summary>
    /// セキュリティ保管庫ルートフォルダ
    /// </summary>
    SecurityRootFolder,

    /// <summary>
    /// 自動バックアップルートフォルダ
    /// </summary>
    AutoBackupRootFolder,

    /// <summary>
    /// 自動バックアップ対象ユーザルートフォルダ
    /// </summary>
    AutoBackupUserRootFolder,

    /// <summary>
    /// 手動バックアップルートフォルダ
    /// </summary>
    ManualBackupRootFolder,

    /// <summary>
    /// 手動バックアップ対象ユーザルートフォルダ
    /// </summary>
    ManualBackupUserRootFolder,
    /// <summary>
    /// 機器フォルダ
    /// </summary>
    DeviceFolder,
    /// <summary>
    /// 手動バックアップ対象ユーザフォルダ
    /// </summary>
    UserFolder,
    // PRO 版のフォルダ一覧（FolderModelPRO）が検索可否を分ける共有フォルダの分類
    /// <summary>
    /// 共有クラウドフォルダ
    /// </summary>
    SHARE_CLOUD,
    /// <summary>
    /// 共有フォルダ
    /// </summary>
    SHARE_FOLDER,
    /// <summary>
    /// 自分が共有したフォルダ
    /// </summary>
    SHARE_BY_ME,
}
