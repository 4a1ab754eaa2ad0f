/*
 * Deletes a list of files and folders through a remote API on a background task, and exposes
 * progress counters and a status that callers can poll. DeleteFileFolderListAsync claims a service
 * state, starts the task and returns at once. The task waits for the connection settings.
 * DeleteListAsync then walks each object: it empties a folder page by page with GetTargetList,
 * deletes files in batches and subfolders by recursion through DeletePostAsync, and finally
 * deletes the item itself. Failures are collected in errStateList, mostly by GenerateErrorMessage,
 * and the task's finally turns each distinct non-cancel status into one notification on the
 * worker. Cancel and IsCancelled act on a per-run token source that is null outside a run.
 */
using GalmeRen.API.Models;
using GalmeRen.API.Models.FileSystemObject;
using GalmeRen.API.Repositories.FileSystemObject;
using GalmeRen.API.Utils;
using GalmeRen.Core.Commanders;
using GalmeRen.Core.Const;
using GalmeRen.Core.Models;
using GalmeRen.Core.Utils;
using GalmeRen.Exceptions;

namespace GalmeRen.Service.Controllers.Delete
{
    public class DeleteFileFolderListController
    {
        /// <summary>
        /// Receives one notification per distinct error status when a run ends.
        /// </summary>
        private readonly Worker worker;
        /// <summary>
        /// Set inside the background task before any API call, because GetTargetList and
        /// DeletePostAsync build their clients and requests from these.
        /// </summary>
        private CipheredConnectSettingModel? connectSetting = null!;
        private CommonInjectionModel injectionModel = null!;
        /// <summary>
        /// Token from the constructor's source; each run links its own cts to it, so cancelling
        /// that source also cancels a running deletion.
        /// </summary>
        private CancellationToken baseCancelToken;
        /// <summary>
        /// Created at the start of each run, then disposed and set to null in the task's finally,
        /// so it is null whenever no deletion is running.
        /// </summary>
        private CancellationTokenSource? cts = null!;
        /// <summary>
        /// The background run started by DeleteFileFolderListAsync; that method returns without
        /// waiting on it.
        /// </summary>
        private Task task = null!;
        /// <summary>
        /// Name of the selected object being processed; errors are tagged with it, so errors in a
        /// folder's contents are grouped under the top-level selected name.
        /// </summary>
        public string CurrentExecutingName { get; internal set; } = null!;

        /// <summary>
        /// Counters are written from the background task and read through the getters below.
        /// Success and failure counts grow by the number of ids in each post, so a batch of 40 file
        /// ids adds 40.
        /// </summary>
        internal long _currentDeletedFailureCount = 0;
        public long CurrentDeletedFailureCount
        {
            get => _currentDeletedFailureCount;
        }
        internal long _currentDeletedSuccessCount = 0;
        public long CurrentDeletedSuccessCount
        {
            get => _currentDeletedSuccessCount;
        }
        /// <summary>
        /// Number of selected objects finished, incremented once per top-level item after its own
        /// delete call returns.
        /// </summary>
        internal long _currentDeletedTargetCount = 0;
        public long CurrentDeletedTargetCount
        {
            get => _currentDeletedTargetCount;
        }
        /// <summary>
        /// Set to the number of selected objects only; nested folder contents do not change it, so
        /// progress is CurrentDeletedTargetCount over this value.
        /// </summary>
        internal long _maxDeletedTargetCount = 0;
        public long MaxDeletedTargetCount
        {
            get => _maxDeletedTargetCount;
        }
        /// <summary>
        /// One entry per recorded failure: executing name, status, and whether it happened on a
        /// selected object itself (true) or on contents beneath it (false).
        /// </summary>
        private List<(string, DeleteResultStatus, bool)> errStateList = new List<(string, DeleteResultStatus, bool)>();
        /// <summary>
        /// Preparing before the task starts, Running once the selected list is being processed, and
        /// None again when the task ends.
        /// </summary>
        public CurrentDeleteResult.Types.EnumDeleteStatusCode ExecStatus { get; set; } = CurrentDeleteResult.Types.EnumDeleteStatusCode.None;
        /// <summary>
        /// Flag copied into each error entry; it is cleared while a folder's contents are deleted
        /// and restored before the item itself is deleted.
        /// </summary>
        private bool isSelectObject = false;
        /// <summary>
        /// When true, a page of file ids goes out as one batch post; when false, each id is posted
        /// separately.
        /// </summary>
        private bool isMultiDelete = true;

