using CoreConstFactory = GalmeRen.Core.Const.CoreConstFactory;

namespace GalmeRen.Const;
public interface IUiConst
{
    string TOOL_GUIDE_LINK { get; }
    /// <summary>
    /// An implementation may throw on the two West-line members instead of returning a value, as
    /// UiConstPC does.
    /// </summary>
    string WEST_LINE_ACTOR_LOGIN_URL { get; }
    string WEST_LINE_ACTOR_NOTIFY_INTENTION_CONFIRMING_URL { get; }
    string TOOL_COPYRIGHT { get; }
    string REMINDER_URL { get; }
    string SERVICE_INTRODUCTION_URL { get; }
    /// <summary>
    /// An implementation may return an empty string for PLAN_CHANGE_URL or TOOL_GUIDE_PDF, as
    /// UiConstOEM does, so callers must handle empty.
    /// </summary>
    string PLAN_CHANGE_URL { get; }
    string TOOL_GUIDE_PDF { get; }
    string ICON_PATH { get; }

    /// <summary>
    /// Members with bodies are default implementations, so they are reachable only through an
    /// IUiConst reference, which is what UiConstFactory.Const returns. DEBUG_BUILD_NAME is empty
    /// unless an implementation supplies its own.
    /// </summary>
    public string DEBUG_BUILD_NAME => string.Empty;
    public string APPLICATION_NAME => CoreConstFactory.Const.APPLICATION_NAME;
    /// <summary>
    /// ArchiveLogFilesController puts this value before the timestamp in the exported zip's file
    /// name.
    /// </summary>
    public string LOG_ARCHIVE_FILE_NAME => CoreConstFactory.Const.LOG_ARCHIVE_FILE_NAME;
    /// <summary>
    /// Both admin values hold only a path starting with a slash, with no scheme or host.
    /// </summary>
    public string ADMIN_SETTING_URL_PATH => "/pc/li/login/";
    public string ADMIN_SETTING_URL_PATH_AiO_Network => "/login.php";
}

public static class UiConstFactory
{
    /// <summary>
    /// Each read builds a new UiConstVPN, so this line fixes the variant at compile time, and the
    /// OEM, PC and Pro classes below are never returned by it.
    /// </summary>
    public static IUiConst Const
    {
        get
        {
            return new UiConstVPN();
        }
    }
}

/// クラス継承で書いてあるのは、うっかり用途ごとのチェック切り替えを忘れないように
public class UiConstOEM : IUiConst
{
    /// <summary>
    /// アプリのツール一覧からの案内で使ってるユーザ向けガイドへのリンク
    /// </summary>
    public string TOOL_GUIDE_LINK => "https://www.provider.example/customer/service/azukeru.html";
    /// <summary>
    /// 西回線で認証を代行するサイトへのリンク
    /// </summary>
    public string WEST_LINE_ACTOR_LOGIN_URL => "www.storage-auth.example";

    /// <summary>
    /// 西回線の認証を代行する WEB サーバーへの「通知の意思確認」URL
    /// </summary>
    public string WEST_LINE_ACTOR_NOTIFY_INTENTION_CONFIRMING_URL => "https://auth.west-provider.example/asc1/fAWLAAUVal/info.cgi";

    /// <summary>
    /// Copyright 表記
    /// </summary>
    public string TOOL_COPYRIGHT => "Copyright ©2016 サンプル通信株式会社";

    /// <summary>
    /// アイコン
    /// </summary>
    public string ICON_PATH => "/Resources/CloudBackup.ico";

    /// <summary>
    /// ID/PW忘れの案内へのリンク
    /// </summary>
    public string REMINDER_URL => "https://www.provider.example/generic/inquiry/onlinestorage/support.html";

    /// <summary>
    /// サービス紹介ページへのリンク
    /// </summary>
    public string SERVICE_INTRODUCTION_URL => "https://www.provider.example/azukeru/azukeru.html";


    /// <summary>
    /// OEM版ではプランに関する他社企業情報を案内しないようにするため
    /// </summary>
    public string PLAN_CHANGE_URL => "";



    /// <summary>
    /// OEM版ではプランに関する他社企業情報を案内しないようにするため
    /// </summary>
    public string TOOL_GUIDE_PDF => "";
}

/// <summary>
/// Reading either West-line property of this variant throws NotImplementedException, so code that
/// runs with it must not touch them. Its REMINDER_URL is a relative path rather than a full URL.
/// </summary>
public class UiConstPC : IUiConst
{
    /// <summary>
    /// アプリのツール一覧からの案内で使ってるユーザ向けガイドへのリンク
    /// </summary>
    public string TOOL_GUIDE_LINK => "https://www.provider.example/customer/service/azukeru.html";

    /// <summary>
    /// 西回線で認証を代行するサイトへのリンク
    /// </summary>
    public string WEST_LINE_ACTOR_LOGIN_URL => throw new NotImplementedException("西回線認証代行は許容されません");

    /// <summary>
    /// 西回線の認証を代行する WEB サーバーへの「通知の意思確認」URL
    /// </summary>
    public string WEST_LINE_ACTOR_NOTIFY_INTENTION_CONFIRMING_URL => throw new NotImplementedException("西回線認証代行は許容されません");

    /// <summary>
    /// Copyright 表記
    /// </summary>
    public string TOOL_COPYRIGHT => "Copyright ©サンプル通信株式会社";

    /// <summary>
    /// アイコン
    /// </summary>
    public string ICON_PATH => "/Resources/azk.ico";

    /// <summary>
    /// ID/PW忘れの案内へのリンク
    /// </summary>
    public string REMINDER_URL => "/id_pw_reminder.php";

    /// <summary>
    /// サービス紹介ページへのリンク
    /// </summary>
    public string SERVICE_INTRODUCTION_URL => "https://www.provider.example/azukeru/azukeru.html";

    /// <summary>
    /// プラン変更案内ページへのリンク
    /// </summary>
    public string PLAN_CHANGE_URL => "https://www.provider.example/azukeru/flow.html";

    /// <summary>
    /// あずけーる　ガイドライン
    /// </summary>
    public string TOOL_GUIDE_PDF => "https://www.provider.example/azukeru/pdf/azukeru_guide_04.pdf";
}

/// <summary>
/// Supplies the same nine values as the other variants but has no doc comments. Unlike UiConstPC it
/// returns real West-line URLs, and its REMINDER_URL is also a relative path.
/// </summary>
public class UiConstPro : IUiConst
{
    public string TOOL_GUIDE_LINK => "https://business.provider.example/support/azukerupro/#anc-03";
    public string WEST_LINE_ACTOR_LOGIN_URL => "https://www.storage-auth.west-provider.example";
    public string WEST_LINE_ACTOR_NOTIFY_INTENTION_CONFIRMING_URL => "https://auth.west-provider.example/asc1/fAWLAAUVal/info.cgi";
    public string TOOL_COPYRIGHT => "Copyright ©サンプル通信株式会社";
    public string ICON_PATH => "/Resources/azk.ico";
    public string REMINDER_URL => "/id_pw_reminder.php";
    public string SERVICE_INTRODUCTION_URL => "https://business.provider.example/service/azukerupro/";
    public string PLAN_CHANGE_URL => "https://form.business.provider.example/a?formId=gf0021&type=A";
    public string TOOL_GUIDE_PDF => "https://business.provider.example/service/azukerupro/download/azukeru_pro_guide_03_16.pdf";
}
