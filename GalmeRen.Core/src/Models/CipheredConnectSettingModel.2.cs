/*
 * Holds the API connection settings. Its sensitive strings are the proxy address, user name and
 * password, and each account's login id and terminal auth id, and they are kept only as encrypted
 * byte arrays. Each such value has a set method that encrypts plain text through EncryptionUtil
 * and an ignored property that decrypts on every read, so MessagePack serializes only the
 * ciphertext under the string keys. Copy methods move settings between instances.
 * GenerateApiProxySetting turns the proxy part into an API model in plain text, and
 * FindByAccountId looks up an account by decrypting each stored id.
 */
using GalmeRen.API.Const;
using GalmeRen.API.Models;
using GalmeRen.Core.Utils;
using GalmeRen.Exceptions;
using MessagePack;
using System.Collections.Generic;
using System.Linq;

namespace GalmeRen.Core.Models
{
    /// <summary>
    /// API通信に関して暗号化された設定。BLOBで保持するのだが、リストの中身自体はMessagePack.CompositeResolver.Instanceに掛ける必要がある。
    /// </summary>
    [MessagePackObject(false)]
    public record CipheredConnectSettingModel : ICopyable<CipheredConnectSettingModel>
    {
        #region プロキシ設定
        /// <summary>
        /// MessagePackObject(false) maps members by these explicit Key names, so the strings are
        /// the stored field names; after renaming one, values saved under the old name are no
        /// longer matched.
        /// </summary>
        [Key("ProxyUseType")]
        public ProxyUseType ProxyUseType { get; set; }

        [Key("CipheredProxyAddress")]
        public byte[] CipheredProxyAddress { get; set; }
        /// <summary>
        /// Decrypts anew on each read and is left out of serialization, so reading it in a loop
        /// repeats the decryption.
        /// </summary>
        [IgnoreMember]
        public string UncipheredProxyAddress { get => EncryptionUtil.GetDecryptedString(CipheredProxyAddress); }
        public void SetProxyAddressWithCipher(string plainProxyAddress) => CipheredProxyAddress = EncryptionUtil.GetEncryptedString(plainProxyAddress);
        
        /// <summary>
        /// Nullable; GenerateApiProxySetting passes 0 when no port is set.
        /// </summary>
        [Key("ProxyPort")]
        public int? ProxyPort { get; set; }


        [Key("CipheredProxyUserName")]
        public byte[] CipheredProxyUserName { get; set; }

        [IgnoreMember]
        public string UncipheredProxyUserName { get => EncryptionUtil.GetDecryptedString(CipheredProxyUserName); }
        public void SetProxyUserNameWithCipher(string plainProxyUserName) => CipheredProxyUserName = EncryptionUtil.GetEncryptedString(plainProxyUserName);


        [Key("CipheredProxyPassword")]
        public byte[] CipheredProxyPassword { get; set; }
        [IgnoreMember]
        public string UncipheredProxyPassword { get => EncryptionUtil.GetDecryptedString(CipheredProxyPassword); }
        public void SetProxyPasswordWithCipher(string plainProxyPassword) => CipheredProxyPassword = EncryptionUtil.GetEncryptedString(plainProxyPassword);
        #endregion

        /// <summary>
        /// Serialized under the key CipheredAccountConnectSettingModels although the property is
        /// named Models.
        /// </summary>
        [Key("CipheredAccountConnectSettingModels")]
        public IList<CipheredAccountConnectSettingModel> Models { get; set; }

        [Key("InternetProtocol")]
        public InternetProtocolType InternetProtocol { get; set; }

        /// <summary>
        /// Starts with an empty list so Copy and FindByAccountId can enumerate it on a new
        /// instance.
        /// </summary>
        public CipheredConnectSettingModel()
        {
            Models = new List<CipheredAccountConnectSettingModel>();
        }

        /// <summary>
        /// Any other type, and null, fails the pattern and throws InvalidCastException.
        /// </summary>
        public void Copy(object from)
        {
            if (from is CipheredConnectSettingModel casted)
            {
                Copy(casted);
            }
            else
            {
                throw new System.InvalidCastException();
            }
        }