        public DeleteFileFolderListController(Worker worker, CancellationTokenSource tokenSource)
        {
            this.worker = worker;
            connectSetting = null!;
            injectionModel = null!;
            cts = null!;
            baseCancelToken = tokenSource.Token;
        }

        /// <summary>
        /// Does nothing when no run is active, because cts is null then; during a run, the checks
        /// in DeleteListAsync turn the request into an OperationCanceledException.
        /// </summary>
        public void Cancel()
        {
            cts?.Cancel();
        }

        public bool IsCancelled()
        {
            return cts?.IsCancellationRequested == true;
        }

        /// <summary>
        /// 削除処理受付
        /// </summary>
        ///
        /// <param name="injectionModel">インジェクションモデル</param>
        /// <param name="connectSettingModel">接続情報</param>
        /// <param name="objectModels">削除対象オブジェクト情報</param>
        /// <returns>結果</returns>
        public ProcessFileItemsResult DeleteFileFolderListAsync(CommonInjectionModel injectionModel,
                                                                   Task<CipheredConnectSettingModel?> connectSettingModel,
                                                                   List<DeleteObjectModel> objectModels)
        {
            // 実行結果
            ProcessFileItemsResult ret = new ProcessFileItemsResult();

            // The run is refused when the service state cannot be switched to deleting;
            // TryChangeState then returns a non-null blocking state, which is logged.
            ExecutingServiceState stateToExec = ExecutingServiceState.NowDeletingItems;
            ExecutingServiceState? exceptionState = ExecutingServiceFunction.Instance.TryChangeState(stateToExec);
            if (exceptionState != null)
            {
                // サービス場での状態の方の関係で実行しない
                LogSingleton.Instance.Debug("削除処理実行不可");
                LogSingleton.Instance.Debug(ExecutingServiceFunction.ToLogMessage((ExecutingServiceState)exceptionState!));
                ret.IsAccepted = false;
                return ret;
            }

            // Errors from a previous run are discarded before this run starts.
            this.errStateList = new List<(string, DeleteResultStatus, bool)>();

            // 実行ステータスを実行中へ
            ExecStatus = CurrentDeleteResult.Types.EnumDeleteStatusCode.Preparing;
            LogSingleton.Instance.Debug("削除処理開始");

            // 並列処理で実行
            this.task = Task.Run(() =>
            {
                // 実行の設定系を初期化
                CurrentExecutingName = string.Empty;
                // Counters and the selected flag start from zero for each run; this happens on the
                // task, after the method may already have returned accepted.
                _currentDeletedFailureCount = 0;
                _currentDeletedSuccessCount = 0;
                _currentDeletedTargetCount = 0;
                _maxDeletedTargetCount = 0;
                this.isSelectObject = false;


                // The linked source created first means cancelling either the constructor's source
                // or Cancel stops the run. Any failure inside ends up in the catch, and the
                // finally releases the service state and reports errors.
                try
                {
                    // キャンセル機能を備えるように
                    this.cts = CancellationTokenSource.CreateLinkedTokenSource(this.baseCancelToken);

                    // 削除処理
                    connectSettingModel.Wait();
                    // connectSetting and injectionModel must be set before DeleteListAsync,
                    // because every API client and request is built from them.
                    this.connectSetting = connectSettingModel.Result;
                    this.injectionModel = injectionModel;
                    // Top-level call: true marks these objects as the user's selection, which sets
                    // the maximum count and the executing name.
                    DeleteListAsync(objectModels, true);
                }
                catch (Exception ex)
                {
                    LogSingleton.Instance.Error(ex.Message);
                    LogSingleton.Instance.Debug(ex.StackTrace!);
                    // Maps the exception that ended the run to a status tagged with the current
                    // name. ApiErrorException adds nothing here, because GetTargetList already
                    // recorded it through GenerateErrorMessage before rethrowing, and
                    // DeletePostAsync does not rethrow those exceptions.
                    switch (ex)
                    {
                        case HttpRequestException:
                            this.errStateList.Add((CurrentExecutingName, DeleteResultStatus.CommunicationErr, isSelectObject));
                            break;
                        case OutOfMemoryException:
                            this.errStateList.Add((CurrentExecutingName, DeleteResultStatus.OutOfMemory, isSelectObject));
                            break;
                        // Cancellation is recorded so the finally block can suppress all
                        // notifications.
                        case OperationCanceledException:
                            this.errStateList.Add((CurrentExecutingName, DeleteResultStatus.Canceled, isSelectObject));
                            break;
                        case ApiErrorException:
                            break;
                        default:
                            this.errStateList.Add((CurrentExecutingName, DeleteResultStatus.OtherErr, isSelectObject));
                            break;
                    }
                }
                finally
                {
                    // 実行ステータスを実行中から
                    ExecStatus = CurrentDeleteResult.Types.EnumDeleteStatusCode.None;
                    // Releases the state claimed by TryChangeState so another operation can run.
                    ExecutingServiceFunction.Instance.RemoveExecutingState(stateToExec);

                    // A cancelled run notifies nothing, even if other errors were collected before
                    // the cancellation.
                    if (!errStateList.Any(e => e.Item2 == DeleteResultStatus.Canceled))
                    {
                        // キャンセル以外の場合、発生したエラーを通知する（エラー種別はDistinctにしている）
                        var errStatus = errStateList.Select(e => e.Item2).Distinct().ToList();
                        foreach (var status in errStatus)
                        {
                            if (DeleteResultStatus.NoErrors == status)
                            {
                                continue;
                            }
                            MessagesForUsers? tmp = null;
                            NotifyResult notify = new NotifyResult();
                            // Each status maps to the same message GenerateErrorMessage returns
                            // for it; statuses without a case, such as OtherErr, use the system
                            // error message.
                            switch (status)
                            {
                                case DeleteResultStatus.InvalidSettings:
                                    tmp = MessagesForUsers.E_SVC_100003__削除__削除フォルダファイル不正;
                                    break;
                                case DeleteResultStatus.OutOfMemory:
                                    tmp = MessagesForUsers.E_SVC_100004__削除__メモリ不足;
                                    break;
                                case DeleteResultStatus.CommunicationErr:
                                    tmp = MessagesForUsers.E_SVC_100005__削除__通信エラー;
                                    break;
                                case DeleteResultStatus.Failed:
                                    tmp = MessagesForUsers.E_COMMON_110002__共通__OEM契約なし;
                                    break;
                                case DeleteResultStatus.AccessDenied:
                                    tmp = MessagesForUsers.E_COMMON_090008__ファイル操作エラー__ファイルおよびフォルダに対するアクセス権限がない;
                                    break;
                                default:
                                    tmp = MessagesForUsers.E_SVC_100006__削除__システムエラー;
                                    break;
                            }
                            if (tmp != null)
                            {
                                // The enum value is sent as a number in the notification, and its
                                // text is logged.
                                notify.EnumMessageId = (long)tmp.Value;
                                this.worker.AddNotifyResultMessage(notify);
                                LogSingleton.Instance.Error(tmp.Value.GenerateMessage());
                            }
                        }
                    }

                    // The per-run source is disposed and cleared, so IsCancelled reports false and
                    // Cancel does nothing until the next run.
                    this.cts.Dispose();
                    this.cts = null;
                    LogSingleton.Instance.Debug("削除処理終了");
                }
            });

            // 返却用に設定
            ret.IsAccepted = true;

            // Accepted means the task was started, not that anything was deleted; results arrive
            // through the counters, ExecStatus and worker notifications.
            return ret;
        }

