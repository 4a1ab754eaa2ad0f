using MessagePack;

namespace GalmeRen.Core.Models
{
    /// <summary>
    /// ログイン設定の暗号化された設定値を保持する情報
    /// </summary>
    [MessagePackObject]
    public class CipheredLoginSettingModel
    {
        /// <summary>
        /// サーバにログインするときの暗号化ログインID
        /// </summary>
        [Key("CipheredLoginId")]
        public byte[] CipheredLoginId { get; set; }

        /// <summary>
        /// サーバにログインするときの暗号化ログインパスワード
        /// </summary>
        [Key("CipheredPassword")]
        public byte[] CipheredPassword { get; set; }
    }
}
