/*
 * Exposes the auto-backup commander gRPC service by forwarding each RPC to a delegate supplied at
 * construction, so the backup, restore, delete, login and status work is done by whoever builds
 * this object. The constructor stores the delegates in properties, and each override reads its
 * property when called and invokes it with the request, or with no argument when the request is
 * Empty. Delegates that return a plain result are run through Task.Run so they execute on a thread
 * pool thread, while those that already return a task are awaited or handed back. The
 * ServerCallContext is not passed on, so delegates see only the request message.
 */
using GalmeRen.Core.Utils;
using Google.Protobuf.WellKnownTypes;
using Grpc.Core;
using System.Threading.Tasks;

namespace GalmeRen.Core.Commanders;

public class AutoBackupCommanderService : AutoBackupCommander.AutoBackupCommanderBase
{
    /// <summary>
    /// Setters are internal, so code in this assembly can replace a delegate after construction;
    /// the next RPC uses the new one because each override reads the property at call time.
    /// </summary>
    public Func<ManualRequest, Task<AutoBackupCommanderResult>> ExecAutoBackupManuallyAction { get; internal set; }
    public Func<ManualRequest, AutoBackupCommanderResult> StopAutoBackupManuallyAction { get; internal set; }
    public Func<ManualRequest, AutoBackupCommanderResult> ResumeAutoBackupManuallyAction { get; internal set; }
    public Func<ManualRequest, EachAutoBackupStatusResult> FetchAutoBackupStatusAction { get; internal set; }
    public Func<CurrentAutoBackupDetailResult> FetchCurrentAutoBackupDetailAction { get; internal set; }
    public Func<NotifyListResult> FetchNotifyFromServiceAction { get; internal set; }
    public Func<BackupErrorListResult> FetchBackupErrorFromServiceAction { get; internal set; }
    public Func<CorrectionResult> FetchCorrectionResultAction { get; internal set; }
    public Func<ManualRequest, Task<AutoBackupCommanderResult>> ExecDiffCompareAction { get; internal set; }
    public Func<ImageAuthRequest, IsSuccessResult> ExecLoginManuallyAction { get; internal set; }
    public Func<Task<LogoutResult>> ExecLogoutManuallyAction { get; internal set; }
    public Func<Task<CheckBackupOnSleepingResult>> CheckBackupOnSleepingAction { get; internal set; }
    public Func<NetworkDriveRequest, Task<IsSuccessResult>> CheckNetworkDrveMountableAction { get; internal set; }
    public Func<NetworkDriveRequest, Task<IsSuccessResult>> CheckIsMountedNetworkDrveAction { get; internal set; }
    public Func<Task<IsSuccessResult>> CheckIPv6ConnectionAction { get; internal set; }
    public Func<CheckAutoBackupHistoryCorrectionResult> CheckAutoBackupHistoryCorrectionAction { get; internal set; }
    public Func<Task<IsSuccessResult>> ExecUpdateHostsSettingAction { get; internal set; }
    public Func<CurrentDeleteResult> FetchDeleteAction { get; internal set; }
    public Func<DeleteFileFolderListRequest, Task<ProcessFileItemsResult>> ExecDeleteFileFolderAction { get; internal set; }
    public Func<Task<Empty>> StopDeletingFileFolderAction { get; internal set; }
    public Func<RestoreInfo, Task<ProcessFileItemsResult>> ExecRestoreFileAction { get; internal set; }
    public Func<UserRetryRestoreInfo, Task<ProcessFileItemsResult>> ExecUserRetryRestoreFileAction { get; internal set; }
    public Func<Task<Empty>> StopRestoringFileItemsAction { get; internal set; }
    public Func<Task<CurrentRestoreResult>> FetchCurrentRestoreAction { get; internal set; }
    public Func<ExecutingServiceResult> FetchExecutingServiceAction { get; internal set; }
    public Func<ExecuteFuncType, Task<TryExecuteResult>> TryGetFuncExecutingRightsAction { get; internal set; }
    public Func<ExecuteFuncType, Task<Empty>> ReleaseFuncExecutingRightsAction { get; internal set; }
    public Func<ExecutingServiceResult> FetchExecutingServiceDelItemAction { get; internal set; }
    public Func<MailErrorResult> FetchMailErrorResultAction { get; internal set; }

