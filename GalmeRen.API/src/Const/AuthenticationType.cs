using System.ComponentModel;

namespace GalmeRen.API.Const;

/// <summary>
/// 端末認証には<c>device_token</c>が使われ、回線認証には<c>access_token</c>が使われる
/// </summary>
public enum AuthenticationType
{
	/// <summary>
	/// 端末認証
	/// </summary>
	[Description("端末認証")]
	TerminalAuth,

	/// <summary>
	/// 回線認証
	/// </summary>
	[Description("回線認証")]
	LineAuth,
}
