using GalmeRen.Core;

namespace GalmeRen.Const
{
    /// <summary>
    /// 共有フォルダツール用定数クラス
    /// </summary>
    public class UiConstVPN : IUiConst
    {
        /// <summary>
        /// 展開メニュー>使い方ガイド選択時のリンク先URL
        /// </summary>
        public string TOOL_GUIDE_LINK
        {
            get { return "https://business.provider.example/support/storagepro/#anc-03"; }
        }
        /// <summary>
        /// 展開メニュー>使い方ガイド選択時にダウンロードするPDFのURL
        /// </summary>
        public string TOOL_GUIDE_PDF
        {
            // Unlike TOOL_GUIDE_LINK, which opens a page section, this points straight at a PDF
            // file to download.
            get { return "https://business.provider.example/service/storagepro/download/storage_pro_guide_03_17.pdf"; }
        }
        /// <summary>
        /// 西日本向け配信WebページのURL
        /// </summary>
        public string WEST_LINE_ACTOR_LOGIN_URL
        {
            get { return "https://www.storage.east-line.example/pc/li/login/"; }
        }
        /// <summary>
        /// 西日本向け案内通知確認WebページのURL
        /// </summary>
        public string WEST_LINE_ACTOR_NOTIFY_INTENTION_CONFIRMING_URL
        {
            get { return "https://assv.asc.west-line.example/asc1/fAWLAAUVal/info.cgi"; }
        }
        /// <summary>
        /// 著作権文言
        /// </summary>
        public string TOOL_COPYRIGHT
        {
            get { return "Copyright ©Example Provider Corporation"; }
        }
        /// <summary>
        /// ツールのアイコンパス
        /// </summary>
        public string ICON_PATH
        {
            // A rooted resource path, not a web address, so it is resolved inside the application.
            get { return "/Resources/vpn.ico"; }
        }
        /// <summary>
        /// IDパスワードリマインダーのURL（SAKURAコントローラーに設定するのは相対パス与件有り）
        /// </summary>
        public string REMINDER_URL
        {
            // This is the only link here without a scheme or host, so it only works once joined to
            // a server address.
            get { return "/id_pw_reminder.php"; }
        }
        /// <summary>
        /// サービス紹介ページのURL
        /// </summary>
        public string SERVICE_INTRODUCTION_URL
        {
            get { return "https://business.provider.example/service/storagepro/"; }
        }
        /// <summary>
        /// プラン変更リンク
        /// </summary>
        public string PLAN_CHANGE_URL
        {
            // The query string picks the form and its type, so it must be kept as is.
            get { return "https://form.business.provider.example/a?formId=gf0021&type=A"; }
        }
    }
}
