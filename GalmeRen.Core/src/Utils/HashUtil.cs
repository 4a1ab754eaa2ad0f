/*
 * Hashes a string's UTF-8 bytes with SHA-256 or MD5 and returns the digest as uppercase
 * hexadecimal, two characters per byte.
 */
using System.Security.Cryptography;
using System.Text;

namespace GalmeRen.Core.Utils
{
    /// <summary>
    /// ハッシュ化
    /// </summary>
    public static class HashUtil
    {
        /// <summary>
        /// SHA256の大文字で値を返す
        /// </summary>
        /// <param name="str">ハッシュ化前の文字列</param>
        /// <returns>ハッシュ化した文字列</returns>
        public static string CreateSHA256Hash(string baseStr)
        {
            // The 32-byte SHA-256 digest gives a 64-character string. A null input throws from
            // GetBytes, while an empty string is hashed normally.
            using (var sha256 = SHA256.Create())
            {
                //文字列をByte型配列に変換
                byte[] dataBytes = Encoding.UTF8.GetBytes(baseStr);

                //ハッシュ値を算出
                byte[] bs = sha256.ComputeHash(dataBytes);

                string result = string.Empty;

                // X2 pads each byte to two digits, so 0x0A becomes 0A and the output length stays
                // fixed.
                for (int i = 0; i < bs.Length; i++)
                {
                    //byte型配列を16進数の文字列に変換しながら連結する
                    result += string.Format("{0:X2}", bs[i]);
                }
                return result;
            }
        }

        /// <summary>
        /// MD5の大文字で値を返す
        /// </summary>
        /// <param name="str">ハッシュ化前の文字列</param>
        /// <returns>ハッシュ化した文字列</returns>
        public static string CreateMD5Hash(string baseStr)
        {
            //md5インスタンス作成
            using (var md5 = MD5.Create())
            {
                //文字列をByte型配列に変換
                byte[] dataBytes = Encoding.UTF8.GetBytes(baseStr);

                //ハッシュ値を算出
                byte[] bs = md5.ComputeHash(dataBytes);

                string result = string.Empty;

                // The 16-byte MD5 digest yields 32 characters, built the same way as the SHA-256
                // string.
                for (int i = 0; i < bs.Length; i++)
                {
                    //byte型配列を16進数の文字列に変換しながら連結する
                    result += string.Format("{0:X2}", bs[i]);
                }

                return result; // ハッシュ化した文字列
            }
        }

    }
}