        /// <summary>
        /// Deletes each object in order, emptying folders first. It is called with isSelectObject
        /// true for the user's list and with false for subfolders found inside; the parameter
        /// shadows the field of the same name. Cancellation is checked before each API step.
        /// </summary>
        private void DeleteListAsync(List<DeleteObjectModel> objectModels, bool isSelectObject = false)
        {
            // 途中でキャンセルが入った場合は何もせず終了
            if (IsCancelled())
            {
                // ThrowIfCancellationRequested is used rather than a plain return so the exception
                // unwinds every recursion level up to the task's catch.
                this.cts!.Token.ThrowIfCancellationRequested();
            }

            if (isSelectObject)
            {
                // 選択したオブジェクトの場合は
                //   ステータス設定
                //   削除数を設定
                //   プログレスバー設定
                //   実行中名称を設定する
                ExecStatus = CurrentDeleteResult.Types.EnumDeleteStatusCode.Running;
                // Only the top-level list sets the maximum; recursive calls for subfolders leave
                // it unchanged.
                _maxDeletedTargetCount = objectModels.Count;
            }

            foreach (DeleteObjectModel item in objectModels)
            {
                // 途中でキャンセルが入った場合は何もせず終了
                if (IsCancelled())
                {
                    this.cts!.Token.ThrowIfCancellationRequested();
                }

                if (isSelectObject)
                {
                    // Nested objects keep the selected object's name, so errors anywhere below are
                    // attributed to it.
                    this.CurrentExecutingName = item.ObjectName;
                }

                // フォルダは中身を削除する
                if (item.ObjectType == EnumObjectType.Folder)
                {
                    // GetTargetList asks for at most 100 children, so large folders are emptied
                    // page by page: a folder with 250 files takes three delete passes and a fourth
                    // fetch that returns none.
                    FetchObjectInfoResponseModelNew DeleteTargetList = GetTargetList(item.ObjectId!);
                    // The loop ends when a fetch returns no folders and no files, or when an error
                    // has been recorded for the current name.
                    while (0 < DeleteTargetList!.FolderObjects.Count + DeleteTargetList!.FileObjects.Count)
                    {
                        // 途中でキャンセルが入った場合は何もせず終了
                        if (IsCancelled())
                        {
                            this.cts!.Token.ThrowIfCancellationRequested();
                        }

                        // フォルダはすべてdelete
                        var deleteList1 = DeleteTargetList!.FolderObjects?.Select(e => e.FolderId)?.ToList();
                        var deleteList2 = DeleteTargetList!.FileObjects?.Select(e => e.FileId)?.ToList();

                        // Errors from the contents are tagged false so they can later be told
                        // apart from errors on the selected object itself.
                        this.isSelectObject = false;
                        // The page is dropped here; only the two id lists are kept while deleting.
                        DeleteTargetList = null;
                        if (0 < deleteList2!.Count)
                        {
                            // isMultiDelete is true as initialised, so a page of file ids goes out
                            // as a single post.
                            if (this.isMultiDelete)
                            {
                                DeletePostAsync(deleteList2!);
                            }
                            else
                            {
                                foreach (var order in deleteList2!)
                                {
                                    DeletePostAsync(order);
                                }
                            }
                        }
                        deleteList2!.Clear();

                        // Subfolders are handled by recursion with isSelectObject false, which
                        // empties and then deletes each one the same way.
                        if (0 < deleteList1!.Count)
                        {
                            List<DeleteObjectModel> deleteObjectModels = new List<DeleteObjectModel>();
                            foreach (var deleteId in deleteList1!)
                            {
                                deleteObjectModels.Add(new DeleteObjectModel { ObjectId = deleteId });
                            }
                            DeleteListAsync(deleteObjectModels, false);
                        }
                        deleteList1!.Clear();

                        // Stops emptying this folder once any error is tagged with the current
                        // name, including errors from deeper recursion; the folder itself is still
                        // posted for deletion below.
                        if (this.errStateList.Any(e => e.Item1 == this.CurrentExecutingName))
                        {
                            // フォルダ以下でエラーが発生した
                            break;
                        }

                        // 途中でキャンセルが入った場合は何もせず終了
                        if (IsCancelled())
                        {
                            this.cts!.Token.ThrowIfCancellationRequested();
                        }

                        DeleteTargetList = GetTargetList(item.ObjectId!);
                    }
                }

                // Restores the flag for this level, so an error on the item itself carries true
                // only at the top level.
                this.isSelectObject = isSelectObject;

                // 本体を個別に削除
                // 途中でキャンセルが入った場合は何もせず終了
                if (IsCancelled())
                {
                    this.cts!.Token.ThrowIfCancellationRequested();
                }

                // A folder is posted for deletion only after its contents; a string id uses the
                // single-object post.
                DeletePostAsync(item.ObjectId!);

                if (isSelectObject)
                {
                    lock (this)
                    {
                        // Counted after the item's own delete call returns, whether it succeeded
                        // or ended in an API error, since DeletePostAsync does not rethrow those.
                        _currentDeletedTargetCount++;
                    }

                    // Example: an undeletable file inside a selected folder leaves an entry tagged
                    // false. If the folder's own post raised no error, all entries for that name
                    // are removed, and no notification is sent for them.
                    if (!this.errStateList.Any(e => e.Item1 == this.CurrentExecutingName && e.Item3) &&
                        this.errStateList.Any(e => e.Item1 == this.CurrentExecutingName && !e.Item3))
                    {
                        // 選択オブジェクトはエラー発生のクリア
                        // 選択オブジェクトとその内容は分けて
                        // 選択オブジェクト自体にエラーがなく、その内容にのみエラーがある場合は、エラーはクリアして終了させる
                        this.errStateList.RemoveAll(e => e.Item1 == this.CurrentExecutingName);
                    }
                }
            }
        }

