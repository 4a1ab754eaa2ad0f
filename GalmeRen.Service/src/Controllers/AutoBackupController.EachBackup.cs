/*
 * Runs the automatic backup of one source folder. ExecEachBackupAsync scans the source and
 * registers the run with the server. It then makes up to MAX_TRY_COUNT passes that create folders
 * one at a time and upload files in parallel through _BackupObjectAsync, parking retryable
 * failures with Retry status until the last pass. Each processed object goes through
 * _RecordObjectStatus, which feeds both the source repository and the current-run status
 * repository that _EndEachBackup sums into the individual history. Capacity shortage, cancellation
 * and pre-upload API errors mark untreated objects with their own error. The finally block ends
 * the server run, saves the history and disconnects the drive.
 */
using GalmeRen.API.Models;
using GalmeRen.API.Models.Upload;
using GalmeRen.Core.Commanders;
using GalmeRen.Core.Const;
using GalmeRen.Core.Extensions;
using GalmeRen.Core.Models;
using GalmeRen.Core.Utils;
using GalmeRen.Exceptions;
using GalmeRen.Service.Repositories;
using GalmeRen.Service.Utils;

namespace GalmeRen.Service.Controllers;

public partial class AutoBackupController
{
    /// <summary>
    /// API呼び出しをリトライ付きで実行する
    /// </summary>
    /// <param name="status">呼び出し前のエラー状態</param>
    /// <param name="accessAsync">API呼び出し</param>
    /// <returns>成功時は呼び出し前のエラー状態、通信に失敗した場合は通信エラー</returns>
    internal async Task<BackupHistoryErrorStatus> _AccessToApiWithRetryAsync(BackupHistoryErrorStatus status, Func<Task> accessAsync)
    {
        try
        {
            // On success the incoming status comes back unchanged, so a caller holding None keeps
            // None. Only ApiErrorException and HttpRequestException become CommunicationError
            // here; any other exception propagates to the caller.
            await CommonUtil.ExecuteApiWithRetryAsync(accessAsync, MAX_INNER_TRY_COUNT, 5, null);
            return status;
        }
        catch (ApiErrorException ex)
        {
            LogSingleton.Instance.Error(ex);
            // API errors also go to the user-facing log, while plain HTTP failures below are only
            // written to the internal log.
            _WriteLog(_GenerateErrorMessage(ex));
            return BackupHistoryErrorStatus.CommunicationError;
        }
        catch (HttpRequestException ex)
        {
            LogSingleton.Instance.Error(ex);
            return BackupHistoryErrorStatus.CommunicationError;
        }
    }

