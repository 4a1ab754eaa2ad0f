/*
 * Runs one folder or file restore at a time in the background and reports its progress and result.
 * RestoreAll takes the service's executing state, chooses where file lists come from (a fresh
 * server listing or a log of earlier failures), and starts a task that opens a CSV error log,
 * creates a history entry, maps an optional network drive and hands GetRestoreObjInfo to the
 * scheduler. From there the work is chained: the object detail check queues the first list fetch,
 * each list batch queues per-file downloads, and each finished download hands the next-batch
 * action back to the scheduler. Every failure goes through ThrowRestoreException, which ORs a flag
 * into errState under lock(this).
 */
using System;
using System.Collections.Concurrent;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.IO;
using GalmeRen.Core.Const;
using System.Threading;
using GalmeRen.Core.Utils;
using GalmeRen.Core.Repositories;
using GalmeRen.Core.Models;
using GalmeRen.API.Models;
using GalmeRen.API.Models.FileSystemObject;
using GalmeRen.API.Utils;
using GalmeRen.API.Repositories.FileSystemObject;
using GalmeRen.Core.Commanders;
using GalmeRen.API.Const;
using System.Diagnostics;
using System.Text;
using System.Linq;
using GalmeRen.Exceptions;
using Commanders = GalmeRen.Core.Commanders;

namespace GalmeRen.Service.Controllers.Restore
{
    /// <summary>
    /// Per-run state lives in instance fields, so one instance serves one restore at a time, and
    /// RestoreAll resets those fields at the start of each run.
    /// </summary>
    public class RestoreController
    {
        /// <summary>
        /// Receives the failure notification that the background task posts when a run ends with
        /// any status other than NoErrors.
        /// </summary>
        private readonly Worker worker;
        /// <summary>
        /// Filled from the awaited settings task inside the background run; its InternetProtocol
        /// selects the client type for every API call below.
        /// </summary>
        private CipheredConnectSettingModel connectSetting;
        private CommonInjectionModel injectionModel;
        /// <summary>
        /// Dispatcher-wide token. Each run links its own source to it, so cancelling the dispatcher
        /// also cancels the running restore.
        /// </summary>
        private CancellationToken baseCancelToken;
        /// <summary>
        /// Created once with restoreParams.maxCountAtOnce, then reset with a fresh token source at
        /// the start of every run.
        /// </summary>
        private readonly RestoreScheduler scheduler;

        /// <summary>
        /// Run inputs copied from RestoreInfo inside the background task; downloads resolve paths
        /// against targetDir and request the targetDate generation.
        /// </summary>
        private string baseFileID;
        private string targetDate;
        private string srcDir;
        private string targetDir;
        /// <summary>
        /// Holds the return value of _ConnectNetworkDrive. It is true when no network folder is
        /// set, the drive is already mapped or mapping succeeded; false makes GetRestoreObjInfo
        /// fail the run with DeviceMountFailed.
        /// </summary>
        private bool isNetworkDriveInaccessible;

        /// <summary>
        /// Server-reported total, or the total supplied for a retry; it is set only when the first
        /// list batch is built.
        /// </summary>
        public long totalFileCnt;
        private DateTime beginDateTime;
        private RestoreLogWriter logWriter;
        private RestoreHistoryManager historyManager;
        /// <summary>
        /// The counters change only under lock(this) because downloads run in parallel. A file that
        /// fails once and then succeeds on its extra attempt ends up counted only as succeeded.
        /// </summary>
        private long succeededFileCnt;
        private long failedFileCnt;
        /// <summary>
        /// Flag set accumulated with |= by ThrowRestoreException and Cancel; IndivisualToResult
        /// turns it into the run's single result status.
        /// </summary>
        private RestoreIndivisualStatus errState;
        /// <summary>
        /// Per-run linked source. It is non-null only between the start of RestoreAll and the
        /// task's finally step, which disposes it and sets it back to null.
        /// </summary>
        private CancellationTokenSource cts;
        /// <summary>
        /// Kept so that Cancel can wait for the run to end.
        /// </summary>
        private Task task;
        private readonly GetRestoreFileListInfo restoreParams;

        /// <summary>
        /// Its two delegates decide where file lists come from. RestoreAll sets them before the
        /// task starts, and they are read later by GetRestoreObjInfo and by each finished download.
        /// </summary>
        private readonly CreateRestoreFileListActions createFileList = new CreateRestoreFileListActions();
        private class CreateRestoreFileListActions
        {
            internal Action FirstAction = null;
            /// <summary>
            /// Handed to the scheduler after every download so that it can fetch the next batch.
            /// </summary>
            internal Action SecondOrLaterAction = null;
        }


        /// <summary>Restoreメソッドを使用するのに必要になるオブジェクトのインスタンスをインスタンス化します。</summary>
        public RestoreController(Worker worker, ParallelActionDispatcher dispatcher)
        {
            // Shared parameter instance that supplies the batch size and the list retry count used
            // below.
            this.restoreParams = GetRestoreFileListInfo.GetInst();

            this.worker = worker;
            this.connectSetting = null;
            this.injectionModel = null;
            this.cts = null;
            baseCancelToken = dispatcher.CancelTokenSource.Token;
            scheduler = new RestoreScheduler(dispatcher, this, restoreParams.maxCountAtOnce);
            this.historyManager = null;
            this.task = null;
        }

        /// <summary>ファイル/フォルダ復元をキャンセルします。</summary>
        public void Cancel()
        {
            // The flag is set and the source and task are copied under the lock, but Cancel and
            // Wait run outside it. The task's finally step also takes lock(this), so waiting while
            // holding the lock would never end.
            try
            {
                CancellationTokenSource dupCts = null;
                Task dupTask = null;
                lock (this)
                {
                    // Setting Canceled here makes IndivisualToResult report Canceled even if no
                    // download ever observed the token.
                    errState |= RestoreIndivisualStatus.Canceled;
                    dupCts = cts;
                    dupTask = task;
                }

                dupCts?.Cancel();
                // Blocks the caller until the run's finally step has finished, including the
                // history save and the drive unmapping.
                dupTask?.Wait();
            }
            catch { /* 既に破棄されている場合は無視 */ }
        }

