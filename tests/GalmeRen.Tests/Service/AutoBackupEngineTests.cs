/*
 * Runs one automatic backup pass at a time through a small subclass of AutoBackupController
 * against the test storage server. All local state lives in a single SQLite file inside a per-test
 * temp directory, which Dispose deletes. RunAsync builds the previous and current status
 * repositories, the diff-compare repository and the source repository over the same connection
 * string. It fetches the server's uploaded list before calling ExecEachBackupAsync, checks that
 * the pass ended as Completed, and returns the file rows. Server state is checked by walking the
 * folder tree recursively and by counting restore points. Two tests call the SQLite repositories
 * directly, with no server involved.
 */
using System.Data.SQLite;
using GalmeRen.API.Const;
using GalmeRen.API.Models;
using GalmeRen.API.Models.FileSystemObject;
using GalmeRen.API.Repositories.FileSystemObject;
using GalmeRen.Core.Const;
using GalmeRen.Core.Models;
using GalmeRen.Service.Container;
using GalmeRen.Service.Controllers;
using GalmeRen.Service.Repositories;
using GalmeRen.Tests.Api;
using Xunit;

namespace GalmeRen.Tests.Service;

/// <summary>
/// ExecEachBackupAsync がテストの作ったフォルダを代役サーバーへバックアップし、2回目は変わった分だけを送り、
/// 消したものをサーバーから差分比較削除する。容量が一杯になれば、残りを容量不足として実行を終える。
/// </summary>
public class AutoBackupEngineTests(StorageServerFixture server) : StorageServerTestBase(server), IDisposable
{
    /// <summary>
    /// xUnit creates a new instance for each test, so every test gets its own directory and
    /// database file.
    /// </summary>
    private readonly string _work = Directory.CreateTempSubdirectory("galmeren-backup-").FullName;

    public void Dispose() => Directory.Delete(_work, true);

    /// <summary>呼び出し元（ExecAutoBackupAsync）が実行前に行うサーバー一覧の取得を呼べるようにする</summary>
    private class Controller : AutoBackupController
    {
        /// <summary>
        /// Forwards to _FetchServerUploadedList with CancellationToken.None, so the diff-compare
        /// repository is filled before the pass starts.
        /// </summary>
        public Task FetchServerUploadedListAsync(DiffCompareRepository repository, CipheredConnectSettingModel connectSetting, CommonInjectionModel login, string rootId)
            => _FetchServerUploadedList(CancellationToken.None, repository, connectSetting, login, rootId);
    }

    [Fact]
    public async Task BacksUpThenSendsOnlyChangesAndDeletesWhatWasRemoved()
    {
        var login = await LoginAsync();
        var dest = await CreateFolderAsync(login, await MyFolderAsync(login), Unique("dest"));
        var src = Directory.CreateDirectory(Path.Combine(_work, Unique("src"))).FullName;
        File.WriteAllText(Path.Combine(src, "a.txt"), "alpha");
        Directory.CreateDirectory(Path.Combine(src, "sub"));
        File.WriteAllText(Path.Combine(src, "sub", "b.txt"), "bravo");
        // 3000 zero bytes, checked later as the server's FileSize.
        File.WriteAllBytes(Path.Combine(src, "sub", "c.bin"), new byte[3000]);

        var connectSetting = new CipheredConnectSettingModel { InternetProtocol = Line };
        var backupSource = new BackupSourceModel { BackupSourceFolderFullPath = src, ClientAutoBackupId = "backup-1" };
        // 差分比較の一覧を取れるよう、バックアップ元のサーバー上のフォルダを先に決めておく（差分比較の実行と同じ）
        backupSource.ServerRootObjectId = await CreateFolderAsync(login, dest, Path.GetFileName(src));
        var backupSetting = new BackupSettingModel
        {
            BackupDestObjectId = dest,
            BackupSourceList = [backupSource],
            ExcludeExtensionList = [],
            IsEnableDiffCompareDelete = true,
            DiffDeleteTiming = DiffDeleteTimingMode.AutoBackup,
        };

        // The three completed files are a.txt, sub/b.txt and sub/c.bin; RunAsync drops folder
        // rows, so sub is not counted.
        Assert.Equal(3, Completed(await RunAsync(login, connectSetting, backupSetting, backupSource)));
        var tree = await ServerTreeAsync(login, backupSource.ServerRootObjectId);
        // The keys include "sub" because ServerTreeAsync also records folders.
        Assert.Equal(new[] { "a.txt", "sub", "sub/b.txt", "sub/c.bin" }, tree.Keys.Order());
        Assert.Equal(3000, tree["sub/c.bin"].FileSize);

        // b.txt を変え、c.bin を消す
        File.WriteAllText(Path.Combine(src, "sub", "b.txt"), "bravo, changed");
        // Moving the write time a minute ahead makes it differ from the time seen in the first
        // pass, even if both writes fall within the same clock tick.
        File.SetLastWriteTime(Path.Combine(src, "sub", "b.txt"), DateTime.Now.AddMinutes(1));
        File.Delete(Path.Combine(src, "sub", "c.bin"));

        // 送り直したのは b.txt だけ: 世代は b.txt に2つ、a.txt に1つ
        Assert.Equal(1, Completed(await RunAsync(login, connectSetting, backupSetting, backupSource)));
        tree = await ServerTreeAsync(login, backupSource.ServerRootObjectId);
        Assert.Equal(new[] { "a.txt", "sub", "sub/b.txt" }, tree.Keys.Order());
        // 14 is the byte length of "bravo, changed". sub/c.bin is gone because diff-compare delete
        // is enabled with the AutoBackup timing.
        Assert.Equal(14, tree["sub/b.txt"].FileSize);
        Assert.Equal(2, await RestorePointCountAsync(login, tree["sub/b.txt"].FileId));
        Assert.Equal(1, await RestorePointCountAsync(login, tree["a.txt"].FileId));
    }