    /// <summary>
    /// バックアップ元フォルダ１件の自動バックアップを実行する
    /// </summary>
    /// <remarks>
    /// バックアップ元を探索して各オブジェクトの状態を記録し、サーバーにフォルダを作成して新規・変更ファイルを分割アップロードする。
    /// 一時停止・中断に従い、差分比較削除を行い、サーバーの自動バックアップを終了して個別履歴を集計する。
    /// </remarks>
    public async Task ExecEachBackupAsync(
        CommonInjectionModel injectionModel,
        CipheredConnectSettingModel connectSetting,
        ToolSettingModel toolSetting,
        BackupSettingModel backupSetting,
        BackupSourceModel backupSource,
        IAutoBackupStatusesRepository previousStatusesRepository,
        IAutoBackupStatusesRepository currentStatusesRepository,
        IBackupSourceRepository backupSourceRepository,
        DiffCompareRepository diffCompareRepository,
        bool canBackupHideFileSystemObject,
        string backupDestObjectId,
        Guid groupId,
        bool isEnableDiffCompareDelete,
        BackupHistoryErrorStatus hasBackupError,
        CancellationToken cancellationToken)
    {
        var accountId = injectionModel.AccountId;
        var clientAutoBackupId = backupSource.ClientAutoBackupId;
        // GetFullPath normalises the source path so that _BackupObjectAsync can recognise the root
        // object by plain string equality with ObjectFullPath.
        var rootFolderFullPath = Path.GetFullPath(backupSource.BackupSourceFolderFullPath);
        // 差分比較削除はサーバー上のアップロード済み一覧を取得済みの場合のみ
        var canDiffCompareDelete = isEnableDiffCompareDelete
            && !string.IsNullOrWhiteSpace(backupSource.ServerRootObjectId)
            && (backupSetting.DiffDeleteTiming == DiffDeleteTimingMode.AutoBackup || DiffCompareDeleteController.IsNotThisMonthLastDiffCompareDeleteDate(backupSource));

        // The history is saved as Running before any work starts; the finally block saves it again
        // with the final result.
        var history = _LoadIndividualHistory(accountId, groupId, backupSource);
        history.Status = BackupHistoryStatus.Running;
        _SaveIndividualHistory(history, accountId, groupId, clientAutoBackupId);
        ExecStatus = AutoBackupExecStatus.Running;
        AutoBackupTargetStatuses[clientAutoBackupId] = AutoBackupExecStatus.Running;

        // Stays null unless the start API returns an ID. The finally block calls the end API only
        // when it is set, so a run the server never registered is not ended there.
        string autoBackupId = null;
        var isCapacityShortage = false;
        try
        {
            lock (_locker)
            {
                // Connecting and disconnecting the network drive are serialised on _locker, the
                // same lock that guards the root-ID save in _BackupObjectAsync.
                _ConnectNetworkDrive(backupSource);
            }

            // バックアップ元の探索（当回の状態は探索結果から作り直す）
            currentStatusesRepository.ClearAll();
            // The diff-compare repository is attached only when this run will use it, for diff
            // upload or diff delete; otherwise null is set.
            backupSourceRepository.DiffCompareRepository = backupSetting.IsEnableDiffCompareUpload || canDiffCompareDelete ? diffCompareRepository : null;
            // Excluded extensions are lower-cased and stripped of leading dots, e.g. ".JPG"
            // becomes "jpg"; a null list means no exclusions.
            await new FileSystemObjectFinder().CreateFileSystemObjectListRecursive(
                rootFolderFullPath,
                toolSetting,
                backupSource.IsEnableDirectlyUnderTheFolder,
                canBackupHideFileSystemObject,
                backupSourceRepository,
                (backupSetting.ExcludeExtensionList ?? new List<string>()).Select(x => x.ToLower().TrimStart('.')).ToList(),
                cancellationToken);
            // Checked right after the scan, so a cancellation during scanning skips the start API
            // and goes straight to the cancel handler.
            cancellationToken.ThrowIfCancellationRequested();
            // The count excludes the root folder and is what the start API reports as
            // BackupObjectCount.
            MaxExecutingAutoBackupObjectCount = backupSourceRepository.ObjectCountWithoutRootFolder;

            // An error passed in by the caller skips registration and upload entirely and leads to
            // the else branch, which stamps that error on the upload-source objects.
            if (hasBackupError == BackupHistoryErrorStatus.None)
            {
                hasBackupError = await _AccessToApiWithRetryAsync(hasBackupError, async () =>
                {
                    using var client = _autoBackupStartRepository.GetClient(injectionModel.InternetProtocol);
                    var response = await client.PostAsync(injectionModel, new AutoBackupStartRequestModel
                    {
                        ClientAutoBackupId = clientAutoBackupId,
                        BackupSourceFolderPath = rootFolderFullPath,
                        ObjectIdForServer = backupDestObjectId,
                        BackupObjectCount = MaxExecutingAutoBackupObjectCount,
                        BackupFileSize = backupSourceRepository.TotalFileSize,
                    });
                    // A null response leaves autoBackupId null without setting an error. Uploads
                    // then proceed without an ID, and the end API is skipped.
                    autoBackupId = response?.AutoBackupId;
                });
            }

            if (hasBackupError == BackupHistoryErrorStatus.None)
            {
                var bufferSize = new AutoBackupBufferSize();
                // One lock object per run, shared by all parallel uploads of this run and handed
                // to the pause check.
                var pauseLocker = new object();
                // 1回目はアップロードに失敗したファイルを再試行待ちにし、2回目（最後）で再試行する
                for (var tryCount = 1; tryCount <= MAX_TRY_COUNT && !isCapacityShortage; tryCount++)
                {
                    // isRetry chooses which objects GetUploadSourceObjects returns for this pass.
                    // isLast tells _BackupObjectAsync to stop turning retryable errors into Retry
                    // status.
                    var isRetry = tryCount > 1;
                    var isLast = tryCount == MAX_TRY_COUNT;
                    Func<BackupFileSystemObjectModel, Task> backupObject = async uploadSource =>
                    {
                        // Pausing is evaluated before each object against the current time of day,
                        // not once per pass.
                        _PauseWithTimer(clientAutoBackupId, accountId, groupId, backupSetting.IsEnableBackupPause, backupSetting.BackupPauseTimingStartTime, backupSetting.BackupPauseTimingEndTime, pauseLocker, DateTime.Now.TimeOfDay, cancellationToken);
                        cancellationToken.ThrowIfCancellationRequested();
                        // Objects already taken when another upload hit capacity shortage return
                        // here without being marked or recorded. They stay untreated for the
                        // shortage handling after the loop.
                        if (isCapacityShortage)
                        {
                            return;
                        }
                        if (isRetry)
                        {
                            // Counts each object taken on a retry pass; the object itself is
                            // counted by _RecordObjectStatus only once its status is final.
                            Interlocked.Increment(ref _currentExecutingAutoBackupRetryObjectCount);
                        }
                        // 次の取得で再び選ばれないよう、処理前にアップロード中にする
                        uploadSource.Status = BackupDetailStatus.Uploading;
                        backupSourceRepository.UpdateObject(uploadSource);
                        // 待つ前に読んだ値で、並列の他のファイルが立てた容量不足を消さないよう、待った後に合わせる
                        isCapacityShortage = await _BackupObjectAsync(injectionModel, connectSetting, backupSetting, backupSource, backupSourceRepository, currentStatusesRepository, uploadSource, autoBackupId, rootFolderFullPath, backupDestObjectId, isLast, bufferSize, cancellationToken) || isCapacityShortage;
                    };

                    // フォルダは親から順に１件ずつ作成する
                    foreach (var folder in backupSourceRepository.GetUploadSourceObjects(isRetry, hasBackupError).TakeWhile(x => x.IsFolder))
                    {
                        // Folders are awaited one by one, so a parent exists on the server with
                        // its ObjectId set before its children look it up. TakeWhile stops at the
                        // first non-folder, which relies on the enumeration listing folders ahead
                        // of files.
                        await backupObject(folder);
                    }
                    // ファイルは実行多重度で並列にアップロードする（容量不足になったら取得をやめ、残りは後で容量不足とする）
                    await backupSourceRepository.GetUploadSourceObjects(isRetry, hasBackupError)
                        .Where(x => !x.IsFolder)
                        .TakeWhile(_ => !isCapacityShortage)
                        .ForEachAsync(_parallelProcessesCount, backupObject, cancellationToken);
                }
                // Ensures that a cancellation which ended the loop without throwing still reaches
                // the cancel handler, rather than the normal completion path.
                cancellationToken.ThrowIfCancellationRequested();

                if (isCapacityShortage)
                {
                    // 容量不足以降は未処理のオブジェクトをすべて容量不足とする
                    backupSourceRepository.UpdateUntreatedToDesignatedStatusBks(BackupDetailStatus.Incomplete, BackupDetailErrorStatus.CapacityShortage);
                    // Both repositories are updated so the source list and the current-run
                    // statuses summed by _EndEachBackup agree on the shortage.
                    currentStatusesRepository.UpdateUntreatedToDesignatedStatus(BackupDetailStatus.Incomplete, BackupDetailErrorStatus.CapacityShortage);
                    _backupErrorList?.Add(new BackupErrorResult { AutoBackupId = clientAutoBackupId, IsCapacityShortage = true });
                    _WriteLog(MessagesForUsers.E_SVC_090001__自動バックアップ失敗__バックアップに必要な空き容量不足);
                }
                else if (canDiffCompareDelete)
                {
                    // 差分比較削除に失敗してもバックアップの結果は残す
                    try
                    {
                        // The returned CSV path is stored on the history, which the finally block
                        // saves.
                        history.DeleteCSVPath = await new DiffCompareDeleteController().ExecDeleteAsync(injectionModel, diffCompareRepository, history, clientAutoBackupId, backupSetting, backupSource, connectSetting, cancellationToken);
                    }
                    catch (Exception ex) when (ex is not OperationCanceledException)
                    {
                        // Cancellation is excluded by the filter above, so it still reaches the
                        // outer cancel handler.
                        LogSingleton.Instance.Error(ex);
                    }
                }
            }
            else
            {
                // 通信エラー・権限なしの場合はアップロードせず、対象のオブジェクトにそのエラーを記録する
                var errorStatus = hasBackupError == BackupHistoryErrorStatus.CommunicationError ? BackupDetailErrorStatus.CommunicationError : BackupDetailErrorStatus.NoAuthority;
                // isRetry is false, as on the first pass. Each object gets the mapped error, where
                // anything other than CommunicationError maps to NoAuthority, and is counted by
                // _RecordObjectStatus as processed.
                foreach (var uploadSource in backupSourceRepository.GetUploadSourceObjects(false, hasBackupError))
                {
                    uploadSource.ErrorStatus = errorStatus;
                    _RecordObjectStatus(backupSourceRepository, currentStatusesRepository, uploadSource);
                }
                history.OldErrorStatus = hasBackupError;
            }

            // _EndEachBackup and UpdatePrevious run only when the whole try body finished. An
            // exception other than cancellation skips both and goes straight to finally.
            _EndEachBackup(accountId, backupSource, currentStatusesRepository, history);
            currentStatusesRepository.UpdatePrevious();
        }
        catch (OperationCanceledException)
        {
            // 中断時は未処理のオブジェクトを中断とし、処理済みの結果を次回へ引き継ぐ
            LogSingleton.Instance.Info("自動バックアップ処理 中断");
            backupSourceRepository.UpdateUntreatedToDesignatedStatusBks(BackupDetailStatus.Incomplete, BackupDetailErrorStatus.Cancel);
            currentStatusesRepository.UpdateUntreatedToDesignatedStatus(BackupDetailStatus.Incomplete, BackupDetailErrorStatus.Cancel);
            _EndEachBackup(accountId, backupSource, currentStatusesRepository, history);
            // CancellationToken.None is passed because the run's token is already cancelled, so
            // the merge with the previous statuses can still complete.
            currentStatusesRepository.MergeCancelledAutoBackupStatus(previousStatusesRepository, CancellationToken.None);
            // Rethrown after the bookkeeping so the caller sees the cancellation; the finally
            // block still runs.
            throw;
        }
        finally
        {
            // サーバーの自動バックアップを終了する
            if (!string.IsNullOrEmpty(autoBackupId))
            {
                // Runs after success, failure and cancellation alike. The returned status is
                // discarded, and history.ErrorStatus reflects _EndEachBackup only if that ran.
                await _AccessToApiWithRetryAsync(hasBackupError, async () =>
                {
                    using var client = _autoBackupEndRepository.GetClient(injectionModel.InternetProtocol);
                    await client.PostAsync(injectionModel, new AutoBackupEndRequestModel { AutoBackupId = autoBackupId, ErrorStatus = (int)history.ErrorStatus });
                });
            }
            _SaveIndividualHistory(history, accountId, groupId, clientAutoBackupId);

            lock (_locker)
            {
                _DisconnectNetworkDrive(backupSource);
            }
            // Completed is set even after cancellation or an unexpected exception.
            ExecStatus = AutoBackupExecStatus.Completed;
            AutoBackupTargetStatuses[clientAutoBackupId] = AutoBackupExecStatus.Completed;
        }
    }

