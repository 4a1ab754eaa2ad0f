using System.ComponentModel;

namespace GalmeRen.API.Const;

/// <summary>
/// プロキシ設定
/// </summary>
public enum ProxyUseType
{
	/// <summary>
	/// プロキシを使用しない
	/// </summary>
	[Description("プロキシを使用しない")]
	NotUse,

	/// <summary>
	/// プロキシ自動設定
	/// </summary>
	[Description("プロキシ自動設定")]
	AutomaticallyDetection,

	/// <summary>
	/// プロキシ手動設定
	/// </summary>
	[Description("プロキシ手動設定")]
	ManuallyInput,
}
