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
	/// issue 9: 開発用 API（タスクトレイの使用量表示が IPv4 と同じに扱う）
	/// </summary>
	Swagger,
}
