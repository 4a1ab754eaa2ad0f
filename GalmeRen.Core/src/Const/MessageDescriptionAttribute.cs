/*
 * Describes one message on an enum field: its seven-digit ID, text, type, whether it is logged or
 * shown, the buttons, whether a copy button appears, and the editions it applies to. The
 * constructor sets every property. When only an ID and text are given, the message is logged and
 * shown with an OK button and a copy button, and without a do-not-show-again box.
 */
namespace GalmeRen.Core.Const
{
    /// <summary>
    /// AllowMultiple lets one enum field carry more than one description, each with its own
    /// settings.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class MessageDescriptionAttribute : Attribute
    {
        /// <summary>
        /// Enumのテーブル上で用いるIDを７桁で記載する
        /// </summary>
        public string MessageId { get; set; }

        /// <summary>
        /// 表示される機械的なメッセージ
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// メッセージの種類
        /// </summary>
        public MessageType MessageType { get; set; }

        /// <summary>
        /// ログ出力を行うか
        /// </summary>
        public bool ShouldWriteToLog { get; set; }

        /// <summary>
        /// 画面にメッセージを表示するか
        /// trueの場合、たとえ抑制設定がONでも表示される
        /// </summary>
        public bool ShouldDisplay { get; set; }

        /// <summary>
        /// 再表示しないチェックボックスを表示するか
        /// </summary> 
        public bool ShouldShowDoNotRedisplayCheckBox { get; set; }

        /// <summary>
        /// 表示されるボタンの種類
        /// </summary>
        public DialogButtonType ButtonType { get; set; }

        /// <summary>
        /// Editions this description applies to; the constructor never leaves it null.
        /// </summary>
        public AppMode[] AppModes { get; set; }

        /// <summary>
        /// メッセージをコピーするボタンを表示するか
        /// </summary>
        public bool HasClipButton { get; set; }

        /// <summary>
        /// 引数を省いたメッセージはログ出力あり・画面表示あり・再表示しないチェックなし・OKボタンのみ
        /// </summary>
        public MessageDescriptionAttribute(string messageId, string message, bool shouldWriteToLog = true, bool shouldDisplay = true, bool shouldShowDoNotRedisplayCheckBox = false, DialogButtonType buttonType = DialogButtonType.OnlyOK, AppMode[] applyAppModes = null, bool hasClipButton = true)
        {
            HasClipButton = hasClipButton;
            MessageId = messageId;
            Message = message;
            ShouldWriteToLog = shouldWriteToLog;
            ShouldDisplay = shouldDisplay;
            ShouldShowDoNotRedisplayCheckBox = shouldShowDoNotRedisplayCheckBox;
            ButtonType = buttonType;
            // An array parameter can only default to null, so the full edition list is filled in
            // here. A null argument gives PRO, PC, OEM and VPN; Restore, AnyDrive, API and the
            // 700-range modes apply only when passed explicitly.
            if(applyAppModes == null)
            {
                AppModes = new AppMode[] { AppMode.PRO, AppMode.PC, AppMode.OEM ,AppMode.VPN};
            }
            else
            {
                AppModes = applyAppModes;
            }
        }
    }
}