    /// <summary>
    /// Parameters are positional, and their order differs from the property list: fetchDeleteAction
    /// and fetchExecutingServiceAction come ninth and tenth, ahead of execDiffCompareAction.
    /// Several parameters share a delegate type, so swapping two of them still compiles but wires
    /// the wrong RPCs.
    /// </summary>
    public AutoBackupCommanderService(Func<ManualRequest, Task<AutoBackupCommanderResult>> execAutoBackupManuallyAction
        , Func<ManualRequest, AutoBackupCommanderResult> stopAutoBackupManuallyAction
        , Func<ManualRequest, AutoBackupCommanderResult> resumeAutoBackupManuallyAction
        , Func<ManualRequest, EachAutoBackupStatusResult> fetchAutoBackupStatusAction
        , Func<CurrentAutoBackupDetailResult> fetchCurrentAutoBackupDetailAction
        , Func<NotifyListResult> fetchNotifyFromServiceAction
        , Func<BackupErrorListResult> fetchBackupErrorFromServiceAction
        , Func<CorrectionResult> fetchCorrectionResultAction
        , Func<CurrentDeleteResult> fetchDeleteAction
        , Func<ExecutingServiceResult> fetchExecutingServiceAction
        , Func<ManualRequest, Task<AutoBackupCommanderResult>> execDiffCompareAction
        , Func<ImageAuthRequest, IsSuccessResult> execLoginManuallyAction
        , Func<Task<LogoutResult>> execLogoutManuallyAction
        , Func<Task<CheckBackupOnSleepingResult>> checkBackupOnSleepingAction
        , Func<NetworkDriveRequest, Task<IsSuccessResult>> checkNetworkDrveMountable
        , Func<NetworkDriveRequest, Task<IsSuccessResult>> checkIsMountedNetworkDrve
        , Func<Task<IsSuccessResult>> checkIPv6Connection
        , Func<CheckAutoBackupHistoryCorrectionResult> checkAutoBackupHistoryCorrection
        , Func<Task<IsSuccessResult>> execUpdateHostsSettingAction
        , Func<DeleteFileFolderListRequest, Task<ProcessFileItemsResult>> execDeleteFileFolderAction
        , Func<Task<Empty>> stopDeletingFileFolderAction
        , Func<RestoreInfo, Task<ProcessFileItemsResult>> execRestoreFileAction
        , Func<Task<Empty>> stopRestoringFileItemsAction
        , Func<Task<CurrentRestoreResult>> fetchCurrentRestoreAction
        , Func<ExecuteFuncType, Task<TryExecuteResult>> tryGetFuncExecutingRightsAction
        , Func<ExecuteFuncType, Task<Empty>> releaseFuncExecutingRightsAction
        , Func<UserRetryRestoreInfo,Task<ProcessFileItemsResult>> _execUserRetryRestoreFileAction
        , Func<ExecutingServiceResult> _fetchExecutingServiceDelItemAction
        , Func<MailErrorResult> fetchMailErrorResultAction)
    {
        // Arguments are stored without a null check; a null delegate only fails, with a
        // NullReferenceException, when its RPC is called.
        ExecAutoBackupManuallyAction = execAutoBackupManuallyAction;
        StopAutoBackupManuallyAction = stopAutoBackupManuallyAction;
        ResumeAutoBackupManuallyAction = resumeAutoBackupManuallyAction;
        FetchAutoBackupStatusAction = fetchAutoBackupStatusAction;
        FetchCurrentAutoBackupDetailAction = fetchCurrentAutoBackupDetailAction;
        FetchNotifyFromServiceAction = fetchNotifyFromServiceAction;
        FetchBackupErrorFromServiceAction = fetchBackupErrorFromServiceAction;
        FetchCorrectionResultAction = fetchCorrectionResultAction;
        FetchDeleteAction = fetchDeleteAction;
        FetchExecutingServiceAction = fetchExecutingServiceAction;
        ExecDiffCompareAction = execDiffCompareAction;
        ExecLoginManuallyAction = execLoginManuallyAction;
        ExecLogoutManuallyAction = execLogoutManuallyAction;
        CheckBackupOnSleepingAction = checkBackupOnSleepingAction;
        CheckNetworkDrveMountableAction = checkNetworkDrveMountable;
        CheckIsMountedNetworkDrveAction = checkIsMountedNetworkDrve;
        CheckIPv6ConnectionAction = checkIPv6Connection;
        CheckAutoBackupHistoryCorrectionAction = checkAutoBackupHistoryCorrection;
        ExecUpdateHostsSettingAction = execUpdateHostsSettingAction;
        ExecDeleteFileFolderAction = execDeleteFileFolderAction;
        StopDeletingFileFolderAction = stopDeletingFileFolderAction;
        ExecRestoreFileAction = execRestoreFileAction;
        StopRestoringFileItemsAction = stopRestoringFileItemsAction;
        FetchCurrentRestoreAction = fetchCurrentRestoreAction;
        TryGetFuncExecutingRightsAction = tryGetFuncExecutingRightsAction;
        ReleaseFuncExecutingRightsAction = releaseFuncExecutingRightsAction;
        ExecUserRetryRestoreFileAction = _execUserRetryRestoreFileAction;
        FetchExecutingServiceDelItemAction=_fetchExecutingServiceDelItemAction;
        FetchMailErrorResultAction = fetchMailErrorResultAction;
    }

