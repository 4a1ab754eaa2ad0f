namespace GalmeRen.API.Const;

/// <summary>
/// $file.function_group_id
/// </summary>
public enum FunctionGroupType
{
	/// <summary>
	/// default
	/// </summary>
	None = -1,

	/// <summary>
	/// 全機能
	/// </summary>
	Full,

	/// <summary>
	/// マイナンバーなし
	/// </summary>
	NoMyNumber,

	/// <summary>
	/// バックアップのみ
	/// </summary>
	BackupOnly,

	/// <summary>
	/// 共有なし
	/// </summary>
	NoShare,

	/// <summary>
	/// 予定表のみ
	/// </summary>
	SchedulerOnly,

	/// <summary>
	/// 予定表なし
	/// </summary>
	NoScheduler,

	/// <summary>
	/// マイナンバーのみ
	/// </summary>
	MyNumberOnly,

	/// <summary>
	/// 共有のみ
	/// </summary>
	ShareOnly,
};
