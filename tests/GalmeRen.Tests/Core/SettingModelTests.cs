/*
 * Covers what setting files hold: EncryptionUtil's string encryption, and MessagePack round trips
 * of setting models. The models are written with the generated resolver tried before
 * StandardResolver and read back with the default options. One test also re-serializes what it
 * read, and the other passes a loaded history list through Copy.
 */
using GalmeRen.Core.Const;
using GalmeRen.Core.Models;
using GalmeRen.Core.Utils;
using MessagePack;
using MessagePack.Resolvers;
using Xunit;

namespace GalmeRen.Tests.Core;

/// <summary>
/// 設定ファイルの中身: 暗号化した値を持つ設定モデルを、プロジェクトの生成済みリゾルバで書き、
/// リポジトリと同じ既定のシリアライザで読み戻す。
/// </summary>
public class SettingModelTests
{
    [Fact]
    public void EncryptionRoundTripsAndTreatsBlankAsAbsent()
    {
        var cipher = EncryptionUtil.GetEncryptedString("パスワード123");
        // The cipher is a byte array and must differ from the plain UTF-8 bytes of the text.
        Assert.NotEqual("パスワード123"u8.ToArray(), cipher);
        Assert.Equal("パスワード123", EncryptionUtil.GetDecryptedString(cipher!));
        // Blank input gives null rather than a cipher, and decrypting null gives an empty string.
        Assert.Null(EncryptionUtil.GetEncryptedString("  "));
        Assert.Equal(string.Empty, EncryptionUtil.GetDecryptedString(null!));
    }

    [Fact]
    public void BackupSettingWrittenWithGeneratedResolverReadsBackWithDefaultSerializer()
    {
        var model = new BackupSettingModel
        {
            IsEnableAutoBackup = true,
            AutoBackupTiming = AutoBackupTiming.SpecifyTheDayOfWeek,
            BackupTimingTime = new TimeSpan(3, 30, 0),
            DiffDeleteTiming = DiffDeleteTimingMode.Monthly,
        };
        model.IsEnableBackupTimingOnWeekList[2] = true;
        // The password is stored only in ciphered form and is checked through
        // UncipheredNetworkDrivePassword after reading, so decrypting a deserialized value is
        // covered too.
        model.BackupSourceList.Add(new BackupSourceModel
        {
            BackupSourceFolderFullPath = "/data/docs",
            CreatedAt = new DateTime(2024, 5, 1, 12, 0, 0, DateTimeKind.Utc),
            CipheredNetworkDrivePassword = EncryptionUtil.GetEncryptedString("secret"),
        });

        // CompositeResolver asks GeneratedMessagePackResolver first and falls back to
        // StandardResolver for types it has no formatter for.
        var options = MessagePackSerializerOptions.Standard.WithResolver(
            CompositeResolver.Create(GeneratedMessagePackResolver.Instance, StandardResolver.Instance));
        var bytes = MessagePackSerializer.Serialize(model, options);
        // No options are passed here, so MessagePackSerializer.DefaultOptions must read the bytes
        // that the composite resolver wrote.
        var read = MessagePackSerializer.Deserialize<BackupSettingModel>(bytes);

        Assert.True(read.IsEnableAutoBackup);
        Assert.Equal(AutoBackupTiming.SpecifyTheDayOfWeek, read.AutoBackupTiming);
        Assert.Equal(new TimeSpan(3, 30, 0), read.BackupTimingTime);
        Assert.Equal(DiffDeleteTimingMode.Monthly, read.DiffDeleteTiming);
        Assert.True(read.IsEnableBackupTimingOnWeekList[2]);
        var source = Assert.Single(read.BackupSourceList);
        Assert.Equal("/data/docs", source.BackupSourceFolderFullPath);
        Assert.Equal("secret", source.UncipheredNetworkDrivePassword);
        // Byte-for-byte equal output after a round trip shows that no field was dropped or changed
        // on the way.
        Assert.Equal(bytes, MessagePackSerializer.Serialize(read, options));
    }

    [Fact]
    public void HistoryListCopiedAfterLoadKeepsStoredErrorStatus()
    {
        // 履歴の追加は保存済みの一覧を読んで Copy し、新しい回を足して書き戻す
        var stored = new AutoBackupHistoryListModel();
        stored.Models.Add(new AutoBackupHistoryModel());
        stored.Models[0].Models.Add(new AutoBackupIndividualHistoryModel
        {
            Status = BackupHistoryStatus.Incompleted,
            OldErrorStatus = BackupHistoryErrorStatus.CommunicationError,
        });

        var options = MessagePackSerializerOptions.Standard.WithResolver(
            CompositeResolver.Create(GeneratedMessagePackResolver.Instance, StandardResolver.Instance));
        var histories = new AutoBackupHistoryListModel();
        histories.Copy(MessagePackSerializer.Deserialize<AutoBackupHistoryListModel>(MessagePackSerializer.Serialize(stored, options)));

        var item = Assert.Single(Assert.Single(histories.Models).Models);
        // The value stored as OldErrorStatus is what ErrorStatus shows after loading and Copy.
        Assert.Equal(BackupHistoryErrorStatus.CommunicationError, item.ErrorStatus);
    }
}
