/*
 * Builds AutoBackupCommanderService from delegates bound to private methods of an unconstructed
 * Worker, then serves it with Grpc.Core and calls it through the generated client. The worker and
 * its AutoBackupController receive only the state the asserted calls need: the running backup id
 * and counts, and a notification list. The RPCs under test are status, notifications and the
 * taking and releasing of execute rights. Any other handler is passed as null.
 */
using System.Reflection;
using System.Runtime.CompilerServices;
using GalmeRen.Core.Commanders;
using GalmeRen.Core.Const;
using GalmeRen.Service;
using GalmeRen.Service.Controllers;
using Google.Protobuf.WellKnownTypes;
using Grpc.Core;
using Xunit;

namespace GalmeRen.Tests.Service;

/// <summary>
/// GUI の生成クライアントが、Grpc.Core のサーバー（AutoBackupCommander.BindService）越しにワーカー自身の処理へ届く。
/// ワーカーのコンストラクタは設定ファイル（WindowsIdentity）と WPF を使うため、ここでは実行せず、状態だけを持たせる。
/// </summary>
public class ServiceGrpcTests
{
    /// <summary>
    /// Sets a field if one exists with that name, otherwise a property, public or not. A name
    /// matching neither throws at the property lookup.
    /// </summary>
    private static void Set(object target, string name, object value)
    {
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        var type = target.GetType();
        if (type.GetField(name, flags) is FieldInfo field) field.SetValue(target, value);
        else type.GetProperty(name, flags)!.SetValue(target, value);
    }

    /// <summary>
    /// Binds a non-public Worker instance method to the given worker as a delegate of type T.
    /// </summary>
    private static T Method<T>(Worker worker, string name) where T : Delegate
        => typeof(Worker).GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic)!.CreateDelegate<T>(worker);

    [Fact]
    public async Task GeneratedClientGetsStatusNotifiesAndExecutingRights()
    {
        var worker = (Worker)RuntimeHelpers.GetUninitializedObject(typeof(Worker));
        // Running, together with the id and counts below, is what makes the status call report the
        // running backup.
        var controller = new AutoBackupController { ExecStatus = AutoBackupExecStatus.Running };
        Set(controller, "CurrentClientAutoBackupId", "backup-1");
        Set(controller, "MaxExecutingAutoBackupObjectCount", 9L);
        Set(controller, "_currentExecutingAutoBackupObjectCount", 4L);
        Set(worker, "_autoBackupController", controller);
        Set(worker, "_notifyList", new List<NotifyResult>());
        // One notification is queued before the server starts, for the one-time delivery check.
        worker.AddNotifyResultMessage(new NotifyResult { EnumMessageId = (long)MessagesForUsers.E_SVC_100012__自動バックアップスキップ__復元中, DateTime = "06月01日" });

        // The constructor takes the handlers positionally. Only the status, notification and
        // execute-rights slots are filled here.
        var service = new AutoBackupCommanderService(null, null, null,
            Method<Func<ManualRequest, EachAutoBackupStatusResult>>(worker, "_GetExecEachResult"), null,
            Method<Func<NotifyListResult>>(worker, "_GetNotifyList"), null, null, null,
            () => worker.GetExecutingServiceFunctionStateAsync(new Empty(), null).Result,
            null, null, null, null, null, null, null, null, null, null, null, null, null, null,
            x => worker.ChangeExecutingServiceFunctionStateAsync(x, null),
            x => worker.RemoveExecutingServiceFunctionStateAsync(x, null),
            null, null, null);
        // ServerPort.PickUnused lets the OS choose the port, which is read from BoundPort after
        // Start.
        var server = new Server
        {
            Services = { AutoBackupCommander.BindService(service) },
            Ports = { new ServerPort("127.0.0.1", ServerPort.PickUnused, ServerCredentials.Insecure) },
        };
        server.Start();
        var channel = new Channel("127.0.0.1", server.Ports.Single().BoundPort, ChannelCredentials.Insecure);
        try
        {
            var client = new AutoBackupCommander.AutoBackupCommanderClient(channel);

            // 実行中のバックアップ元は件数つきで、そうでないものは状態なしで返る
            var running = await client.FetchAutoBackupStatusAsync(new ManualRequest { ClientAutoBackupId = "backup-1" });
            Assert.Equal(EachAutoBackupStatusCode.Running, running.Status);
            // 4 and 9 are the counts set on the controller above, returned as current and max.
            Assert.Equal((4, 9), (running.CurrentFileCount, running.MaxFileCount));
            Assert.Equal(EachAutoBackupStatusCode.None, (await client.FetchAutoBackupStatusAsync(new ManualRequest { ClientAutoBackupId = "other" })).Status);

            // 通知は一度だけ渡される
            var notify = Assert.Single((await client.FetchNotifyFromServiceAsync(new Empty())).NotifyResults);
            Assert.Equal("06月01日", notify.DateTime);
            // The first fetch drains the list, so a second fetch returns nothing.
            Assert.Empty((await client.FetchNotifyFromServiceAsync(new Empty())).NotifyResults);

            // 復元の実行権を取ると、バックアップは復元を理由に断られ、手放すと取れる
            var restore = new ExecuteFuncType { Status = (ulong)ExecutingServiceState.NowRestoringItems };
            var backup = new ExecuteFuncType { Status = (ulong)ExecutingServiceState.NowRunngingBackup };
            // An ExcludedReason of 0 means the rights were granted.
            Assert.Equal(0UL, (await client.TryGetFuncExecutingRightsAsync(restore)).ExcludedReason);
            Assert.Equal((ulong)ExecutingServiceState.NowRestoringItems, (await client.FetchExecutingServiceAsync(new Empty())).Status);
            // Backup is refused, and the reason names the restore flag that holds the rights.
            Assert.Equal((ulong)ExecutingServiceState.NowRestoringItems, (await client.TryGetFuncExecutingRightsAsync(backup)).ExcludedReason);
            await client.ReleaseFuncExecutingRightsAsync(restore);
            Assert.Equal(0UL, (await client.TryGetFuncExecutingRightsAsync(backup)).ExcludedReason);
            await client.ReleaseFuncExecutingRightsAsync(backup);
            // After both releases the status is 0, so nothing is left holding rights.
            Assert.Equal(0UL, (await client.FetchExecutingServiceAsync(new Empty())).Status);
        }
        finally
        {
            // The channel is shut down before the server it connects to.
            await channel.ShutdownAsync();
            await server.ShutdownAsync();
        }
    }
}
