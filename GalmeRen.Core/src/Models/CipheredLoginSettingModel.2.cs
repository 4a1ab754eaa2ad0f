/*
 * Keeps a login id and password only as encrypted byte arrays for MessagePack storage, with set
 * methods that encrypt plain text and ignored properties that decrypt it on each read.
 */
using GalmeRen.Core.Utils;
using MessagePack;

namespace GalmeRen.Core.Models
{
    [MessagePackObject(false)]
    public record CipheredLoginSettingModel : ICopyable<CipheredLoginSettingModel>
    {
        [Key("CipheredLoginId")]
        public byte[] CipheredLoginId { get; set; }
        
        [Key("CipheredPassword")]
        public byte[] CipheredPassword { get; set; }

        /// <summary>
        /// Not serialized; decryption runs on every access.
        /// </summary>
        [IgnoreMember]
        public string UncipheredLoginId { get => EncryptionUtil.GetDecryptedString(CipheredLoginId); }

        [IgnoreMember]
        public string UncipheredPassword { get => EncryptionUtil.GetDecryptedString(CipheredPassword); }

        public void SetLoginIdWithCipher(string plainLoginId) 
        {
            CipheredLoginId = EncryptionUtil.GetEncryptedString(plainLoginId);
        }

        public void SetPasswordWithCipher(string plainPassword)
        {
            CipheredPassword = EncryptionUtil.GetEncryptedString(plainPassword);
        }

        /// <summary>
        /// Assigns the array references, so both instances share the same ciphertext until either
        /// setter replaces an array.
        /// </summary>
        public void Copy(CipheredLoginSettingModel from)
        {
            CipheredLoginId = from.CipheredLoginId;
            CipheredPassword = from.CipheredPassword;
        }

        /// <summary>
        /// Anything that is not this type, null included, throws InvalidCastException.
        /// </summary>
        public void Copy(object from)
        {
            if (from is CipheredLoginSettingModel casted)
            {
                Copy(casted);
            }
            else
            {
                throw new System.InvalidCastException();
            }
        }
    }
}