        /// <summary>
        /// 取得処理
        /// </summary>
        /// <param name="deletedId">オブジェクトID</param>
        private FetchObjectInfoResponseModelNew GetTargetList(string deletedId)
        {
            // Fetches one page of at most 100 children of the given id, passing the retry helper 3
            // retries, a 5 second wait and the run's token. An ApiErrorException is logged and
            // recorded through GenerateErrorMessage, then rethrown like any other failure, which
            // ends the whole run.
            FetchObjectInfoResponseModelNew ListData = new FetchObjectInfoResponseModelNew();
            try
            {
                // 取得処理
                using (IFetchObjectsClient fetchClient = SecurityOnlineFactory.GetFetchObjectInfoClient(this.connectSetting!.InternetProtocol, onlineArea: false))
                {
                    var asyncCall = CommonUtil.ExecuteApiWithRetryAsync(async () =>
                    {
                        var response = await fetchClient!.GetAsync(injectionModel, deletedId, new FetchObjectInfoRequestModelNew { Limit = 100 });
                        // The response is written to the captured local, so the method returns
                        // what the last successful attempt produced.
                        ListData = response;
                    },
                    maxRetryCount: 3,
                    waitSec: 5,
                    cts!.Token);

                    // Waiting wraps failures in AggregateException; rethrowing the first inner
                    // exception lets callers match ApiErrorException, HttpRequestException or
                    // OperationCanceledException directly.
                    try { asyncCall.Wait(); } catch (AggregateException caughtEx) { throw caughtEx.InnerExceptions[0]; }
                    return ListData;
                }
            }
            catch (Exception ex)
            {
                if (ex is ApiErrorException apiEx)
                {
                    var result = GenerateErrorMessage(apiEx);
                    LogSingleton.Instance.Error(result.GenerateMessage());
                }

                throw;
            }
        }

