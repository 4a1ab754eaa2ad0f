using GalmeRen.API.Models;

namespace GalmeRen.API.Const;

/// <summary>
/// Objectのファイル種類
/// </summary>
public enum Kind
{
	/// <summary>
	/// すべて
	/// </summary>
	All,

	/// <summary>
	/// 写真のみ
	/// </summary>
	Photo,

	/// <summary>
	/// フォルダのみ
	/// </summary>
	Folder,

	/// <summary>
	/// ファイルのみ
	/// </summary>
	File,
}
