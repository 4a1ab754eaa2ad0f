using GalmeRen.API.Const;
using System.Collections.Generic;

namespace GalmeRen.API.Models.FileSystemObject;

/// <summary>
/// ダウンロードリストア用
/// </summary>
public interface IDownloadRestoreFileRequestModel
{
	/// <summary>
	/// 画像解像度
	/// </summary>
	string ImageSizeStr { get; }

	/// <summary>
	/// Typed size; ImageSizeStr is the string form of it that goes into the query.
	/// </summary>
	ImageSize ImageSize { get; set; }

	/// <summary>
	/// アップロード画像のパス用プロパティ
	/// </summary>
	IDictionary<string, string> GetDictionary();
}
