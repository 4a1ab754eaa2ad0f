/*
 * Carries objects through the Windows clipboard and drag-and-drop data as encrypted XML. Writing
 * goes from SetToClipboard to EncryptObject, which serializes with XmlSerializer and then encrypts
 * the bytes with AES using the static key and iv. Reading goes from GetFromClipboard or
 * GetFromDroppedData to DecryptSerialize and then Decrypt. Both sides must use the same type T and
 * the same format name, because the bytes are stored under that name and the serializer is built
 * from T. The public entry points other than DecryptSerialize swallow exceptions and report
 * failure only as false or null.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Windows;
using System.Xml.Serialization;

namespace GalmeRen.Core.Utils
{
    /// <summary>
    /// クリップボードを扱うためのUtilityクラス
    /// </summary>
    public static class ClipboardUtil
    {
        /// <summary>暗号化キー（32バイト）</summary>
        private static readonly byte[] key = new byte[32];
        /// <summary>暗号化初期ベクトル（16バイト）</summary>
        private static readonly byte[] iv = new byte[16];

        /// <summary>
        /// 復号化時のバッファサイズ
        /// </summary>
        private const int DECRYPT_BUFF_SIZE = 4096;

        /// <summary>
        /// クリップボードにデータをセットする
        /// </summary>
        /// <typeparam name="T">型</typeparam>
        /// <param name="dataType">データ型</param>
        /// <param name="srcData">データ</param>
        public static bool SetToClipboard<T>(string dataType, T srcData) where T : class
        {
            // EncryptObject returns null instead of throwing when serialization or encryption
            // fails, so a null here means nothing is placed on the clipboard.
            var encrypted = EncryptObject(srcData);
            if (encrypted != null)
            {
                var dataObject = new System.Windows.DataObject();
                // autoConvert is false, so the encrypted bytes are offered only under dataType and
                // are not converted into other formats.
                dataObject.SetData(dataType, encrypted ,false);
                // Passing true for copy keeps the data on the clipboard after this application
                // exits.
                System.Windows.Clipboard.SetDataObject(dataObject, true);
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// クリップボードからデータを取得する
        /// </summary>
        /// <typeparam name="T">データ型</typeparam>
        /// <param name="format">データ型</param>
        /// <returns>データ</returns>
        public static T GetFromClipboard<T>(string format) where T : class
        {
            // This stays null on every failure path, so callers get null both when the format is
            // absent and when reading or decrypting fails.
            T? data = null;

            try
            {
                var dataObject = System.Windows.Clipboard.GetDataObject() as System.Windows.DataObject;
                if (dataObject == null || !dataObject.GetDataPresent(format)) return null;
                // If the clipboard holds something other than a byte array under this format, the
                // cast throws and the catch below turns that into a null result.
                byte[] bytes = (Byte[])dataObject.GetData(format);

                data = DecryptSerialize<T>(bytes);
            }
            catch (Exception)
            {
                // IsCollectionOperationで検知しているのでここでのログは省略する
            }

            return data;
        }

        /// <summary>
        /// ドロップされたデータからディレクトリリストを取得する
        /// </summary>
        /// <typeparam name="T">型</typeparam>
        /// <param name="data">ドロップされたデータ</param>
        /// <param name="format">データ型</param>
        /// <returns>データ</returns>
        public static T? GetFromDroppedData<T>(IDataObject data, string format) where T : class
        {
            try
            {
                // The cast assumes the dropped payload arrives as a MemoryStream; a missing value
                // or any other type throws and ends in the null return.
                var memStream = (MemoryStream)data.GetData(format)!;
                return DecryptSerialize<T?>(memStream.ToArray());
            }
            catch 
            {
                // IsCollectionOperationで検知しているのでここでのログは省略する
            }

            return null;
        }

        /// <summary>
        /// 暗号化andデシリアライズ
        /// </summary>
        /// <typeparam name="T">型</typeparam>
        /// <param name="serializedData">バイトデータ</param>
        /// <returns>データ</returns>
        public static T DecryptSerialize<T>(byte[] bytes) where T : class
        {
            // Unlike the public wrappers, this method does not catch, so a wrong key, corrupted
            // bytes or XML of another type throw to the caller.
            using (var stream = Decrypt(new MemoryStream(bytes)))
            {
                // The serializer is built from T, so T must match the type that EncryptObject
                // serialized.
                var xs = new XmlSerializer(typeof(T));
                return (T)xs.Deserialize(stream)!;
            }
        }

        /// <summary>
        /// バイト配列に変換して、暗号化する
        /// </summary>
        /// <param name="data">シリアライズ可能なオブジェクト</param>
        /// <returns>暗号化されたバイト配列</returns>
        public static byte[]? EncryptObject<T>(T data) where T : class
        {
            byte[]? encrypted = null;

            try
            {
                var xs = new XmlSerializer(typeof(T));
                using (var stream = new MemoryStream())
                {
                    xs.Serialize(stream, data);
                    encrypted = Encrypt(stream);
                }
            }
            catch
            {
                // IsCollectionOperationで検知しているのでここでのログは省略する
            }

            return encrypted;
        }

        /// <summary>
        /// バイト配列を暗号化して返す
        /// </summary>
        /// <param name="memStream">暗号化するデータ</param>
        /// <returns>暗号化されたバイト配列</returns>
        private static byte[] Encrypt(MemoryStream memStream)
        {
            var ret = new MemoryStream();
            using (var aes = Aes.Create())
            {
                using (var encryptor = aes.CreateEncryptor(key, iv))
                {
                    using (var encStream = new CryptoStream(ret, encryptor, CryptoStreamMode.Write))
                    {
                        // ToArray copies the whole buffer regardless of Position, so the stream
                        // does not need rewinding after the serializer left it at its end.
                        encStream.Write(memStream.ToArray(), 0, (int)memStream.Length);
                    }
                }
            }
            // ToArray is read after the CryptoStream is disposed, which writes the final padded
            // block; MemoryStream.ToArray still works after the stream is closed. With the default
            // CBC mode and PKCS7 padding, output is rounded up to 16-byte blocks, so 100 bytes of
            // XML become 112 and 96 bytes also become 112.
            return ret.ToArray();
        }

        /// <summary>
        /// 暗号化されたバイト配列を復号化する
        /// </summary>
        /// <param name="encryptedStream">复号化するデータ</param>
        /// <returns>復号化されたバイト配列</returns>
        private static MemoryStream Decrypt(MemoryStream encryptedStream)
        {
            var ret = new MemoryStream();
            using (var aes = Aes.Create())
            {
                using (var decryptor = aes.CreateDecryptor(key, iv))
                {
                    using (var encStream = new CryptoStream(encryptedStream, decryptor, CryptoStreamMode.Read))
                    {
                        var buff = new byte[DECRYPT_BUFF_SIZE];
                        int size;
                        // This reads in 4096-byte chunks until Read returns 0. Padding is checked
                        // at the end of the stream, so a wrong key or damaged data throws a
                        // CryptographicException here.
                        while ((size = encStream.Read(buff, 0, DECRYPT_BUFF_SIZE)) > 0)
                        {
                            ret.Write(buff, 0, size);
                        }
                    }
                }
            }
            // Rewinding is required because the copy loop leaves the position at the end; without
            // it the XmlSerializer in DecryptSerialize would read nothing and fail.
            ret.Seek(0, SeekOrigin.Begin);
            return ret;
        }
    }
}
