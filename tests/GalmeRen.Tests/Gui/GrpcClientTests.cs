/*
 * Runs the GUI's GrpcClientSingleton and ExclusiveFuncController against servers started by a
 * class fixture. The main server forwards execute-rights calls to the process-wide
 * ExecutingServiceFunction singleton, so the rights taken and returned by the GUI side are visible
 * through FetchExecutingService. xUnit runs the tests of one class one after another and shares
 * the fixture, so every test must give back the rights it takes. Otherwise the next test sees a
 * non-zero status.
 */
using GalmeRen.Controllers.ExclusiveFunction;
using GalmeRen.Controllers.Grpc;
using GalmeRen.Core.Commanders;
using GalmeRen.Core.Const;
using GalmeRen.Core.Models;
using Google.Protobuf.WellKnownTypes;
using Grpc.Core;
using MessagePack;
using Xunit;

namespace GalmeRen.Tests.Gui;

/// <summary>
/// GUI の gRPC クライアント (GrpcClientSingleton) と排他機能 (ExclusiveFuncController) を、
/// AutoBackupCommander.BindService で立てたサーバーに対して動かす。サーバーはサービスの Worker と同じく
/// ExecutingServiceFunction で実行権を出し入れする。ポートはサービスと同じ GrpcSetting.msg から読まれる。
/// </summary>
public sealed class GrpcClientTests(GrpcClientTests.ServiceFixture service) : IClassFixture<GrpcClientTests.ServiceFixture>
{
    /// <summary>サービス (Worker) と同じ実行権の出し入れ</summary>
    private sealed class ServiceGate : AutoBackupCommander.AutoBackupCommanderBase
    {
        /// <summary>
        /// The status comes straight from the shared singleton. A status of 0 means no function
        /// holds rights.
        /// </summary>
        public override Task<ExecutingServiceResult> FetchExecutingService(Empty request, ServerCallContext context)
            => Task.FromResult(ExecutingServiceFunction.Instance.GetCurrentExcutingServiceFunctionState());

        public override Task<TryExecuteResult> TryGetFuncExecutingRights(ExecuteFuncType request, ServerCallContext context)
        {
            var result = new TryExecuteResult();
            // The requested flag is cast back from ulong, and TryChangeState fills result with the
            // exclusion outcome.
            ExecutingServiceFunction.Instance.TryChangeState((ExecutingServiceState)request.Status, result);
            return Task.FromResult(result);
        }

        public override Task<Empty> ReleaseFuncExecutingRights(ExecuteFuncType request, ServerCallContext context)
        {
            ExecutingServiceFunction.Instance.RemoveExecutingState((ExecutingServiceState)request.Status);
            return Task.FromResult(new Empty());
        }
    }

    /// <summary>いつも同じ状態を返す別のサービス</summary>
    private sealed class UploadingService : AutoBackupCommander.AutoBackupCommanderBase
    {
        /// <summary>
        /// Any other RPC keeps the base behaviour. Only the status query is overridden.
        /// </summary>
        public override Task<ExecutingServiceResult> FetchExecutingService(Empty request, ServerCallContext context)
            => Task.FromResult(new ExecutingServiceResult { Status = (ulong)ExecutingServiceState.NowUploading });
    }

    /// <summary>
    /// サービスを一度立ててポートを保存する。ExclusiveFuncController は最初に使われたときのクライアントを持ち続ける。
    /// </summary>
    public sealed class ServiceFixture : IDisposable
    {
        private static readonly string SettingPath = Path.Combine(CoreConstFactory.Const.LOCAL_FILE_BASE_DIR_PATH, "GrpcSetting.msg");
        /// <summary>
        /// Every started server is kept, so that Dispose can shut all of them down. Earlier servers
        /// keep running after a later Start.
        /// </summary>
        private readonly List<Server> _servers = new();
        /// <summary>
        /// Counts the saves, so that each one sets a later modification time than the one before.
        /// </summary>
        private int _saves;

        /// <summary>
        /// The gate server is started first, and its port is the first one saved.
        /// </summary>
        public ServiceFixture() => GatePort = Start(new ServiceGate());

        public int GatePort { get; }

        public int Start(AutoBackupCommander.AutoBackupCommanderBase service)
        {
            var server = new Server
            {
                Services = { AutoBackupCommander.BindService(service) },
                Ports = { new ServerPort(CoreConstFactory.Const.GRPC_CLIENT_IP, 0, ServerCredentials.Insecure) },
            };
            server.Start();
            _servers.Add(server);
            // The bound port is known only after Start, because the port was requested as 0.
            var port = server.Ports.First().BoundPort;
            SavePort(port);
            return port;
        }

