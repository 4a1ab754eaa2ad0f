using System.ComponentModel;

namespace GalmeRen.Core.Const;

//リストアの結果を表す
//Enumに対してバインドして使いたいため、Static classやundefineにしていない
//おまけでDescriptionの値を設定
public enum RestoreResultStatus
{
    /// <summary>
    /// Description text is what a binding shows; \n splits it onto two lines.
    /// </summary>
    [Description("準備中")]
    Preparing,
    [Description("実行中")]
    Running,
    /// <summary>
    /// Values below are failure outcomes; their descriptions all begin with the same incomplete
    /// label.
    /// </summary>
    [Description("完了")]
    NoErrors,
    /// <summary>
    /// アクセス制限のエラーによる失敗
    /// </summary>
    [Description("未完了\n(アクセス不可)")]
    AccessDenied,
    /// <summary>
    /// "一時的な" 通信エラーによる失敗
    /// </summary>
    [Description("未完了\n(通信エラー)")]
    CommunicationErr,
    /// <summary>
    /// メモリ不足エラーによる失敗
    /// </summary>
    [Description("未完了\n(メモリ不足)")]
    OutOfMemory,
    /// <summary>
    /// 設定されている値の不正による失敗
    /// </summary>
    [Description("未完了\n(設定内容不正)")]
    InvalidSettings,
    /// <summary>
    /// その他、分類できる失敗
    /// </summary>
    [Description("未完了\n（不慮の事態）")]
    OtherErr,
    /// <summary>
    /// パス長超過
    /// </summary>
    [Description("未完了\n(パス長超過 )")]
    TooLongPath,
    /// <summary>
    /// ネットワークストレージ アクセス不可
    /// </summary>
    [Description("未完了\n(NDアクセス不可)")]
    DeviceMountFailed,
    /// <summary>
    /// ユーザーによる中断
    /// </summary>
    [Description("未完了\n(中断)")]
    Canceled
}
