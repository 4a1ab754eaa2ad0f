using System.Collections.Generic;
using GalmeRen.API.Const;
using MessagePack;

namespace GalmeRen.Core.Models
{
    /// <summary>
    /// 接続設定の暗号化された設定値を保持する情報
    /// </summary>
    [MessagePackObject]
    public class CipheredConnectSettingModel
    {
        /// <summary>
        /// プロキシの使用タイプ
        /// </summary>
        [Key("ProxyUseType")]
        public ProxyUseType ProxyUseType { get; set; } = ProxyUseType.NoProxy;

        /// <summary>
        /// 暗号化プロキシのアドレス(暗号化)
        /// </summary>
        [Key("CipheredProxyAddress")]
        public byte[] CipheredProxyAddress { get; set; }

        /// <summary>
        /// プロキシのポート番号
        /// </summary>
        [Key("ProxyPort")]
        public int? ProxyPort { get; set; } = null;

        /// <summary>
        /// 暗号化プロキシのユーザー名(暗号化)
        /// </summary>
        [Key("CipheredProxyUserName")]
        public byte[] CipheredProxyUserName { get; set; }

        /// <summary>
        /// 暗号化プロキシのパスワード(暗号化)
        /// </summary>
        [Key("CipheredProxyPassword")]
        public byte[] CipheredProxyPassword { get; set; }
        /// <summary>
        /// ログインしたアカウントの情報(暗号化)
        /// </summary>
        [Key("CipheredAccountConnectSettingModels")]
        public IList<CipheredAccountConnectSettingModel> Models { get; set; } = new List<CipheredAccountConnectSettingModel>();

        /// <summary>
        /// インターネットの通信プロトコルの選択データ
        /// </summary>
        [Key("InternetProtocol")]
        public InternetProtocolType InternetProtocol { get; set; } = InternetProtocolType.IPv4;
    }
}