        /// <summary>現在の復元処理の情報を取得します。</summary>
        public Commanders.CurrentRestoreResult GetCurrentRestoreInfo()
        {
            RestoreIndivisualHistoryModel curr = null;
            bool isFinished = false;
            lock (this)
            {
                // With no history manager (no run yet, or a setup failure before it was created)
                // the run counts as finished, and the default result below is returned.
                isFinished = historyManager?.IsFinished() ?? true;
                curr = historyManager?.GetCurrentHistoryInfo() ?? null;
            }

            // The defaults describe an idle service: status None, empty names and zero counts.
            var res = new Commanders.CurrentRestoreResult()
            {
                Status = Commanders.CurrentRestoreResult.Types.EnumRestoreStatusCode.None,
                CurrentDstFolderName = string.Empty,
                TotalRestoreFileCount = 0,
                CurrentRestoredFailureCount = 0,
                CurrentRestoredSuccessCount = 0,
                CurrentRestoredId = string.Empty
            };

            if (!isFinished && curr != null)
            {
                // A history already marked Canceled but not yet finished reports None rather than
                // Running.
                res.Status = (curr.ResultStatus == RestoreResultStatus.Canceled)
                    ? Commanders.CurrentRestoreResult.Types.EnumRestoreStatusCode.None
                    : Commanders.CurrentRestoreResult.Types.EnumRestoreStatusCode.Running;
                res.CurrentDstFolderName = curr.DstFolder;
                res.TotalRestoreFileCount = curr.TotalFileCount;
                res.CurrentRestoredFailureCount = curr.FailedFileCount;
                res.CurrentRestoredSuccessCount = curr.SucceededFileCount;
                res.CurrentRestoredId = curr.RestoreId.ToString();
            }

            return res;
        }

        /// <summary>復元を実行します。</summary>
        public Commanders.ProcessFileItemsResult RestoreAll(CommonInjectionModel injectionModel, Task<CipheredConnectSettingModel> connectSettingModel, Commanders.RestoreInfo restoreInfo, string restoreLogPath = null, long totalFileCntForRetry = -1)
        {
            // Retry mode needs both a log path and a count. For example, a path given together
            // with the default count of -1 still runs a normal restore.
            bool userRetry = !string.IsNullOrEmpty(restoreLogPath) && totalFileCntForRetry != -1;
            Commanders.ProcessFileItemsResult result = new Commanders.ProcessFileItemsResult();

            string fileID = restoreInfo.ObjectId;
            string srcName = restoreInfo.ObjectName;
            string targetDate = restoreInfo.TargetDate;
            string targetDir = restoreInfo.DestFolderPath;
            string srcDir = restoreInfo.SourceFolderPath; 
            var stateToExec = Commanders.ExecutingServiceState.NowRestoringItems;
            // TryChangeState returns null when this state was taken; otherwise it returns the
            // conflicting state, which is logged before the request is refused.
            var executingCheck = Commanders.ExecutingServiceFunction.Instance.TryChangeState(stateToExec);
            if (executingCheck != null)
            {
                // 実行できない場合、エラーを返却
                LogSingleton.Instance.Debug("復元処理実行不可");
                LogSingleton.Instance.Debug(Commanders.ExecutingServiceFunction.ToLogMessage((Commanders.ExecutingServiceState)executingCheck));
                // Refusing here starts no task and leaves every field unchanged.
                result.IsAccepted = false;
                return result;
            }
            LogSingleton.Instance.Debug("復元処理開始");

            RestoreLogReader logReader = null;
            lock (this)
            {
                // Clearing errState here keeps a Cancel flag from the previous run out of this
                // one.
                this.errState = RestoreIndivisualStatus.None;
                // A run whose setup fails before its history is created must not finish the
                // previous run's history.
                this.historyManager = null;
                this.cts = CancellationTokenSource.CreateLinkedTokenSource(this.baseCancelToken); // グローバルなトークンにリンクさせているためリセットした後でも
                // The scheduler gets the same source, so queued actions observe this run's
                // cancellation.
                this.scheduler.Reset(this.cts);
                if (!userRetry)
                {
                    // Normal mode: the first call also records the total count, and later calls
                    // fetch the next batch.
                    createFileList.FirstAction = () => CreateRestoreFileList(true);
                    createFileList.SecondOrLaterAction = () => CreateRestoreFileList(false);
                }
                else
                {
                    // 復元ログファイルを読み込み(ユーザ操作による再送の場合のみ)
                    var reader = new RestoreLogReader(restoreLogPath);
                    // Retry mode: the first call passes the supplied total and later calls pass
                    // -1, so the total is set only once; both calls read from the same log reader.
                    createFileList.FirstAction = () => CreateUserRetryRestoreFileList(reader, totalFileCntForRetry);
                    createFileList.SecondOrLaterAction = () => CreateUserRetryRestoreFileList(reader, -1);
                    // Kept in a local variable so that the task's finally step can dispose the
                    // reader.
                    logReader = reader;
                }

            }

            // Setup and the whole restore run on this task, and RestoreAll returns as soon as the
            // task has started.
            var t = Task.Run(() =>
            {
                string restoreLogFileName = String.Empty;
                // Cleared before anything can fail, so the finally step never rewrites the
                // previous run's log.
                this.logWriter = null;

                try
                {
                    // ログファイル
                    string restoreLogDirPath = Path.Combine(CoreConstFactory.Const.LOCAL_FILE_BASE_DIR_PATH, OEMCompanySingleton.Instance.LoadCompanyCode(), CoreConstFactory.Const.ERROR_LIST_RESTORE_CSV_FOLDERNAME_SUFFIX, injectionModel.AccountId);
                    // The same begin time goes into the log file name and into the history entry,
                    // so both carry one timestamp.
                    this.beginDateTime = DateTime.Now;
                    string formatName = userRetry ? CoreConstFactory.Const.ERROR_LIST_RESTORE_CSV_FILENAME_URETRY_SUFFIX : CoreConstFactory.Const.ERROR_LIST_RESTORE_CSV_FILENAME_SUFFIX;
                    // The chosen format string receives the source name and the begin time.
                    restoreLogFileName = Path.Combine(restoreLogDirPath, string.Format(formatName, srcName, this.beginDateTime));

                    // 必要に応じてディレクトリを作成する
                    Directory.CreateDirectory(restoreLogDirPath);

                    // ログファイルを開く
                    using (var writer = new StreamWriter(restoreLogFileName, false, System.Text.Encoding.UTF8))
                    {
                        //ログ出力用のTextWriterのインスタンスを作る
                        this.logWriter = new RestoreLogWriter(writer, restoreLogFileName, userRetry);

                        // 実行に必要な情報を取得する
                        connectSettingModel.Wait();
                        this.connectSetting = connectSettingModel.Result;
                        this.injectionModel = injectionModel;
                        // Published under the lock because GetCurrentRestoreInfo reads
                        // historyManager from other threads.
                        lock (this) this.historyManager = new RestoreHistoryManager(injectionModel.AccountId);
                        this.totalFileCnt = 0;
                        this.baseFileID = fileID;
                        this.targetDate = targetDate;
                        this.targetDir = targetDir;
                        this.srcDir = srcDir;
                        this.succeededFileCnt = 0;
                        this.failedFileCnt = 0;
                        this.historyManager.AddNewHistory(targetDir, this.beginDateTime, restoreLogFileName);
                        this.historyManager.UpdateSrcFolder(srcDir);
                        // A mapping failure does not throw here; the stored flag is checked in
                        // GetRestoreObjInfo, so the failure is reported through the normal error
                        // path and written to the log.
                        isNetworkDriveInaccessible = _ConnectNetworkDrive(restoreInfo, isForcedOutputLogFlag: true);
                        // GetRestoreObjInfo is the first action; the list fetches and downloads
                        // are chained from it. The log writer wraps the StreamWriter opened above,
                        // which is disposed when this block ends.
                        scheduler.Execute(GetRestoreObjInfo);
                    }
                }
                catch (Exception ex)
                {
                    // A setup error marks OtherErr only when nothing more specific is already
                    // recorded, such as a flag set by ThrowRestoreException or Cancel.
                    LogSingleton.Instance.Error(ex.Message);
                    LogSingleton.Instance.Debug(ex.StackTrace);
                    lock (this)
                    {
                        if (this.errState == RestoreIndivisualStatus.None)
                        {
                            this.errState = RestoreIndivisualStatus.OtherErr;
                        }
                    }
                }
                finally
                {
                    // The executing state is released first, so a new request can be accepted even
                    // if the cleanup below throws.
                    Commanders.ExecutingServiceFunction.Instance.RemoveExecutingState(stateToExec);
                    RestoreResultStatus status;
                    lock (this)
                    {
                        // The status is computed and the source disposed under the lock, so a
                        // concurrent Cancel sees either the live source or null.
                        status = IndivisualToResult(this.errState);
                        this.cts?.Dispose();
                        this.cts = null;
                        logReader?.Dispose();
                    }
                    if (RestoreResultStatus.NoErrors == status)
                    {
                        // A run with no errors leaves no error log behind.
                        File.Delete(restoreLogFileName);
                    }
                    else
                    {
                        // The header is rewritten with the end time, the final status and whether
                        // any files were left undone.
                        logWriter?.RewriteHeader(DateTime.Now, status, this.historyManager?.HasNotDoneFiles() ?? false);
                    }
                    
                    // The history gets the final status and is saved with the end time; both calls
                    // are skipped when setup failed before the manager existed.
                    this.historyManager?.UpdateResultStatus(status);
                    this.historyManager?.Save(DateTime.Now);
                    if (RestoreResultStatus.NoErrors != status)
                    {
                        // The notification carries the restore id, or an empty string when no
                        // history entry exists.
                        var restoreId = this.historyManager?.GetCurrentHistoryInfo()?.RestoreId.ToString() ?? string.Empty;

                        var failedMessage = MessagesForUsers.E_SVC_100001__復元__フォルダファイル復元失敗;
                        var notifyResult = new NotifyResult
                        {
                            EnumMessageId = (long)failedMessage,
                        };
                        notifyResult.ExternalData.Add("RestoreId", restoreId);

                        worker.AddNotifyResultMessage(notifyResult);
                        LogSingleton.Instance.Error(failedMessage.GenerateMessage());
                    }

                    LogSingleton.Instance.Debug("復元処理終了 " + RestoreLogWriter.GetRestoreResultStatusStr(status, userRetry));

                    // ネットワークドライブ未接続の場合でも、常に切断処理を通過する。
                    try
                    {
                        _DisconnectNetworkDrive(restoreInfo);
                    }
                    catch (Exception ex)
                    {
                        // An error while unmapping is only logged, so it cannot escape the task.
                        LogSingleton.Instance.Error(ex);
                    }
                }
            });

            lock (this)
            {
                // Published under the lock so that Cancel can wait on it. A Cancel that arrives
                // before this line cancels the token but does not wait.
                this.task = t;
            }

            result.IsAccepted = true;
            return result;
        }

