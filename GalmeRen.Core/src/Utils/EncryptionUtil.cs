using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace GalmeRen.Core.Utils
{
    // 具体サンプル
    // https://learn.microsoft.com/ja-jp/dotnet/api/system.security.cryptography.aes?view=net-8.0&redirectedfrom=MSDN

    public class EncryptionUtil
    {
        //秘密鍵（32バイト＝256bit）
        private static readonly string _CRYPT_KEY = "YOUR_32_BYTE_ENCRYPTION_KEY_HERE"; //1つ目の引数

        //初期化ベクトル（16バイト＝128bit）
        private static readonly string _CRYPT_IV = "PLACEHOLDER_IV16"; //2つ目の引数

        /// <summary>
        /// "Aes256/CBC/PKCS7Padding"で暗号化した文字列をbyte"列"を返す
        /// </summary>
        /// <param name="plainText"></param>
        /// <returns>暗号化したbyte"列"</returns>
        public static byte[]? GetEncryptedString(string plainText)
        {
            // Null, empty or whitespace-only input returns null, so the argument check inside the
            // internal method is never reached from here.
            if (string.IsNullOrWhiteSpace(plainText))
            {
                return null;
            }
            // Key and IV are the UTF-8 bytes of these strings; AES accepts keys of 16, 24 or 32
            // bytes and an IV of 16 bytes, and other lengths throw when assigned.
            return _EncryptStringToBytes_Aes(plainText, Encoding.UTF8.GetBytes(_CRYPT_KEY), Encoding.UTF8.GetBytes(_CRYPT_IV));
        }

        /// <summary>
        /// "Aes256/CBC/PKCS7Padding"で暗号化した文字列を復号して返す
        /// </summary>
        /// <param name="cipherBytes">暗号化された文字列を格納しているbyte列</param>
        /// <returns>復号化したstring</returns>
        public static string GetDecryptedString(byte[] cipherBytes)
        {
            // A null input returns an empty string, but an empty array reaches the internal method
            // and throws.
            if (cipherBytes == null)
            {
                return string.Empty;
            }
            // Decryption needs exactly the key and IV used for encryption.
            return _DecryptStringFromBytes_Aes(cipherBytes, Encoding.UTF8.GetBytes(_CRYPT_KEY), Encoding.UTF8.GetBytes(_CRYPT_IV));
        }

        /// <summary>
        /// "Aes256/CBC/PKCS7Padding"で暗号化した文字列をbyte"列"を返す
        /// </summary>
        /// <param name="plainText">対象文字列</param>
        /// <param name="Key">秘密鍵</param>
        /// <param name="IV">初期化ベクトル</param>
        /// <returns>暗号化したbyte"列"</returns>
        internal static byte[] _EncryptStringToBytes_Aes(string plainText, byte[] Key, byte[] IV)
        {
            // Check arguments.
            if (plainText == null || plainText.Length <= 0)
                throw new ArgumentNullException("plainText");
            // Only null or empty is checked here; the Aes property setters reject wrong lengths.
            if (Key == null || Key.Length == 0)
                throw new ArgumentNullException("Key");
            if (IV == null || IV.Length == 0)
                throw new ArgumentNullException("IV");
            byte[] encrypted;

            //OpenSSLのaes-256-cbcモードと同じ暗号化処理のため「Aes」クラスを使用
            using (var aes = System.Security.Cryptography.Aes.Create())
            {
                // Aes.Create defaults to CBC mode with PKCS7 padding; changing Mode or Padding
                // makes existing ciphertext unreadable.
                aes.Key = Key;
                aes.IV = IV;

                // Create an encryptor to perform the stream transform.
                var encryptor = aes.CreateEncryptor(aes.Key, aes.IV);

                // Create the streams used for encryption.
                using (var msEncrypt = new MemoryStream())
                {
                    using (var csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write))
                    {
                        // StreamWriter writes UTF-8 without a BOM by default, and the decrypting
                        // StreamReader must read the same encoding.
                        using (var swEncrypt = new StreamWriter(csEncrypt))
                        {
                            //Write all data to the stream.
                            swEncrypt.Write(plainText);
                        }

                        // This must come after the writer is disposed, which closes the
                        // CryptoStream and flushes the final padded block; reading earlier would
                        // lose it.
                        encrypted = msEncrypt.ToArray();
                    }
                }
            }

            // Return the encrypted bytes from the memory stream.
            return encrypted;
        }

        /// <summary>
        /// "Aes256/CBC/PKCS7Padding"で暗号化した文字列を復号して返す
        /// </summary>
        /// <param name="cipherText">暗号化された文字列を格納しているbyte列</param>
        /// <param name="Key">秘密鍵</param>
        /// <param name="IV">初期化ベクトル</param>
        /// <returns>復号化したstring</returns>
        internal static string _DecryptStringFromBytes_Aes(byte[] cipherText, byte[] Key, byte[] IV)
        {
            // Check arguments.
            if (cipherText == null || cipherText.Length == 0)
                throw new ArgumentNullException("cipherText");
            if (Key == null || Key.Length == 0)
                throw new ArgumentNullException("Key");
            if (IV == null || IV.Length == 0)
                throw new ArgumentNullException("IV");

            // Declare the string used to hold
            // the decrypted text.
            string plaintext = null;

            // Create an Aes object
            // with the specified key and IV.
            using (var aes = Aes.Create())
            {
                aes.Key = Key;
                aes.IV = IV;

                // Create a decryptor to perform the stream transform.
                var decryptor = aes.CreateDecryptor(aes.Key, aes.IV);

                // Create the streams used for decryption.
                using (var msDecrypt = new MemoryStream(cipherText))
                {
                    // A wrong key or corrupted bytes surface as a CryptographicException during
                    // ReadToEnd, when the padding check fails.
                    using (var csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read))
                    {
                        using (var srDecrypt = new StreamReader(csDecrypt))
                        {

                            // Read the decrypted bytes from the decrypting stream
                            // and place them in a string.
                            plaintext = srDecrypt.ReadToEnd();
                        }
                    }
                }
            }
            // ReadToEnd always returns a string, so this is never null once the reader has run.
            return plaintext;
        }
    }
}