    /// <summary>
    /// オブジェクト１件をサーバーに作成（フォルダ）またはアップロード（ファイル）し、結果を記録する
    /// </summary>
    /// <returns>容量不足が発生した場合true</returns>
    private async Task<bool> _BackupObjectAsync(
        CommonInjectionModel injectionModel,
        CipheredConnectSettingModel connectSetting,
        BackupSettingModel backupSetting,
        BackupSourceModel backupSource,
        IBackupSourceRepository backupSourceRepository,
        IAutoBackupStatusesRepository currentStatusesRepository,
        BackupFileSystemObjectModel uploadSource,
        string autoBackupId,
        string rootFolderFullPath,
        string backupDestObjectId,
        bool isLast,
        AutoBackupBufferSize bufferSize,
        CancellationToken cancellationToken)
    {
        var isCapacityShortage = false;
        var isRoot = uploadSource.ObjectFullPath == rootFolderFullPath;
        // ルートフォルダはバックアップ先フォルダの直下、それ以外は親フォルダの直下に作成する
        var parentFolderId = isRoot ? backupDestObjectId : backupSourceRepository.GetParentObject(uploadSource.ObjectFullPath)?.ObjectId;
        try
        {
            // An unknown parent, or a parent whose own creation left no ObjectId, gives an empty
            // parentFolderId. The object, file or folder, is then marked FolderCreateError without
            // any API call.
            if (string.IsNullOrEmpty(parentFolderId))
            {
                uploadSource.ErrorStatus = BackupDetailErrorStatus.FolderCreateError;
            }
            else if (uploadSource.IsFolder)
            {
                // Folder API errors are handled here and never reach SetErrorStatus, so folder
                // creation cannot report capacity shortage.
                try
                {
                    await _ExecCreateDirectoryToServer(injectionModel, connectSetting, uploadSource, parentFolderId);
                }
                catch (ApiErrorException ex)
                {
                    _notifyList?.Add(_GenerateNotifyResult(uploadSource, _GenerateErrorMessage(ex)));
                    uploadSource.ErrorStatus = BackupDetailErrorStatus.FolderCreateError;
                }
                // Only a root whose server ID differs from the stored one is saved, and the save
                // runs under _locker.
                if (isRoot && !string.IsNullOrEmpty(uploadSource.ObjectId) && uploadSource.ObjectId != backupSource.ServerRootObjectId)
                {
                    lock (_locker)
                    {
                        _SaveServerUploadRootObjectId(backupSetting, injectionModel.AccountId, backupSource.ClientAutoBackupId, uploadSource.ObjectId);
                    }
                }
            }
            else
            {
                await _ExecFileUpload(injectionModel, connectSetting, uploadSource, autoBackupId, rootFolderFullPath, parentFolderId, isLast, cancellationToken, bufferSize);
            }
        }
        catch (ApiErrorException ex)
        {
            // SetErrorStatus receives isCapacityShortage by reference and is the only place in
            // this method that can set it to true.
            SetErrorStatus(uploadSource, ex, ref isCapacityShortage);
            _notifyList?.Add(_GenerateNotifyResult(uploadSource, _GenerateErrorMessage(ex)));
        }
        catch (OperationCanceledException) when (cancellationToken.IsCancellationRequested)
        {
            // A TaskCanceledException from an HTTP timeout, while the run's token is not
            // cancelled, fails this filter and is treated below as a communication error.
            throw;
        }
        catch (Exception ex)
        {
            LogSingleton.Instance.Error(ex);
            // The first matching pattern wins; any GalmeRenAppException reaching here is recorded
            // as FileSizeOver, and unlisted types fall to ETC.
            uploadSource.ErrorStatus = ex switch
            {
                GalmeRenAppException => BackupDetailErrorStatus.FileSizeOver,
                UnauthorizedAccessException => BackupDetailErrorStatus.NoAuthority,
                OutOfMemoryException => BackupDetailErrorStatus.OutOfMemory,
                HttpRequestException or TimeoutException or TaskCanceledException => BackupDetailErrorStatus.CommunicationError,
                _ => BackupDetailErrorStatus.ETC,
            };
            // 通信が切れたなどで分割サイズの大きいアップロードに失敗した場合は、以降の分割サイズを小さくする
            if (uploadSource.ErrorStatus == BackupDetailErrorStatus.CommunicationError)
            {
                // One AutoBackupBufferSize is created per run and passed to every call, so this
                // lowers the chunk size for all later uploads of the run.
                bufferSize.SetSizeLower();
            }
            // 再試行できるエラーは最後の試行まで再試行待ちとする
            if (!isLast && uploadSource.ErrorStatus is BackupDetailErrorStatus.CommunicationError or BackupDetailErrorStatus.ETC)
            {
                // Retry keeps the object out of the processed count and makes it eligible for the
                // next pass. Example: a timeout on pass 1 becomes Retry with no error, while the
                // same timeout on the last pass stays as CommunicationError and is recorded.
                uploadSource.Status = BackupDetailStatus.Retry;
                uploadSource.ErrorStatus = BackupDetailErrorStatus.None;
            }
        }

        // Reached on every outcome except a rethrown cancellation, so each object taken in a pass
        // is recorded once in that pass.
        _RecordObjectStatus(backupSourceRepository, currentStatusesRepository, uploadSource);
        return isCapacityShortage;
    }

