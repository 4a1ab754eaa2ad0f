/*
 * Saves backup statuses and restore history through the SQLite-backed repositories and reads them
 * back. Each test instance gets its own company code. The status database is asserted to lie in a
 * folder of that name under LOCAL_FILE_BASE_DIR_PATH, and Dispose deletes that folder recursively
 * after the test.
 */
using GalmeRen.Core.Const;
using GalmeRen.Core.Models;
using GalmeRen.Core.Repositories;
using Xunit;

namespace GalmeRen.Tests.Core;

/// <summary>
/// 二つの EF6 コンテキストが、リポジトリ経由で SQLite ファイルを作り、書いて読む。
/// </summary>
public class HistoryDatabaseTests : IDisposable
{
    /// <summary>
    /// xUnit builds a new instance for each test, so each test gets a fresh GUID-based code and its
    /// own folder.
    /// </summary>
    private readonly string companyCode = $"test-{Guid.NewGuid():N}";

    public void Dispose()
    {
        var dir = Path.Combine(CoreConstFactory.Const.LOCAL_FILE_BASE_DIR_PATH, companyCode);
        // The existence check lets Dispose pass when a test failed before anything was written.
        if (Directory.Exists(dir)) Directory.Delete(dir, true);
    }

    [Fact]
    public void AutoBackupStatusesAreSavedAndExportedAsCsv()
    {
        var repository = new AutoBackupStatusListModelRepository("account1", "backup1", companyCode);
        var list = new AutoBackupStatusListModel();
        list.Models.Add(new AutoBackupStatusModel { FullPath = "/data/a.txt", ObjectId = "A", FileSize = 10, LastUpdatedUnixTime = 100, Status = BackupDetailStatus.Complete });
        list.Models.Add(new AutoBackupStatusModel { FullPath = "/data/b.txt", FileSize = 20, Status = BackupDetailStatus.Incomplete, ErrorStatus = BackupDetailErrorStatus.NoAuthority });
        repository.SaveDefault(list);

        Assert.True(File.Exists(Path.Combine(CoreConstFactory.Const.LOCAL_FILE_BASE_DIR_PATH, companyCode, "account1", "backup1", "AutoBackupStatuses.sqlite")));
        var lines = new StreamReader(repository.CreateCsvForArchive()).ReadToEnd().Split(Environment.NewLine);
        Assert.Equal("FullPath,ObjectId,FileSize,LastUpdatedUnixTime,Status,ErrorStatus", lines[0]);
        // The data rows are sorted before comparing, because their order is not asserted. Row b
        // shows how unset fields export: no ObjectId gives an empty column, and no
        // LastUpdatedUnixTime gives 0.
        Assert.Equal(new[] { "/data/a.txt,A,10,100,Complete,None", "/data/b.txt,,20,0,Incomplete,NoAuthority" }, lines.Skip(1).Order());
    }

    [Fact]
    public void RestoreHistoryIsAddedUpdatedAndReadBack()
    {
        var repository = new RestoreHistoryModelRepository(companyCode, "account1");
        var model = repository.AddNewHistory("/restore/to", new DateTime(2024, 6, 1, 8, 0, 0), "/logs/restore.csv");
        model.ResultStatus = RestoreResultStatus.NoErrors;
        model.TotalFileCount = 3;
        model.SucceededFileCount = 3;
        repository.Update(model);

        Assert.True(File.Exists(RestoreHistoryModelRepository.GetDBPath(companyCode, "account1")));
        RestoreIndivisualHistoryModel stored = null;
        // Reading through the context sees the row as stored. Single also proves that
        // AddNewHistory followed by Update left one row, not two.
        repository.ExecByContext(context => stored = context.RestoreHistoryModels.Single());
        Assert.Equal(model.RestoreId, stored.RestoreId);
        Assert.Equal(RestoreResultStatus.NoErrors, stored.ResultStatus);
        Assert.Equal(3, stored.SucceededFileCount);
        Assert.Equal("/restore/to", stored.DstFolder);
    }
}