        /// <summary>
        /// The byte arrays are assigned by reference, so both instances share the same ciphertext
        /// buffers. Accounts are deep-copied and replace any entries this instance already held.
        /// </summary>
        public void Copy(CipheredConnectSettingModel from)
        {
            CipheredProxyAddress = from.CipheredProxyAddress;
            CipheredProxyPassword = from.CipheredProxyPassword;
            CipheredProxyUserName = from.CipheredProxyUserName;
            ProxyUseType = from.ProxyUseType;
            ProxyPort = from.ProxyPort;
            InternetProtocol = from.InternetProtocol;
            // The source list is captured before Models is replaced, so copying an instance onto
            // itself still copies its own accounts rather than the new empty list.
            var sourceModels = from.Models;
            Models = new List<CipheredAccountConnectSettingModel>();
            foreach (var model in sourceModels)
            {
                // Each account becomes a new instance, so adding to or removing from one list
                // later does not touch the other list's entries.
                var newOne = new CipheredAccountConnectSettingModel();
                newOne.Copy(model);
                Models.Add(newOne);
            }
        }

        /// <summary>
        /// Decrypts the three proxy strings at call time; a null ProxyPort becomes 0 through
        /// GetValueOrDefault.
        /// </summary>
        public ApiProxySettingModel GenerateApiProxySetting() => new ApiProxySettingModel(ProxyUseType,
                                                                                          UncipheredProxyAddress,
                                                                                          ProxyPort.GetValueOrDefault(),
                                                                                          UncipheredProxyUserName,
                                                                                          UncipheredProxyPassword);
    }

    /// <summary>
    /// account_idごとの暗号化された接続に関する設定
    /// </summary>
    [MessagePackObject(false)]
    public record CipheredAccountConnectSettingModel : ICopyable<CipheredAccountConnectSettingModel>
    {
        [Key("CipheredLoggedInAccountId")]
        public byte[] CipheredLoggedInAccountId { get; set; }

        [IgnoreMember]
        public string UncipheredLoggedInAccountId { get => EncryptionUtil.GetDecryptedString(CipheredLoggedInAccountId); }

        /// <summary>
        /// Replaces the array reference, so an instance that shared the previous array through Copy
        /// keeps pointing at the previous one.
        /// </summary>
        public void SetLoggedInAccountIdWithCipher(string plainLoggedInAccountId) => CipheredLoggedInAccountId = EncryptionUtil.GetEncryptedString(plainLoggedInAccountId);

        [Key("CipheredTerminalAuthId")]
        public byte[] CipheredTerminalAuthId { get; set; }

        [IgnoreMember]
        public string UncipheredTerminalAuthId { get => EncryptionUtil.GetDecryptedString(CipheredTerminalAuthId); }

        public void SetTerminalAuthIdWithCipher(string plainTerminalAuthId) => CipheredTerminalAuthId = EncryptionUtil.GetEncryptedString(plainTerminalAuthId);

        /// <summary>
        /// Decrypts the terminal auth id; an empty or whitespace-only result counts as absent.
        /// </summary>
        public bool HasTerminalAuthId() => !string.IsNullOrWhiteSpace(UncipheredTerminalAuthId);

        /// <summary>
        /// Only the two array references are copied; the arrays themselves are shared with the
        /// source.
        /// </summary>
        public void Copy(CipheredAccountConnectSettingModel from)
        {
            CipheredLoggedInAccountId = from.CipheredLoggedInAccountId;
            CipheredTerminalAuthId = from.CipheredTerminalAuthId;
        }

        public void Copy(object from)
        {
            if (from is CipheredAccountConnectSettingModel casted)
            {
                Copy(casted);
            }
            else
            {
                throw new System.InvalidCastException();
            }
        }
    }

    public static class CipheredConnectSettingModelExtension
    {
        /// <summary>
        /// Finds the account by decrypting each entry's id and comparing it ordinally. If ids
        /// repeat, the first match wins. A blank id throws ArgumentException; an id with no match
        /// throws GalmeRenAppException instead of returning null.
        /// </summary>
        public static CipheredAccountConnectSettingModel FindByAccountId(this CipheredConnectSettingModel model, string accountId)
        {
            if (string.IsNullOrWhiteSpace(accountId))
            {
                throw new System.ArgumentException($"'{nameof(accountId)}' を null または空白にすることはできません", nameof(accountId));
            }

            // Entries are decrypted in order and the search stops at the first match, so the cost
            // grows with the account's position in the list.
            var matchedAccount = model.Models.Where(x => x.UncipheredLoggedInAccountId == accountId).FirstOrDefault();

            if (matchedAccount is null)
            {
                throw new GalmeRenAppException("accountIdが存在しません: " + accountId);
            }

            return matchedAccount;
        }
    }
}
