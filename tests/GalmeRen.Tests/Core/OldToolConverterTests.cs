/*
 * Builds legacy .dat files byte by byte with the nested Dat writer and checks what the three
 * old-tool converters make of them. A file list becomes auto-backup statuses, a history list
 * becomes backup histories, and a settings file becomes a BackupSettingModel. The files carry no
 * field names, so the chain of Dat calls in each test has to follow the converter's read order
 * exactly: one field out of place shifts every later read. Each test writes into its own temporary
 * folder, which Dispose removes.
 */
using System.Text;
using GalmeRen.Core.Const;
using GalmeRen.Core.OldToolConverter;
using GalmeRen.Exceptions;
using Xunit;

namespace GalmeRen.Tests.Core;

/// <summary>
/// 旧ツールの .dat を、変換クラスが読む形 (数値はビッグエンディアン、Unicode 版は各バイトの後に 0、
/// 文字列は長さ(文字数)の後に本体、状態は数字の文字で「なし」は 0) で書き、変換結果を確かめる。
/// </summary>
public class OldToolConverterTests : IDisposable
{
    private readonly string dir = Directory.CreateTempSubdirectory("oldtool").FullName;

    public void Dispose() => Directory.Delete(dir, true);

    /// <summary>旧形式の書き手</summary>
    private sealed class Dat(bool unicode)
    {
        public readonly MemoryStream Stream = new();
        public Dat Raw(byte[] bytes) { Stream.Write(bytes); return this; }
        /// <summary>
        /// On a little-endian machine BitConverter gives the eight bytes of the long lowest first.
        /// Take keeps the low size bytes, and Reverse puts them highest first. For example,
        /// Number(2, 4) writes 00 00 00 02, or 00 00 00 00 00 00 02 00 in Unicode mode. Bytes above
        /// size are dropped, which is why 5,000,000,000 is written with size 8.
        /// </summary>
        public Dat Number(long value, int size)
        {
            foreach (var b in BitConverter.GetBytes(value).Take(size).Reverse())
            {
                Stream.WriteByte(b);
                if (unicode) Stream.WriteByte(0);
            }
            return this;
        }
        public Dat Flag(char c) => Number(c, 1);
        /// <summary>
        /// The length is s.Length, the UTF-16 character count, written through Number and so
        /// zero-padded in Unicode mode. The body comes straight from the encoder and is not padded
        /// again. For the ASCII text used here, the count also equals the UTF-8 byte count.
        /// </summary>
        public Dat Text(string s)
        {
            Number(s.Length, 4);
            return Raw(unicode ? Encoding.Unicode.GetBytes(s) : Encoding.UTF8.GetBytes(s));
        }
        public string Save(string path) { File.WriteAllBytes(path, Stream.ToArray()); return path; }
    }

    [Theory]
    [InlineData(false, "FBSBackupHistoryFileList.dat")]
    [InlineData(true, "FBSBackupHistoryFileListU.dat")]
    public void FileListBecomesAutoBackupStatuses(bool unicode, string fileName)
    {
        var mtime = 1_700_000_000L;
        // The version header goes in as UTF-16 through Raw in both modes, so it is never padded.
        // The record count of 2 follows it.
        var dat = new Dat(unicode).Raw(Encoding.Unicode.GetBytes("Ver4200\0")).Number(2, 4);
        foreach (var (id, status, error) in new[] { ("F1", '1', '\0'), ("", '2', '3') })
        {
            dat.Text(id).Text($"C:\\data\\{status}.txt").Text($"{status}.txt").Number(1234, 8).Flag('0')
               .Number(mtime, 4).Number(mtime, 4).Flag('0').Text("data").Text("dest").Flag('1').Flag(status).Flag(error);
        }
        var path = dat.Save(Path.Combine(dir, fileName));

        var converter = new OldToolAutoBackupStatusListModelConverter();
        converter.CheckVersion(path);
        var models = converter.Deserialize(path).Models;

        Assert.Equal(2, models.Count);
        Assert.Equal("F1", models[0].ObjectId);
        Assert.Equal("C:\\data\\1.txt", models[0].FullPath);
        Assert.Equal(1234, models[0].FileSize);
        // The expected value reads mtime as local time and counts seconds from 1970-01-01, so it
        // moves with the machine's offset from UTC. At UTC+9 it is mtime plus 32,400.
        Assert.Equal((long)(DateTimeOffset.FromUnixTimeSeconds(mtime).LocalDateTime - new DateTime(1970, 1, 1)).TotalSeconds, models[0].LastUpdatedUnixTime);
        Assert.Equal(BackupDetailStatus.Complete, models[0].Status);
        Assert.Equal(BackupDetailErrorStatus.None, models[0].ErrorStatus);
        // An empty id string reads back as null, not as an empty string.
        Assert.Null(models[1].ObjectId);
        Assert.Equal(BackupDetailErrorStatus.ProhibitedCharacters, models[1].ErrorStatus);
    }

    [Fact]
    public void FileListOlderThanVersion4200IsRefused()
    {
        var path = new Dat(false).Raw(Encoding.Unicode.GetBytes("Ver4100\0")).Number(0, 4).Save(Path.Combine(dir, "FBSBackupHistoryFileList.dat"));
        Assert.Throws<CannotConvertFromOldToolException>(() => new OldToolAutoBackupStatusListModelConverter().CheckVersion(path));
    }

