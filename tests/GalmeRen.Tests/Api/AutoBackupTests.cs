/*
 * Runs the automatic-backup protocol twice and checks that each run becomes its own restore
 * generation. BackupAsync issues the three calls in the order the server requires: start returns
 * an AutoBackupId, every file is sent in 4-byte chunks tagged with that ID, and end closes the
 * run. The test then reads the restore points for the backed-up folder and, for each point, the
 * file list, the total size and the downloaded content of one file, checking that the first
 * generation keeps the original text.
 */
using System.Text;
using GalmeRen.API.Const;
using GalmeRen.API.Models;
using GalmeRen.API.Models.FileSystemObject;
using GalmeRen.API.Models.Preference;
using GalmeRen.API.Models.Upload;
using GalmeRen.API.Repositories.Preference;
using GalmeRen.API.Repositories.Upload;
using GalmeRen.API.Utils;
using Xunit;

namespace GalmeRen.Tests.Api;

/// <summary>サービスと同じ手順の自動バックアップ（開始・分割アップロード・終了）を二回行い、復元ポイント・復元一覧・各世代の中身を読む。</summary>
public class AutoBackupTests(StorageServerFixture server) : StorageServerTestBase(server)
{
    /// <summary>AutoBackupController のように、開始し、ファイルを chunk ごとに送り、終える。</summary>
    private static async Task BackupAsync(CommonInjectionModel login, string destId, string localRoot, params (string parentId, string path)[] files)
    {
        // Holds the server's ID for this run; every chunk and the end call must carry it.
        string backupId;
        using (var start = new AutoBackupStartRepository().GetClient(Line))
            backupId = (await start.PostAsync(login, new AutoBackupStartRequestModel { ClientAutoBackupId = "1", BackupSourceFolderPath = localRoot, ObjectIdForServer = destId, BackupObjectCount = files.Length }))!.AutoBackupId!;
        foreach (var (parentId, path) in files)
        {
            var info = new FileInfo(path);
            var data = File.ReadAllBytes(path);
            // The tiny chunk size forces multi-part uploads even for these short files, so offsets
            // past zero are exercised.
            const int chunk = 4;
            long offset = 0;
            bool last;
            do
            {
                // Decided before sending so the loop stops after the chunk that reaches the end;
                // "first" (5 bytes) goes as offset 0 with 4 bytes, then offset 4 with 1 byte and
                // last true. An empty file still sends one empty chunk, since 0 + 4 >= 0.
                last = offset + chunk >= data.Length;
                using var upload = new AutoBackupFileUploadRepository().GetClient(Line);
                await upload.PostAsync(login, new AutoBackupFileUploadRequestModel
                {
                    AutoBackupId = backupId, ParentFolderId = parentId, FilePath = path, RelativeFilePath = Path.GetRelativePath(localRoot, path),
                    LastUpdateUnixTime = new DateTimeOffset(info.LastWriteTimeUtc).ToUnixTimeSeconds(),
                }, info, data.Skip((int)offset).Take(chunk).ToArray(), offset, 120);
                offset += chunk;
            } while (!last);
        }
        using var end = new AutoBackupEndRepository().GetClient(Line);
        await end.PostAsync(login, new AutoBackupEndRequestModel { AutoBackupId = backupId });
    }

    [Fact]
    public async Task TwoBackupsGiveTwoRestorePointsWithEachGenerationsContent()
    {
        var login = await LoginAsync();
        string dest;
        using (var defaultFolder = new DefaultUploadDestFolderRepository().GetClient(Line))
            dest = (await defaultFolder.GetAsync(login, new DefaultUploadDestFolderRequestModel { DeviceName = Unique("pc"), Type = ServerUploadTargetRootFolderType.Backup }))!.FolderId;
        var local = Directory.CreateTempSubdirectory().FullName;
        var (a, b) = (Path.Combine(local, "a.txt"), Path.Combine(local, "sub", "b.txt"));
        Directory.CreateDirectory(Path.GetDirectoryName(b)!);
        File.WriteAllText(a, "first");
        File.WriteAllText(b, "bee");
        // The server-side folders mirror the local tree, so each file is uploaded with the ID of
        // the folder matching its local parent.
        var root = await CreateFolderAsync(login, dest, "src");
        var sub = await CreateFolderAsync(login, root, "sub");
        await BackupAsync(login, dest, local, (root, a), (sub, b));
        File.WriteAllText(a, "second version");
        // The second run sends only a.txt; b.txt must still appear in the newer generation.
        await BackupAsync(login, dest, local, (root, a));

        List<string> points;
        using (var restorePoints = SecurityOnlineFactory.GetFetchRestorePointsClient(Line))
            points = (await restorePoints.GetAsync(login, root)).RestorePointList!.Select(p => p.TargetDate).ToList();
        Assert.Equal(2, points.Count);
        // 新しい順: 二回目の時点では a.txt が新しい中身、一回目の時点では元の中身。b.txt はどちらにもある
        foreach (var (point, expected) in points.Zip(["second version", "first"]))
        {
            using var restoreList = SecurityOnlineFactory.GetFetchRestoreListClient(Line);
            var list = await restoreList.GetAsync(login, root, new FetchRestoreListRequestModel { TargetDate = point });
            // The relative path of the nested file is listed with a colon separator, as the server
            // reports it.
            Assert.Equal(["a.txt", "sub:b.txt"], list.BackupFileList!.Select(f => f.FileRelativePath));
            // The size is the sum over both files: "bee" is 3 bytes, so 14 + 3 = 17 for the newer
            // point and 5 + 3 = 8 for the older one.
            Assert.Equal(expected.Length + 3, list.BackupFileSize);

            using var download = SecurityOnlineFactory.GetRestoreDownloadFileClient(Line);
            // The first list entry is a.txt, per the order asserted above; the range 0 to 1 MiB
            // covers the whole file.
            await download.DownloadAsync(login, list.BackupFileList![0].FileId!, Path.Combine(local, "restored"), new DownloadRestoreFileRequestModel { TargetDate = point }, (0, 1 << 20));
            // The downloaded bytes are read from the client's byteImage after the call.
            Assert.Equal(expected, Encoding.UTF8.GetString(download.byteImage));
        }
        Directory.Delete(local, true);
    }
}
