/*
 * Downloads a user's selection of files and folders by feeding two kinds of work into a
 * ParallelActionExecuter keyed by APIType: file downloads and paged folder listings. BeginDownload
 * filters the starting items, queues one download per file and keeps the folders in the shared
 * folderItems list. Every finished download or listing calls AddGetFileFolderList, which queues a
 * check that takes the next folder when fewer than 10 downloads and 3 listings are running. Each
 * listing creates local directories, pushes subfolders onto the front of folderItems, queues the
 * folder's file downloads and requeues itself at the next offset after a full page. Counters are
 * updated with Interlocked, and folderItems is touched under lock(this).
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GalmeRen.API.Models;
using GalmeRen.API.Models.FileSystemObject;
using GalmeRen.API.Repositories.FileSystemObject;
using GalmeRen.API.Utils;
using GalmeRen.Core.Const;
using GalmeRen.Core.Extensions;
using GalmeRen.Core.Models;
using GalmeRen.Core.Utils;
using GalmeRen.Exceptions;
using System.Threading;
using GalmeRen.API.Const;
using GalmeRen.Core.Commanders;

namespace GalmeRen.Controllers.Download
{
    /// <summary>
    /// ダウンロード制御
    /// </summary>
    public class DownloadController
    {
        /// <summary>
        /// 一度に取得する最大要素数
        /// </summary>
        private const long MAX_COUNT_AT_ONCE = 100;

        /// <summary>
        /// ダウンロード中のタスクがこの数以下になるとダウンロード対象ファイル取得タスクを開始する
        /// </summary>
        private const int MINIMUM_DOWNLOAD_COUNT = 10;

        /// <summary>
        /// 実行中のダウンロード対象ファイル取得タスクがこの数以下になると再度ダウンロード対象ファイル取得タスクを開始する
        /// </summary>
        private const int MINIMUM_GET_FILE_LIST_COUNT = 3;

        /// <summary>
        /// API区分
        /// </summary>
        public enum APIType
        {
            /// <summary>
            /// ファイルダウンロード：上限50
            /// </summary>
            DownloadFile,

            /// <summary>
            /// フォルダ一覧取得：上限1000
            /// </summary>
            GetFileFolderList,
        }

        /// <summary>ネットワーク接続設定</summary>
        private readonly CipheredConnectSettingModel connectSetting;

        /// <summary>共通機能処理用依存性注入モデル</summary>
        private readonly CommonInjectionModel injectionModel;

        /// <summary>スレッドキャンセル用トークン</summary>
        private CancellationToken cts;
        
        /// <summary>並列処理</summary>
        private readonly ParallelActionExecuter<APIType> scheduler;

        /// <summary>対象取得できたフォルダのリスト</summary>
        private LinkedList<DownloadFolderItem> folderItems;

        /// <summary>ダウンロード中フラグ</summary>
        private bool nowDownloading;

        /// <summary>対象ファイル総数</summary>
        private int totalFileCnt;

        /// <summary>
        /// 対象ファイル総数
        /// </summary>
        public int TotalFileCnt
        {
            get => totalFileCnt;
        }

        /// <summary>成功ファイル数</summary>
        private int succeededFileCnt;

        /// <summary>
        /// 成功ファイル数
        /// </summary>
        public int SucceededFileCnt
        {
            get => succeededFileCnt;
        }

        /// <summary>失敗数</summary>
        private int failedCnt;

        /// <summary>
        /// 失敗数
        /// </summary>
        public int FailedCnt
        {
            // Counts items rejected by IsDownloadble at any level, plus each failed file download
            // and each failed listing call; a failed listing adds one however many files the page
            // held.
            get => failedCnt;
        }

        /// <summary>キャンセルフラグ</summary>
        private bool cancelled;

        /// <summary>
        /// キャンセルフラグ
        /// </summary>
        public bool Cancelled
        {
            // Set only in BeginDownload's finally, from the token's state at the moment Execute
            // returns.
            get => cancelled;
        }

        /// <summary>ONLINE/OFFLINE</summary>
        private bool isOnline = true;
        
        /// <summary>管理者フラグ</summary>
        private bool isAdmin = false;

        /// <summary>
        /// オフライン世代
        /// </summary>
        private string generation = string.Empty;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public DownloadController(ParallelActionDispatcher dispatcher, CommonInjectionModel injectionModel,
            CipheredConnectSettingModel connectSettingModel)
        {
            this.connectSetting = connectSettingModel;
            this.injectionModel = injectionModel;
            this.cts = CancellationToken.None;
            this.scheduler = new ParallelActionExecuter<APIType>(dispatcher);
            // ResetFields leaves folderItems null, and CreateFirstFileListAction and
            // AddGetFileFolderList dereference it, so both depend on BeginDownload having assigned
            // it first.
            ResetFields();
            nowDownloading = false;
        }

        /// <summary>
        /// フィールドの初期化
        /// </summary>
        private void ResetFields()
        {
            this.totalFileCnt = 0;
            this.succeededFileCnt = 0;
            this.failedCnt = 0;
            this.cancelled = false;
            folderItems = null;
            this.isOnline = true;
            this.isAdmin = false;
            this.generation = string.Empty;
        }

        /// <summary>
        /// ダウンロード実行
        /// </summary>
        public void BeginDownload(DownloadParams dlParam, CancellationToken cancellationToken)
        {
            if (nowDownloading)
            {
                throw new Exception("すでにダウンロード中");
            }

            nowDownloading = true;
            try
            {
                LogSingleton.Instance.Debug("ダウンロード処理開始");
                // The reset is done here rather than at the end, so a finished run's counters stay
                // readable until the next BeginDownload.
                ResetFields();
                this.cts = cancellationToken;
                this.isAdmin = dlParam.IsAdmin;
                this.isOnline = dlParam.IsOnline;
                this.generation = dlParam.Generation;
                DownloadItem[] downloadItems = dlParam.DownloadItems;

                // Besides splitting folders from files, this adds the number of rejected top-level
                // items to failedCnt, which ResetFields has just zeroed.
                var (res_folderItems, res_downloadActions) = GetDownloadableItems(downloadItems);
                this.folderItems = res_folderItems;
                List<(APIType, Action)> downloadActions = res_downloadActions;

                this.totalFileCnt = downloadActions.Count;
                if (folderItems.Count + totalFileCnt == 0)
                {
                    // Nothing downloadable at top level: nothing is scheduled, but the finally
                    // block still clears nowDownloading.
                    return;
                }

                // ダウンロードファイルが0件の場合、最初の一回だけダウンロードフォルダ取得APIの処理を追加してから更に行う
                if (totalFileCnt == 0)
                {
                    var pair = CreateFirstFileListAction();
                    downloadActions.Add(pair!.Value);
                }

                // When files are present, no listing is queued up front; folders start being
                // listed once the first download finishes and its finally runs
                // AddGetFileFolderList.
                scheduler.Execute(downloadActions.ToArray(), cts);
            }
            catch (Exception e)
            {
                // Errors from setup or Execute are logged at debug level and swallowed, so callers
                // see the outcome only through the counters and Cancelled.
                LogSingleton.Instance.Debug(e.Message);
                LogSingleton.Instance.Debug(e.StackTrace);
            }
            finally
            {
                if (cts.IsCancellationRequested)
                {
                    cancelled = true;
                }
                nowDownloading = false;
                LogSingleton.Instance.Debug("ダウンロード処理終了");
            }
        }

        /// <summary>
        /// 現在階層でダウンロード可能なフォルダ一覧およびダウンロード対象操作を取得する
        /// </summary>
        private (LinkedList<DownloadFolderItem>, List<(APIType, Action)>) GetDownloadableItems(DownloadItem[] items)
        {
            // Top-level items are tested against their own FolderType; items found inside folders
            // are later tested against the parent folder's type.
            var downloadItems = items.Where(item => item.IsDownloadble(isAdmin));
            var folderItems = new LinkedList<DownloadFolderItem>(downloadItems
                .Where(item => item.ObjectType == EnumObjectType.Folder)
                .Select(item => new DownloadFolderItem(item)));
            var downloadActions = downloadItems
                .Where(item => item.ObjectType == EnumObjectType.File)
                .Select(item => CreateDownloadAction(item))
                .ToList();

            // 異常系処理のためダウンロード不可を数え上げる
            Interlocked.Add(ref failedCnt, items.Length - downloadItems.Count());

            return (folderItems, downloadActions);
        }

        /// <summary>
        /// ダウンロード実行処理生成
        /// </summary>
        private (APIType, Action) CreateDownloadAction(DownloadItem item) => (APIType.DownloadFile, () =>
        {
            DownloadFile(item);
        });

        /// <summary>
        /// フォルダ一覧取得処理生成
        /// </summary>
        private (APIType, Action) CreateFileListAction(DownloadFolderItem item) =>
            (APIType.GetFileFolderList, () => CreateDownloadFileList(item));

        /// <summary>
        /// ダウンロード対象取得フォルダが0件で初回タスクが走っていないときにタスクを追加する処理生成
        /// </summary>
        private (APIType, Action)? CreateFirstFileListAction()
        {
            // The lock serialises this removal with AddFirst in CreateDownloadFileList and the
            // count check in AddGetFileFolderList, which run from scheduler actions.
            lock (this)
            {
                if (folderItems.Count == 0)
                {
                    return null;
                }
                var item = folderItems.First();
                folderItems.RemoveFirst();
                return CreateFileListAction(item);
            }
        }

        /// <summary>
        /// ファイルダウンロード実行処理
        /// </summary>
        private void DownloadFile(DownloadItem item)
        {
            var path = item.GetDlFullPathName();
            try
            {
                // Checked before any API call, so an overlong path costs no request; it still
                // counts as a failure and is rethrown.
                if (FileNameUtil.IsPathTooLong(path))
                {
                    throw new Exception(MessagesForUsers.E_PROJ0000_110030__ダウンロード__パス長超過.GenerateMessage());
                }
                // ダウンロード前にファイル情報を取得して取得失敗した場合はダウンロードしない
                long fileSize = GetFileSize(item);
                // long.MinValue is the initial value in GetFileSize, returned when the detail call
                // never assigned a size.
                if (fileSize == long.MinValue)
                {
                    throw new Exception(MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生.GenerateMessage());
                }
                using (var client = SecurityOnlineFactory.GetDownloadFileClient(connectSetting.InternetProtocol, isOnline))
                {
                    var param = SecurityOnlineFactory.GetDownloadFileParameter(isOnline, generation);
                    client.CancelToken = cts;
                    // The size from the detail call is passed along with the small part-size
                    // constant, so the file is fetched in parts against a known total.
                    DownloadUtil.DownloadPartially(client, injectionModel, param, item.ObjectId, path,
                        ApiConstFactory.Const.FILE_PART_UNIT_BYTES_SMALL, fileSize);
                }
                // Incremented only after DownloadPartially returns without throwing.
                Interlocked.Increment(ref succeededFileCnt);

            }
            catch (Exception e)
            {
                if (e is ApiErrorException apiError)
                {
                    OutputDownloadExceptionLog(apiError);
                }
                else
                {
                    LogSingleton.Instance.Error(e.Message);
                    LogSingleton.Instance.Error(e.StackTrace);
                }
                Interlocked.Increment(ref failedCnt);
                // The exception goes on to the scheduler after being counted; the finally still
                // queues the refill check, so one failed file does not stop folder traversal.
                throw;
            }
            finally
            {
                // 10ファイル前後のダウンロードファイルリストを補充する
                AddGetFileFolderList();
            }
        }

        /// <summary>
        /// ファイルサイズの取得
        /// </summary>
        private long GetFileSize(DownloadItem item)
        {
            long fileSize = long.MinValue;
            // Run through the retry helper with 3 and 5 and the run's token; the lambda writes the
            // captured local, so the value returned is the one set by the successful attempt.
            var task = CommonUtil.ExecuteApiWithRetryAsync(async () =>
            {
                var objectDetailWrapper = new GetObjectDetailWrapperClient(connectSetting.InternetProtocol, isOnline);
                var res = await objectDetailWrapper.GetObjectDetail(injectionModel, item.ObjectId);
                fileSize = res.FileSize;
            }, 3, 5, cts);
            try
            {
                // Waiting blocks this scheduler action until the retried call finishes.
                task.Wait();
            }
            catch (AggregateException ae)
            {
                // Rethrowing the first inner exception lets DownloadFile's catch see an
                // ApiErrorException and choose an API-specific message instead of the generic log
                // path.
                throw ae.InnerExceptions.First();
            }

            return fileSize;
        }

        /// <summary>
        /// ダウンロード処理時に起きた例外をログ出力する
        /// </summary>
        /// <param name="ex">API実行時に発生した例外</param>
        private void OutputDownloadExceptionLog(ApiErrorException ex)
        {
            // E_COMMON_090012 is the default for status codes and error codes not listed
            // below.
            var message = MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生;
            // HTTP status, and for 409 the server error code, choose the logged message; OK
            // returns without logging. Example: 409 with NotSpecifiedGeneration logs the
            // no-restore-generation message, while 404 logs the missing-object message.
            switch (ex.StatusCode)
            {
                case System.Net.HttpStatusCode.OK:
                    return;
                case System.Net.HttpStatusCode.Unauthorized:
                    message = MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生;
                    break;
                case System.Net.HttpStatusCode.NotFound:
                    message = MessagesForUsers.E_COMMON_090007__ファイル操作エラー__存在しないフォルダおよびファイルが指定;
                    break;
                case System.Net.HttpStatusCode.MethodNotAllowed:
                    message = MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生;
                    break;
                case System.Net.HttpStatusCode.Conflict:
                    // Conflict codes not listed here keep the default message set above.
                    switch (ex.XFBSErrorCode)
                    {
                        case XFBSErrorCode.CannotCallDownloadApi:
                            message = MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生;
                            break;
                        case XFBSErrorCode.NoLimitInWork:
                            message = MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生;
                            break;
                        case XFBSErrorCode.NotInWork:
                            message = MessagesForUsers.E_COMMON_090008__ファイル操作エラー__ファイルおよびフォルダに対するアクセス権限がない;
                            break;
                        case XFBSErrorCode.ObjectNoExist:
                            message = MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生;
                            break;
                        case XFBSErrorCode.UserAuthInformationInvalid:
                            message = MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生;
                            break;
                        case XFBSErrorCode.UserAuthTokenNoReusable:
                            message = MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生;
                            break;
                        case XFBSErrorCode.UserAuthTokenExpired:
                            message = MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生;
                            break;
                        case XFBSErrorCode.ExpirationOfSpecifiedGeneration:
                            message = MessagesForUsers.E_PROJ0600_100001__復元__復元世代なし;
                            break;
                        case XFBSErrorCode.NotSpecifiedGeneration:
                            message = MessagesForUsers.E_PROJ0600_100001__復元__復元世代なし;
                            break;
                        case XFBSErrorCode.UserSessionLimitExceeded:
                            message = MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生;
                            break;
                    }
                    break;
                case System.Net.HttpStatusCode.ServiceUnavailable:
                    message = MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生;
                    break;
            }
            LogSingleton.Instance.Error(message.GenerateMessage());

        }

        /// <summary>
        /// フォルダ一覧取得処理を追加する
        /// </summary>
        private void AddGetFileFolderList()
        {
            // The lock guards only the empty check and the enqueue; the callback runs whenever the
            // scheduler invokes it with its current task map, and it locks again inside
            // CreateFirstFileListAction.
            lock (this)
            {
                // ダウンロード対象フォルダが無くなったら終了
                if (folderItems.Count <= 0)
                {
                    return;
                }

                // ダウンロードタスクが減っていて、フォルダ走査タスクが足りていなければフォルダ走査タスクを追加する
                scheduler.AddAction(existingTasks =>
                {
                    // The map's values are the APIType tags, and every tag other than DownloadFile
                    // counts as a listing. Example: 8 downloads and 2 listings gives 8 < 10 and 2
                    // < 3, so one folder is taken; with 10 downloads nothing is added.
                    var existingDownloadTaskCnt =
                        existingTasks.Values.Where(item => item == APIType.DownloadFile).Count();
                    var existingFolderTaskCnt = existingTasks.Count - existingDownloadTaskCnt;

                    // タスク追加
                    if (existingDownloadTaskCnt < MINIMUM_DOWNLOAD_COUNT &&
                        existingFolderTaskCnt < MINIMUM_GET_FILE_LIST_COUNT)
                    {
                        var pair = CreateFirstFileListAction();
                        if (pair != null)
                        {
                            // At most one listing is added per check; more are added as later
                            // actions finish and repeat the check.
                            scheduler.AddAction(pair!.Value);
                        }
                    }
                });
            }
        }


        /// <summary>
        /// ダウンロード対象ファイルリストを作成する
        /// </summary>
        /// <param name="curFolderItem">現階層フォルダ</param>
        private void CreateDownloadFileList(DownloadFolderItem curFolderItem)
        {
            // Read only after task.Wait has returned, when the successful attempt has assigned it.
            FetchObjectInfoResponseModelNew response = null!;
            try
            {
                // リストを取得
                using (IFetchObjectsClient getList =
                    SecurityOnlineFactory.GetFetchObjectInfoClient(connectSetting.InternetProtocol, isOnline))
                {
                    // Pages through the folder by offset, at most 100 entries per request, folders
                    // and files together; retried with 3 and 5.
                    var task = CommonUtil.ExecuteApiWithRetryAsync(async () =>
                    {
                        response = await getList.GetAsync(injectionModel, curFolderItem.folderItem.ObjectId,
                            new FetchObjectInfoRequestModelNew()
                            {
                                Limit = MAX_COUNT_AT_ONCE,
                                Offset = curFolderItem.offset,
                                Kind = Kind.All
                            });
                    }, 3, 5);
                    try
                    {
                        task.Wait();
                    }
                    catch (AggregateException ae)
                    {
                        throw ae.InnerExceptions.First();
                    }
                }

                var curDirPath = curFolderItem.folderItem.GetDlFullPathName();
                // フォルダの場合、作成のみ（リスト追加済み）
                Directory.CreateDirectory(curDirPath);

                // One lock covers all the AddFirst calls and this folder's offset update and
                // requeue, so they don't interleave with other listings or with removals.
                lock (this)
                {
                    // フォルダ一覧
                    foreach (var folderInfo in response.FolderObjects)
                    {
                        var item = new DownloadItem(folderInfo, curDirPath);

                        // ダウンロード対象かチェック
                        if (!item.IsDownloadble(isAdmin, curFolderItem))
                        {
                            // A rejected subfolder counts as one failure, and its contents are
                            // never listed.
                            Interlocked.Increment(ref failedCnt);
                            continue;
                        }

                        folderItems.AddFirst(new DownloadFolderItem(item));

                        try
                        {
                            Directory.CreateDirectory(Path.Combine(curDirPath, folderInfo.FolderName));
                        }
                        catch
                        {
                            // スルー
                        }
                    }

                    // 次の100ファイルが存在する場合はファイルリスト一覧取得タスクを追加する
                    if (response.ResultCount >= MAX_COUNT_AT_ONCE)
                    {
                        // The same DownloadFolderItem is reused with a larger offset. Example: 250
                        // entries list at offsets 0, 100 and 200; the third page returns 50, below
                        // 100, so no further page is queued.
                        curFolderItem.offset += MAX_COUNT_AT_ONCE;
                        scheduler.AddAction(CreateFileListAction(curFolderItem));
                    }
                }

                // Added before filtering, so files rejected below appear both in the total and in
                // FailedCnt.
                Interlocked.Add(ref totalFileCnt, response.FileObjects.Count);
                // ダウンロード対象ファイルのリストを作成
                foreach (var fileInfo in response.FileObjects)
                {
                    var item = new DownloadItem(fileInfo, curDirPath);

                    // ダウンロード対象かチェック
                    if (!item.IsDownloadble(isAdmin, curFolderItem))
                    {
                        Interlocked.Increment(ref failedCnt);
                        continue;
                    }

                    // Each queued download will call AddGetFileFolderList in its finally, which
                    // keeps folder listing going.
                    scheduler.AddAction(CreateDownloadAction(item));
                }
            }
            catch (Exception e)
            {
                if (e is ApiErrorException apiError)
                {
                    OutputCreateDownloadFileListLog(apiError);
                }
                else
                {
                    LogSingleton.Instance.Error(e.Message);
                    LogSingleton.Instance.Error(e.StackTrace);
                }
                Interlocked.Increment(ref failedCnt);
                throw;
            }
            finally
            {
                // 10ファイル前後のダウンロードファイルリストを補充する
                AddGetFileFolderList();
            }
        }

        /// <summary>
        /// ダウンロード対象ファイルの取得処理時に起きた例外をログ出力する
        /// </summary>
        /// <param name="ex">API実行時に発生した例外</param>
        private void OutputCreateDownloadFileListLog(ApiErrorException ex)
        {
            // The same mapping as OutputDownloadExceptionLog, with 400 and InvalidParameter added;
            // both keep the default message, as does UserAuthInformationInvalid, which is not
            // listed here.
            var message = MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生;
            switch (ex.StatusCode)
            {
                case System.Net.HttpStatusCode.OK:
                    return;
                case System.Net.HttpStatusCode.BadRequest:
                    message = MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生;
                    break;
                case System.Net.HttpStatusCode.Unauthorized:
                    message = MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生;
                    break;
                case System.Net.HttpStatusCode.NotFound:
                    message = MessagesForUsers.E_COMMON_090007__ファイル操作エラー__存在しないフォルダおよびファイルが指定;
                    break;
                case System.Net.HttpStatusCode.MethodNotAllowed:
                    message = MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生;
                    break;
                case System.Net.HttpStatusCode.Conflict:
                    switch (ex.XFBSErrorCode)
                    {
                        case XFBSErrorCode.InvalidParameter:
                            message = MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生;
                            break;
                        case XFBSErrorCode.CannotCallDownloadApi:
                            message = MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生;
                            break;
                        case XFBSErrorCode.NoLimitInWork:
                            message = MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生;
                            break;
                        case XFBSErrorCode.NotInWork:
                            message = MessagesForUsers.E_COMMON_090008__ファイル操作エラー__ファイルおよびフォルダに対するアクセス権限がない;
                            break;
                        case XFBSErrorCode.ObjectNoExist:
                            message = MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生;
                            break;
                        case XFBSErrorCode.UserAuthTokenNoReusable:
                            message = MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生;
                            break;
                        case XFBSErrorCode.UserAuthTokenExpired:
                            message = MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生;
                            break;
                        case XFBSErrorCode.ExpirationOfSpecifiedGeneration:
                            message = MessagesForUsers.E_PROJ0600_100001__復元__復元世代なし;
                            break;
                        case XFBSErrorCode.NotSpecifiedGeneration:
                            message = MessagesForUsers.E_PROJ0600_100001__復元__復元世代なし;
                            break;
                        case XFBSErrorCode.UserSessionLimitExceeded:
                            message = MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生;
                            break;
                    }
                    break;
                case System.Net.HttpStatusCode.ServiceUnavailable:
                    message = MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生;
                    break;
            }
            LogSingleton.Instance.Error(message.GenerateMessage());

        }
    }
}