        #region バックアップのworkerからの呼出し

        /// <summary>復元対象ファイルの情報を取得します。</summary>
        private void GetRestoreObjInfo()
        {
            // The pre-checks run first: a false mapping result gives DeviceMountFailed; otherwise
            // a missing target folder gives InvalidSettings.
            RestoreIndivisualStatus err = RestoreIndivisualStatus.None; // エラー有無
            Exception except = null;
            MessagesForUsers? apiErrLog = null; // API送信失敗の場合のみユーザ向けメッセージ
            if (!isNetworkDriveInaccessible)
            {
                err = RestoreIndivisualStatus.DeviceMountFailed;
            }
            else if(!Directory.Exists(targetDir))
            {
                err = RestoreIndivisualStatus.InvalidSettings;
            }

            // The object detail call still runs after a pre-check failure, and an exception from
            // that call replaces the earlier status.
            try
            {
                // 復元対象オブジェクトの詳細情報を取得する
                try
                {
                    GetObjectDetailWrapperClient client = SecurityOnlineFactory.GetObjectDetailClient(connectSetting.InternetProtocol, false);
                    // Retried through ExecuteApiWithRetryAsync with this run's token, so Cancel
                    // stops both the request and any further retries.
                    var task = CommonUtil.ExecuteApiWithRetryAsync(async () =>
                    {
                        await client.GetObjectDetail(injectionModel, baseFileID, cts.Token);
                    }, 3, 5, cts.Token);

                    task.Wait();
                }
                catch (AggregateException aggErr)
                {
                    // Unwraps the AggregateException thrown by Wait so that the switch below can
                    // match the concrete exception type.
                    throw aggErr.InnerExceptions[0];
                }
            }
            catch (Exception ex)
            {
                except = ex;
                // An API error means the server rejected the object or the settings, and it also
                // picks a user message; cancellation maps to Canceled and any unlisted type maps
                // to OtherErr.
                switch (ex)
                {
                    case Exceptions.ApiErrorException apiEx:
                        err = RestoreIndivisualStatus.InvalidSettings;
                        apiErrLog = getObjectDetailApiErrLog(apiEx);
                        break;
                    case HttpRequestException _:
                        err = RestoreIndivisualStatus.CommunicationErr;
                        break;
                    case OperationCanceledException _:
                        err = RestoreIndivisualStatus.Canceled;
                        break;
                    default:
                        err = RestoreIndivisualStatus.OtherErr;
                        break;
                }
            }

            // ヘッダ行共通部分を書き込む
            logWriter.WriteHeader_1_2_3_4(beginDateTime, beginDateTime, srcDir, targetDir, baseFileID, targetDate);
            if (err != RestoreIndivisualStatus.None)
            {
                // Always throws, which ends this action, so the first list fetch is never queued.
                ThrowRestoreException(targetDir, targetDir, err, apiErrLog, except);
            }
            else
            {
                // 成功の場合、新規復元対象ファイル一覧取得のActionを登録する
                scheduler.AddAction(createFileList.FirstAction);
                this.historyManager.UpdateResultStatus(RestoreResultStatus.Running);
            }
        }

