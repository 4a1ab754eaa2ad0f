/*
 * Holds the notification settings: whether usage and mail notices are on, the SMTP server,
 * credentials and addresses kept encrypted, and records of messages the user chose not to see
 * again. Each encrypted value pairs a set method that encrypts through EncryptionUtil with an
 * ignored property that decrypts on each read, so MessagePack stores only ciphertext under the
 * string keys. Copy transfers every field from another instance, refilling the id list in place
 * but sharing the byte arrays.
 */
using System.Collections.Generic;
using GalmeRen.Core.Utils;
using MessagePack;

namespace GalmeRen.Core.Models
{
    /// <summary>
    /// Unlike the other setting models this is a class, not a record, so two instances compare
    /// equal only by reference.
    /// </summary>
    [MessagePackObject(false)]
    public class CipheredNotifySettingModel : ICopyable<CipheredNotifySettingModel>
    {
        /// <summary>
        /// アップロード/ダウンロードの容量使用量を通知するかどうか
        /// </summary>
        [Key("IsEnableUsageNotify")]
        public bool IsEnableUsageNotify { get; set; } = true;

        /// <summary>
        /// メール通知をするかどうか
        /// </summary>
        [Key("IsEnableMailNotify")]
        public bool IsEnableMailNotify { get; set; } = false;

        /// <summary>
        /// メール通知の方法
        /// </summary>
        [Key("MailNotifyType")]
        public MailNotifyType MailNotifyType { get; set; }

        /// <summary>
        /// 暗号化されたSMTP（メールサーバー）のサーバー名
        /// </summary>
        [Key("CipheredServerName")]
        public byte[] CipheredServerName { get; set; }
        
        /// <summary>
        /// Not serialized; each read runs a decryption of CipheredServerName.
        /// </summary>
        [IgnoreMember]
        public string UncipheredServerName { get => EncryptionUtil.GetDecryptedString(CipheredServerName); }

        public void SetServerNameWithCipher(string plainText) => CipheredServerName = EncryptionUtil.GetEncryptedString(plainText);
        

        /// <summary>
        /// 暗号化されたSMTP認証時のユーザー名
        /// </summary>
        [Key("CipheredUserName")]
        public byte[] CipheredUserName { get; set; }

        [IgnoreMember]
        public string UncipheredUserName { get => EncryptionUtil.GetDecryptedString(CipheredUserName); }

        /// <summary>
        /// Replaces the array reference, so an instance that shared the previous array through Copy
        /// keeps pointing at the previous one.
        /// </summary>
        public void SetUserNameWithCipher(string plainText) => CipheredUserName = EncryptionUtil.GetEncryptedString(plainText);
        

        /// <summary>
        /// 暗号化されたSMTP認証時のパスワード
        /// </summary>
        [Key("CipheredPassword")]
        public byte[] CipheredPassword { get; set; }

        [IgnoreMember]
        public string UncipheredPassword { get => EncryptionUtil.GetDecryptedString(CipheredPassword); }

        public void SetPasswordWithCipher(string plainText) => CipheredPassword = EncryptionUtil.GetEncryptedString(plainText);
        
        
        /// <summary>
        /// 暗号化されたメール送信元アドレス
        /// </summary>
        [Key("CipheredSendFromAddress")]
        public byte[] CipheredSendFromAddress { get; set; }

        [IgnoreMember]
        public string UncipheredSendFromAddress { get => EncryptionUtil.GetDecryptedString(CipheredSendFromAddress); }

        public void SetSendFromAddressWithCipher(string plainText) => CipheredSendFromAddress = EncryptionUtil.GetEncryptedString(plainText);

        /// <summary>
        /// 暗号化されたメール送信先アドレス1
        /// </summary>
        [Key("CipheredSendToAddress1")]
        public byte[] CipheredSendToAddress1 { get; set; }

        [IgnoreMember]
        public string UncipheredSendToAddress1 { get => EncryptionUtil.GetDecryptedString(CipheredSendToAddress1); }

        public void SetSendToAddress1WithCipher(string plainText) => CipheredSendToAddress1 = EncryptionUtil.GetEncryptedString(plainText);
        
        /// <summary>
        /// 暗号化されたメール送信先アドレス2
        /// </summary>
        [Key("CipheredSendToAddress2")]
        public byte[] CipheredSendToAddress2 { get; set; }

        [IgnoreMember]
        public string UncipheredSendToAddress2 { get => EncryptionUtil.GetDecryptedString(CipheredSendToAddress2); }

        public void SetSendToAddress2WithCipher(string plainText) => CipheredSendToAddress2 = EncryptionUtil.GetEncryptedString(plainText);
        
        /// <summary>
        /// SMTP（メールサーバー）ポート番号
        /// </summary>
        [Key("Port")]
        public int? Port { get; set; }

        /// <summary>
        /// メールSSLをするかどうか
        /// </summary>
        [Key("IsEnableSsl")]
        public bool IsEnableSsl { get; set; }

        /// <summary>
        /// Defaults to a zero TimeSpan through new().
        /// </summary>
        [Key("DoNotRedisplayCapacityWarningDate")]
        public System.TimeSpan DoNotRedisplayCapacityWarningDate { get; set; } = new();

        [Key("DoNotRedisplayUsageNotifyDate")]
        public System.TimeSpan DoNotRedisplayUsageNotifyDate { get; set; } = new();

        /// <summary>
        /// IDごとに再表示しない設定をしているメッセージのID
        /// </summary>
        [Key("DoNotRedisplays")]
        public IList<int> DoNotRedisplays { get; set; } = new List<int>();

        /// <summary>
        /// Defaults to SendStatus.None until set or copied.
        /// </summary>
        [Key("IsEnableSend")]
        public SendStatus IsEnableSend { get; set; } = SendStatus.None;

        /// <summary>
        /// Any other type, and null, fails the pattern and throws InvalidCastException.
        /// </summary>
        public void Copy(object from)
        {
            if (from is CipheredNotifySettingModel casted)
            {
                Copy(casted);
            }
            else
            {
                throw new System.InvalidCastException();
            }
        }

        /// <summary>
        /// Scalars and the TimeSpans copy by value and the byte arrays by reference, so the
        /// ciphertext buffers are shared with the source.
        /// </summary>
        public void Copy(CipheredNotifySettingModel from)
        {
            IsEnableUsageNotify = from.IsEnableUsageNotify;
            IsEnableMailNotify = from.IsEnableMailNotify;
            MailNotifyType = from.MailNotifyType;
            CipheredServerName = from.CipheredServerName;
            CipheredUserName = from.CipheredUserName;
            CipheredPassword = from.CipheredPassword;
            CipheredSendFromAddress = from.CipheredSendFromAddress;
            CipheredSendToAddress1 = from.CipheredSendToAddress1;
            CipheredSendToAddress2 = from.CipheredSendToAddress2;
            Port = from.Port;
            IsEnableSsl = from.IsEnableSsl;
            // The list is emptied first, so when the source list is null it ends empty rather than
            // keeping old ids.
            DoNotRedisplays.Clear();
            if (from.DoNotRedisplays != null)
            {
                foreach (var value in from.DoNotRedisplays)
                {
                    DoNotRedisplays.Add(value);
                }
            }
            DoNotRedisplayCapacityWarningDate = from.DoNotRedisplayCapacityWarningDate;
            DoNotRedisplayUsageNotifyDate = from.DoNotRedisplayUsageNotifyDate;
            IsEnableSend = from.IsEnableSend;
        }
    }
}
