using GalmeRen.API.Const;

namespace GalmeRen.API.Models;

/// <summary>
/// ヘッダ情報注入モデル
/// </summary>
public record CommonInjectionModel
{
    /// <summary>
    /// ユーザ名最大表示文字数
    /// </summary>
    private const int USER_NAME_DISPLAY_MAX_LENGTH = 15;

    /// <summary>
    /// ログインID
    /// </summary>
    public string LoginId { get; set; }

    /// <summary>
    /// 契約ID
    /// </summary>
    public string AccountId { get; set; }

    /// <summary>
    /// セッションID
    /// </summary>
    public string SessionId { get; set; }

    /// <summary>
    /// 端末認証ID
    /// </summary>
    public string TerminalAuthId { get; set; }

    /// <summary>
    /// 通信プロトコル
    /// </summary>
    public InternetProtocolType InternetProtocol { get; set; }

    /// <summary>
    /// 管理者権限フラグ
    /// </summary>
    public bool IsAdmin { get; set; }

    /// <summary>
    /// セキュリティフォルダアクセス権限フラグ
    /// </summary>
    public bool IsEnabledSecurityFolderAccess { get; set; }

    /// <summary>
    /// サインイン中のアカウント表示名
    /// </summary>
    public string DisplayName
    {
        get
        {
            // Whitespace-only or null user names fall back to the mail address; if both are empty
            // or null, source is null and Length throws.
            var source = string.IsNullOrWhiteSpace(UserName) ? MailAddress : UserName;

            // Names longer than 15 characters are cut to 15 and an ellipsis is added, so a
            // 20-character name is shown as 15 characters plus "…".
            if (source.Length > USER_NAME_DISPLAY_MAX_LENGTH)
            {
                return source.Substring(0, USER_NAME_DISPLAY_MAX_LENGTH) + "…";
            }
            else
            {
                return source;
            }
        }
    }

    /// <summary>
    /// ユーザ名
    /// </summary>
    public string? UserName { get; set; }

    /// <summary>
    /// メールアドレス
    /// </summary>
    public string? MailAddress { get; set; }

    /// <summary>
    /// 認証種類
    /// </summary>
    public AuthenticationType AuthType { get; set; }

    /// <summary>
    /// プラン
    /// </summary>
    public string? Plan { get; set; }

    /// <summary>
    /// 登録支援フラグ
    /// </summary>
    public bool IsRegistration { get; set; }
}