        /// <summary>
        /// Picks the user message for a failed object detail call. NotFound gives the no-generation
        /// message, and Conflict with _28_LimitOver or _72_Absence gives the traffic-limit or
        /// folder message. Every other status or code keeps the generic system error; for example,
        /// a Conflict with _141_InvalidUserFBS keeps it.
        /// </summary>
        private static MessagesForUsers getObjectDetailApiErrLog(Exceptions.ApiErrorException ex)
        {
            var apiErrLog = MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生;

            switch (ex.StatusCode)
            {
                case HttpStatusCode.Unauthorized:
                    {
                        // These inner cases change nothing, so these codes also keep the generic
                        // message.
                        switch (ex.XFBSErrorCode)
                        {
                            case XFBSErrorCode._10_Inaccessible:
                            case XFBSErrorCode._42_NonTerminalKey:
                            case XFBSErrorCode._66_WrongTerminalKey:
                                break;
                        }
                        break;
                    }
                case HttpStatusCode.NotFound:
                    {
                        apiErrLog = MessagesForUsers.E_PROJ0600_100001__復元__復元世代なし;
                        break;
                    }
                case HttpStatusCode.MethodNotAllowed:
                    break;
                case HttpStatusCode.Conflict:
                    {
                        switch (ex.XFBSErrorCode)
                        {
                            case XFBSErrorCode._141_InvalidUserFBS:
                            case XFBSErrorCode._1_InvalidCompanyCode:
                                {
                                    break;
                                }
                            case XFBSErrorCode._28_LimitOver:
                                {
                                    apiErrLog = MessagesForUsers.E_SVC_100014__復元__通信量上限超過;
                                    break;
                                }
                            case XFBSErrorCode._72_Absence:
                                {
                                    apiErrLog = MessagesForUsers.E_SVC_100002__復元__復元元復元先フォルダ不正;
                                    break;
                                }
                        }
                        break;
                    }
                case HttpStatusCode.ServiceUnavailable:
                case HttpStatusCode.PaymentRequired:
                case HttpStatusCode.Forbidden:
                default:
                    break;
            }

            return apiErrLog;
        }

        /// <summary>対象の復元ファイルの一覧を取得し、復元先に復元対象となるファイルの一覧を追記します。</summary>
        private void CreateRestoreFileList(bool firstTime)
        {
            // err starts as OtherErr, so any exception type the catch does not match keeps that
            // status.
            RestoreIndivisualStatus err = RestoreIndivisualStatus.OtherErr;
            string totalFileCountForLog = string.Empty;
            MessagesForUsers? apiErrLog = null; // API送信失敗の場合のみユーザ向けメッセージ
            FetchRestoreListResponseModel response = null;

            bool infoLogWritter_3_To_7 = false;

            try
            {
                // 復元対象ファイル情報の一覧を返します

                bool gotAll = false;

                {
                    IFetchRestoreListClient getRestoreFiles = SecurityOnlineFactory.GetFetchRestoreListClient(connectSetting.InternetProtocol, false);

                    try
                    {
                        var task = CommonUtil.ExecuteApiWithRetryAsync(async () =>
                        {
                            // The request model is built inside the retried lambda, so each
                            // attempt asks the scheduler for the current paging state.
                            FetchRestoreListRequestModel reqModel = scheduler.CreateFetchRestoreListRequestModel(targetDate);
                            response = await getRestoreFiles.GetAsync(injectionModel, baseFileID, reqModel, cts.Token);
                            // A short page marks the end. With a Limit of 100, 37 entries set
                            // gotAll, while exactly 100 entries lead to another fetch even if
                            // nothing remains.
                            gotAll = response.BackupFileList.Count < reqModel.Limit;
                        }, restoreParams.maxRetryCount, 5, cts.Token);

                        try
                        {
                            task.Wait();
                        }
                        catch (AggregateException aggErr)
                        {
                            throw aggErr.InnerExceptions[0];
                        }
                    }
                    finally
                    {
                        // The list client is disposed whether the fetch succeeded or failed.
                        getRestoreFiles?.Dispose();
                    }
                }

                if (firstTime)
                {
                    // Only the first batch sets the total, and it takes the server's
                    // BackupFileCount rather than the size of the page.
                    totalFileCnt = response.BackupFileCount;
                    totalFileCountForLog = totalFileCnt.ToString();
                    historyManager.UpdateTotalFileCount(totalFileCnt);
                    // err still holds its OtherErr starting value here, so the status in the
                    // header comes from IndivisualToResult(OtherErr).
                    logWriter.WriteHeader_5_6_7(totalFileCountForLog, IndivisualToResult(err));
                    infoLogWritter_3_To_7 = true;
                }

                var actions = new List<Action>();
                foreach (var file in response.BackupFileList)
                {
                    // Each file gets its own closure, and the scheduler decides when it runs.
                    actions.Add(() => DownloadRestoreFile(new RestoreDownloadFile(file)));
                }
                // gotAll tells the scheduler whether another list fetch will be needed after these
                // downloads.
                scheduler.AddDownloadActions(actions, gotAll);
            }
            catch (Exception ex)
            {
                switch (ex)
                {
                    case Exceptions.ApiErrorException apiEx:
                        // BadRequest, NotFound and Conflict count as server access denied; every
                        // other HTTP status uses OtherHttpErrStatus.
                        err = (apiEx.StatusCode) switch
                        {
                            HttpStatusCode.BadRequest
                            or HttpStatusCode.NotFound
                            or HttpStatusCode.Conflict => RestoreIndivisualStatus.ServerAccessDenied,
                            _ => RestoreIndivisualStatus.OtherHttpErrStatus,
                        };
                        apiErrLog = getFetchRestoreListApiErrLog(apiEx);
                        break;
                    case OperationCanceledException _:
                        err = RestoreIndivisualStatus.Canceled;
                        break;
                }
                if (firstTime && !infoLogWritter_3_To_7)
                {
                    logWriter.WriteHeader_5_6_7(totalFileCountForLog, IndivisualToResult(err));
                }

                // Always throws, so no download actions are queued for this batch.
                ThrowRestoreException(targetDir, targetDir, err, apiErrLog, ex);
            }
        }

