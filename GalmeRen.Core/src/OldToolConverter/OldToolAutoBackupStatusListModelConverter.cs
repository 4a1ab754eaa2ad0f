/*
 * Reads a legacy binary backup-status list into an AutoBackupStatusListModel, with one
 * AutoBackupStatusModel per stored file or folder; the file is either the single-byte variant or
 * the Unicode variant, which has doubled field widths. Deserialize picks the character code and a
 * width multiplier from the file name and skips a 16-byte header. It then reads a record count and
 * walks each record's fixed-width and length-prefixed fields in the order given by
 * M_BYTESIZE_ARRAY. Alongside, it builds CSV-like text rows that end up in the debug log as one
 * line. CheckVersion is separate from Deserialize: it opens the file itself, reads the same
 * 16-byte header and throws when the version digits in it fall below CHECK_VERSION.
 */
using GalmeRen.Core.Const;
using GalmeRen.Core.Models;
using GalmeRen.Core.Utils;
using GalmeRen.Exceptions;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace GalmeRen.Core.OldToolConverter
{
    public class OldToolAutoBackupStatusListModelConverter : IDatConvert<AutoBackupStatusListModel>
    {
        // チェック用バージョン
        public const int CHECK_VERSION = 4200;

        public string FileName
        {
            // Name of the single-byte variant. Deserialize matches it anywhere in the path with
            // Contains, and it is not a substring of the Unicode name, because that name has U
            // before .dat.
            get { return "FBSBackupHistoryFileList.dat"; }
        }

        public string FileNameUnicode
        {
            // Name of the Unicode variant, every field of which Deserialize reads at twice the
            // byte width.
            get { return "FBSBackupHistoryFileListU.dat"; }
        }

        /// <summary>
        /// Exposes the per-field widths; Deserialize indexes it by position, so its order must
        /// match the order in which fields appear in each record.
        /// </summary>
        public int[] M_BYTESIZE_ARRAY
        {
            get { return _ByteSizeArray; }
        }

        /// <summary>
        /// Widths in bytes for the single-byte variant. Index 0 is the record count, read once
        /// before the loop, and indexes 1 to 13 are read in this order for every record. A length
        /// entry gives the width of a length prefix, not of the text that follows it.
        /// </summary>
        private readonly int[] _ByteSizeArray =
        {
            4, // --- フォルダ／ファイル数
            4, // --- ファイルID長
            4, // --- ファイルパス長
            4, // --- ファイル名長
            8, // --- ファイルサイズ
            1, // --- フォルダフラグ
            4, // --- 最終アクセス時間
            4, // --- 最終更新時間
            1, // --- 隠しファイルフラグ
            4, // --- ファイル相対パス長
            4, // --- （バックアップ先）ファイル相対パス長
            1, // --- バックアップ対象フラグ
            1, // --- ステータス
            1  // --- エラーステータス
        };

        /// <summary>
        /// Returns a model whose Models list holds every record decoded by the loop. If the file
        /// cannot be accessed, the UnauthorizedAccessException is logged and the model comes back
        /// with no records; any other exception is not caught here and reaches the caller.
        /// </summary>
        public AutoBackupStatusListModel Deserialize(string filePath)
        {
            // The character-code constants and the Convert16To helpers are reached through this
            // interface-typed reference.
            IDatConvert<AutoBackupStatusListModel> convert = this;

            List<string> csvList = new List<string>();
            string id = "";
            int from = 0;
            int byteMultiplier = 1;
            AutoBackupStatusListModel autoBackupStatusListModel = new AutoBackupStatusListModel();

            // The Unicode name is tested second; a path matching neither name leaves from at 0 and
            // byteMultiplier at 1.
            if (filePath.Contains(FileName))
            {
                from = convert.CHARCODE_UTF8;
            }
            else if (filePath.Contains(FileNameUnicode))
            {
                from = convert.CHARCODE_UNICODE;
                // Every width and length is doubled for the Unicode file; for example, the 4-byte
                // count field is read as 8 bytes.
                byteMultiplier = 2;
            }
            try
            {
                using (FileStream fs = File.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    // The parent folder name serves as the backup ID when it is 32 characters
                    // long. Otherwise the current local time in yyyyMMddHHmmss form is used.
                    // Either way, the ID only appears in the logged text.
                    id = Directory.GetParent(filePath).Name;
                    if (id.Length != 32)
                    {
                        id = DateTime.Now.ToString("yyyyMMddHHmmss");
                    }
                    if (fs != null)
                    {
                        // DAT内容を格納
                        csvList.Add("バックアップID：" + id);
                        using (BinaryReader br = new BinaryReader(fs))
                        {
                            byte[] read_bytes = null;
                            int dmy_byte_size = 0;
                            string tmp = "";

                            // 最終更新日時
                            read_bytes = br.ReadBytes(16);
                            // The 16-byte header is decoded as UTF-16 but not used further; the
                            // read is still needed because it moves the stream to the record
                            // count.
                            string str_val = System.Text.Encoding.Unicode.GetString(read_bytes);

                            // ファイルフォルダ数
                            read_bytes = br.ReadBytes(M_BYTESIZE_ARRAY[0] * byteMultiplier);
                            // The count drives the record loop; a zero count yields a model with
                            // no records.
                            int backupCount = convert.Convert16ToInt(read_bytes, from);
                            csvList.Add("フォルダ／ファイル数：" + backupCount);

                            // Column titles for the logged rows; each record appends its columns
                            // to tmp in this order.
                            csvList.Add("ファイルIDの長さ,ファイルID,ファイルパスの長さ,ファイルパス,ファイル名の長さ,ファイル名,ファイルサイズ,フォルダフラグ,最終アクセス日時,最終更新日時,隠しファイルフラグ,ファイル相対パスの長さ,ファイル相対パス,バックアップ先相対パスの長さ,バックアップ先相対パス,バックアップ対象フラグ,ステータス,エラーステータス");

                            for (int i = 0; i < backupCount; i++)
                            {
                                AutoBackupStatusModel autoBackupStatusModel = new AutoBackupStatusModel();

                                // A new GUID is made for each record, so converting the same file
                                // twice gives different RecordId values.
                                autoBackupStatusModel.RecordId = Guid.NewGuid();
                                // ファイルID長
                                read_bytes = br.ReadBytes(M_BYTESIZE_ARRAY[1] * byteMultiplier);
                                // The stored length counts characters, so it is multiplied to get
                                // bytes; for example, a stored 16 in the Unicode file reads 32
                                // bytes.
                                dmy_byte_size = convert.Convert16ToInt(read_bytes, from) * byteMultiplier;
                                // With a zero ID length no ID bytes are read and ObjectId keeps
                                // its default.
                                if (0 < dmy_byte_size)
                                {
                                    tmp = tmp + dmy_byte_size.ToString();
                                    // ファイルID
                                    read_bytes = br.ReadBytes(dmy_byte_size);
                                    tmp = tmp + "," + convert.Convert16ToString(read_bytes, from);
                                    autoBackupStatusModel.ObjectId = convert.Convert16ToString(read_bytes, from);
                                }
                                else
                                {
                                    tmp = tmp + ",";
                                }
                                // ファイルパス長
                                read_bytes = br.ReadBytes(M_BYTESIZE_ARRAY[2] * byteMultiplier);
                                dmy_byte_size = convert.Convert16ToInt(read_bytes, from) * byteMultiplier;
                                // Dividing back by the multiplier logs the character count, so 32
                                // bytes in the Unicode file log as 16.
                                tmp = tmp + "," + (dmy_byte_size / byteMultiplier).ToString();
                                // ファイルパス
                                read_bytes = br.ReadBytes(dmy_byte_size);
                                tmp = tmp + ",\"" + convert.Convert16ToString(read_bytes, from) + "\"";
                                autoBackupStatusModel.FullPath = convert.Convert16ToString(read_bytes, from);

                                // ファイル名長
                                read_bytes = br.ReadBytes(M_BYTESIZE_ARRAY[3] * byteMultiplier);
                                // The file name is logged but not stored in the model.
                                dmy_byte_size = convert.Convert16ToInt(read_bytes, from) * byteMultiplier;
                                tmp = tmp + "," + (dmy_byte_size / byteMultiplier).ToString();
                                // ファイル名
                                read_bytes = br.ReadBytes(dmy_byte_size);
                                tmp = tmp + ",\"" + convert.Convert16ToString(read_bytes, from) + "\"";

                                // ファイルサイズ
                                read_bytes = br.ReadBytes(M_BYTESIZE_ARRAY[4] * byteMultiplier);
                                // The 8-byte size goes both to the row and to FileSize.
                                tmp = tmp + "," + convert.Convert16ToLong(read_bytes, from).ToString();
                                autoBackupStatusModel.FileSize = convert.Convert16ToLong(read_bytes, from);

                                // フォルダフラグ
                                read_bytes = br.ReadBytes(M_BYTESIZE_ARRAY[5] * byteMultiplier);
                                // The folder flag is logged only.
                                tmp = tmp + "," + convert.Convert16ToString(read_bytes, from);

                                // 最終アクセス時間
                                read_bytes = br.ReadBytes(M_BYTESIZE_ARRAY[6] * byteMultiplier);
                                // The last access time is logged only.
                                tmp = tmp + "," + convert.Convert16ToDateTime(read_bytes, from).ToString();

                                // 最終更新時間
                                read_bytes = br.ReadBytes(M_BYTESIZE_ARRAY[7] * byteMultiplier);
                                // LastUpdatedUnixTime is whole seconds since the Unix epoch,
                                // truncated by the cast. The DateTime from Convert16ToDateTime is
                                // subtracted as it is, with no time-zone adjustment here; a value
                                // one day after the epoch gives 86400.
                                long val = (long)convert.Convert16ToDateTime(read_bytes, from).Subtract(new DateTime(1970, 1, 1)).TotalSeconds;
                                autoBackupStatusModel.LastUpdatedUnixTime = val;
                                tmp = tmp + "," + convert.Convert16ToDateTime(read_bytes, from).ToString();

                                // 隠しファイルフラグ
                                read_bytes = br.ReadBytes(M_BYTESIZE_ARRAY[8] * byteMultiplier);
                                // The hidden flag is logged only.
                                tmp = tmp + "," + convert.Convert16ToString(read_bytes, from);

                                // ファイル相対パス長
                                read_bytes = br.ReadBytes(M_BYTESIZE_ARRAY[9] * byteMultiplier);
                                // This relative path, and the backup-destination relative path
                                // that follows it, are logged but not stored in the model.
                                dmy_byte_size = convert.Convert16ToInt(read_bytes, from) * byteMultiplier;
                                tmp = tmp + "," + (dmy_byte_size / byteMultiplier).ToString();
                                // ファイル相対パス
                                read_bytes = br.ReadBytes(dmy_byte_size);
                                tmp = tmp + ",\"" + convert.Convert16ToString(read_bytes, from) + "\"";

                                // （バックアップ先）ファイル相対パス長
                                read_bytes = br.ReadBytes(M_BYTESIZE_ARRAY[10] * byteMultiplier);
                                dmy_byte_size = convert.Convert16ToInt(read_bytes, from) * byteMultiplier;
                                tmp = tmp + "," + (dmy_byte_size / byteMultiplier).ToString();
                                // （バックアップ先）ファイル相対パス
                                read_bytes = br.ReadBytes(dmy_byte_size);
                                tmp = tmp + ",\"" + convert.Convert16ToString(read_bytes, from) + "\"";

                                // バックアップ対象フラグ
                                read_bytes = br.ReadBytes(M_BYTESIZE_ARRAY[11] * byteMultiplier);
                                // The backup-target flag is logged only.
                                tmp = tmp + "," + convert.Convert16ToString(read_bytes, from);

                                // ステータス
                                read_bytes = br.ReadBytes(M_BYTESIZE_ARRAY[12] * byteMultiplier);
                                // A numeric zero is logged as in progress and leaves Status at its
                                // default. Nonzero values are matched by their text form.
                                if (convert.Convert16ToInt(read_bytes, from) != 0)
                                {
                                    switch (convert.Convert16ToString(read_bytes, from))
                                    {
                                        case "1":
                                            tmp = tmp + ",完了";
                                            autoBackupStatusModel.Status = BackupDetailStatus.Complete;
                                            break;
                                        case "2":
                                            tmp = tmp + ",未完了";
                                            autoBackupStatusModel.Status = BackupDetailStatus.Incomplete;
                                            break;
                                        case "3":
                                            // Code 3 is only logged and Status keeps its default,
                                            // as it does for unlisted codes.
                                            tmp = tmp + ",対象外";
                                            break;
                                        case "4":
                                            tmp = tmp + ",差分なし";
                                            autoBackupStatusModel.Status = BackupDetailStatus.NoDifference;
                                            break;
                                        case "5":
                                            tmp = tmp + ",未実行";
                                            autoBackupStatusModel.Status = BackupDetailStatus.Unexecuted;
                                            break;
                                        default:
                                            tmp = tmp + ",ステータス未定義";
                                            break;
                                    }
                                }
                                else
                                {
                                    // 中身が０なので
                                    tmp = tmp + ",実行中";
                                }

                                // エラーステータス
                                read_bytes = br.ReadBytes(M_BYTESIZE_ARRAY[13] * byteMultiplier);
                                // Zero means no error: the column is left empty and ErrorStatus
                                // keeps its default.
                                if (convert.Convert16ToInt(read_bytes, from) != 0)
                                {
                                    switch (convert.Convert16ToString(read_bytes, from))
                                    {
                                        case "1":
                                            tmp = tmp + ",中断";
                                            autoBackupStatusModel.ErrorStatus = BackupDetailErrorStatus.Cancel;
                                            break;
                                        case "2":
                                            tmp = tmp + ",容量不足";
                                            autoBackupStatusModel.ErrorStatus = BackupDetailErrorStatus.CapacityShortage;
                                            break;
                                        case "3":
                                            tmp = tmp + ",禁止文字検出";
                                            autoBackupStatusModel.ErrorStatus = BackupDetailErrorStatus.ProhibitedCharacters;
                                            break;
                                        case "4":
                                            tmp = tmp + ",アクセス不可";
                                            autoBackupStatusModel.ErrorStatus = BackupDetailErrorStatus.NoAuthority;
                                            break;
                                        case "5":
                                            tmp = tmp + ",通信エラー";
                                            autoBackupStatusModel.ErrorStatus = BackupDetailErrorStatus.CommunicationError;
                                            break;
                                        case "6":
                                            tmp = tmp + ",メモリ不足";
                                            autoBackupStatusModel.ErrorStatus = BackupDetailErrorStatus.OutOfMemory;
                                            break;
                                        // Code 9 and any unlisted nonzero code both map to ETC;
                                        // they differ only in the logged text.
                                        case "9":
                                            tmp = tmp + ",不慮の事態";
                                            autoBackupStatusModel.ErrorStatus = BackupDetailErrorStatus.ETC;
                                            break;
                                        default:
                                            tmp = tmp + ",エラー未定義";
                                            autoBackupStatusModel.ErrorStatus = BackupDetailErrorStatus.ETC;
                                            break;
                                    }
                                }
                                else
                                {
                                    tmp = tmp + ",";
                                }

                                csvList.Add(tmp);
                                // Resets the row so the next record starts empty, since every
                                // field above appends to tmp.
                                tmp = "";
                                autoBackupStatusListModel.Models.Add(autoBackupStatusModel);
                            }
                        }
                        // All rows are joined with comma-space into one debug entry, so the whole
                        // file's contents appear on a single log line.
                        string bufferCSV = string.Join(", ", csvList.ToArray());
                        LogSingleton.Instance.Debug(bufferCSV);
                    }
                }
            }
            catch (System.UnauthorizedAccessException ex)
            {
                LogSingleton.Instance.Error(ex);
                LogSingleton.Instance.Debug("ファイルにアクセス権がないため、変換できません。");

            }

            return autoBackupStatusListModel;
        }

        /// <summary>
        /// Reads the first 16 bytes as UTF-16, keeps only the digits, and throws
        /// CannotConvertFromOldToolException when they form a number below CHECK_VERSION. Every
        /// exception, including that one and any from opening the file, is logged and then
        /// rethrown.
        /// </summary>
        public void CheckVersion(string filePath)
        {
            try
            {
                using (FileStream fs = File.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    if (fs != null)
                    {
                        using (BinaryReader br = new BinaryReader(fs))
                        {
                            byte[] read_bytes = br.ReadBytes(16);

                            // バージョン部分文字列抽出
                            string str_version = System.Text.Encoding.Unicode.GetString(read_bytes);
                            // バージョン文字列から数字だけ取り出す
                            string version = Regex.Replace(str_version, "[^0-9]", "");
                            int num_ver = 0;
                            // If there are no digits, or the number does not fit in an int,
                            // TryParse leaves num_ver at 0, so the file is rejected.
                            int.TryParse(version, out num_ver);
                            if (num_ver < CHECK_VERSION)
                            {
                                throw new CannotConvertFromOldToolException();
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                LogSingleton.Instance.Error(e);
                // Rethrowing with throw; keeps the original stack trace after logging.
                throw;
            }
        }
    }
}