    /// <summary>
    /// オブジェクトの状態をバックアップ元リポジトリと当回の状態リポジトリに記録する
    /// </summary>
    private void _RecordObjectStatus(IBackupSourceRepository backupSourceRepository, IAutoBackupStatusesRepository currentStatusesRepository, BackupFileSystemObjectModel uploadSource)
    {
        backupSourceRepository.UpdateObject(uploadSource);
        currentStatusesRepository.Upsert(new AutoBackupStatusModel(uploadSource));
        // Retry objects are not counted yet. An object that fails once and then succeeds on the
        // retry pass adds one to the processed count, not two.
        if (uploadSource.Status != BackupDetailStatus.Retry)
        {
            Interlocked.Increment(ref _currentExecutingAutoBackupObjectCount);
        }
    }

    /// <summary>
    /// 当回の状態から個別履歴を集計し、エラーがあればエラー一覧CSVを出力する
    /// </summary>
    private void _EndEachBackup(string accountId, BackupSourceModel backupSource, IAutoBackupStatusesRepository currentStatusesRepository, AutoBackupIndividualHistoryModel history)
    {
        _SetAutoBackupEndHistory(currentStatusesRepository, history);
        // The error CSV is named from the source folder or drive name and the history's begin
        // time, and its path is kept on the history.
        if (currentStatusesRepository.GetErrorCount() > 0)
        {
            history.ErrorCSVPath = currentStatusesRepository.WriteCSV(accountId, FileNameUtil.GetFolderNameOrDriveName(backupSource.BackupSourceFolderName), history.BeginTime);
            _WriteLog(MessagesForUsers.E_COMMON_090048__自動バックアップ失敗__バックアップ状況詳細確認通知);
        }
    }

