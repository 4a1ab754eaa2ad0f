namespace GalmeRen.UserControls.FolderList.Commanders;

/// <summary>
/// フォルダ一覧の定数
/// </summary>
public static class CommonConst
{
    /// <summary>
    /// フォルダ一覧の表示形式 (WindowSettingModel.Mode に保存する値)
    /// </summary>
    public enum FolderListWindowMode
    {
        /// <summary>
        /// 一覧表示
        /// </summary>
        NormalMode = 0,

        /// <summary>
        /// アイコン表示
        /// </summary>
        IconMode = 1,
    }
}