        /// <summary>
        /// Same mapping as for the object detail call. Here _7_NotRegistration is listed as well,
        /// and it also keeps the generic system message.
        /// </summary>
        private static MessagesForUsers getFetchRestoreListApiErrLog(Exceptions.ApiErrorException ex)
        {
            var apiErrLog = MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生;

            switch (ex.StatusCode)
            {
                case HttpStatusCode.BadRequest: break;
                case HttpStatusCode.Unauthorized:
                    {
                        switch (ex.XFBSErrorCode)
                        {
                            case XFBSErrorCode._10_Inaccessible:
                            case XFBSErrorCode._42_NonTerminalKey:
                            case XFBSErrorCode._66_WrongTerminalKey:
                                break;
                        }
                        break;
                    }
                case HttpStatusCode.NotFound: { apiErrLog = MessagesForUsers.E_PROJ0600_100001__復元__復元世代なし; break; }
                case HttpStatusCode.MethodNotAllowed: break;
                case HttpStatusCode.Conflict:
                    {
                        switch (ex.XFBSErrorCode)
                        {
                            case XFBSErrorCode._141_InvalidUserFBS: break;
                            case XFBSErrorCode._28_LimitOver: { apiErrLog = MessagesForUsers.E_SVC_100014__復元__通信量上限超過; break; }
                            case XFBSErrorCode._7_NotRegistration:
                            case XFBSErrorCode._1_InvalidCompanyCode: break;
                            case XFBSErrorCode._72_Absence: { apiErrLog = MessagesForUsers.E_SVC_100002__復元__復元元復元先フォルダ不正; break; }
                        }
                        break;
                    }
                case HttpStatusCode.ServiceUnavailable: break;
                case HttpStatusCode.PaymentRequired: break;
                case HttpStatusCode.Forbidden: break;
            }

            return apiErrLog;
        }

        /// <summary>ユーザ操作による再送の場合の復元対象ファイルの一覧を取得し、復元先に復元対象となるファイルの一覧を追記します。</summary>
        private void CreateUserRetryRestoreFileList(RestoreLogReader logReader, long totalFileCntForRetry)
        {
            // -1 marks a later call. For example, a first call with 250 sets the total to 250,
            // while later calls leave the total unchanged.
            bool firstTime = totalFileCntForRetry != -1;
            RestoreIndivisualStatus err = RestoreIndivisualStatus.OtherErr;
            string totalFileCountForLog = totalFileCntForRetry.ToString();
            try
            {
                // 復元対象ファイル情報の一覧を返します
                
                if (firstTime)
                {
                    totalFileCnt = totalFileCntForRetry;
                    historyManager.UpdateTotalFileCount(totalFileCntForRetry);
                    logWriter.WriteHeader_5_6_7(totalFileCountForLog, IndivisualToResult(err));
                }

                var maxCountAtOnce = restoreParams.maxCountAtOnce;
                // Reads at most maxCountAtOnce failed entries; getting fewer than that tells the
                // scheduler that no further batch is needed.
                List<RestoreLogReader.FailedRestoreInfo> restoreFileList = logReader.ReadFailedFileInfo(maxCountAtOnce);
                var actions = new List<Action>();
                foreach (var orgFile in restoreFileList)
                {
                    // A missing last write time falls back to the current time, and each entry
                    // starts with zero extra retries.
                    var lastWriteTime = orgFile.LastWriteTime ?? DateTime.Now;
                    var download = new RestoreDownloadFile(orgFile.FileId, orgFile.FilePath, DateTime.Now, lastWriteTime, orgFile.IsHidden, 0u);
                    actions.Add(() => DownloadRestoreFile(download));
                }
                scheduler.AddDownloadActions(actions, restoreFileList.Count < maxCountAtOnce);
            }
            catch (Exception ex)
            {
                // Any failure here, including an error reading the log, is reported as OtherErr
                // with the generic system message.
                ThrowRestoreException(targetDir, targetDir, err, MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生, ex);
            }
        } 
        #endregion

        #region 実際の復元処理

