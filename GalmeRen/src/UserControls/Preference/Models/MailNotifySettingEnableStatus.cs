namespace GalmeRen.UserControls.Preference.Models;

/// <summary>
/// メール通知可能状態の定義
/// </summary>
public enum MailNotifySettingEnableStatus
{
    /// <summary>
    /// 利用不可
    /// </summary>
    Disable,

    /// <summary>
    /// 利用可能（コントローラー接続）
    /// </summary>
    EnableSMTP,

    /// <summary>
    /// 利用可能（API接続）
    /// </summary>
    EnableAPI
}
