/*
 * Writes restore histories through RestoreHistoryModelRepository into a company folder unique to
 * each test instance. It then reads them back in pages through RestoreHistoryModel and wraps each
 * one in a DataGridRestoreHistoryModel. A second test builds DataGridHistoryModel directly from
 * backup history records and checks the derived status, counts and link flag. Dispose removes the
 * company folder.
 */
using GalmeRen.Core.Const;
using GalmeRen.Core.Models;
using GalmeRen.Core.Repositories;
using GalmeRen.UserControls.History.Models;
using Xunit;

namespace GalmeRen.Tests.Gui;

/// <summary>
/// 履歴画面の行: 復元履歴はデータベースから新しい順に頁ごとに読み、各行の表示は履歴から作る。
/// </summary>
public class HistoryRowsTests : IDisposable
{
    /// <summary>
    /// A new GUID per test instance keeps the database folders of different tests apart.
    /// </summary>
    private readonly string companyCode = $"test-{Guid.NewGuid():N}";

    public void Dispose()
    {
        var dir = Path.Combine(CoreConstFactory.Const.LOCAL_FILE_BASE_DIR_PATH, companyCode);
        if (Directory.Exists(dir)) Directory.Delete(dir, true);
    }

    /// <summary>
    /// Collects one page through the GetHistories callback, which receives the total count and the
    /// page rows. Each row id is its absolute 1-based position, padded to six digits. For start 2
    /// and index 0 that is "000003".
    /// </summary>
    private List<DataGridRestoreHistoryModel> Page(RestoreHistoryModel model, int start, int size, out int total)
    {
        var rows = new List<DataGridRestoreHistoryModel>();
        var count = 0;
        // GetHistories must report success. The callback is where the rows and the total arrive.
        Assert.True(model.GetHistories(start, size, (all, page) =>
        {
            count = all;
            rows.AddRange(page.Select((h, i) => new DataGridRestoreHistoryModel(h, $"{start + i + 1:D6}")));
        }));
        total = count;
        return rows;
    }

    [Fact]
    public void RestoreHistoryPagesAreNewestFirstAndRowsFollowTheirErrorList()
    {
        var repository = new RestoreHistoryModelRepository(companyCode, "account1");
        // This log path has no _Error_ marker. The second page shows this row as completed and not
        // retryable.
        var phase1 = repository.AddNewHistory("/to/a", new DateTime(2024, 1, 1, 8, 0, 0), "/logs/restore.csv");
        phase1.ResultStatus = RestoreResultStatus.NoErrors;
        phase1.EndTime = new DateTime(2024, 1, 1, 9, 0, 0);
        repository.Update(phase1);
        // This log path carries the _Error_R_ marker. The row built from it gets the retry suffix
        // on its status.
        var retried = repository.AddNewHistory("/to/b", new DateTime(2024, 1, 2, 8, 0, 0), "/logs/b_Error_R_20240102080000.csv");
        retried.ResultStatus = RestoreResultStatus.AccessDenied;
        retried.EndTime = new DateTime(2024, 1, 2, 9, 0, 0);
        repository.Update(retried);
        // This log path carries the _Error_N_ marker and has no EndTime. The row built from it is
        // shown as running and retryable.
        var running = repository.AddNewHistory("/to/c", new DateTime(2024, 1, 3, 8, 0, 0), "/logs/c_Error_N_20240103080000.csv");
        running.ResultStatus = RestoreResultStatus.Running;
        repository.Update(running);

        var model = new RestoreHistoryModel();
        // The model has to be initialized with the same company code and account as the
        // repository, or it reads another database.
        model.Initialize(companyCode, "account1");
        var rows = Page(model, 0, 2, out var total);

        Assert.Equal(3, total);
        Assert.Equal(new[] { "/to/c", "/to/b" }, rows.Select(r => r.DstPath));
        // The newest history comes first, and the ids count positions, not database keys.
        Assert.Equal(new[] { "000001", "000002" }, rows.Select(r => r.Id));
        // 実行中: 終了時刻なし、詳細リンクなし、未リトライ分の一覧なので再実行できる
        Assert.Equal("実行中", rows[0].StatusForView);
        Assert.Null(rows[0].EndTime);
        Assert.False(rows[0].IsLinkable);
        Assert.True(rows[0].CanUserRetry);
        // リトライ済みの一覧: 状態に接尾辞が付く
        Assert.EndsWith(CoreConstFactory.Const.RESTORE_USER_RETRY_SUFFIX, rows[1].StatusForView);
        // EndTime is formatted with DateTime.ToString in the current culture, the same formatting
        // used on both sides here.
        Assert.Equal(new DateTime(2024, 1, 2, 9, 0, 0).ToString(), rows[1].EndTime);

        // 2頁目: Phase1 の履歴は再実行できない
        var last = Assert.Single(Page(model, 2, 2, out _));
        Assert.Equal("/to/a", last.DstPath);
        Assert.False(last.CanUserRetry);
        Assert.Equal("完了", last.StatusForView);
    }

    [Fact]
    public void BackupHistoryRowShowsACancelledDiffDeleteAsIncompleteAndBlanksFiguresWhileWaiting()
    {
        var cancelled = new DataGridHistoryModel(new AutoBackupIndividualHistoryModel
        {
            FullPath = "C:\\data",
            Status = BackupHistoryStatus.Completed,
            BeginTime = new DateTime(2024, 1, 1, 0, 0, 0, DateTimeKind.Utc),
            EndTime = new DateTime(2024, 1, 1, 1, 0, 0, DateTimeKind.Utc),
            TotalObjectCount = 120,
            DeletedFileCount = 5,
            DiffCompareDeleteIsCancelled = true,
        });
        // A Completed record whose diff-compare delete was cancelled is shown as Incompleted with
        // the error status Cancelled.
        Assert.Equal(BackupHistoryStatus.Incompleted, cancelled.Status);
        Assert.Equal(BackupHistoryErrorStatus.Cancelled, cancelled.ErrorStatus);
        // The shown count is the object count plus the deleted count: 120 + 5 = 125, as a string.
        Assert.Equal("125", cancelled.TotalObjectAndDeleteObjectCount);
        Assert.NotNull(cancelled.EndTime);
        Assert.True(cancelled.IsLinkable);

        var waiting = new DataGridHistoryModel(new AutoBackupIndividualHistoryModel
        {
            FullPath = "C:\\data",
            Status = BackupHistoryStatus.Waiting,
            BeginTime = new DateTime(2024, 1, 2, 0, 0, 0, DateTimeKind.Utc),
            TotalObjectCount = 7,
        });
        // While a record is Waiting, its count, end time, link and NewLine are all blanked, even
        // though TotalObjectCount is 7.
        Assert.Null(waiting.TotalObjectAndDeleteObjectCount);
        Assert.Null(waiting.EndTime);
        Assert.False(waiting.IsLinkable);
        Assert.Equal(string.Empty, waiting.NewLine);
    }
}