        /// <summary>
        /// 復元対象のオブジェクトのダウンロードを実施をします。
        /// </summary>
        /// <param name="file">復元対象のファイル</param>
        private void DownloadRestoreFile(RestoreDownloadFile file)
        {
            // The server-side path is converted to a local relative path and joined under
            // targetDir.
            string relativePath = FileNameUtil.ToLocalRelativePath(file.FileRelativePath);
            string downloadFilePath = System.IO.Path.Combine(targetDir, relativePath);

            // 復元先フォルダの外を指すパスは復元しない
            if (!IsUnderDirectory(targetDir, downloadFilePath))
            {
                // A path that resolves outside targetDir, for example a relative path containing
                // .. segments, is reported as LocalAccessDenied. This check and the length check
                // below throw before the try, so the counters and the finally step are not reached
                // for them.
                ThrowRestoreException(relativePath, downloadFilePath, RestoreIndivisualStatus.LocalAccessDenied, restoreFileInfo: file);
            }

            // パス長（Windowsの場合、260文字制限） ネットワークドライブを考慮して、余裕を持った260文字を長さの上限とした。
            if (FileNameUtil.IsPathTooLong(downloadFilePath))
            {
                // An over-long path is reported before any data is downloaded.
                ThrowRestoreException(relativePath, downloadFilePath, RestoreIndivisualStatus.TooLongPath, restoreFileInfo: file);
            }

            try
            {
                // Each file gets a new download client, disposed after the download and the
                // timestamp step.
                using (ASecurityOnlineDownloadFileClient downloadFileApiClient = SecurityOnlineFactory.GetRestoreDownloadFileClient(connectSetting.InternetProtocol, false))
                {
                    DownloadRestoreFileRequestModel reqModel = new DownloadRestoreFileRequestModel() { TargetDate = targetDate };

                    // Setting the run's token lets Cancel interrupt the transfer.
                    downloadFileApiClient.CancelToken = cts.Token;
                    // Downloads in parts of FILE_UPLOAD_PART_UNIT_BYTES directly to the target
                    // path.
                    DownloadUtil.DownloadPartially(downloadFileApiClient, injectionModel, reqModel, file.FileId, downloadFilePath, ApiConstFactory.Const.FILE_UPLOAD_PART_UNIT_BYTES, long.MaxValue);

                     // ファイル属性と更新 / 作成日時を設定する。
                    SetFileAttributesAndTimestamps(downloadFilePath, file);
                }
                // Counters and history are updated under the lock because downloads run
                // concurrently.
                lock (this)
                {
                    ++succeededFileCnt;
                    historyManager.UpdateSucceededFileCount(succeededFileCnt);
                    // A nonzero oneMoreRetryCount means this is the extra attempt, whose earlier
                    // failure was already counted, so success takes that failure back out; for
                    // example, 3 failed becomes 2.
                    if (file.oneMoreRetryCount != 0)
                    {
                        --failedFileCnt;
                        historyManager.UpdateFailedFileCount(failedFileCnt);
                        LogSingleton.Instance.Debug($"OneMoreRetry Succeeded : {file.FileRelativePath}, FailedFileCount = {failedFileCnt}");
                    }
                }
            }
            catch (Exception ex)
            {
                lock (this)
                {
                    // On a first failure the file is counted as failed, and unless the failure was
                    // a cancellation one extra attempt is queued. The method then returns without
                    // logging or throwing, so the error is reported only if the extra attempt also
                    // fails.
                    if (file.oneMoreRetryCount == 0)
                    {
                        ++failedFileCnt;
                        historyManager.UpdateFailedFileCount(failedFileCnt);
                        if (ex is not OperationCanceledException)
                        {
                            RestoreDownloadFile newFile = RestoreDownloadFile.CreateOneMoreRetry(file);
                            scheduler.AddPendingAction(() => DownloadRestoreFile(newFile));
                            LogSingleton.Instance.Debug($"OneMoreRetry Start: {file.FileRelativePath}, FailedFileCount = {failedFileCnt}");
                            return;
                        }
                    }
                    else
                    {
                        // When the extra attempt fails, the count already includes this file, so
                        // the code only logs and falls through to report the error.
                        LogSingleton.Instance.Debug($"OneMoreRetry Failed : {file.FileRelativePath}, FailedFileCount = {failedFileCnt}");
                    }
                }

                // RestoreExceptionのときは再throw
                if (ex is RestoreException)
                {
                    throw;
                }

                // RestoreExceptionではないときだけ、ThrowRestoreExceptionする
			    RestoreIndivisualStatus err = RestoreIndivisualStatus.OtherErr;
                MessagesForUsers? apiErrLog = null; // API送信失敗の場合のみユーザ向けメッセージ
                // IOException maps to LocalAccessDenied. Any type not listed keeps OtherErr, and
                // API errors also pick a user message.
                switch (ex)
                {
                    case Exceptions.ApiErrorException apiEx:
                        err = (apiEx.StatusCode) switch
                        {
                            HttpStatusCode.BadRequest or HttpStatusCode.NotFound or HttpStatusCode.Conflict => RestoreIndivisualStatus.ServerAccessDenied,
                            _ => RestoreIndivisualStatus.OtherHttpErrStatus,
                        };
                        apiErrLog = getRestoreDownloadApiErrLog(apiEx);
						break;
                    case HttpRequestException _:
                        err = RestoreIndivisualStatus.CommunicationErr;
                        break;
                    case OutOfMemoryException _:
                        err = RestoreIndivisualStatus.OutOfMemory;
						break;
                    case OperationCanceledException _:
                        err = RestoreIndivisualStatus.Canceled;
                        break;
                    case IOException _:
                        err = RestoreIndivisualStatus.LocalAccessDenied;
                        break;
                    default:
                        err = RestoreIndivisualStatus.OtherErr;
                        break;
                }
                //Log／Statusに反映
                ThrowRestoreException(relativePath, downloadFilePath, err, apiErrLog, ex, file);
            }
            finally
            {
                // Runs on every exit from the try, including the return after queuing a retry.
                // This lets the scheduler count the file as done and, when needed, start the next
                // list batch through SecondOrLaterAction.
                scheduler.DownloadFileDone(createFileList.SecondOrLaterAction);
            }
        }

        /// <summary>
        /// Compares full paths without regard to case. The trailing separator stops a sibling such
        /// as C:\restore2\a from matching the base C:\restore, and an empty base resolves against
        /// the current directory.
        /// </summary>
        private static bool IsUnderDirectory(string baseDir, string path)
        {
            string fullBase = Path.GetFullPath(string.IsNullOrEmpty(baseDir) ? "." : baseDir);
            if (!Path.EndsInDirectorySeparator(fullBase))
            {
                fullBase += Path.DirectorySeparatorChar;
            }
            string fullPath = Path.GetFullPath(path);
            return fullPath.StartsWith(fullBase, StringComparison.OrdinalIgnoreCase);
        }

        private static void SetFileAttributesAndTimestamps(string downloadFilePath, RestoreDownloadFile file)
        {
            // Replaces all attributes with Normal, or Normal plus Hidden, so no attribute already
            // on the file is kept.
            FileAttributes newFileAttributes = FileAttributes.Normal;
            if (file.IsHidden)
                newFileAttributes = newFileAttributes |= FileAttributes.Hidden;

            File.SetAttributes(downloadFilePath, newFileAttributes);

            // 各日付属性を設定する。
            // エラーの場合は無視する（各日付属性の設定に失敗しても、復元を失敗とまではしない）
            // ※ ArgumentOutOfRangeException：作成日時が設定できない値（winの場合、1601年以降でないと設定できない）が設定されていた場合
            Action<Action<string, DateTime>, DateTime> SetAction = (setFunc, dateTime) =>
            {
                try
                {
                    setFunc(downloadFilePath, dateTime);
                }
                catch (ArgumentOutOfRangeException)
                {
                    // 設定できない日付が設定された場合、現時点の時刻をその日付属性に設定する
                    setFunc(downloadFilePath, DateTime.Now);
                }
            };
            // The creation time and the last write time both take Mtime; only the last access time
            // uses Atime.
            SetAction(File.SetCreationTime, file.Mtime);
            SetAction(File.SetLastWriteTime, file.Mtime);
            SetAction(File.SetLastAccessTime, file.Atime);
        }

        /// <summary>
        /// Same pattern as the other two mappers, with no case for _7_NotRegistration; every
        /// unlisted code keeps the generic system message.
        /// </summary>
        private static MessagesForUsers getRestoreDownloadApiErrLog(Exceptions.ApiErrorException ex)
        {
            var apiErrLog = MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生;

            switch (ex.StatusCode)
            {
                case HttpStatusCode.Unauthorized:
                    {
                        switch (ex.XFBSErrorCode)
                        {
                            case XFBSErrorCode._10_Inaccessible:
                            case XFBSErrorCode._42_NonTerminalKey:
                            case XFBSErrorCode._66_WrongTerminalKey:
                                break;
                        }
                        break;
                    }
                case HttpStatusCode.NotFound:
                    {
                        apiErrLog = MessagesForUsers.E_PROJ0600_100001__復元__復元世代なし;
                        break;
                    }
                case HttpStatusCode.MethodNotAllowed:
                    break;
                case HttpStatusCode.Conflict:
                    {
                        switch (ex.XFBSErrorCode)
                        {
                            case XFBSErrorCode._141_InvalidUserFBS:
                                break;
                            case XFBSErrorCode._28_LimitOver:
                                {
                                    apiErrLog = MessagesForUsers.E_SVC_100014__復元__通信量上限超過;
                                    break;
                                }
                            case XFBSErrorCode._72_Absence:
                                {
                                    apiErrLog = MessagesForUsers.E_SVC_100002__復元__復元元復元先フォルダ不正;
                                    break;
                                }
                            case XFBSErrorCode._1_InvalidCompanyCode:
                                break;
                        }
                        break;
                    }
                case HttpStatusCode.ServiceUnavailable:
                case HttpStatusCode.PaymentRequired:
                case HttpStatusCode.Forbidden:
                default:
                    break;
            }

            return apiErrLog;
        }
        #endregion

