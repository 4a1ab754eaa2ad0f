/*
 * Reads a binary backup settings file field by field into a BackupSettingModel and logs what it
 * found. The file name picks the character code and a unit width of one or two bytes. Each fixed
 * field is read as its M_BYTESIZE_ARRAY unit count times that width, and text fields carry a
 * length prefix counted in characters. Fields must be read in exactly this order, since nothing
 * records offsets and every read starts where the previous one ended. Only an access-denied error
 * is caught; other open or parse errors leave the method by exception.
 */
using GalmeRen.Core.Const;
using GalmeRen.Core.Models;
using GalmeRen.Core.Utils;
using System;
using System.Collections.Generic;
using System.IO;
using System.Globalization;

namespace GalmeRen.Core.OldToolConverter;

public class OldToolBackupSettingsConverter : IDatConvert<BackupSettingModel>
{
    /// <summary>
    /// FBSバックアップ設定ファイル読込処理
    /// </summary>
    /// <param name="filePath">FBSバックアップ設定ファイルパス</param>
    /// <returns></returns>
    public BackupSettingModel Deserialize(string filePath)
    {

        #region "初期値設定"
        // Character-code constants and the Convert16To* helpers are reached through this
        // IDatConvert-typed reference.
        IDatConvert<BackupSettingModel> converter = this;
        List<string> logList = new List<string>();
        string sourceObjectId = "";
        // If the path contains neither file name, t stays 0 and byteSize stays 1, so every field
        // is read at one byte per unit.
        int t = 0;
        // Multiplier for every read length: in the Unicode file a one-unit flag takes 2 bytes and
        // a four-unit number takes 8.
        int byteSize = 1;
        // Returned as is on access denial, and any field whose stored value is not recognised
        // keeps whatever this new model holds.
        var result = new BackupSettingModel();

        //「utf8」「utf16」判別処理
        if (filePath.Contains(FileName))
        {
            t = converter.CHARCODE_UTF8;
        }
        else if (filePath.Contains(FileNameUnicode))
        {
            t = converter.CHARCODE_UNICODE;   
            byteSize = 2;
        }
        #endregion
        // Only UnauthorizedAccessException is handled here; a missing file or a badly formed date
        // string throws out of Deserialize.
        try
        {
            // FileShare.ReadWrite lets the file be opened even while another process holds it open
            // for writing.
            using (FileStream fs = File.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                sourceObjectId = Directory.GetParent(filePath).Name;
                //フォルダ名が32桁でない場合は現在日時で代用
                if(sourceObjectId.Length != 32)
                {
                    sourceObjectId =  DateTime.Now.ToString("yyyyMMddHHmmss");
                }

                int backupFlg = 0;

                if (fs != null)
                {
                    //データ格納用 
                    string abFlg = "";                              //自動バックアップフラグ
                    string fbtFlg = "";                             //バックアップ実行タイミング
                    string effFlg = "";                             //隠しファイルバックアップ
                    string unexcFlg = "";                           //差分比較アップロードフラグ
                    string unexcDelFlg = "";                        //差分比較データ削除フラグ
                   
                    string str = "";
                    string weekStr = "";
                    string strTime = "";
                    string lengthList = "";
                    int len = 0;
                    int t1Hh = 0;
                    int t2Hh = 0;
                    int t3Hh = 0;
                    int t1Dd, t2Dd, t3Dd;
                    byte[]? buf = null;     //byte配列
                    // Every field below is consumed sequentially from this reader, so a skipped or
                    // extra read shifts all later fields.
                    BinaryReader brFile = new BinaryReader(fs);
                    
                    
                    try
                    {

                        #region "①．自動バックアップフラグ"
                        //1ファイルあたりのサイズ 1byteずつ
                        buf = brFile.ReadBytes(M_BYTESIZE_ARRAY[0] * byteSize);
                        // Flags are compared as the strings 0 and 1; any other text leaves
                        // IsEnableAutoBackup unchanged and is logged raw.
                        abFlg = converter.Convert16ToString(buf, t);
                        if (abFlg == "0")
                        {
                            abFlg = "OFF";
                            result.IsEnableAutoBackup = false;
                        }
                        else if (abFlg == "1")
                        {
                            abFlg = "ON";
                            result.IsEnableAutoBackup = true;
                        }
                        logList.Add("自動バックアップフラグ：" + abFlg);
                        #endregion

                        #region "②．バックアップ実行タイミング"
                        //1ファイルあたりのサイズ 1byteずつ
                        buf = brFile.ReadBytes(M_BYTESIZE_ARRAY[1] * byteSize);

                        // The code is replaced by its label text, and block ③ tests those labels,
                        // so changing the label strings here changes which day bytes are read.
                        fbtFlg = converter.Convert16ToString(buf, t);
                        if (fbtFlg == "1")
                        {
                            fbtFlg = "毎日実行する";
                            result.AutoBackupTiming = AutoBackupTiming.Daily;
                        }
                        else if (fbtFlg == "2")
                        {
                            fbtFlg = "曜日を指定して実行する";
                            result.AutoBackupTiming = AutoBackupTiming.SpecifyTheDayOfWeek;
                        }
                        logList.Add("バックアップタイミング：" + fbtFlg);

                        #endregion

                        #region "③．月～日のバックアップ実行フラグ"
                        // Both branches consume seven units; the daily case discards them, while
                        // the weekday case reads them one by one. If the timing was neither 1 nor
                        // 2, no bytes are read here.
                        if (fbtFlg == "毎日実行する")
                        {
                            buf = brFile.ReadBytes(7 * byteSize);
                        }
                        else if (fbtFlg == "曜日を指定して実行する")
                        {
                            // Indexes 0 through 6 map Monday through Sunday into
                            // IsEnableBackupTimingOnWeekList, which must already hold seven
                            // entries for the indexed assignments to succeed. M_BYTESIZE_ARRAY
                            // entries 0 to 6 are all 1, so each day is one unit.
                            for (int i = 0; i <= 6; i++)
                            {
                                //1ファイルあたりのサイズ 1byteずつ
                                buf = brFile.ReadBytes(M_BYTESIZE_ARRAY[i] * byteSize);
                                weekStr = converter.Convert16ToString(buf, t);
                                switch (i)
                                {
                                    case 0:
                                        str = "月曜";
                                        break;
                                    case 1:
                                        str = "火曜";
                                        break;
                                    case 2:
                                        str = "水曜";
                                        break;
                                    case 3:
                                        str = "木曜";
                                        break;
                                    case 4:
                                        str = "金曜";
                                        break;
                                    case 5:
                                        str = "土曜";
                                        break;
                                    case 6:
                                        str = "日曜";
                                        break;
                                }

                                if (weekStr == "0")
                                {
                                    weekStr = "OFF";
                                    result.IsEnableBackupTimingOnWeekList[i] = false;
                                }
                                else if (weekStr == "1")
                                {
                                    weekStr = "ON";
                                    result.IsEnableBackupTimingOnWeekList[i] = true;
                                }
                                logList.Add("自動バックアップフラグ(" + str + ")：" + weekStr);
                                backupFlg += 1;
                            }
                        }
                        #endregion

                        #region "④．バックアップ実行時間①"

                        //1ファイルあたりのサイズ 4byteずつ
                        buf = brFile.ReadBytes(M_BYTESIZE_ARRAY[9] * byteSize);
                        // Hour and minute are two four-unit numbers read back to back; t1Dd holds
                        // the minute value, as its log label and TimeSpan position show.
                        t1Hh = converter.Convert16ToInt(buf, t);
                        //1ファイルあたりのサイズ 4byteずつ
                        buf = brFile.ReadBytes(M_BYTESIZE_ARRAY[10] * byteSize);
                        t1Dd = converter.Convert16ToInt(buf, t);
                        // An hour of 99 marks the time as unset and BackupTimingTime is left
                        // untouched; otherwise, for example, 13 and 30 become a TimeSpan of
                        // 13:30:00.
                        if (t1Hh == 99)
                        {
                            logList.Add("バックアップ実行時間①：未指定");

                        }
                        else
                        {
                            logList.Add("バックアップ実行時間①：" + t1Hh.ToString() + "時" + t1Dd.ToString() + "分");
                            result.BackupTimingTime = new TimeSpan(t1Hh, t1Dd, 0);
                        }

                        #endregion

                        #region "⑤．バックアップ実行時間②"

                        //1ファイルあたりのサイズ 4byteずつ
                        buf = brFile.ReadBytes(M_BYTESIZE_ARRAY[11] * byteSize);
                        // Times ② and ③ go only to the log, but their bytes must still be read so
                        // that the hidden-file flag starts at the right position.
                        t2Hh = converter.Convert16ToInt(buf, t);
                        //1ファイルあたりのサイズ 4byteずつ
                        buf = brFile.ReadBytes(M_BYTESIZE_ARRAY[12] * byteSize);
                        t2Dd = converter.Convert16ToInt(buf, t);
                        if (t2Hh == 99)
                        {
                            logList.Add("バックアップ実行時間②：未指定");
                        }
                        else
                        {
                            logList.Add("バックアップ実行時間②：" + t2Hh.ToString() + "時" + t2Dd.ToString() + "分");
                        }

                        #endregion

                        #region "⑥．バックアップ実行時間③"

                        //1ファイルあたりのサイズ 4byteずつ
                        buf = brFile.ReadBytes(M_BYTESIZE_ARRAY[13] * byteSize);
                        t3Hh = converter.Convert16ToInt(buf, t);
                        //1ファイルあたりのサイズ 4byteずつ
                        buf = brFile.ReadBytes(M_BYTESIZE_ARRAY[14] * byteSize);
                        t3Dd = converter.Convert16ToInt(buf, t);
                        if (t3Hh == 99)
                        {
                            logList.Add("バックアップ実行時間③：未指定");
                        }
                        else
                        {
                            logList.Add("バックアップ実行時間③：" + t3Hh.ToString() + "時" + t3Dd.ToString() + "分");
                        }

                        #endregion

                        #region "⑦．隠しファイルバックアップ"

                        //1ファイルあたりのサイズ 1byteずつ
                        buf = brFile.ReadBytes(M_BYTESIZE_ARRAY[15] * byteSize);
                        // Same 0/1 mapping as the other flags, here for including hidden files and
                        // folders.
                        effFlg = converter.Convert16ToString(buf, t);
                        if (effFlg == "0")
                        {
                            effFlg = "OFF";
                            result.CanBackupHideFileSystemObject = false;
                        }
                        else if (effFlg == "1")
                        {
                            effFlg = "ON";
                            result.CanBackupHideFileSystemObject = true;
                        }
                        logList.Add("隠しフォルダ/ファイルバックアップフラグ：" + effFlg);

                        #endregion

                        #region "⑧．バックアップ先フォルダID"

                        //1ファイルあたりのサイズ 4byteずつ
                        buf = brFile.ReadBytes(M_BYTESIZE_ARRAY[16] * byteSize);
                        // The prefix counts characters, so it is scaled by byteSize into bytes: a
                        // 32-character ID in the Unicode file reads 64 bytes. The log divides it
                        // back to the character count.
                        len = converter.Convert16ToInt(buf, t) * byteSize;
                        logList.Add("バックアップ先フォルダID長：" + (len / byteSize).ToString());
                        //フォルダID読込
                        buf = brFile.ReadBytes(len);
                        logList.Add("バックアップ先フォルダID：" + converter.Convert16ToString(buf, t));
                        result.BackupDestObjectId = converter.Convert16ToString(buf, t);

                        #endregion

                        #region "⑨．バックアップ対象フォルダ数"

                        //1ファイルあたりのサイズ 4byteずつ
                        buf = brFile.ReadBytes(M_BYTESIZE_ARRAY[17] * byteSize);
                        // t1Hh is reused here as the number of source folder records that follow;
                        // zero or a negative value skips the loop.
                        t1Hh = converter.Convert16ToInt(buf, t);
                        logList.Add("バックアップ元フォルダ数：" + t1Hh.ToString());
                        logList.Add("フォルダパス長,フォルダパス,追加日時長,追加日時");
                        // Each record is path length and path, timestamp length and timestamp,
                        // then size length and size, always in that order.
                        for (int i = 0; i < t1Hh; i++)
                        {
                            var bkSrcFloderInfo = new BackupSourceModel();

                            #region "⑨-1．バックアップフォルダ名称：4byte×フォルダ数"

                            //1ファイルあたりのサイズ 4byteずつ
                            buf = brFile.ReadBytes(M_BYTESIZE_ARRAY[18] * byteSize);
                            // lengthList gathers one log row per folder: path length, quoted path,
                            // timestamp length and formatted timestamp.
                            len = converter.Convert16ToInt(buf, t) * byteSize;
                            lengthList += (len / byteSize).ToString();
                            //フォルダ名称を読込
                            buf = brFile.ReadBytes(len);
                            lengthList = lengthList + ",\"" + converter.Convert16ToString(buf, t) + "\"";
                            bkSrcFloderInfo.BackupSourceFolderFullPath = converter.Convert16ToString(buf, t);
                            // NetworkDrivePhysicalPath is filled through
                            // NetworkDriveUtil.GetUniversalName on the drive root only when
                            // DriveInfo reports the drive named by NetworkDriveDriveLetter as a
                            // network drive; otherwise it is the empty string.
                            bkSrcFloderInfo.NetworkDrivePhysicalPath = new DriveInfo(bkSrcFloderInfo.NetworkDriveDriveLetter.ToLower()).DriveType == DriveType.Network ? NetworkDriveUtil.GetUniversalName(bkSrcFloderInfo.NetworkDriveDriveLetter + ":\\") : string.Empty;

                            #endregion

                            #region "⑨-2．バックアップフォルダ追加日時：4byte×フォルダ数"

                            //1ファイルあたりのサイズ 4byteずつ
                            buf = brFile.ReadBytes(M_BYTESIZE_ARRAY[19] * byteSize);
                            len = converter.Convert16ToInt(buf, t) * byteSize;
                            lengthList = lengthList + "," + (len / byteSize).ToString();
                            //追加日時を読込
                            buf = brFile.ReadBytes(len);
                            strTime = converter.Convert16ToString(buf, t);
                            // The stored timestamp is expected as at least fourteen digits in
                            // year, month, day, hour, minute, second order; it is split at offsets
                            // 0, 4, 6, 8, 10 and 12 into slash and colon form. A shorter string
                            // makes Substring throw.
                            strTime = strTime.Substring(0, 4) + "/" + strTime.Substring(4, 2) + "/" + strTime.Substring(6, 2) + " " + strTime.Substring(8, 2) + ":" + strTime.Substring(10, 2) + ":" + strTime.Substring(12, 2);

                            // InvariantCulture keeps the parse independent of the machine's
                            // regional settings; text that is not a valid date throws
                            // FormatException, which is not caught.
                            bkSrcFloderInfo.CreatedAt = DateTime.ParseExact(format: "yyyy/MM/dd HH:mm:ss", s: strTime, provider: CultureInfo.InvariantCulture);

                            lengthList = lengthList + "," + strTime;

                            #endregion

                            #region "⑨-3．バックアップフォルダサイズ：4byte×フォルダ数"

                            //1ファイルあたりのサイズ 4byteずつ
                            buf = brFile.ReadBytes(M_BYTESIZE_ARRAY[20] * byteSize);
                            // The folder size is not kept, but its length-prefixed bytes are read
                            // to move past it to the next record.
                            len = converter.Convert16ToInt(buf, t) * byteSize;
                            //フォルダサイズを読み飛ばし
                            buf = brFile.ReadBytes(len);
                            logList.Add(lengthList);
                            result.BackupSourceList.Add(bkSrcFloderInfo);
                            // Cleared after logging so the next folder's row starts empty.
                            lengthList = "";
                            #endregion
                        }

                        #endregion

                        #region "⑩．差分比較アップロードフラグ"
                        //1ファイルあたりのサイズ 1byteずつ
                        buf = brFile.ReadBytes(M_BYTESIZE_ARRAY[21] * byteSize);
                        // Same 0/1 rule as the other flags, here setting
                        // IsEnableDiffCompareUpload.
                        unexcFlg = converter.Convert16ToString(buf, t);
                        if (unexcFlg == "0")
                        {
                            unexcFlg = "OFF";
                            result.IsEnableDiffCompareUpload = false;
                        }
                        else if (unexcFlg == "1")
                        {
                            unexcFlg = "ON";
                            result.IsEnableDiffCompareUpload = true;
                        }
                        logList.Add("差分比較アップロードフラグ：" + unexcFlg);
                        #endregion

                        #region "⑪．差分比較データ削除フラグ"
                        //1ファイルあたりのサイズ 1byteずつ
                        buf = brFile.ReadBytes(M_BYTESIZE_ARRAY[22] * byteSize);
                        unexcDelFlg = converter.Convert16ToString(buf, t);
                        if (unexcDelFlg == "0")
                        {
                            unexcDelFlg = "OFF";
                            result.IsEnableDiffCompareDelete = false;
                        }
                        else if (unexcDelFlg == "1")
                        {
                            unexcDelFlg = "ON";
                            result.IsEnableDiffCompareDelete = true;
                        }
                        logList.Add("差分比較削除フラグ：" + unexcDelFlg);
                        #endregion

                        #region "⑫．差分比較削除タイミング"

                        //1ファイルあたりのサイズ 1byteずつ
                        buf = brFile.ReadBytes(M_BYTESIZE_ARRAY[23] * byteSize);
                        // 0 selects deletion at each auto backup and 1 monthly; any other value
                        // leaves DiffDeleteTiming as the model holds it.
                        string dt = converter.Convert16ToString(buf, t);

                        if (dt == "0")
                        {
                            dt = "自動バックアップごと";
                            result.DiffDeleteTiming = DiffDeleteTimingMode.AutoBackup;
                        }
                        else if (dt == "1")
                        {
                            dt = "月ごと";
                            result.DiffDeleteTiming = DiffDeleteTimingMode.Monthly;
                        }
                        logList.Add("差分比較削除タイミング：" + dt);

                        #endregion
                    }
                    finally
                    {
                        // Runs even when a read or parse throws; disposing the BinaryReader also
                        // closes fs, which the outer using disposes again.
                        if (brFile != null) brFile.Dispose();
                    }

                    // The summary reaches the debug log as one comma-separated line, and only when
                    // every field was read without an exception.
                    string wstr = String.Join(", ", logList.ToArray());

                    LogSingleton.Instance.Debug(wstr, isForcedOutputLog: false);
                }
            }

        }
        catch (UnauthorizedAccessException ex)
        {
            // Access denial is logged and swallowed, so callers get the model as filled before the
            // exception, which for a failed open is just the new default.
            LogSingleton.Instance.Error(ex, isForcedOutputLog: false);
            LogSingleton.Instance.Debug("ファイルにアクセス権がないため、変換できません。", isForcedOutputLog: false);
        }
        return result;
    }

    /// <summary>
    /// Deserialize matches these names against the whole path with Contains to choose UTF-8 or
    /// Unicode reading.
    /// </summary>
    public string FileName { get => "FBSBackupSettings.dat"; }
    public string FileNameUnicode { get => "FBSBackupSettingsU.dat"; }
    public int[] M_BYTESIZE_ARRAY  { get => byteArray; }

    /// <summary>
    /// Unit counts per field in reading order: 1 for each flag and day, 4 for the hour, minute,
    /// count and length-prefix numbers. Deserialize multiplies each by byteSize.
    /// </summary>
    private int[] byteArray = { 
        1,//0
        1,
        1,
        1,
        1,
        1,
        1,
        1,
        1,
        4,//9
        4,
        4,
        4,
        4,
        4,//14
        1,
        4,//16
        4,
        4,
        4,
        4,//20
        1,
        1,
        1
    };
}