        /// <summary>
        /// 削除処理
        /// </summary>
        /// <param name="objectId">削除対象のオブジェクト情報+拡張情報</param>
        private void DeletePostAsync(Object objectId)
        {
            // Takes either a List<string> of ids, sent as one batch, or a single string id. cnt
            // starts at 1 and becomes the list length once a batch post returns; that amount is
            // added to the success or failure counter.
            int cnt = 1;
            try
            {
                //削除先
                using (IDeleteObjectClient deleteClient = SecurityOnlineFactory.GetDeleteObjectClient(this.connectSetting!.InternetProtocol, onlineArea: false))
                {
                    var asyncCall = CommonUtil.ExecuteApiWithRetryAsync(async () =>
                    {
                        if (objectId.GetType() == typeof(List<string>))
                        {
                            await deleteClient!.PostAsync(injectionModel, (List<string>)objectId);
                            cnt = ((List<string>)objectId).Count;
                        }
                        else
                        {
                            await deleteClient!.PostAsync(injectionModel, (string)objectId);
                        }
                    },
                    maxRetryCount: 3,
                    waitSec: 5,
                    cts!.Token);

                    // Same unwrapping as in GetTargetList, so the catch below sees the real
                    // exception type.
                    try { asyncCall.Wait(); } catch (AggregateException caughtEx) { throw caughtEx.InnerExceptions[0]; }

                    lock (this)
                    {
                        _currentDeletedSuccessCount += cnt;
                    }
                }
            }
            catch (Exception ex)
            {
                // API errors are recorded and counted as failures but not rethrown, so deletion
                // continues with the next object; other exceptions end the run.
                if (ex is ApiErrorException apiEx)
                {
                    var result = GenerateErrorMessage(apiEx);
                    LogSingleton.Instance.Error(result.GenerateMessage());

                    lock (this)
                    {
                        _currentDeletedFailureCount += cnt;
                    }
                    return;
                }

                throw;
            }
        }
        /// <summary>
        /// Records the matching error status for the current name.
        /// </summary>
        private MessagesForUsers GenerateErrorMessage(ApiErrorException ex)
        {
            // Each entry is tagged with CurrentExecutingName and the current isSelectObject flag.
            // Example: a 409 response with error code 143 gives Failed in restore mode and
            // AccessDenied otherwise.
            switch (ex.StatusCode)
            {
                case System.Net.HttpStatusCode.NotFound:
                    // 対象が見つからない
                    this.errStateList.Add((this.CurrentExecutingName, DeleteResultStatus.InvalidSettings, this.isSelectObject));
                    return MessagesForUsers.E_SVC_100003__削除__削除フォルダファイル不正;
                case System.Net.HttpStatusCode.Conflict:
                    switch (ex.XFBSErrorCode)
                    {
                        case XFBSErrorCode._143_InvalidUserStatus:
                            if (CoreConstFactory.Const.APP_MODE == AppMode.Restore)
                            {
                                this.errStateList.Add((this.CurrentExecutingName, DeleteResultStatus.Failed, this.isSelectObject));
                                return MessagesForUsers.E_COMMON_110002__共通__OEM契約なし;
                            }
                            else
                            {
                                this.errStateList.Add((this.CurrentExecutingName, DeleteResultStatus.AccessDenied, this.isSelectObject));
                                return MessagesForUsers.E_COMMON_090008__ファイル操作エラー__ファイルおよびフォルダに対するアクセス権限がない;
                            }
                        case XFBSErrorCode._30_DeleteAuthority:
                            this.errStateList.Add((this.CurrentExecutingName, DeleteResultStatus.InvalidSettings, this.isSelectObject));
                            return MessagesForUsers.E_SVC_100003__削除__削除フォルダファイル不正;
                        default:
                            this.errStateList.Add((this.CurrentExecutingName, DeleteResultStatus.OtherErr, this.isSelectObject));
                            return MessagesForUsers.E_SVC_100006__削除__システムエラー;
                    }
            }
            // Any status other than NotFound and Conflict ends up as OtherErr with the system
            // error message.
            this.errStateList.Add((this.CurrentExecutingName, DeleteResultStatus.OtherErr, this.isSelectObject));
            return MessagesForUsers.E_SVC_100006__削除__システムエラー;
        }
    }
}
