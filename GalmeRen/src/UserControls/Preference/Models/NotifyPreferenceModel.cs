/*
 * Holds the notification switches and the mail notification status and type as bindable
 * properties. Each setter raises PropertyChanged only when the value changes.
 */
using GalmeRen.Core.Models;
using Prism.Mvvm;

namespace GalmeRen.UserControls.Preference.Models;

/// <summary>
/// 通知設定モデル
/// </summary>
public class NotifyPreferenceModel : BindableBase
{
    /// <summary>
    /// 利用状況詳細通知機能が有効かどうかを示すフラグ
    /// </summary>
    private bool _isEnableUsageNotify;

    public bool IsEnableUsageNotify
    {
        get => _isEnableUsageNotify;
        set => SetProperty(ref _isEnableUsageNotify, value);
    }

    /// <summary>
    /// メール通知機能が有効かどうかを示すフラグ
    /// </summary>
    private bool _isEnableEmailNotify;

    /// <summary>
    /// Stored apart from MailNotifySettingStatus; this class does not stop the flag from being true
    /// while that status is Disable.
    /// </summary>
    public bool IsEnableEmailNotify
    {
        get => _isEnableEmailNotify;
        set => SetProperty(ref _isEnableEmailNotify, value);
    }

    /// <summary>
    /// メール通知機能の利用可否の状態を示す列挙型
    /// </summary>
    private MailNotifySettingEnableStatus _mailNotifySettingStatus = MailNotifySettingEnableStatus.Disable;
    
    /// <summary>
    /// メール通知機能の利用可否の状態を示すプロパティ
    /// </summary>
    public MailNotifySettingEnableStatus MailNotifySettingStatus
    {
        // Because the field is initialized to Disable, a new model reports Disable before any
        // assignment, whatever the enum's zero value is.
        get => _mailNotifySettingStatus;
        set => SetProperty(ref _mailNotifySettingStatus, value);
    }

    /// <summary>
    /// メール通知タイプを示す列挙型
    /// </summary>
    private MailNotifyType _notificationType;

    /// <summary>
    /// メール通知タイプを示すプロパティ
    /// </summary>
    public MailNotifyType NotifyType
    {
        // The backing field is named _notificationType while the property is NotifyType; it holds
        // the enum's zero value until set.
        get => _notificationType;
        set => SetProperty(ref _notificationType, value);
    }
}
