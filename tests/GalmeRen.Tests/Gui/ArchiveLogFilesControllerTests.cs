using System.IO.Compression;
using GalmeRen.Controllers.ArchiveLogFiles;
using MessagePack;
using Xunit;

namespace GalmeRen.Tests.Gui;

/// <summary>
/// ログ・設定ファイルの出力: ログフォルダを下位フォルダごと ZIP に入れる。.msg は JSON に変換したものと元のファイルの両方、
/// SQLite の -shm/-wal は入れない。
/// </summary>
public class ArchiveLogFilesControllerTests
{
    [Fact]
    public void ArchivesALogFolderWithSettingsAsJsonAndWithoutSqliteSideFiles()
    {
        var root = Directory.CreateTempSubdirectory();
        try
        {
            var logs = Directory.CreateDirectory(Path.Combine(root.FullName, "Logs"));
            Directory.CreateDirectory(Path.Combine(logs.FullName, "Service"));
            File.WriteAllText(Path.Combine(logs.FullName, "Service", "Service.log"), "started");
            File.WriteAllBytes(Path.Combine(logs.FullName, "GrpcSetting.msg"),
                MessagePackSerializer.Serialize(new Dictionary<string, int> { ["Port"] = 54935 }));
            File.WriteAllText(Path.Combine(logs.FullName, "History.sqlite-wal"), "wal");

            using var zipStream = new MemoryStream();
            using (var archive = new ZipArchive(zipStream, ZipArchiveMode.Create, leaveOpen: true))
            {
                new ArchiveLogFilesController()._ExecuteArchive("user01", logs, archive, string.Empty);
            }

            using var read = new ZipArchive(new MemoryStream(zipStream.ToArray()), ZipArchiveMode.Read);
            var names = read.Entries.Select(e => e.FullName).Order().ToArray();
            Assert.Equal(new[]
            {
                Path.Combine("Logs", "GrpcSetting.json"),
                Path.Combine("Logs", "GrpcSetting.msg"),
                Path.Combine("Logs", "Service", "Service.log"),
            }.Order(), names);
            using var json = new StreamReader(read.GetEntry(Path.Combine("Logs", "GrpcSetting.json"))!.Open());
            Assert.Equal("{\"Port\":54935}", json.ReadToEnd());
            using var log = new StreamReader(read.GetEntry(Path.Combine("Logs", "Service", "Service.log"))!.Open());
            Assert.Equal("started", log.ReadToEnd());
        }
        finally
        {
            root.Delete(true);
        }
    }
}
