namespace GalmeRen.API.Const;

/// <summary>
/// プラン種類＋アルファ
/// </summary>
public enum ProPlanType
{
	/// <summary>
	/// Marks the absence of a plan, kept apart from Free, which is 0.
	/// </summary>
	None = -1,
	Free = 0,

	/// <summary>
	/// $pro_plan_type
	/// </summary>
	OEM = 1,

	/// <summary>
	/// まるっとクラウドオフィス
	/// </summary>
	AiO,
};
