
namespace GalmeRen.UserControls.Preference.CommonPreference.ViewModels;

/// <summary>
/// 環境設定マネージャサービスの環境設定可否フラグ
/// </summary>
public enum InheritResult
{
    /// <summary>
    /// 引き継ぎ可能
    /// </summary>
    Inheritable,

    /// <summary>
    /// 引き継ぎ元の環境を使う場合はツールの割り当て履歴を引き継げないため操作を中断する
    /// </summary>
    NotInheritHistory,

    /// <summary>
    /// 引き継ぎ不可
    /// </summary>
    CannotInherit,

    /// <summary>
    /// 引き継ぎ元の環境を使う場合は一つ前のツールバージョンかつレガシー仕様には引き継げないため操作を中断する
    /// </summary>
    CannotInheritFromOldVersion,
}
