/*
 * Builds a log archive from a temporary folder and from a real user folder, then reopens the ZIP
 * to check which entries it holds. The first test covers the file rules: nested files are kept
 * under the folder name, the .msg setting gets a JSON copy beside the original, and the
 * .sqlite-wal file is left out. The second test shows that the restore history is looked up from
 * the folder that is passed in, not from the account id that is passed in.
 */
using System.IO.Compression;
using GalmeRen.Controllers.ArchiveLogFiles;
using GalmeRen.Core.Const;
using GalmeRen.Core.Repositories;
using MessagePack;
using Xunit;

namespace GalmeRen.Tests.Gui;

/// <summary>
/// ログ・設定ファイルの出力: ログフォルダを下位フォルダごと ZIP に入れる。.msg は JSON に変換したものと元のファイルの両方、
/// SQLite の -shm/-wal は入れない。復元履歴は、そのフォルダのユーザーの履歴を CSV にして入れる。
/// </summary>
public class ArchiveLogFilesControllerTests
{
    [Fact]
    public void ArchivesALogFolderWithSettingsAsJsonAndWithoutSqliteSideFiles()
    {
        // A fresh temporary root keeps the folder name "Logs" predictable, because the archive
        // entries are prefixed with that name. The finally block removes the whole root.
        var root = Directory.CreateTempSubdirectory();
        try
        {
            var logs = Directory.CreateDirectory(Path.Combine(root.FullName, "Logs"));
            Directory.CreateDirectory(Path.Combine(logs.FullName, "Service"));
            File.WriteAllText(Path.Combine(logs.FullName, "Service", "Service.log"), "started");
            File.WriteAllBytes(Path.Combine(logs.FullName, "GrpcSetting.msg"),
                MessagePackSerializer.Serialize(new Dictionary<string, int> { ["Port"] = 54935 }));
            // This file must be absent from the entry list checked below.
            File.WriteAllText(Path.Combine(logs.FullName, "History.sqlite-wal"), "wal");

            using var zipStream = new MemoryStream();
            // Disposing the ZipArchive in Create mode writes the central directory, so the archive
            // has to be closed before it can be read. leaveOpen keeps zipStream usable after that.
            using (var archive = new ZipArchive(zipStream, ZipArchiveMode.Create, leaveOpen: true))
            {
                new ArchiveLogFilesController()._ExecuteArchive("user01", logs, archive, string.Empty);
            }

            // A copy of the finished bytes is read through a separate MemoryStream, so writing and
            // reading never share one stream.
            using var read = new ZipArchive(new MemoryStream(zipStream.ToArray()), ZipArchiveMode.Read);
            // Both sides are sorted, so the comparison does not depend on the order in which the
            // entries were written.
            var names = read.Entries.Select(e => e.FullName).Order().ToArray();
            Assert.Equal(new[]
            {
                Path.Combine("Logs", "GrpcSetting.json"),
                Path.Combine("Logs", "GrpcSetting.msg"),
                Path.Combine("Logs", "Service", "Service.log"),
            }.Order(), names);
            using var json = new StreamReader(read.GetEntry(Path.Combine("Logs", "GrpcSetting.json"))!.Open());
            // The MessagePack map written above should come out as compact JSON with the same key
            // and value.
            Assert.Equal("{\"Port\":54935}", json.ReadToEnd());
            using var log = new StreamReader(read.GetEntry(Path.Combine("Logs", "Service", "Service.log"))!.Open());
            Assert.Equal("started", log.ReadToEnd());
        }
        finally
        {
            root.Delete(true);
        }
    }

    [Fact]
    public void AnAdministratorsArchiveHoldsEachUsersOwnRestoreHistory()
    {
        // GUID suffixes keep these folders unique inside the shared LOCAL_FILE_BASE_DIR_PATH. The
        // finally block deletes them again.
        var user = $"user-{Guid.NewGuid():N}";
        var admin = $"admin-{Guid.NewGuid():N}";
        try
        {
            // The history is stored for the user. The archive below is pointed at
            // LOCAL_FILE_BASE_DIR_PATH/user, which is where the history has to be found.
            new RestoreHistoryModelRepository(string.Empty, user).AddNewHistory("/restore/to", new DateTime(2024, 6, 1, 8, 0, 0), "/logs/restore.csv");

            // 管理者はユーザーごとのフォルダを自分のアカウントIDで渡す
            using var zipStream = new MemoryStream();
            using (var archive = new ZipArchive(zipStream, ZipArchiveMode.Create, leaveOpen: true))
            {
                // The admin id differs from the folder name, so the CSV can only hold the user's
                // row if the history is resolved from the folder.
                new ArchiveLogFilesController()._ExecuteArchive(admin, new DirectoryInfo(Path.Combine(CoreConstFactory.Const.LOCAL_FILE_BASE_DIR_PATH, user)), archive, string.Empty);
            }

            using var read = new ZipArchive(new MemoryStream(zipStream.ToArray()), ZipArchiveMode.Read);
            // The CSV entry sits under the user folder name, just as "Logs" prefixes the entries
            // in the first test.
            using var csv = new StreamReader(read.GetEntry(Path.Combine(user, "RestoreHistories.csv"))!.Open());
            Assert.Contains("/restore/to", csv.ReadToEnd());
        }
        finally
        {
            // Both folders are removed, since creating the repository or running the archive may
            // have created either one.
            foreach (var id in new[] { user, admin })
            {
                var dir = Path.Combine(CoreConstFactory.Const.LOCAL_FILE_BASE_DIR_PATH, id);
                if (Directory.Exists(dir)) Directory.Delete(dir, true);
            }
        }
    }
}