    /// <summary>
    /// The delegate already returns a task, so it is awaited directly instead of being wrapped in
    /// Task.Run.
    /// </summary>
    public override async Task<AutoBackupCommanderResult> ExecAutoBackupManually(ManualRequest request, ServerCallContext context)
    {
        return await this.ExecAutoBackupManuallyAction.Invoke(request);
    }

    /// <summary>
    /// The synchronous delegate runs inside Task.Run so the handler does not block while it works;
    /// any exception it throws is captured in the returned task.
    /// </summary>
    public override Task<AutoBackupCommanderResult> StopAutoBackupManually(ManualRequest request, ServerCallContext context)
    {
        return Task.Run(() => this.StopAutoBackupManuallyAction.Invoke(request));
    }

    /// <summary>
    /// Stop and resume delegates share one signature, so passing them to the constructor in swapped
    /// order would compile but invert these two RPCs.
    /// </summary>
    public override Task<AutoBackupCommanderResult> ResumeAutoBackupManually(ManualRequest request, ServerCallContext context)
    {
        return Task.Run(() => this.ResumeAutoBackupManuallyAction.Invoke(request));
    }

    /// <summary>
    /// The ManualRequest is passed through unchanged; the delegate alone decides what status to
    /// report for it.
    /// </summary>
    public override Task<EachAutoBackupStatusResult> FetchAutoBackupStatus(ManualRequest request, ServerCallContext context)
    {
        return Task.Run(() => this.FetchAutoBackupStatusAction.Invoke(request));
    }

    /// <summary>
    /// The Empty request carries no data and is dropped; the delegate takes no arguments.
    /// </summary>
    public override Task<CurrentAutoBackupDetailResult> FetchCurrentAutoBackupDetail(Empty request, ServerCallContext context)
    {
        return Task.Run(() => this.FetchCurrentAutoBackupDetailAction.Invoke());
    }

    public override Task<NotifyListResult> FetchNotifyFromService(Empty request, ServerCallContext context)
    {
        return Task.Run(() => this.FetchNotifyFromServiceAction.Invoke());
    }
    /// <summary>
    /// Pure pass-through: the error list is built entirely by the delegate on a thread pool thread.
    /// </summary>
    public override Task<BackupErrorListResult> FetchBackupErrorFromService(Empty request, ServerCallContext context)
    {
        return Task.Run(() => this.FetchBackupErrorFromServiceAction.Invoke());
    }

    public override Task<CorrectionResult> FetchCorrectionResult(Empty request, ServerCallContext context)
    {
        return Task.Run(() => this.FetchCorrectionResultAction.Invoke());
    }

    public override async Task<AutoBackupCommanderResult> ExecDiffCompare(ManualRequest request, ServerCallContext context)
    {
        return await this.ExecDiffCompareAction.Invoke(request);
    }

    /// <summary>
    /// Login runs synchronously in the delegate, so it is moved off the handler with Task.Run and
    /// its IsSuccessResult returned through the task.
    /// </summary>
    public override Task<IsSuccessResult> ExecLoginManually(ImageAuthRequest request, ServerCallContext context)
    {
        return Task.Run(() => this.ExecLoginManuallyAction.Invoke(request));
    }

    /// <summary>
    /// The delegate's task is returned without await, so an exception thrown before the delegate
    /// produces its task is raised from this method directly instead of being stored in a task.
    /// </summary>
    public override Task<LogoutResult> ExecLogoutManually(Empty request, ServerCallContext context)
    {
        return this.ExecLogoutManuallyAction.Invoke();
    }


    /// <summary>
    /// Awaited rather than returned, so any exception, including one thrown synchronously by the
    /// delegate, ends up inside this method's task.
    /// </summary>
    public override async Task<CheckBackupOnSleepingResult> CheckBackupOnSleeping(Empty request, ServerCallContext context)
    {
        return await this.CheckBackupOnSleepingAction.Invoke();
    }

    /// <summary>
    /// The mounted-state check in CheckIsMountedNetworkDrve has the same delegate type, so the two
    /// must keep their own constructor slots.
    /// </summary>
    public override async Task<IsSuccessResult> CheckNetworkDrveMountable(NetworkDriveRequest request, ServerCallContext context)
    {
        return await this.CheckNetworkDrveMountableAction.Invoke(request);
    }

    public override async Task<IsSuccessResult> CheckIsMountedNetworkDrve(NetworkDriveRequest request, ServerCallContext context)
    {
        return await this.CheckIsMountedNetworkDrveAction.Invoke(request);
    }

    public override async Task<IsSuccessResult> CheckIPv6Connection(Empty request, ServerCallContext context)
    {
        return await this.CheckIPv6ConnectionAction.Invoke();
    }