        /// <summary>例外をスローし、Status／Logに反映。引数の値によりバックアップ全体のStatus（処理結果）も更新。</summary>
		/// <param name="relativeFilePath">ファイルの相対パス</param>
        /// <param name="fullFilePath">ファイルのフルパス</param>
        /// <param name="status">ファイルの処理結果（個別結果）</param>
        /// <param name="apiErrLog">ユーザ向けメッセージ</param>
        /// <param name="baseException">例外（ログに残す）</param>
        /// <param name="restoreFileInfo">復元ファイルエントリ構造</param>
        public void ThrowRestoreException(string relativeFilePath, string fullFilePath, RestoreIndivisualStatus status, MessagesForUsers? apiErrLog = default, Exception baseException = default, RestoreDownloadFile restoreFileInfo = default)
        {
            // errState and the history are updated under the lock because parallel downloads may
            // fail at the same time.
            lock (this)
            {
                // Flags accumulate across failures. A TooLongPath failure followed by a
                // CommunicationErr leaves both bits set, which IndivisualToResult reports as
                // AccessDenied.
                errState |= status;
                historyManager.UpdateResultStatus(IndivisualToResult(this.errState));
            }

            // 例外をスローし、Status／Logに反映
            RestoreException ex = new RestoreException(relativeFilePath, fullFilePath, status, apiErrLog, baseException, restoreFileInfo);
            // The error is written before the throw, so every RestoreException thrown from here
            // has already been recorded in the CSV log.
            logWriter.WriteErrorLog(ex);
            // Never returns normally, and callers rely on this to end their action.
            throw ex;
        }

        /// <summary>status(個別結果) → result(バックアップ全体の結果) に変換</summary>
        /// <param name="err">個別結果のフラグ</param>
        public static RestoreResultStatus IndivisualToResult(RestoreIndivisualStatus err)
        {
            // check is true when any bit of the given flag is set in err.
            Func<RestoreIndivisualStatus, bool> check = (RestoreIndivisualStatus enumValue) => (err & enumValue) != 0;

            if (err == RestoreIndivisualStatus.None)
            {
                return RestoreResultStatus.NoErrors;
            }
            // Cancellation takes priority over every other flag.
            if (check(RestoreIndivisualStatus.Canceled))
            {
                return RestoreResultStatus.Canceled;
            }
            // A lone access-denied flag reports OtherErr. Combined with any other flag it reports
            // AccessDenied, for example ServerAccessDenied together with TooLongPath.
            if (err == RestoreIndivisualStatus.ServerAccessDenied || err == RestoreIndivisualStatus.LocalAccessDenied)
            {
                return RestoreResultStatus.OtherErr;
            }
            if (check(RestoreIndivisualStatus.ServerAccessDenied) || check(RestoreIndivisualStatus.LocalAccessDenied))
            {
                return RestoreResultStatus.AccessDenied;
            }
            // A single flag maps to its matching result, and any other combination, such as
            // InvalidSettings with OutOfMemory, falls through to AccessDenied.
            return err switch
            {
                RestoreIndivisualStatus.InvalidSettings => RestoreResultStatus.InvalidSettings,
                RestoreIndivisualStatus.TooLongPath => RestoreResultStatus.TooLongPath,
                RestoreIndivisualStatus.CommunicationErr => RestoreResultStatus.CommunicationErr,
                RestoreIndivisualStatus.OutOfMemory => RestoreResultStatus.OutOfMemory,
                RestoreIndivisualStatus.DeviceMountFailed => RestoreResultStatus.DeviceMountFailed,
                _ => RestoreResultStatus.AccessDenied,
            };
        }

        #region ネットワークドライブ

