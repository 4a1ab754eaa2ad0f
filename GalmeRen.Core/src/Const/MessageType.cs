/*
 * Message categories numbered 0 to 4 in order, from NONE to INFO.
 */
namespace GalmeRen.Core.Const
{
    public enum MessageType
    {
        NONE = 0,
        UI,
        SVC,
        COMMON,
        /// <summary>
        /// 情報 (メッセージダイアログでは扱わない種別)
        /// </summary>
        INFO
    }
}
