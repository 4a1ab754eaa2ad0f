/*
 * Tracks which service functions are running as bit flags in one shared instance and decides
 * whether another may start. TryChangeState ANDs the current flags with the exclusion mask of the
 * requested function and sets its flag only when nothing conflicts; RemoveExecutingState clears it
 * afterwards. These and the status readers share one lock, so checks and updates cannot
 * interleave. A separate flag remembers a finished delete until the delete-item reader clears it.
 */
using GalmeRen.Core.Utils;

namespace GalmeRen.Core.Commanders;

public class ExecutingServiceFunction
{
    public static readonly ExecutingServiceFunction Instance = new ExecutingServiceFunction();

    private readonly object lockObj = new object();

    private ExecutingServiceState executingState = ExecutingServiceState.NotExecuting;

    // basically, delete is inovked with restore functions
    // Therefore, if you need to distinguish between them,
    // need to have some flag status.
    private bool isDeleteItemsComplete = false;

    private ExecutingServiceFunction()
    {
    }

    /// <summary>
    /// 状態を変更する
    /// </summary>
    /// <param name="nextOperation">遷移先</param>
    /// <param name="resultInfo">排他ブロックする原因の引き渡し用</param>
    /// <returns>排他ブロックする否定結果を返す nullの時は遷移できた状態</returns>
    public ExecutingServiceState? TryChangeState(ExecutingServiceState nextOperation, TryExecuteResult? resultInfo = null)
    {
        // Check and set happen under one lock, so two callers cannot both pass the check and start
        // conflicting functions.
        lock(lockObj) {
            var canExecute = CanExecute(this.executingState, nextOperation);
            if (resultInfo != null)
            {
                // Filled before the OR below, so it reports the state before this call, plus the
                // conflict mask, as raw ulong bits.
                resultInfo.ExecutingFunctions = (ulong)this.executingState;
                resultInfo.ExcludedReason = (ulong)canExecute;
            }
            if (canExecute != ExecutingServiceState.NotExecuting)
            {
                return canExecute;
            }

            // Adding a flag already set changes nothing; there is no counting, so one
            // RemoveExecutingState clears it.
            this.executingState = this.executingState | nextOperation;

            return null;
        }
    }

    /// <summary>
    /// 実行可否のマスク
    /// </summary>
    /// <param name="executingState"></param>
    /// <param name="nextOperation"></param>
    /// <returns>排他用のマスク 結果が0の場合のみ実行許諾</returns>
    public static ExecutingServiceState CanExecute(ExecutingServiceState executingState, ExecutingServiceState nextOperation)
    {
        // Lookup is by exact value, so a combined value needs its own ExcludeMask entry or this
        // logs and throws.
        if (!ExecutingStates.ExcludeMask.ContainsKey(nextOperation))
        {
            LogSingleton.Instance.Debug($"{nextOperation}に対する排他マスクが定義されていない");
            throw new ArgumentException();
        }
        // Example: if a backup is running and the mask for the next operation holds the backup
        // bit, the result is that bit and the change is refused.
        return executingState & ExecutingStates.ExcludeMask[nextOperation];
    }

    public void RemoveExecutingState(ExecutingServiceState stateToRemove)
    {
        lock (lockObj)
        {
            // Includes is true when any bit overlaps, so removing a flag that is not set returns
            // early and leaves isDeleteItemsComplete untouched.
            if (!this.executingState.Includes(stateToRemove))
            {
                return;
            }
            this.executingState = (ExecutingServiceState)((ulong)this.executingState & ~(ulong)stateToRemove);
            // Only an exact NowDeletingItems value marks completion; removing it together with
            // other flags in one call does not.
            if (stateToRemove == ExecutingServiceState.NowDeletingItems)
            {
                this.isDeleteItemsComplete = true;
            }
        }
    }

    public ExecutingServiceResult GetCurrentExcutingServiceFunctionState()
    {
        lock (lockObj)
        {
            return new ExecutingServiceResult
            {
                IsDeleteItemsComplete = this.isDeleteItemsComplete,
                Status = (ulong)this.executingState
            };
        }
    }

    public ExecutingServiceResult GetCurrentExcutingServiceFunctionStateDelItem()
    {
        lock (lockObj)
        {
            // The nested lock is on the same object and Monitor locks are reentrant; reading and
            // resetting under one lock means no completion set in between is lost.
            var nowState = GetCurrentExcutingServiceFunctionState();
            this.isDeleteItemsComplete = false;
            return nowState;
        }
    }

    public static AutoBackupCommanderResult.Types.AutoBackupManualExecErrorCode ToErrorCode(ExecutingServiceState from)
    {
        // Only the single values listed are mapped; a mask with several bits set, such as a
        // TryChangeState result naming two conflicts, throws ArgumentException.
        return from switch
        {
            ExecutingServiceState.NotExecuting =>
                AutoBackupCommanderResult.Types.AutoBackupManualExecErrorCode.None,

            ExecutingServiceState.NowRunngingBackup =>
                AutoBackupCommanderResult.Types.AutoBackupManualExecErrorCode.AlreadyRunngingAutoBackup,

            ExecutingServiceState.NowUpdating =>
                AutoBackupCommanderResult.Types.AutoBackupManualExecErrorCode.AlreadyUpdating,

            ExecutingServiceState.NowRestoringItems =>
                AutoBackupCommanderResult.Types.AutoBackupManualExecErrorCode.AlreadyRestoringItems,

            ExecutingServiceState.NowDeletingItems =>
                AutoBackupCommanderResult.Types.AutoBackupManualExecErrorCode.AlreadyDeletingItems,

            _ => throw new ArgumentException("invalid ToAutoBackupManualExecErrorCode value", nameof(from))
        };
    }

    public static string ToLogMessage(ExecutingServiceState from)
    {
        return from switch
        {
            ExecutingServiceState.NotExecuting =>
                "サービス機能は現在未実行",

            ExecutingServiceState.NowRunngingBackup =>
                "サービス機能（自動バックアップ）がすでに実行中",

            ExecutingServiceState.NowUpdating =>
                "サービス機能（自動アップデート）がすでに実行中",

            ExecutingServiceState.NowRestoringItems =>
                "サービス機能（復元）がすでに実行中",

            ExecutingServiceState.NowDeletingItems =>
                "サービス機能（削除）がすでに実行中",

            _ => throw new ArgumentException("invalid ToAutoBackupManualExecErrorCode value", nameof(from))
        };
    }
}

public static class ExecutingStateExtender
{
    /// <summary>
    /// True when the two values share at least one bit; a zero stateToCheck always gives false.
    /// </summary>
    public static bool Includes(this ExecutingServiceState selfState, ExecutingServiceState stateToCheck)
    {
        return (selfState & stateToCheck) != 0;
    }
}