        /// <summary>サービスと同じ形で保存する。更新日時は保存ごとに進める (クライアントは更新日時で読み直す)</summary>
        public void SavePort(int port)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(SettingPath)!);
            File.WriteAllBytes(SettingPath, MessagePackSerializer.Serialize(new GrpcSettingModel { Port = port }));
            // The first save is stamped 1 s ahead and the second 2 s ahead. Two saves in the same
            // clock tick would otherwise look unchanged to the client.
            File.SetLastWriteTime(SettingPath, DateTime.Now.AddSeconds(++_saves));
        }

        public void Dispose()
        {
            File.Delete(SettingPath);
            // The setting file is removed first, then every server is shut down, including the
            // ones replaced by later saves.
            foreach (var server in _servers) server.ShutdownAsync().Wait();
        }
    }

    [Fact]
    public void ClientFollowsThePortTheServiceSaved()
    {
        // Instance is read on every call, so each assertion exercises the client's check of the
        // setting file.
        Assert.Equal(0ul, GrpcClientSingleton.Instance.Client.FetchExecutingService(new Empty()).Status);

        // サービスが別のポートで立ち直って保存し直すと、次の Instance から新しいポートへつなぐ
        service.Start(new UploadingService());
        Assert.Equal((ulong)ExecutingServiceState.NowUploading, GrpcClientSingleton.Instance.Client.FetchExecutingService(new Empty()).Status);
        // Saving the gate port again, without starting a server, switches the client back, because
        // the old server is still running.
        service.SavePort(service.GatePort);
        Assert.Equal(0ul, GrpcClientSingleton.Instance.Client.FetchExecutingService(new Empty()).Status);
    }

    [Fact]
    public async Task ExclusiveFunctionsAreRefusedWhileAnExcludingOneRuns()
    {
        var controller = ExclusiveFuncController.Instance;
        // With an initial count of 0, the download action blocks until Release, so the download
        // rights stay held for the assertions that follow.
        using var gate = new SemaphoreSlim(0);
        // An accepted call returns no message and a running Task.
        var download = controller.TryExecute(ExecutingServiceState.NowDownloading, _ => gate.Wait());
        Assert.Null(download.Message);
        Assert.NotNull(download.Task);

        // ダウンロード中はコピーを断られ、自動バックアップは排他されない
        Assert.Equal(MessagesForUsers.E_PROJ0000_110003__同時操作__ダウンロード中, controller.CanExecute(ExecutingServiceState.NowCoping));
        Assert.Null(controller.CanExecute(ExecutingServiceState.NowRunngingBackup));
        // The action would throw if it were ever started. A refused call instead returns the
        // message and a null Task.
        var copy = controller.TryExecute(ExecutingServiceState.NowCoping, _ => throw new InvalidOperationException("refused"));
        Assert.Equal(MessagesForUsers.E_PROJ0000_110003__同時操作__ダウンロード中, copy.Message);
        Assert.Null(copy.Task);

        // 終われば実行権は返され、コピーできる
        gate.Release();
        // Awaiting the finished task ensures the rights have been returned before CanExecute is
        // asked again.
        await download.Task!;
        Assert.Null(controller.CanExecute(ExecutingServiceState.NowCoping));
    }

    [Fact]
    public async Task CancelStopsRunningFunctionsAndLaterOnesStillRun()
    {
        var controller = ExclusiveFuncController.Instance;
        // The action blocks on the token's wait handle, so it ends only when Cancel signals the
        // token.
        var running = controller.TryExecute(ExecutingServiceState.NowUploading, token => token.WaitHandle.WaitOne());
        // Once the awaited Cancel returns, the running task is already complete. IsAppExited stays
        // false after this call.
        await controller.Cancel(false);
        Assert.True(running.Task!.IsCompleted);
        Assert.False(controller.IsAppExited());

        // A new call is accepted after a cancel, which shows the controller is reusable.
        var next = controller.TryExecute(ExecutingServiceState.NowUploading, _ => { });
        Assert.Null(next.Message);
        await next.Task!;
        // Through the gate server the service status is back to 0, so the rights were also
        // released on the service side.
        Assert.Equal(0ul, GrpcClientSingleton.Instance.Client.FetchExecutingService(new Empty()).Status);
    }

    [Fact]
    public void MessagesAndStatusTextsFollowTheRunningFunctions()
    {
        // The first argument NotExecuting yields no message. Equal NowMoving flags yield the
        // moving message.
        Assert.Null(ExclusiveFuncController.GetMessage(ExecutingServiceState.NotExecuting, ExecutingServiceState.NowMoving));
        Assert.Equal(MessagesForUsers.E_PROJ0000_110002__同時操作__移動中,
            ExclusiveFuncController.GetMessage(ExecutingServiceState.NowMoving, ExecutingServiceState.NowMoving));
        // 二つ以上動いていれば、まとめたメッセージ
        Assert.Equal(MessagesForUsers.E_PROJ0000_110036__同時操作__複数実行中,
            ExclusiveFuncController.GetMessage(ExecutingServiceState.NowMoving, ExecutingServiceState.NowMoving | ExecutingServiceState.NowUploading));

        // One text per set flag, returned in the order the test expects: downloading, then
        // deleting.
        var texts = ExclusiveFuncController.Instance.GetStatusTextList(ExecutingServiceState.NowDownloading | ExecutingServiceState.NowOnlineDeleting);
        Assert.Equal(new[] { "ダウンロード中です", "削除中です" }, texts);
    }
}