    /// <summary>
    /// 個別履歴を読み込む（履歴ファイルが読めない場合は新しい履歴で続行する）
    /// </summary>
    private AutoBackupIndividualHistoryModel _LoadIndividualHistory(string accountId, Guid groupId, BackupSourceModel backupSource)
    {
        try
        {
            return _AutoBackupHistoryListModelRepository.LoadAutoBackupIndividualHistory(accountId, groupId, backupSource.ClientAutoBackupId);
        }
        catch (Exception ex)
        {
            // Any read failure falls back to a fresh history with BeginTime set to now, so a bad
            // history file does not stop the run.
            LogSingleton.Instance.Error(ex);
            return new AutoBackupIndividualHistoryModel
            {
                GroupId = groupId,
                ClientAutoBackupId = backupSource.ClientAutoBackupId,
                FullPath = backupSource.BackupSourceFolderFullPath,
                BeginTime = DateTime.Now,
            };
        }
    }

    /// <summary>
    /// 個別履歴を保存する（保存に失敗してもバックアップは続行し、ログのみ残す）
    /// </summary>
    private void _SaveIndividualHistory(AutoBackupIndividualHistoryModel history, string accountId, Guid groupId, string clientAutoBackupId)
    {
        try
        {
            _AutoBackupHistoryListModelRepository.SaveAutobackupIndividualHistory(history, accountId, groupId, clientAutoBackupId);
        }
        catch (Exception ex)
        {
            // Swallowed so a failed save cannot interrupt the backup or, when called from the
            // finally block, replace a pending cancellation exception.
            LogSingleton.Instance.Error(ex);
        }
    }
}
