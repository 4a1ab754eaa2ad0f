/*
 * Runs RestoreController against the test storage server, using a Worker without its constructor
 * whose notification list is swapped for a list the test can read. A restore first starts a
 * ParallelActionDispatcher loop, then calls RestoreAll, which accepts the job and runs it in a
 * private task that the tests await through reflection. The dispatcher is cancelled afterwards to
 * stop the loop. Each test checks the notification and the error-list CSV written under
 * LOCAL_FILE_BASE_DIR_PATH, then deletes that CSV, since it lies outside the temporary
 * destination.
 */
using System.Reflection;
using System.Runtime.CompilerServices;
using GalmeRen.API.Utils;
using GalmeRen.Core.Commanders;
using GalmeRen.Core.Const;
using GalmeRen.Core.Models;
using GalmeRen.Core.Repositories;
using GalmeRen.Core.Utils;
using GalmeRen.Service;
using GalmeRen.Service.Controllers.Restore;
using GalmeRen.Tests.Api;
using Xunit;

namespace GalmeRen.Tests.Service;

/// <summary>RestoreController が代役サーバーの一つ前の世代をローカルのフォルダへ復元し、復元できなかったファイルを CSV ログに残す。</summary>
public class RestoreControllerTests(StorageServerFixture server) : StorageServerTestBase(server), IDisposable
{
    /// <summary>
    /// Each test instance gets its own restore destination, which Dispose deletes.
    /// </summary>
    private readonly string _dest = Directory.CreateTempSubdirectory("galmeren-restore-").FullName;

    public void Dispose() => Directory.Delete(_dest, true);

    [Fact]
    public async Task RestoresAnOlderGenerationAndLogsTheFileThatCouldNotBeWritten()
    {
        var login = await LoginAsync();
        var name = Unique("restore");
        var top = await CreateFolderAsync(login, await MyFolderAsync(login), name);
        await UploadAsync(login, top, "a.txt", "old"u8.ToArray(), 2);
        await UploadAsync(login, top, "b.txt", "bee"u8.ToArray(), 1024);
        // The restore points are read before a.txt is uploaded again, so points[0] is the
        // generation that holds "old".
        var points = (await SecurityOnlineFactory.GetFetchRestorePointsClient(Line).GetAsync(login, top)).RestorePointList;
        // 世代の時刻は秒単位
        await Task.Delay(1100);
        await UploadAsync(login, top, "a.txt", "new!"u8.ToArray(), 1024);
        // b.txt は同名のフォルダがあって書けない
        Directory.CreateDirectory(Path.Combine(_dest, "b.txt"));

        // 復元の失敗を通知するワーカー（コンストラクタは Windows 専用のため実行しない）
        var worker = (Worker)RuntimeHelpers.GetUninitializedObject(typeof(Worker));
        var notifies = new List<NotifyResult>();
        // The private notification list is replaced, so that the failure messages can be read
        // after the restore.
        typeof(Worker).GetField("_notifyList", BindingFlags.Instance | BindingFlags.NonPublic)!.SetValue(worker, notifies);
        var dispatcher = new ParallelActionDispatcher(3, new CancellationTokenSource());
        // The loop must be running before the controller queues work on it.
        dispatcher.BeginExecLoop();
        var controller = new RestoreController(worker, dispatcher);

        var result = controller.RestoreAll(login, Task.FromResult(new CipheredConnectSettingModel { InternetProtocol = Line }), new RestoreInfo
        {
            ObjectId = top,
            ObjectName = name,
            TargetDate = points[0].TargetDate,
            DestFolderPath = _dest,
            SourceFolderPath = name,
        });
        // RestoreAll only accepts the job. The restore itself runs in the private task field
        // awaited next.
        Assert.True(result.IsAccepted);
        await (Task)typeof(RestoreController).GetField("task", BindingFlags.Instance | BindingFlags.NonPublic)!.GetValue(controller)!;
        dispatcher.CancelTokenSource.Cancel();

        // a.txt holds the older content, which proves the earlier generation was restored over the
        // newer one.
        Assert.Equal("old", File.ReadAllText(Path.Combine(_dest, "a.txt")));
        var notify = Assert.Single(notifies);
        Assert.Equal((long)MessagesForUsers.E_SVC_100001__復元__フォルダファイル復元失敗, notify.EnumMessageId);

        // The error lists live under the company code, the restore folder suffix and the account
        // id.
        var logDir = Path.Combine(CoreConstFactory.Const.LOCAL_FILE_BASE_DIR_PATH, OEMCompanySingleton.Instance.LoadCompanyCode(), CoreConstFactory.Const.ERROR_LIST_RESTORE_CSV_FOLDERNAME_SUFFIX, login.AccountId);
        // The _Error_N_ file for this object name is the one the restore just wrote.
        var log = Assert.Single(Directory.GetFiles(logDir, name + "_Error_N_*.csv"));
        using (var reader = new RestoreLogReader(log))
        {
            Assert.Equal(top, reader.SrcObjectId);
            Assert.Equal(_dest, reader.DstDolderPath);
            // The log records the source object, the destination, and only b.txt as failed.
            Assert.Equal("b.txt", Assert.Single(reader.ReadFailedFileInfo(10)).FilePath);
        }
        File.Delete(log);
    }