    [Fact]
    public void HistoryListBecomesOneHistoryWithItsFolders()
    {
        // The history file starts with a count of 1. The begin and end times are 14-digit text,
        // read as year, month, day, hour, minute and second. The file size 5,000,000,000 is above
        // the 32-bit range and so takes 8 bytes.
        var path = new Dat(false).Number(1, 4)
            .Text("CLIENT1").Text("SERVER1").Text("20240501093000").Text("20240501100000").Text("C:\\data")
            .Text("SRCID").Flag('1').Text("DESTID").Number(42, 4).Number(5_000_000_000, 8).Flag('2').Flag('2').Flag('1')
            .Save(Path.Combine(dir, "FBSBackupHistoryList.dat"));

        var history = Assert.Single(new OldToolBackupHistoryListModelConverter().Deserialize(path).Models);

        Assert.Equal(AutoBackupExecMode.Timer, history.ExecMode);
        var item = Assert.Single(history.Models);
        Assert.Equal("CLIENT1", item.ClientAutoBackupId);
        Assert.Equal("SERVER1", item.AutoBackupId);
        Assert.Equal(new DateTime(2024, 5, 1, 9, 30, 0), item.BeginTime);
        Assert.Equal(new DateTime(2024, 5, 1, 10, 0, 0), item.EndTime);
        Assert.Equal(42, item.TotalObjectCount);
        Assert.Equal(5_000_000_000, item.TotalFileSize);
        Assert.Equal(BackupHistoryStatus.Incompleted, item.Status);
        Assert.Equal(BackupHistoryErrorStatus.CapacityShortage, item.OldErrorStatus);
    }

    [Fact]
    public void SettingsBecomeBackupSetting()
    {
        var dat = new Dat(false).Flag('1').Flag('2');
        // Seven day flags follow. In "0010001" the '1' digits sit at positions 2 and 6, which are
        // the two true entries expected in IsEnableBackupTimingOnWeekList.
        foreach (var day in "0010001") dat.Flag(day);
        var path = dat.Number(7, 4).Number(15, 4).Number(99, 4).Number(0, 4).Number(99, 4).Number(0, 4).Flag('1')
            .Text("DESTFOLDER").Number(1, 4).Text("/data/docs").Text("20240102030405").Text("0")
            .Flag('1').Flag('0').Flag('1')
            .Save(Path.Combine(dir, "FBSBackupSettings.dat"));

        var setting = new OldToolBackupSettingsConverter().Deserialize(path);

        Assert.True(setting.IsEnableAutoBackup);
        Assert.Equal(AutoBackupTiming.SpecifyTheDayOfWeek, setting.AutoBackupTiming);
        Assert.Equal(new[] { false, false, true, false, false, false, true }, setting.IsEnableBackupTimingOnWeekList);
        Assert.Equal(new TimeSpan(7, 15, 0), setting.BackupTimingTime);
        Assert.True(setting.CanBackupHideFileSystemObject);
        Assert.Equal("DESTFOLDER", setting.BackupDestObjectId);
        var source = Assert.Single(setting.BackupSourceList);
        Assert.Equal("/data/docs", source.BackupSourceFolderFullPath);
        Assert.Equal(new DateTime(2024, 1, 2, 3, 4, 5), source.CreatedAt);
        Assert.True(setting.IsEnableDiffCompareUpload);
        Assert.False(setting.IsEnableDiffCompareDelete);
        Assert.Equal(DiffDeleteTimingMode.Monthly, setting.DiffDeleteTiming);
    }

    [Fact]
    public void DatFilesStillOpenInAnotherReaderConvert()
    {
        // 旧ツールなど別の読み手が開いたままの .dat も読み取りで開いて変換する
        var settingsPath = new Dat(false).Flag('1').Flag('1').Raw(new byte[7]).Number(0, 4).Number(0, 4).Number(0, 4).Number(0, 4)
            .Number(0, 4).Number(0, 4).Flag('0').Text("DEST").Number(0, 4).Flag('1').Flag('0').Flag('0')
            .Save(Path.Combine(dir, "FBSBackupSettings.dat"));
        var historyPath = new Dat(false).Number(0, 4).Save(Path.Combine(dir, "FBSBackupHistoryList.dat"));
        var statusPath = new Dat(false).Raw(Encoding.Unicode.GetBytes("Ver4200\0")).Number(0, 4).Save(Path.Combine(dir, "FBSBackupHistoryFileList.dat"));
        // File.OpenRead shares the file for reading only. Each conversion below therefore succeeds
        // only if its converter opens the file for reading alone and lets other readers keep it
        // open.
        using var settingsReader = File.OpenRead(settingsPath);
        using var historyReader = File.OpenRead(historyPath);
        using var statusReader = File.OpenRead(statusPath);

        Assert.True(new OldToolBackupSettingsConverter().Deserialize(settingsPath).IsEnableAutoBackup);
        // A history file with a count of 0 still yields one history, and that history holds no
        // items.
        Assert.Empty(Assert.Single(new OldToolBackupHistoryListModelConverter().Deserialize(historyPath).Models).Models);
        var converter = new OldToolAutoBackupStatusListModelConverter();
        converter.CheckVersion(statusPath);
        Assert.Empty(converter.Deserialize(statusPath).Models);
    }
}
