using System;
using MessagePack;

namespace GalmeRen.Core.Models
{
    /// <summary>
    /// 通知設定の暗号化された設定値を保持する情報
    /// </summary>
    [MessagePackObject]
    public class CipheredNotifySettingModel
    {
        /// <summary>
        /// オンラインストレージの使用量を通知するかどうか
        /// </summary>
        [Key("IsEnableUsageNotify")]
        public bool IsEnableUsageNotify { get; set; } = true;

        /// <summary>
        /// メールで通知するかどうか
        /// </summary>
        [Key("IsEnableMailNotify")]
        public bool IsEnableMailNotify { get; set; } = false;

        /// <summary>
        /// メールで通知するタイプ
        /// </summary>
        [Key("MailNotifyType")]
        public MailNotifyType MailNotifyType { get; set; } = MailNotifyType.OnlyFailed;

        /// <summary>
        /// サーバー名
        /// </summary>
        [Key("CipheredServerName")]
        public byte[] CipheredServerName { get; set; }

        /// <summary>
        /// 暗号化認証ユーザー名
        /// </summary>
        [Key("CipheredUserName")]
        public byte[] CipheredUserName { get; set; }

        /// <summary>
        /// 暗号化認証パスワード
        /// </summary>
        [Key("CipheredPassword")]
        public byte[] CipheredPassword { get; set; }

        /// <summary>
        /// 暗号化送信元アドレス
        /// </summary>
        [Key("CipheredSendFromAddress")]
        public byte[] CipheredSendFromAddress { get; set; }

        /// <summary>
        /// 暗号化送信先アドレス1
        /// </summary>
        [Key("CipheredSendToAddress1")]
        public byte[] CipheredSendToAddress1 { get; set; }

        /// <summary>
        /// 暗号化送信先アドレス2
        /// </summary>
        [Key("CipheredSendToAddress2")]
        public byte[] CipheredSendToAddress2 { get; set; }

        /// <summary>
        /// ポート番号
        /// </summary>
        [Key("Port")]
        public int? Port { get; set; } = null;

        /// <summary>
        /// SSLを使用するかどうか
        /// </summary>
        [Key("IsEnableSsl")]
        public bool IsEnableSsl { get; set; } = false;

        /// <summary>
        /// 二度と表示しない
        /// </summary>
        [Key("DoNotRedisplays")]
        public System.Collections.Generic.IList<int> DoNotRedisplays { get; set; } = new System.Collections.Generic.List<int>();

        /// <summary>
        /// 容量警告を二度と表示しない日付
        /// </summary>
        [Key("DoNotRedisplayCapacityWarningDate")]
        public System.TimeSpan DoNotRedisplayCapacityWarningDate { get; set; } = TimeSpan.Zero;

        /// <summary>
        /// 使用量を通知を二度と表示しない日付
        /// </summary>
        [Key("DoNotRedisplayUsageNotifyDate")]
        public System.TimeSpan DoNotRedisplayUsageNotifyDate { get; set; } = TimeSpan.Zero;

        /// <summary>
        /// メール送信が有効かどうか
        /// </summary>
        [Key("IsEnableSend")]
        public SendStatus IsEnableSend { get; set; } = SendStatus.NoTest;
    }
}
