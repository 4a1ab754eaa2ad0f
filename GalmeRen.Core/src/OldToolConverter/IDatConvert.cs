/*
 * Reads typed values out of raw byte fields, where each field is either plain bytes or UTF-16
 * little-endian text, and an int code says which. Implementers supply Deserialize and the file
 * names. The default methods do the decoding: Convert16ByteArray narrows UTF-16 input to one byte
 * per character, the integer and date converters build on it, and the string converter decodes the
 * bytes directly.
 */
using System;
using System.Text;

/// <summary>
/// 旧版の設定ファイル読み込みなどのコンバートを行います。
/// 旧版アズケルからのバックアップセットのコンバートなどが目的です。
/// </summary>
namespace GalmeRen.Core.OldToolConverter
{
    public interface IDatConvert<T>
    {
        /// <summary>
        /// Any code other than 1 takes the UTF-16 branch in every converter, so CHARCODE_UNICODE
        /// only labels that branch.
        /// </summary>
        public int CHARCODE_UTF8 => 1;
        public int CHARCODE_UNICODE => 2;

        public string FileName { get; }
        public string FileNameUnicode { get; }

        public int[] M_BYTESIZE_ARRAY { get; }

        /// <summary>
        /// オブジェクトのデシリアライズ
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public T Deserialize(string filePath);


        /// <summary>
        /// バイトデータを変換(Unicodeをボンで始まるUTFコードへ)
        /// </summary>
        /// <param name="p_byte_arr"></param>
        /// <param name="p_char_code"></param>
        /// <returns></returns>
        public byte[] Convert16ByteArray(byte[] p_byte_arr, int p_char_code)
        {
            byte[] l_convert_byte_arr = null;

            int l_i = 0;

            if (CHARCODE_UTF8 == p_char_code)
            {
                l_convert_byte_arr = p_byte_arr;
            }
            else
            {
                // Keeps only the even-index bytes, which are the low byte of each UTF-16LE unit;
                // for example {0x31,0x00,0x32,0x00} becomes {0x31,0x32}, and every high byte is
                // dropped.
                l_convert_byte_arr = new byte[p_byte_arr.Length / 2];

                for (int l_j = 0; l_j < p_byte_arr.Length; l_j++)
                {
                    if ((l_j % 2) == 0)
                    {
                        l_convert_byte_arr[l_i] = p_byte_arr[l_j];
                        l_i++;
                    }
                }
            }

            return l_convert_byte_arr;
        }
        /// <summary>
        /// Int型に変換する
        /// </summary>
        /// <param name="p_byte_arr"></param>
        /// <param name="p_char_code"></param>
        /// <returns></returns>
        public int Convert16ToInt(byte[] p_byte_arr, int p_char_code)
        {
            byte[] l_convert_byte_arr = Convert16ByteArray(p_byte_arr, p_char_code);

            int l_convert_int = 0;

            // Reads the bytes as one big-endian hexadecimal number: {0x01,0x02} becomes "01-02",
            // then "0102", then 258. Four bytes with the top bit set parse as a negative
            // two's-complement value, and more than four bytes overflow.
            l_convert_int = Convert.ToInt32(BitConverter.ToString(l_convert_byte_arr).Replace("-", ""), 16);

            return l_convert_int;
        }
        /// <summary>
        /// Long型に変換する
        /// </summary>
        /// <param name="p_byte_arr"></param>
        /// <param name="p_char_code"></param>
        /// <returns></returns>
        public long Convert16ToLong(byte[] p_byte_arr, int p_char_code)
        {
            byte[] l_convert_byte_arr = Convert16ByteArray(p_byte_arr, p_char_code);

            long l_convert_long = 0;

            // Uses the same hexadecimal reading as the int version, with room for up to eight
            // bytes.
            l_convert_long = Convert.ToInt64(BitConverter.ToString(l_convert_byte_arr).Replace("-", ""), 16);

            return l_convert_long;
        }
        /// <summary>
        /// String型に変換
        /// </summary>
        /// <param name="p_byte_arr"></param>
        /// <param name="p_char_code"></param>
        /// <returns></returns>
        public string Convert16ToString(byte[] p_byte_arr, int p_char_code)
        {
            // The UTF-8 branch decodes and then normalizes to form C, so composed and decomposed
            // spellings compare equal. The other branch decodes straight as UTF-16LE without
            // Convert16ByteArray, so both bytes of each character are kept.
            string l_convert_string = "";

            // 文字コードによる変換
            if (CHARCODE_UTF8 == p_char_code)
            {
                // String型に変換する
                l_convert_string = Encoding.UTF8.GetString(p_byte_arr);
                // 正規化処理
                l_convert_string = l_convert_string.Normalize();
            }
            else
            {
                // String型に変換する
                l_convert_string = Encoding.Unicode.GetString(p_byte_arr);
            }

            return l_convert_string;
        }
        /// <summary>
        /// DateTime型に変換
        /// </summary>
        /// <param name="p_byte_arr"></param>
        /// <param name="p_char_code"></param>
        /// <returns></returns>
        public DateTime Convert16ToDateTime(byte[] p_byte_arr, int p_char_code)
        {
            DateTime l_convert_dt = new DateTime(1970, 1, 1, 0, 0, 0);

            // The field holds seconds since the Unix epoch, read through Convert16ToInt; for
            // example the bytes {0x0E,0x10} give 3600, one hour past the epoch.
            l_convert_dt = l_convert_dt.AddSeconds(Convert16ToInt(p_byte_arr, p_char_code));
            // The built value is not marked as local, so the system time zone treats it as UTC and
            // shifts it by the local offset.
            l_convert_dt = TimeZone.CurrentTimeZone.ToLocalTime(l_convert_dt);

            return l_convert_dt;
        }

    }
}