    [Fact]
    public async Task FullQuotaEndsTheRunAndMarksTheRestCapacityShortage()
    {
        // The Small account is the one whose quota fits a single 600-byte file, as the comment
        // below states.
        var login = await LoginAsync(StorageServerFixture.Small, StorageServerFixture.SmallPassword);
        var dest = await CreateFolderAsync(login, await MyFolderAsync(login), Unique("dest"));
        var src = Directory.CreateDirectory(Path.Combine(_work, Unique("src"))).FullName;
        // 約 1KB の容量には 600 バイトのファイルが一つだけ入る
        for (var i = 0; i < 12; i++) File.WriteAllBytes(Path.Combine(src, $"{i}.bin"), new byte[600]);
        var backupSource = new BackupSourceModel { BackupSourceFolderFullPath = src, ClientAutoBackupId = "backup-2" };
        backupSource.ServerRootObjectId = await CreateFolderAsync(login, dest, Path.GetFileName(src));
        var backupSetting = new BackupSettingModel { BackupDestObjectId = dest, BackupSourceList = [backupSource], ExcludeExtensionList = [] };

        // 容量が一杯になっても実行は終わり（時間切れの中断にならず）、送れなかったファイルはすべて容量不足になる
        using var timeout = new CancellationTokenSource(TimeSpan.FromMinutes(1));
        // The timeout only bounds the run; RunAsync still asserts that the pass ended as
        // Completed.
        var files = await RunAsync(login, new CipheredConnectSettingModel { InternetProtocol = Line }, backupSetting, backupSource, timeout.Token);
        Assert.Equal(1, Completed(files));
        // The other eleven files must each be Incomplete with CapacityShortage.
        Assert.All(files.Where(x => x.Status != BackupDetailStatus.Complete), x => Assert.Equal((BackupDetailStatus.Incomplete, BackupDetailErrorStatus.CapacityShortage), (x.Status, x.ErrorStatus)));
    }

    [Fact]
    public void NextRunStartsFromTheLastRunsDoneRowsAndSummarisesErrors()
    {
        var current = Statuses(AutoBackupStatusesRepositoryType.Current);
        // Passing Previous stores done.txt among the last run's rows, so current's
        // GetBackupStatuses below returns only stale.txt.
        current.Upsert(new AutoBackupStatusModel { FullPath = @"C:\src\done.txt", Status = BackupDetailStatus.Complete, ErrorStatus = BackupDetailErrorStatus.None }, AutoBackupStatusesRepositoryType.Previous);
        current.Upsert(new AutoBackupStatusModel { FullPath = @"C:\src\stale.txt", Status = BackupDetailStatus.Incomplete, ErrorStatus = BackupDetailErrorStatus.CapacityShortage });
        // The summary comes from stale.txt, the only row that carries an error.
        Assert.Equal(BackupDetailErrorStatus.CapacityShortage, current.GetErrorStatusSummary());
        Assert.Equal(@"C:\src\stale.txt", Assert.Single(current.GetBackupStatuses()).FullPath);

        // 前回の未完了の行は今回の一覧から消え、完了した行だけが引き継がれる
        current.TraceCompleteOrPreviousToCurrent(current, CancellationToken.None);
        // After the carry-over, the single remaining row is the completed one, now marked
        // NoDifference.
        Assert.False(current.HasFullPath(@"C:\src\stale.txt"));
        Assert.Equal(BackupDetailStatus.NoDifference, Assert.Single(current.GetBackupStatuses()).Status);
    }

    [Fact]
    public void ServerUploadedObjectsAreLookedUpByTheirId()
    {
        // Looking up "id-a" returns only the a.txt row; the b.txt row has a different ObjectId.
        var diffCompare = DiffCompareRepository.Create(new SQLiteConnectionStringBuilder { DataSource = DbPath }.ConnectionString, false, true);
        diffCompare.Upsert(new ServerUploadedObjectModel { RecordId = Guid.NewGuid(), RelativePath = @"src\a.txt", ObjectId = "id-a" });
        diffCompare.Upsert(new ServerUploadedObjectModel { RecordId = Guid.NewGuid(), RelativePath = @"src\sub\b.txt", ObjectId = "id-b" });
        Assert.Equal(@"src\a.txt", Assert.Single(diffCompare.GetServerUploadedObjects("id-a")).RelativePath);
    }

