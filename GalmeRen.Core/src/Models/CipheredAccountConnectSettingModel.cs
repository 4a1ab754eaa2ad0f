using MessagePack;

namespace GalmeRen.Core.Models
{
    /// <summary>
    /// アカウント(複数管理用)の暗号化された設定値を保持する情報
    /// </summary>
    [MessagePackObject]
    public class CipheredAccountConnectSettingModel
    {
        /// <summary>
        /// 暗号化ログインされているアカウントのID
        /// </summary>
        [Key("CipheredLoggedInAccountId")]
        public byte[] CipheredLoggedInAccountId { get; set; }
        /// <summary>
        /// 端末認証のID
        /// </summary>
        [Key("CipheredTerminalAuthId")]
        public byte[] CipheredTerminalAuthId { get; set; }
    }
}
