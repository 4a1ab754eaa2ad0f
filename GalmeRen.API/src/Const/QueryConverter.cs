using GalmeRen.API.Models;
using System.ComponentModel.DataAnnotations;

namespace GalmeRen.API.Const;

/// <summary>
/// Enum to string converter
/// </summary>
public static class QueryConverter
{
	/// <summary>
	/// 画像解像度固有のクエリを取得
	/// </summary>
	public static string GetQueryValue(this ImageSize imageSize) => imageSize switch
	{
		ImageSize.Small => "small",
		ImageSize.Medium => "medium",
		ImageSize.Large => "large",
		ImageSize.Thumb => "thumb",
		ImageSize.Preview => "preview",
		_ => string.Empty,
	};
}
