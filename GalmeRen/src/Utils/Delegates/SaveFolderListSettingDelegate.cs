namespace GalmeRen.Utils.Delegates;

/// <summary>
/// フォルダリストの設置状態保存デリゲート
/// </summary>
public delegate void SaveFolderListSettingDelegate();
