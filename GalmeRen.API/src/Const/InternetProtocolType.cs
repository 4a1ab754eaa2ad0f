using GalmeRen.API.Models;

namespace GalmeRen.API.Const;

/// <summary>
/// 接続変化テスト用
/// </summary>
public enum InternetProtocolType
{
	/// <summary>
	/// IPv4
	/// </summary>
	IPv4 = 1,

	/// <summary>
	/// IPv6
	/// </summary>
	IPv6 = 2,

	/// <summary>
	/// (IPv6)
	/// </summary>
	AiO_Network,

	/// <summary>
	/// (IPv6)
	/// </summary>
	AiO_Internet,

	/// <summary>
	/// (IPv6)
	/// </summary>
	WestLine,

	/// <summary>
	/// フルhttps化対象
	/// </summary>
	FULL_HTTPS,

	/// <summary>
	/// フィルタのみhttps化対象 待機系
	/// </summary>
	FILER_ONLY_HTTPS_STAND_BY,

	/// <summary>
	/// 開発用 API（タスクトレイの使用量表示が IPv4 と同じに扱う）
	/// </summary>
	Swagger,
}