    [Fact]
    public async Task ARestoreWhoseConnectSettingCannotBeReadIsReportedAsFailed()
    {
        var login = await LoginAsync();
        var (controller, notifies, dispatcher) = NewController();
        var name = Unique("restore");

        // The connection setting task has already failed, yet the job is still accepted. The
        // failure surfaces only inside the restore.
        var result = controller.RestoreAll(login, Task.FromException<CipheredConnectSettingModel>(new IOException("broken")), new RestoreInfo { ObjectId = "0", ObjectName = name, TargetDate = "20240101000000", DestFolderPath = _dest, SourceFolderPath = "src" });
        Assert.True(result.IsAccepted);
        await RestoreTask(controller);
        dispatcher.CancelTokenSource.Cancel();

        // 成功でなく失敗として通知され、エラー一覧も残る
        Assert.Equal((long)MessagesForUsers.E_SVC_100001__復元__フォルダファイル復元失敗, Assert.Single(notifies).EnumMessageId);
        // Even without a usable setting, an error list is written, and it is removed here.
        File.Delete(Assert.Single(Logs(login.AccountId, name)));
    }

    [Fact]
    public async Task CancelRightAfterTheStartEndsTheRestoreAsCancelled()
    {
        var login = await LoginAsync();
        var (controller, notifies, dispatcher) = NewController();
        // The setting stays pending until the test sets it, which holds the restore at its wait
        // for the setting.
        var connectSetting = new TaskCompletionSource<CipheredConnectSettingModel>();
        var name = Unique("restore");
        Assert.True(controller.RestoreAll(login, connectSetting.Task, new RestoreInfo { ObjectId = "0", ObjectName = name, TargetDate = "20240101000000", DestFolderPath = _dest, SourceFolderPath = "src" }).IsAccepted);

        // 復元が接続設定を待つ間に取り消す
        var cts = (CancellationTokenSource)typeof(RestoreController).GetField("cts", BindingFlags.Instance | BindingFlags.NonPublic)!.GetValue(controller)!;
        // Cancel runs on the thread pool, so the test can go on to release the pending setting.
        var cancel = Task.Run(controller.Cancel);
        // The setting is supplied only after cancellation has been requested, so the restore
        // resumes already cancelled.
        Assert.True(SpinWait.SpinUntil(() => cts.IsCancellationRequested, TimeSpan.FromSeconds(10)));
        connectSetting.SetResult(new CipheredConnectSettingModel { InternetProtocol = Line });

        // 取り消しは終わり、復元は失敗（取り消し）として通知され、次の復元を始められる
        Assert.True(cancel.Wait(TimeSpan.FromSeconds(30)));
        Assert.Equal((long)MessagesForUsers.E_SVC_100001__復元__フォルダファイル復元失敗, Assert.Single(notifies).EnumMessageId);
        // A null result means NowRestoringItems could be taken, so the cancelled restore released
        // its rights.
        Assert.Null(ExecutingServiceFunction.Instance.TryChangeState(ExecutingServiceState.NowRestoringItems));
        // The rights just taken are given back, so the shared singleton is clean for other tests.
        ExecutingServiceFunction.Instance.RemoveExecutingState(ExecutingServiceState.NowRestoringItems);
        dispatcher.CancelTokenSource.Cancel();
        File.Delete(Assert.Single(Logs(login.AccountId, name)));
    }

    /// <summary>復元の失敗を通知するワーカー（コンストラクタは Windows 専用のため実行しない）と配送ループを与えた RestoreController</summary>
    private static (RestoreController, List<NotifyResult>, ParallelActionDispatcher) NewController()
    {
        var worker = (Worker)RuntimeHelpers.GetUninitializedObject(typeof(Worker));
        var notifies = new List<NotifyResult>();
        typeof(Worker).GetField("_notifyList", BindingFlags.Instance | BindingFlags.NonPublic)!.SetValue(worker, notifies);
        var dispatcher = new ParallelActionDispatcher(3, new CancellationTokenSource());
        dispatcher.BeginExecLoop();
        return (new RestoreController(worker, dispatcher), notifies, dispatcher);
    }

    /// <summary>その名前の復元のエラー一覧</summary>
    private static string[] Logs(string accountId, string name)
        => Directory.GetFiles(Path.Combine(CoreConstFactory.Const.LOCAL_FILE_BASE_DIR_PATH, OEMCompanySingleton.Instance.LoadCompanyCode(), CoreConstFactory.Const.ERROR_LIST_RESTORE_CSV_FOLDERNAME_SUFFIX, accountId), name + "_*");

    /// <summary>
    /// Returns the private task that RestoreAll started, so that callers can await the end of the
    /// restore.
    /// </summary>
    private static Task RestoreTask(RestoreController controller) => (Task)typeof(RestoreController).GetField("task", BindingFlags.Instance | BindingFlags.NonPublic)!.GetValue(controller)!;
}
