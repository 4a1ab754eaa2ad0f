namespace GalmeRen.Core.Const;

/// <summary>
/// メッセージダイアログ表示ボタン種類列挙型.
/// </summary>
public enum DialogButtonType
{
    /// <summary>
    /// ボタンなし.
    /// </summary>
    None = 0,

    /// <summary>
    /// OKボタンのみ.
    /// </summary>
    OnlyOK = 1,

    /// <summary>
    /// キャンセルボタンのみ.
    /// </summary>
    OnlyCancel = 2,

    /// <summary>
    /// 「はい」「いいえ」ボタン.
    /// </summary>
    YesNo = 3,

    /// <summary>
    /// 「はい」「いいえ」「キャンセル」ボタン.
    /// </summary>
    YesNoCancel = 4,

    /// <summary>
    /// ビュー「はい」.
    /// </summary>
    TransitionView = 5
}
