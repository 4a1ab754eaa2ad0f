/*
 * Reads a legacy binary backup-history list into an AutoBackupHistoryListModel; the file is either
 * the single-byte variant or the Unicode variant, which has doubled field widths. Deserialize
 * chooses the character code and width multiplier from the file name and reads an entry count. For
 * each entry it then reads length-prefixed IDs, start and end times, paths, counts, totals and
 * status bytes in the order of M_BYTESIZE_ARRAY, building one AutoBackupIndividualHistoryModel.
 * All entries go into a single AutoBackupHistoryModel created before the loop, which is added to
 * the list model once afterwards. A CSV-like text row per entry is gathered alongside and written
 * to the debug log as one line.
 */
using GalmeRen.Core.Const;
using GalmeRen.Core.Models;
using GalmeRen.Core.Utils;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace GalmeRen.Core.OldToolConverter
{
    public class OldToolBackupHistoryListModelConverter : IDatConvert<AutoBackupHistoryListModel>
    {
        /// <summary>
        /// Name of the single-byte variant, matched anywhere in the path; it is not a substring of
        /// the Unicode name, because that name has U before .dat.
        /// </summary>
        public string FileName
        {
            get { return "FBSBackupHistoryList.dat"; }
        }

        public string FileNameUnicode
        {
            // Name of the Unicode variant, every field of which Deserialize reads at twice the
            // byte width.
            get { return "FBSBackupHistoryListU.dat"; }
        }

        /// <summary>
        /// Exposes the per-field widths, which Deserialize indexes by position in read order.
        /// </summary>
        public int[] M_BYTESIZE_ARRAY
        {
            get { return byteArray; }
        }

        /// <summary>
        /// Widths in bytes for the single-byte variant. Index 0 is the entry count, read once, and
        /// indexes 1 to 13 are read in this order for each entry. Length entries are the widths of
        /// length prefixes, whose values give the character count of the text after them. Unlike
        /// the status-list file, no 16-byte header comes before the count.
        /// </summary>
        private int[] byteArray =
        {
            4, // --- バックアップ一覧履歴数
            4, // --- クライアント自動バックアップID長
            4, // --- サーバ自動バックアップID長
            4, // --- 開始日時長
            4, // --- 終了日時長
            4, // --- バックアップ元フォルダパス長
            4, // --- バックアップ元ファイルID長
            1, // --- バックアップ元フォルダフラグ
            4, // --- バックアップ先ファイルID長
            4, // --- ファイル数
            8, // --- ファイル容量合計
            1, // --- ステータス
            1, // --- エラーステータス
            1  // --- 実行モード
        };

        /// <summary>
        /// Only UnauthorizedAccessException is caught: it is logged and the list model comes back
        /// with no history model. Other failures, such as a date that does not match the expected
        /// format, propagate to the caller and no model is returned.
        /// </summary>
        public AutoBackupHistoryListModel Deserialize(string filePath)
        {
            IDatConvert<AutoBackupHistoryListModel> convert = this;

            List<string> csvList = new List<string>();
            string id = "";
            AutoBackupHistoryListModel autoBackupHistoryListModel = new AutoBackupHistoryListModel();
            // Shared by every entry; it is created once so all entries of the file land in the
            // same Models list.
            AutoBackupHistoryModel autoBackupHistoryModel = new AutoBackupHistoryModel();

            int from = 0;
            int byteMultiplier = 1;

            // The Unicode name is tested second; a path matching neither name keeps from at 0 and
            // byteMultiplier at 1.
            if (filePath.Contains(FileName))
            {
                from = convert.CHARCODE_UTF8;
            }
            else if (filePath.Contains(FileNameUnicode))
            {
                from = convert.CHARCODE_UNICODE;
                // Doubles every width and length for the Unicode file; for example, the 8-byte
                // total size field is read as 16 bytes.
                byteMultiplier = 2;
            }
            try
            {
                using (FileStream fs = File.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    // The parent folder name is used as the ID when it is 32 characters long,
                    // otherwise the current local time in yyyyMMddHHmmss form; the ID only appears
                    // in the logged text.
                    id = Directory.GetParent(filePath).Name;
                    if (id.Length != 32)
                    {
                        id = DateTime.Now.ToString("yyyyMMddHHmmss");
                    }
                    if (fs != null)
                    {
                        // DAT内容を格納
                        csvList.Add("アカウントID：" + id);
                        using (BinaryReader br = new BinaryReader(fs))
                        {
                            byte[] read_bytes = null;
                            string tmp = "";
                            int dmy_byte_size = 0;
                            string str_datetime = "";

                            // バックアップ一覧履歴数
                            read_bytes = br.ReadBytes(M_BYTESIZE_ARRAY[0] * byteMultiplier);
                            // No header is skipped, because the count is the first field. A count
                            // of zero still adds one empty history model after the loop.
                            int historyCount = convert.Convert16ToInt(read_bytes, from);
                            csvList.Add("バックアップ一覧履歴数：" + historyCount);
                            csvList.Add("クライアント自動バックアップID長,クライアント自動バックアップID,サーバ自動バックアップID長,サーバ自動バックアップID,開始日時長,開始日時,終了日時長,終了日時,バックアップ元フォルダパス長,バックアップ元フォルダパス,バックアップ元ファイルID長,バックアップ元ファイルID,バックアップ元フォルダフラグ,バックアップ先ファイルID長,バックアップ先ファイルID,ファイル数,ファイル容量合計,ステータス,エラーステータス,実行モード");

                            for (int i = 0; i < historyCount; i++)
                            {
                                AutoBackupIndividualHistoryModel autoBackupIndividualHistoryModel = new AutoBackupIndividualHistoryModel();
                                // クライアント自動バックアップID長
                                read_bytes = br.ReadBytes(M_BYTESIZE_ARRAY[1] * byteMultiplier);
                                // Stored lengths count characters, so multiplying gives bytes. For
                                // example, a stored 20 reads 40 bytes from the Unicode file, and
                                // dividing back logs 20.
                                dmy_byte_size = convert.Convert16ToInt(read_bytes, from) * byteMultiplier;
                                tmp = tmp + (dmy_byte_size / byteMultiplier).ToString();
                                // クライアント自動バックアップID
                                read_bytes = br.ReadBytes(dmy_byte_size);
                                tmp = tmp + "," + convert.Convert16ToString(read_bytes, from);
                                autoBackupIndividualHistoryModel.ClientAutoBackupId = convert.Convert16ToString(read_bytes, from);
                                // サーバ自動バックアップID長
                                read_bytes = br.ReadBytes(M_BYTESIZE_ARRAY[2] * byteMultiplier);
                                dmy_byte_size = convert.Convert16ToInt(read_bytes, from) * byteMultiplier;

                                // A zero server ID length writes two empty columns, so the row
                                // keeps its column count, and AutoBackupId keeps its default.
                                if (0 < dmy_byte_size)
                                {
                                    tmp = tmp + "," + (dmy_byte_size / byteMultiplier).ToString();
                                    // サーバ自動バックアップID
                                    read_bytes = br.ReadBytes(dmy_byte_size);
                                    tmp = tmp + "," + convert.Convert16ToString(read_bytes, from);
                                    autoBackupIndividualHistoryModel.AutoBackupId = convert.Convert16ToString(read_bytes, from);
                                }
                                else
                                {
                                    // 想定していない動きだが、現在のコードから移植のため、空文字を登録
                                    tmp = tmp + ",,";
                                }
                                // 開始日時長
                                read_bytes = br.ReadBytes(M_BYTESIZE_ARRAY[3] * byteMultiplier);
                                dmy_byte_size = convert.Convert16ToInt(read_bytes, from) * byteMultiplier;
                                if (0 < dmy_byte_size)
                                {
                                    tmp = tmp + "," + (dmy_byte_size / byteMultiplier).ToString();
                                    // 開始日時
                                    read_bytes = br.ReadBytes(dmy_byte_size);
                                    str_datetime = convert.Convert16ToString(read_bytes, from);
                                    // ParseExact needs the text in exact yyyyMMddHHmmss form and
                                    // throws FormatException otherwise, which this method does not
                                    // catch; the value is taken as local time.
                                    autoBackupIndividualHistoryModel.BeginTime = DateTime.ParseExact(str_datetime, "yyyyMMddHHmmss", null, DateTimeStyles.AssumeLocal);
                                    // The same digits are rewritten for the log as a quoted
                                    // yyyy/MM/dd HH:mm:ss text by slicing at the fixed offsets 0,
                                    // 4, 6, 8, 10 and 12.
                                    str_datetime = "\"" + str_datetime.Substring(0, 4) + "/" + str_datetime.Substring(4, 2) + "/" + str_datetime.Substring(6, 2)
                                        + " " + str_datetime.Substring(8, 2) + ":" + str_datetime.Substring(10, 2) + ":" + str_datetime.Substring(12, 2) + "\"";
                                    tmp = tmp + "," + str_datetime;
                                }
                                else
                                {
                                    // Zero length gives two empty columns, and BeginTime keeps its
                                    // default.
                                    tmp = tmp + ",,";
                                }
                                // 終了日時長
                                read_bytes = br.ReadBytes(M_BYTESIZE_ARRAY[4] * byteMultiplier);
                                dmy_byte_size = convert.Convert16ToInt(read_bytes, from) * byteMultiplier;
                                if (0 < dmy_byte_size)
                                {
                                    tmp = tmp + "," + (dmy_byte_size / byteMultiplier).ToString();
                                    // 終了日時
                                    read_bytes = br.ReadBytes(dmy_byte_size);
                                    str_datetime = convert.Convert16ToString(read_bytes, from);
                                    // The end time follows the same parse and formatting rules as
                                    // the start time.
                                    autoBackupIndividualHistoryModel.EndTime = DateTime.ParseExact(str_datetime, "yyyyMMddHHmmss", null, DateTimeStyles.AssumeLocal);
                                    str_datetime = "\"" + str_datetime.Substring(0, 4) + "/" + str_datetime.Substring(4, 2) + "/" + str_datetime.Substring(6, 2)
                                        + " " + str_datetime.Substring(8, 2) + ":" + str_datetime.Substring(10, 2) + ":" + str_datetime.Substring(12, 2) + "\"";
                                    tmp = tmp + "," + str_datetime;
                                }
                                else
                                {
                                    tmp = tmp + ",,";
                                }
                                // バックアップ元フォルダパス長
                                read_bytes = br.ReadBytes(M_BYTESIZE_ARRAY[5] * byteMultiplier);
                                dmy_byte_size = convert.Convert16ToInt(read_bytes, from) * byteMultiplier;
                                tmp = tmp + "," + (dmy_byte_size / byteMultiplier).ToString();
                                // バックアップ元フォルダパス
                                read_bytes = br.ReadBytes(dmy_byte_size);
                                tmp = tmp + ",\"" + convert.Convert16ToString(read_bytes, from) + "\"";
                                // The source folder path becomes the entry's FullPath.
                                autoBackupIndividualHistoryModel.FullPath = convert.Convert16ToString(read_bytes, from);

                                // バックアップ元ファイルID長
                                read_bytes = br.ReadBytes(M_BYTESIZE_ARRAY[6] * byteMultiplier);
                                dmy_byte_size = convert.Convert16ToInt(read_bytes, from) * byteMultiplier;
                                // The source file ID is logged but not stored; its bytes are read
                                // even when the length is zero.
                                tmp = tmp + "," + (dmy_byte_size / byteMultiplier).ToString();
                                // バックアップ元ファイルID
                                read_bytes = br.ReadBytes(dmy_byte_size);
                                tmp = tmp + "," + convert.Convert16ToString(read_bytes, from);

                                // バックアップ元フォルダフラグ
                                read_bytes = br.ReadBytes(M_BYTESIZE_ARRAY[7] * byteMultiplier);
                                // The source folder flag is logged as a number only.
                                tmp = tmp + "," + convert.Convert16ToInt(read_bytes, from).ToString();

                                // バックアップ先ファイルID長
                                read_bytes = br.ReadBytes(M_BYTESIZE_ARRAY[8] * byteMultiplier);
                                dmy_byte_size = convert.Convert16ToInt(read_bytes, from) * byteMultiplier;
                                // The destination file ID is logged only; a zero length gives two
                                // empty columns.
                                if (0 < dmy_byte_size)
                                {
                                    tmp = tmp + "," + (dmy_byte_size / byteMultiplier).ToString();
                                    // バックアップ先ファイルID
                                    read_bytes = br.ReadBytes(dmy_byte_size);
                                    tmp = tmp + "," + convert.Convert16ToString(read_bytes, from);
                                }
                                else
                                {
                                    tmp = tmp + ",,";
                                }
                                // ファイル数
                                read_bytes = br.ReadBytes(M_BYTESIZE_ARRAY[9] * byteMultiplier);
                                tmp = tmp + "," + convert.Convert16ToInt(read_bytes, from).ToString();
                                // The entry's file count is stored as TotalObjectCount.
                                autoBackupIndividualHistoryModel.TotalObjectCount = convert.Convert16ToInt(read_bytes, from);

                                // ファイル容量合計
                                read_bytes = br.ReadBytes(M_BYTESIZE_ARRAY[10] * byteMultiplier);
                                tmp = tmp + "," + convert.Convert16ToLong(read_bytes, from).ToString();
                                // The 8-byte size total is stored as TotalFileSize.
                                autoBackupIndividualHistoryModel.TotalFileSize = convert.Convert16ToLong(read_bytes, from);

                                // ステータス
                                read_bytes = br.ReadBytes(M_BYTESIZE_ARRAY[11] * byteMultiplier);
                                // A numeric zero is logged as running without setting Status, so
                                // the model keeps its default. Nonzero values are matched by their
                                // text form, and unlisted codes are only logged.
                                if (convert.Convert16ToInt(read_bytes, from) != 0)
                                {
                                    switch (convert.Convert16ToString(read_bytes, from))
                                    {
                                        case "0":
                                            tmp = tmp + ",実行中";
                                            autoBackupIndividualHistoryModel.Status = BackupHistoryStatus.Running;
                                            break;
                                        case "1":
                                            tmp = tmp + ",完了";
                                            autoBackupIndividualHistoryModel.Status = BackupHistoryStatus.Completed;
                                            break;
                                        case "2":
                                            tmp = tmp + ",未完了";
                                            autoBackupIndividualHistoryModel.Status = BackupHistoryStatus.Incompleted;
                                            break;
                                        case "3":
                                            tmp = tmp + ",未実行";
                                            autoBackupIndividualHistoryModel.Status = BackupHistoryStatus.NotExecute;
                                            break;
                                        case "4":
                                            tmp = tmp + ",待機中";
                                            autoBackupIndividualHistoryModel.Status = BackupHistoryStatus.Waiting;
                                            break;
                                        case "5":
                                            tmp = tmp + ",一時停止処理中";
                                            autoBackupIndividualHistoryModel.Status = BackupHistoryStatus.Pausing;
                                            break;
                                        case "6":
                                            tmp = tmp + ",一時停止中";
                                            autoBackupIndividualHistoryModel.Status = BackupHistoryStatus.Paused;
                                            break;
                                        case "7":
                                            tmp = tmp + ",準備中";
                                            autoBackupIndividualHistoryModel.Status = BackupHistoryStatus.Preparationing;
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
                                read_bytes = br.ReadBytes(M_BYTESIZE_ARRAY[12] * byteMultiplier);
                                if (convert.Convert16ToInt(read_bytes, from) != 0)
                                {
                                    switch (convert.Convert16ToString(read_bytes, from))
                                    {
                                        case "1":
                                            tmp = tmp + ",中断";
                                            // Each listed error code sets its matching
                                            // per-category counter to 1 and records the code in
                                            // OldErrorStatus, so at most one counter is set per
                                            // entry.
                                            autoBackupIndividualHistoryModel.CancelledStatusCount = 1L;
                                            autoBackupIndividualHistoryModel.OldErrorStatus = BackupHistoryErrorStatus.Cancelled;
                                            break;
                                        case "2":
                                            tmp = tmp + ",容量不足";
                                            autoBackupIndividualHistoryModel.CapacityShortageStatusCount = 1L;
                                            autoBackupIndividualHistoryModel.OldErrorStatus = BackupHistoryErrorStatus.CapacityShortage;
                                            break;
                                        case "3":
                                            tmp = tmp + ",禁止文字検出";
                                            autoBackupIndividualHistoryModel.ProhibitedCharacterStatusCount = 1L;
                                            autoBackupIndividualHistoryModel.OldErrorStatus = BackupHistoryErrorStatus.ForbiddenCharacter;
                                            break;
                                        case "4":
                                            tmp = tmp + ",アクセス不可";
                                            autoBackupIndividualHistoryModel.NoAuthorityStatusCount = 1L;
                                            autoBackupIndividualHistoryModel.OldErrorStatus = BackupHistoryErrorStatus.NoAuthority;
                                            break;
                                        case "5":
                                            tmp = tmp + ",通信エラー";
                                            autoBackupIndividualHistoryModel.CommunicationErrorStatusCount = 1L;
                                            autoBackupIndividualHistoryModel.OldErrorStatus = BackupHistoryErrorStatus.CommunicationError;
                                            break;
                                        case "6":
                                            tmp = tmp + ",メモリ不足";
                                            autoBackupIndividualHistoryModel.MemoryShortageStatusCount = 1L;
                                            autoBackupIndividualHistoryModel.OldErrorStatus = BackupHistoryErrorStatus.MemoryShortage;
                                            break;
                                        case "7":
                                            tmp = tmp + ",設定内容不正";
                                            autoBackupIndividualHistoryModel.PreferenceFraudStatusCount = 1L;
                                            autoBackupIndividualHistoryModel.OldErrorStatus = BackupHistoryErrorStatus.PreferenceFraud;
                                            break;
                                        case "9":
                                            tmp = tmp + ",不慮の事態";
                                            autoBackupIndividualHistoryModel.UnexpectedErrorStatusCount = 1L;
                                            autoBackupIndividualHistoryModel.OldErrorStatus = BackupHistoryErrorStatus.UnexpectedError;
                                            break;
                                        // An unlisted nonzero code sets OldErrorStatus to
                                        // UnexpectedError but leaves every counter untouched,
                                        // unlike code 9, which also sets
                                        // UnexpectedErrorStatusCount.
                                        default:
                                            tmp = tmp + ",エラー未定義";
                                            autoBackupIndividualHistoryModel.OldErrorStatus = BackupHistoryErrorStatus.UnexpectedError;
                                            break;
                                    }
                                }
                                else
                                {
                                    // Zero means no error: the column is empty and neither a
                                    // counter nor OldErrorStatus is set.
                                    tmp = tmp + ",";
                                }

                                // 実行モード
                                read_bytes = br.ReadBytes(M_BYTESIZE_ARRAY[13] * byteMultiplier);
                                // Only the text 1 selects timer mode; any other value, including
                                // zero, is treated as manual.
                                if (convert.Convert16ToString(read_bytes, from).Equals("1"))
                                {
                                    tmp = tmp + ",タイマー起動";
                                    // ExecMode lives on the shared history model, so each entry
                                    // overwrites it and the last entry's mode is what remains.
                                    autoBackupHistoryModel.ExecMode = AutoBackupExecMode.Timer;
                                }
                                else
                                {
                                    tmp = tmp + ",手動起動";
                                    autoBackupHistoryModel.ExecMode = AutoBackupExecMode.Manual;
                                }

                                autoBackupHistoryModel.Models.Add(autoBackupIndividualHistoryModel);
                                csvList.Add(tmp);
                                // Resets the row so the next entry starts empty, since every field
                                // above appends to tmp.
                                tmp = "";
                            }
                            // Added once, after the loop, whether or not any entries were read.
                            autoBackupHistoryListModel.Models.Add(autoBackupHistoryModel);
                        }
                        // All rows are joined with comma-space into one debug entry, so the whole
                        // file appears on a single log line.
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

            return autoBackupHistoryListModel;
        }
    }
}