    /// <summary>
    /// One file per test holds every repository's tables.
    /// </summary>
    private string DbPath => Path.Combine(_work, "AutoBackupStatuses.sqlite");

    /// <summary>
    /// Uses a fixed account and source path that the test never touches on disk. Inside RunAsync, a
    /// local function with the same name takes its place.
    /// </summary>
    private IAutoBackupStatusesRepository Statuses(AutoBackupStatusesRepositoryType type) => AutoBackupStatusesBySQLiteRepository.Create(new AutoBackupStatusesForSQLiteContainer
    {
        ConnectionString = new SQLiteConnectionStringBuilder { DataSource = DbPath }.ConnectionString,
        AccountId = "account",
        ClientAutoBackupId = "backup-3",
        BackupSourceFolderFullPath = @"C:\src",
        RepositoryType = type,
    });

    /// <summary>一回分の自動バックアップ（バックアップ元１件）を実行し、ファイルの結果を返す</summary>
    private async Task<List<BackupFileSystemObjectModel>> RunAsync(CommonInjectionModel login, CipheredConnectSettingModel connectSetting, BackupSettingModel backupSetting, BackupSourceModel backupSource, CancellationToken cancellationToken = default)
    {
        // WAL mode, a documented SQLite feature, lets readers work alongside a writer while
        // several repositories share this file.
        var connectionString = new SQLiteConnectionStringBuilder { DataSource = DbPath, JournalMode = SQLiteJournalModeEnum.Wal }.ConnectionString;
        // This Statuses shadows the class member and binds the repositories to this run's account
        // and backup source.
        IAutoBackupStatusesRepository Statuses(AutoBackupStatusesRepositoryType type) => AutoBackupStatusesBySQLiteRepository.Create(new AutoBackupStatusesForSQLiteContainer
        {
            ConnectionString = connectionString,
            AccountId = login.AccountId,
            ClientAutoBackupId = backupSource.ClientAutoBackupId,
            BackupSourceFolderFullPath = backupSource.BackupSourceFolderFullPath,
            RepositoryType = type,
        });
        var previous = Statuses(AutoBackupStatusesRepositoryType.Previous);
        var current = Statuses(AutoBackupStatusesRepositoryType.Current);
        var diffCompare = DiffCompareRepository.Create(connectionString, false, true);
        var sourceRepository = BackupSourceBySQLiteRepository.Create(new BackupSourceForSQLiteContainer
        {
            ConnectionString = connectionString,
            AccountId = login.AccountId,
            PreviousStatusesRepository = previous,
            CurrentStatusesRepository = current,
            RootDirectoryFullPath = backupSource.BackupSourceFolderFullPath,
        });

        var controller = new Controller();
        await controller.FetchServerUploadedListAsync(diffCompare, connectSetting, login, backupSource.ServerRootObjectId);
        // Each pass gets a new Guid, so separate runs in one test are not given the same id.
        await controller.ExecEachBackupAsync(login, connectSetting, new ToolSettingModel(), backupSetting, backupSource, previous, current, sourceRepository, diffCompare,
            false, backupSetting.BackupDestObjectId, Guid.NewGuid(), true, BackupHistoryErrorStatus.None, cancellationToken);
        // The controller records a status for each backup source, keyed by ClientAutoBackupId.
        Assert.Equal(AutoBackupExecStatus.Completed, controller.AutoBackupTargetStatuses[backupSource.ClientAutoBackupId]);
        // Only file rows are returned, so counts ignore folders.
        return sourceRepository.GetAllObjects().Where(x => !x.IsFolder).ToList();
    }

    private static int Completed(IEnumerable<BackupFileSystemObjectModel> files) => files.Count(x => x.Status == BackupDetailStatus.Complete);

    /// <summary>
    /// Builds a map from relative path to server entry. For the folder sub, the keys are "sub" and
    /// then "sub/b.txt".
    /// </summary>
    private static async Task<Dictionary<string, FileModel>> ServerTreeAsync(CommonInjectionModel login, string folderId, string prefix = "")
    {
        using var client = new FetchSecurityFolderObjectInfoRepository().GetClient(Line);
        // At most 300 entries are requested for each folder.
        var response = await client.GetAsync(login, folderId, new FetchObjectInfoRequestModel { Limit = 300, Kind = Kind.All });
        var tree = response.Files!.ToDictionary(f => prefix + f.FileName, f => f);
        foreach (var folder in response.Folders!)
        {
            // A folder is stored as a FileModel holding only its id, so the recursion and the key
            // checks can use it.
            tree[prefix + folder.FolderName] = new FileModel { FileId = folder.FileId };
            foreach (var (path, file) in await ServerTreeAsync(login, folder.FileId, prefix + folder.FolderName + "/")) tree[path] = file;
        }
        return tree;
    }

    /// <summary>
    /// Counts the restore points the server keeps for one file; each upload of a changed file adds
    /// one.
    /// </summary>
    private static async Task<int> RestorePointCountAsync(CommonInjectionModel login, string fileId)
        => (await GalmeRen.API.Utils.SecurityOnlineFactory.GetFetchRestorePointsClient(Line).GetAsync(login, fileId)).RestorePointList.Count;
}
