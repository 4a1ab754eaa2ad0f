/*
 * Starts an in-process gRPC server whose status handler answers from the backup id, and saves its
 * port where the GUI client reads it. Each BackupListItemModel then calls Update and maps the
 * returned status and counts onto its button, progress and count properties. A second test checks
 * BackupSourceModel.GetAutoBackupStatusCode against the same server. The constructor must run
 * before any Update call, because the client learns the port only from the saved file.
 */
using GalmeRen.Core.Commanders;
using GalmeRen.Core.Const;
using GalmeRen.Core.Models;
using GalmeRen.UserControls.Preference.Parts.Models;
using GalmeRen.Utils.Extensions;
using Grpc.Core;
using MessagePack;
using Xunit;

namespace GalmeRen.Tests.Gui;

/// <summary>
/// 設定画面のバックアップ元の行: サービスが答える各自動バックアップの状態から、ボタンと進捗の表示を決める。
/// サービスは AutoBackupCommander.BindService で立て、ポートはサービスと同じ GrpcSetting.msg に置く。
/// </summary>
public sealed class BackupListItemStatusTests : IDisposable
{
    /// <summary>
    /// The same setting file the client reads, so this fixture replaces it for the duration of each
    /// test and deletes it in Dispose.
    /// </summary>
    private static readonly string SettingPath = Path.Combine(CoreConstFactory.Const.LOCAL_FILE_BASE_DIR_PATH, "GrpcSetting.msg");
    private readonly Server _server;

    /// <summary>
    /// The reply is chosen only by ClientAutoBackupId. "paused" returns counts 10/4/20, "running"
    /// returns 3 of 9, and any other id returns Status None.
    /// </summary>
    private sealed class StatusService : AutoBackupCommander.AutoBackupCommanderBase
    {
        public override Task<EachAutoBackupStatusResult> FetchAutoBackupStatus(ManualRequest request, ServerCallContext context)
            => Task.FromResult(request.ClientAutoBackupId switch
            {
                "paused" => new EachAutoBackupStatusResult { Status = EachAutoBackupStatusCode.Paused, CurrentFileCount = 10, RetryFileCount = 4, MaxFileCount = 20 },
                "running" => new EachAutoBackupStatusResult { Status = EachAutoBackupStatusCode.Running, CurrentFileCount = 3, MaxFileCount = 9 },
                _ => new EachAutoBackupStatusResult { Status = EachAutoBackupStatusCode.None },
            });
    }

    public BackupListItemStatusTests()
    {
        // Port 0 lets the OS pick a free port. The real number is read from BoundPort only after
        // Start.
        _server = new Server
        {
            Services = { AutoBackupCommander.BindService(new StatusService()) },
            Ports = { new ServerPort(CoreConstFactory.Const.GRPC_CLIENT_IP, 0, ServerCredentials.Insecure) },
        };
        _server.Start();
        Directory.CreateDirectory(Path.GetDirectoryName(SettingPath)!);
        // The port is written as a GrpcSettingModel, the same type the client deserializes.
        File.WriteAllBytes(SettingPath, MessagePackSerializer.Serialize(new GrpcSettingModel { Port = _server.Ports.First().BoundPort }));
        // クライアントは更新日時が変わったときだけ読み直す
        File.SetLastWriteTime(SettingPath, DateTime.Now.AddHours(1));
    }

    public void Dispose()
    {
        // The setting file is deleted before the server shuts down, so the fake port does not
        // outlive the test.
        File.Delete(SettingPath);
        _server.ShutdownAsync().Wait();
    }

    [Fact]
    public async Task RowShowsButtonsAndProgressFromTheServiceState()
    {
        var paused = new BackupListItemModel("/data/docs", false, "paused", "");
        await paused.Update();
        Assert.Equal(EachAutoBackupStatusCode.Paused, paused.StatusCode.Value);
        // Paused still counts as running for the row, and both the resume and pause buttons are
        // shown.
        Assert.True(paused.IsRunningAutoBackup.Value);
        Assert.True(paused.IsShowResumeAutoBackupBtn.Value);
        Assert.True(paused.IsShowPauseAutoBackupBtn.Value);
        Assert.True(paused.IsShowProgressBar.Value);
        // 再試行した分は半分と数える: 10 - 4 + 4 / 2
        Assert.Equal(8, paused.CurrentBackupedCount.Value);
        Assert.Equal(20, paused.MaxBackupSourceCount.Value);

        var running = new BackupListItemModel("/data/photos", false, "running", "");
        await running.Update();
        Assert.True(running.IsRunningAutoBackup.Value);
        // Only the pause button is shown while running.
        Assert.False(running.IsShowResumeAutoBackupBtn.Value);
        Assert.True(running.IsShowPauseAutoBackupBtn.Value);

        // "idle" falls to the default branch, so the status is None and the row shows neither
        // running nor progress.
        var idle = new BackupListItemModel("/data/music", false, "idle", "");
        await idle.Update();
        Assert.False(idle.IsRunningAutoBackup.Value);
        Assert.False(idle.IsShowProgressBar.Value);
    }

    [Fact]
    public async Task EachSourceStatusComesFromTheService()
    {
        var sources = new[] { "idle", "running" }.Select(id => new BackupSourceModel { ClientAutoBackupId = id });
        // Task.WhenAll returns the results in input order, so idle maps to None and running maps
        // to Running.
        var results = await Task.WhenAll(sources.Select(source => source.GetAutoBackupStatusCode()));
        Assert.Equal(new[] { EachAutoBackupStatusCode.None, EachAutoBackupStatusCode.Running }, results);
    }
}
