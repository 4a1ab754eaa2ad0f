/*
 * Holds the SMTP notification settings and the enabled state of three window buttons as bindable
 * properties. Each setter calls SetProperty, which stores the value and raises PropertyChanged
 * only on a real change, so buttons bound to these flags update as soon as a caller changes them.
 * No member validates or links the values; for example, the button flags do not react to edits in
 * the server fields.
 */
using Prism.Mvvm;

namespace GalmeRen.UserControls.Preference.Models;

/// <summary>
/// メール通知設定モデル
/// </summary>
public class MailNotifyPreferenceModel : BindableBase
{
    /// <summary>
    /// リッチメール通知を使用するかどうかを示すフラグ
    /// </summary>
    private bool _isEnableApi;

    /// <summary>
    /// This flag is stored apart from the SMTP fields below, which keep their values whichever way
    /// it is set.
    /// </summary>
    public bool IsEnableApi
    {
        get => _isEnableApi;
        set => SetProperty(ref _isEnableApi, value);
    }

    /// <summary>
    /// SMTPサーバ名
    /// </summary>
    private string _serverName;

    /// <summary>
    /// The strings in this model start as null, so code that reads them before anything is loaded
    /// must allow for that.
    /// </summary>
    public string ServerName
    {
        get => _serverName;
        set => SetProperty(ref _serverName, value);
    }

    /// <summary>
    /// SMTPサーババ認証ユーザ名
    /// </summary>
    private string _userName;

    public string UserName
    {
        get => _userName;
        set => SetProperty(ref _userName, value);
    }

    /// <summary>
    /// SMTPサーバパスワード
    /// </summary>
    private string _password;

    public string Password
    {
        get => _password;
        set => SetProperty(ref _password, value);
    }

    /// <summary>
    /// 送信元メールアドレス
    /// </summary>
    private string _sendFromAddress;

    public string SendFromAddress
    {
        get => _sendFromAddress;
        set => SetProperty(ref _sendFromAddress, value);
    }

    /// <summary>
    /// 通知先メールアドレス1
    /// </summary>
    private string _sendToAddress1;

    /// <summary>
    /// Recipients are two fixed slots rather than a list, and an unused slot stays null or keeps
    /// whatever text it was last given.
    /// </summary>
    public string SendToAddress1
    {
        get => _sendToAddress1;
        set => SetProperty(ref _sendToAddress1, value);
    }

    /// <summary>
    /// 通知先メールアドレス2
    /// </summary>
    private string _sendToAddress2;

    public string SendToAddress2
    {
        get => _sendToAddress2;
        set => SetProperty(ref _sendToAddress2, value);
    }

    /// <summary>
    /// SMTPサーババポート
    /// (レンジ:0〜65535)
    /// </summary>
    private int _port;

    /// <summary>
    /// Starts at 0 and accepts any int; this setter does not check the range given in the field
    /// comment.
    /// </summary>
    public int Port
    {
        get => _port;
        set => SetProperty(ref _port, value);
    }

    /// <summary>
    /// SSL接続を使用するかどうかを示すフラグ
    /// </summary>
    private bool _isEnableSsl;

    public bool IsEnableSsl
    {
        get => _isEnableSsl;
        set => SetProperty(ref _isEnableSsl, value);
    }

    /// <summary>
    /// メール通知設定ウィンドウ：キャンセルボタンが有効かどうかを示すフラグ
    /// </summary>
    private bool _isEnableCancelButton;

    /// <summary>
    /// The three button flags start as false, so any button bound to them begins disabled until a
    /// caller enables it.
    /// </summary>
    public bool IsEnableCancelButton
    {
        get => _isEnableCancelButton;
        set => SetProperty(ref _isEnableCancelButton, value);
    }

    /// <summary>
    /// メール通知設定ウィンドウ：テスト送信ボタンが有効かどうかを示すフラグ
    /// </summary>
    private bool _isEnableSendTestMailButton;

    public bool IsEnableSendTestMailButton
    {
        get => _isEnableSendTestMailButton;
        set => SetProperty(ref _isEnableSendTestMailButton, value);
    }

    /// <summary>
    /// メール通知設定ウィンドウ：保存ボタンが有効かどうかを示すフラグ
    /// </summary>
    private bool _isEnableSaveButton;

    public bool IsEnableSaveButton
    {
        get => _isEnableSaveButton;
        set => SetProperty(ref _isEnableSaveButton, value);
    }
}
