namespace GalmeRen.Core.Const;

/// <summary>
/// 同期フォルダの各サブフォルダの容量指定の有無を指定する
/// </summary>

public enum SyncFolderCapacitySetting
{
    /// <summary>
    /// 設定する
    /// </summary>
    ToSet = 1,

    /// <summary>
    /// 設定しない
    /// </summary>
    NotSet = 0
}