        /// <summary>ネットワークドライブを接続します。(すでに接続済み、入力不要な場合はtrue(接続済み)で返却)</summary>
        /// <param name="restoreInfo">復元用情報</param>
        /// <param name="isForcedOutputLogFlag">接続・切断ログの強制出力フラグ</param>
        /// <returns>接続結果</returns>
        private bool _ConnectNetworkDrive(Commanders.RestoreInfo restoreInfo, bool isForcedOutputLogFlag = false)
        {
            // Returns false only when a mapping was needed and failed, or when the drive letter is
            // neither free nor a network drive.
            var result = false;
            if (!string.IsNullOrWhiteSpace(restoreInfo.DestNetworkFolderPath))
            {
                var drives = DriveInfo.GetDrives();
                // The mapping counts as present only when a drive's UNC name equals the configured
                // path and its letter matches as well.
                var exist = drives.Any(x =>
                    NetworkDriveUtil.GetUniversalName(x.Name) == restoreInfo.DestNetworkFolderPath
                    && x.Name.Substring(0, 1) == restoreInfo.NetworkDriveDriveLetter);

                if (!exist)
                {
                    // ネットワークドライブ切断
                    var driveInfo = new DriveInfo(restoreInfo.NetworkDriveDriveLetter.ToLower());
                    // A network drive already on this letter but pointing elsewhere is first
                    // removed with net use /delete.
                    if (driveInfo.DriveType == DriveType.Network)
                    {
                        LogSingleton.Instance.Debug(string.Format("ネットワークドライブ切断 開始：{0}", restoreInfo.NetworkDriveDriveLetter), isForcedOutputLog: isForcedOutputLogFlag);
                        using (var process = new Process())
                        {
                            var sb = new StringBuilder();
                            sb.AppendFormat("use {0}: /delete /y", restoreInfo.NetworkDriveDriveLetter);
                            process.StartInfo.FileName = "net.exe";
                            process.StartInfo.Arguments = sb.ToString();
                            process.StartInfo.CreateNoWindow = true;        // コンソール・ウィンドウを開かない
                            process.StartInfo.UseShellExecute = false;      // シェル機能を使用しない
                            process.StartInfo.RedirectStandardOutput = true;// 標準出力をリダイレクトする
                            process.StartInfo.RedirectStandardError = true; // 標準エラーをリダイレクトする
                            process.Start();
                            // Waits up to 3000 ms, after which Kill ends the process if it is
                            // still running.
                            process.WaitForExit(3000);
                            process.Kill();
                        }
                        LogSingleton.Instance.Debug(string.Format("ネットワークドライブ切断 完了：{0}", restoreInfo.NetworkDriveDriveLetter), isForcedOutputLog: isForcedOutputLogFlag);
                    }

                    // ネットワークドライブ接続
                    if (driveInfo.DriveType == DriveType.NoRootDirectory)
                    {
                        var destFolderPath = restoreInfo.DestNetworkFolderPath.TrimEnd('\\');
                        LogSingleton.Instance.Debug(string.Format("ネットワークドライブ接続 開始：{0}:{1}", restoreInfo.NetworkDriveDriveLetter, destFolderPath), isForcedOutputLog: isForcedOutputLogFlag);
                        using (var process = new Process())
                        {
                            var sb = new StringBuilder();
                            var sbLog = new StringBuilder();
                            // The command is built twice: the real one gets the credentials, and
                            // the log copy gets asterisks of the same length, so the credentials
                            // never reach the log.
                            sb.AppendFormat("use {0}: \"{1}\" /persistent:no",             restoreInfo.NetworkDriveDriveLetter, destFolderPath);
                            sbLog.AppendFormat("use {0}: \"{1}\" /persistent:no",          restoreInfo.NetworkDriveDriveLetter, destFolderPath);
                            var folderId = restoreInfo.DestNetworkFolderId;
                            var folderPassword = restoreInfo.DestNetworkFolderPassword;
                            // The user and the password are each optional, and an empty value
                            // leaves that argument out.
                            if (!string.IsNullOrEmpty(folderId))
                            {
                                sb.AppendFormat(" /user:\"{0}\"", folderId);
                                sbLog.AppendFormat(" /user:\"{0}\"", new string('*', folderId.Length));
                            }

                            if (!string.IsNullOrEmpty(folderPassword))
                            {
                                sb.AppendFormat(" \"{0}\"", folderPassword);
                                sbLog.AppendFormat(" \"{0}\"", new string('*', folderPassword.Length));
                            }
                            LogSingleton.Instance.Debug(string.Format("ネットワークドライブ接続 コマンド ：{0}", sbLog.ToString()), isForcedOutputLog: isForcedOutputLogFlag);
                            process.StartInfo.FileName = "net.exe";
                            process.StartInfo.Arguments = sb.ToString();
                            process.StartInfo.CreateNoWindow = true;        // コンソール・ウィンドウを開かない
                            process.StartInfo.UseShellExecute = false;      // シェル機能を使用しない
                            process.StartInfo.RedirectStandardOutput = true;// 標準出力をリダイレクトする
                            process.StartInfo.RedirectStandardError = true; // 標準エラーをリダイレクトする
                            process.Start();
                            process.WaitForExit(3000);
                            // Failure covers both a nonzero exit code and a process still running
                            // after 3000 ms.
                            if (!process.HasExited || process.ExitCode != 0)
                            {
                                var logMessage = MessagesForUsers.E_SVC_090021__UNC変換失敗__共有フォルダのネットワーク認証時に失敗;
                                LogSingleton.Instance.Debug(logMessage.GenerateMessage());
                                // Reading ExitCode from a process that has not exited throws
                                // InvalidOperationException; the catch logs that case as stopped
                                // while waiting for input.
                                try
                                {
                                    LogSingleton.Instance.Debug(string.Format("ネットワークドライブ接続 失敗：{0}:{1}", restoreInfo.NetworkDriveDriveLetter, destFolderPath), isForcedOutputLog: isForcedOutputLogFlag);
                                    // The output streams are read only when the exit code is not
                                    // -1.
                                    if (process.ExitCode != -1)
                                    {
                                        LogSingleton.Instance.Debug(string.Format("Standard Output {0}", process.StandardOutput.ReadToEnd()), isForcedOutputLog: isForcedOutputLogFlag);
                                        LogSingleton.Instance.Debug(string.Format("Standard Error {0}", process.StandardError.ReadToEnd()), isForcedOutputLog: isForcedOutputLogFlag);
                                    }
                                }
                                catch (Exception ex)
                                {
                                    LogSingleton.Instance.Error(ex);
                                    LogSingleton.Instance.Debug(string.Format("入力待ちで停止"));
                                }
                            }
                            else
                            {
                                // 成功
                                result = true;
                                LogSingleton.Instance.Debug(string.Format("ネットワークドライブ接続 成功：{0}:{1}", restoreInfo.NetworkDriveDriveLetter, destFolderPath), isForcedOutputLog: isForcedOutputLogFlag);
                            }
                            // Kill runs after both success and failure, so no net.exe process
                            // outlives this call.
                            process.Kill();
                        }
                    }
                }
                else
                {
                    // 接続済みのため、正常結果を返却
                    result = true;
                }
            }
            else
            {
                // ネットワーク未設定のため、正常結果を返却
                result = true;
            }

            return result;
        }
        /// <summary>ネットワークドライブを切断します。</summary>
        /// <param name="restoreInfo">復元用情報</param>
        /// <param name="isForcedOutputLogFlag">接続・切断ログの強制出力フラグ</param>
        private void _DisconnectNetworkDrive(Commanders.RestoreInfo restoreInfo, bool isForcedOutputLogFlag = false)
        {
            // Removes whatever network drive is on the letter, whether or not this run mapped it.
            // Nothing happens when no network folder is set or the letter is not a network drive.
            if (!string.IsNullOrWhiteSpace(restoreInfo.DestNetworkFolderPath))
            {
                var driveInfo = new DriveInfo(restoreInfo.NetworkDriveDriveLetter.ToLower());
                if (driveInfo.DriveType == DriveType.Network)
                {
                    LogSingleton.Instance.Debug(string.Format("ネットワークドライブ切断 開始：{0}", restoreInfo.NetworkDriveDriveLetter), isForcedOutputLog: isForcedOutputLogFlag);
                    using (var process = new Process())
                    {
                        var sb = new StringBuilder();
                        sb.AppendFormat("use {0}: /delete /y", restoreInfo.NetworkDriveDriveLetter);
                        process.StartInfo.FileName = "net.exe";
                        process.StartInfo.Arguments = sb.ToString();
                        process.StartInfo.CreateNoWindow = true;        // コンソール・ウィンドウを開かない
                        process.StartInfo.UseShellExecute = false;      // シェル機能を使用しない
                        process.StartInfo.RedirectStandardOutput = true;// 標準出力をリダイレクトする
                        process.Start();
                        process.WaitForExit(3000);
                        process.Kill();
                    }
                    LogSingleton.Instance.Debug(string.Format("ネットワークドライブ切断 完了：{0}", restoreInfo.NetworkDriveDriveLetter), isForcedOutputLog: isForcedOutputLogFlag);
                }
            }
        }

        #endregion

    }
}