    public override Task<CheckAutoBackupHistoryCorrectionResult> CheckAutoBackupHistoryCorrection(Empty request, ServerCallContext context)
    {
        return Task.Run(() => this.CheckAutoBackupHistoryCorrectionAction.Invoke());
    }

    public override async Task<IsSuccessResult> ExecUpdateHostsSetting(Empty request, ServerCallContext context)
    {
        return await this.ExecUpdateHostsSettingAction.Invoke();
    }

    /// <summary>
    /// Forwards to ExecRestoreFileAction, whose name differs from the RPC; the Task.Run overload
    /// for Func&lt;Task&lt;T&gt;&gt; unwraps the delegate's task, so the reply waits for the
    /// restore to finish, not just to start.
    /// </summary>
    public override Task<ProcessFileItemsResult> RestoreFileItems(RestoreInfo request, ServerCallContext context)
    {
        return Task.Run(() => this.ExecRestoreFileAction.Invoke(request));
    }

    /// <summary>
    /// Task.Run unwraps the delegate's Task&lt;Empty&gt; here too, so the reply is sent after the
    /// stop task completes.
    /// </summary>
    public override Task<Empty> StopRestoringFileItems(Empty request, ServerCallContext context)
    {
        return Task.Run(() => this.StopRestoringFileItemsAction.Invoke());
    }

    /// <summary>
    /// The delegate is asynchronous but still started through Task.Run, so even the part before its
    /// first await runs on a thread pool thread.
    /// </summary>
    public override Task<CurrentRestoreResult> FetchCurrentRestore(Empty request, ServerCallContext context)
    {
        return Task.Run(() => this.FetchCurrentRestoreAction.Invoke());
    }

    /// <summary>
    /// The FetchCurrentDelete RPC maps to FetchDeleteAction; trace it by the property name.
    /// </summary>
    public override Task<CurrentDeleteResult> FetchCurrentDelete(Empty request, ServerCallContext context)
    {
        return Task.Run(() => this.FetchDeleteAction.Invoke());
    }

    /// <summary>
    /// The delete list is forwarded as is, and the unwrapped task carries the delegate's final
    /// ProcessFileItemsResult.
    /// </summary>
    public override Task<ProcessFileItemsResult> ExecDeleteFileFolder(DeleteFileFolderListRequest request, ServerCallContext context)
    {
        return Task.Run(() => this.ExecDeleteFileFolderAction.Invoke(request));
    }

    public override Task<Empty> StopDeletingFileFolder(Empty request, ServerCallContext context)
    {
        return Task.Run(() => this.StopDeletingFileFolderAction.Invoke());
    }

    /// <summary>
    /// Wired to a different delegate from FetchExecutingServiceDelItem even though both return
    /// ExecutingServiceResult.
    /// </summary>
    public override Task<ExecutingServiceResult> FetchExecutingService(Empty request, ServerCallContext context)
    {
        return Task.Run(() => this.FetchExecutingServiceAction.Invoke());
    }

    /// <summary>
    /// The ExecuteFuncType request goes straight to the delegate, whose TryExecuteResult is
    /// returned through the unwrapped task.
    /// </summary>
    public override Task<TryExecuteResult> TryGetFuncExecutingRights(ExecuteFuncType request, ServerCallContext context)
    {
        return Task.Run(() => this.TryGetFuncExecutingRightsAction.Invoke(request));
    }

    /// <summary>
    /// Task.Run unwraps the delegate's Task&lt;Empty&gt;, so the reply is sent only after the
    /// release task completes.
    /// </summary>
    public override Task<Empty> ReleaseFuncExecutingRights(ExecuteFuncType request, ServerCallContext context)
    {
        return Task.Run(() => this.ReleaseFuncExecutingRightsAction.Invoke(request));
    }

    /// <summary>
    /// Forwards to ExecUserRetryRestoreFileAction, filled from the underscore-prefixed constructor
    /// parameter.
    /// </summary>
    public override Task<ProcessFileItemsResult> UserRetryRestoreFileItems(UserRetryRestoreInfo request, ServerCallContext context)
    {
        return Task.Run(() => this.ExecUserRetryRestoreFileAction.Invoke(request));
    }

    public override Task<ExecutingServiceResult> FetchExecutingServiceDelItem(Empty request, ServerCallContext context)
    {
        return Task.Run(() => this.FetchExecutingServiceDelItemAction.Invoke());
    }

    /// <summary>
    /// The mail error result is produced entirely by the synchronous delegate on a thread pool
    /// thread.
    /// </summary>
    public override Task<MailErrorResult> FetchMailErrorResult(Empty request, ServerCallContext context)
    {
        return Task.Run(() => this.FetchMailErrorResultAction.Invoke());
    }
}
