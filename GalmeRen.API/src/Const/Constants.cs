namespace GalmeRen.API.Const;

/// <summary>
/// RESTAPI の応答に含まれるフラグ値
/// </summary>
public static class Constants
{
	/// <summary>
	/// folder_flg (1: フォルダ、2: ファイル)
	/// </summary>
	public enum FolderFlg
	{
		IsFolder = 1,
	}

	/// <summary>
	/// hidden_flg (1: 隠し属性あり、0: なし)
	/// </summary>
	public enum HiddenFlg
	{
		IsHidden = 1,
	}
}
