/*
 * Uploads local files and folders to a server in batches by queuing file-upload and
 * folder-creation actions on a parallel executer. BeginUpload seeds folderInfoList with a
 * top-folder entry built from the parameters, takes a first batch of up to 50 actions from
 * GetNextActions and hands it to the scheduler. Each UploadFile or CreateFolder run ends by
 * calling AddGetTargetList, which queues a callback that refills the scheduler while few actions
 * are executing. folderInfoList and the folder objects are shared by concurrent actions and
 * guarded by lock(this). Errors gathers user-facing messages from every action, and its display
 * list goes to processCompleteMethod in BeginUpload's finally block.
 */
using GalmeRen.API.Const;
using GalmeRen.API.Models;
using GalmeRen.API.Models.Upload;
using GalmeRen.API.Repositories.Upload;
using GalmeRen.Core.Const;
using GalmeRen.Core.Models;
using GalmeRen.Core.Utils;
using GalmeRen.Exceptions;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Web;

namespace GalmeRen.Controllers.Upload
{
    /// <summary>
    /// One instance runs one upload at a time: nowUploading rejects a second BeginUpload until the
    /// first one's finally block clears it.
    /// </summary>
    public class UploadController
    {
        /// <summary>
        /// スケジュール登録する最大アクション数
        /// </summary>
        private const int MAX_ACTION_CNT = 50;
        /// <summary>
        /// タスクのスケジューラに登録する最大アクション数の閾値
        /// </summary>
        private const int MIN_THREASHOLD_CNT = 20;
        /// <summary>
        /// 取得するフォルダ情報数
        /// </summary>
        private const int MAX_FOLDER_INFO_CNT = 10;

        /// <summary>
        /// Passed as the timeout argument to PostAsync for every part except the last.
        /// </summary>
        private const int TIMEOUT_UPLOAD_FILE = 120;

        /// <summary>
        /// Replaces TIMEOUT_UPLOAD_FILE for the final part only, giving that request the longer
        /// allowance.
        /// </summary>
        private const int TIMEOUT_LAST_UPLOAD_FILE = 1800;

        /// <summary>
        /// Shared by all uploads of the run; UploadFile gets a fresh client from it for each part.
        /// </summary>
        private readonly FileUploadRepository FileUploadRepository = new FileUploadRepository();

        /// <summary>
        /// Tags each queued action so the scheduler can tell uploads from folder creations; the
        /// refill callback receives executing actions mapped to these values.
        /// </summary>
        public enum APIType
        {
            UploadFile,
            CreateFolder,
        }
        /// <summary>
        /// Shared by all actions and also passed to the folder objects; BeginUpload does not
        /// recreate it, so messages build up across the run.
        /// </summary>
        private ErrorMessagesForUpload Errors = new ErrorMessagesForUpload();
        /// <summary>
        /// Read-ahead list of folders that may still hand out files or subfolders; GetNextActions
        /// keeps its size near MAX_FOLDER_INFO_CNT and GetNextObjectInfo drops entries that report
        /// nothing left.
        /// </summary>
        private readonly List<AUploadFolderInfo> folderInfoList = new List<AUploadFolderInfo>();

        private readonly CipheredConnectSettingModel ConnectSetting;

        private readonly CommonInjectionModel InjectionModel;

        /// <summary>
        /// Passed into every API call and checked after each action to decide whether to report
        /// cancellation.
        /// </summary>
        private readonly CancellationToken cts;

        private readonly ParallelActionExecuter<APIType> Scheduler;

        /// <summary>
        /// Set only by BeginUpload and cleared in its finally block, so an exception or an empty
        /// first batch still releases it.
        /// </summary>
        private bool nowUploading;

        public UploadController(
            ParallelActionDispatcher scheduler,
            CancellationToken cancellationToken,
            CommonInjectionModel injectionModel,
            CipheredConnectSettingModel connectSettingModel)
        {
            ConnectSetting = connectSettingModel;
            InjectionModel = injectionModel;
            cts = cancellationToken;
            Scheduler = new ParallelActionExecuter<APIType>(scheduler);
            nowUploading = false;
        }


        public void BeginUpload(UploadParams uploadParams, Action<List<MessagesForUsers>> processCompleteMethod)
        {
            if (nowUploading)
                throw new Exception("Already Uploading.");

            nowUploading = true;

            try
            {
                LogSingleton.Instance.Debug("アップロード処理開始");
                // 事前情報取得　ターゲットリストおよびフォルダリスト
                folderInfoList.Clear();
                // Only the top entry is seeded; its files and subfolders are drawn lazily by
                // GetNextActions.
                folderInfoList.Add(new UploadTopFolderInfo(uploadParams, Errors));
                var actionList = GetNextActions(MAX_ACTION_CNT);
                // The early return still runs the finally block, so the completion callback is
                // always invoked.
                if (actionList.Count == 0)
                {
                    // 対象孫件数が0の時は処理終了
                    return;
                }
                // Further work is added by AddGetTargetList as actions finish, not by BeginUpload.
                Scheduler.Execute(actionList.ToArray(), cts);
            }
            catch (Exception ex)
            {
                LogSingleton.Instance.Error(ex);
                // Any failure while building or starting the first batch is recorded as the
                // general backup-failure message.
                var messageId = MessagesForUsers.E_PROJ0300_110002__アップロード__バックアップ失敗;
                Errors.Add(messageId);
                LogSingleton.Instance.Error(messageId.Message());
            }
            finally
            {
                // Cleared before the callback runs, so code in the callback can start another
                // upload on this controller.
                nowUploading = false;
                processCompleteMethod(Errors.GetDispErrorMessage());
                LogSingleton.Instance.Debug("アップロード処理終了");
            }
        }

        /// <summary>
        /// 次に実行すべきタスクを取得する。
        /// </summary>
        private List<(APIType, Action)> GetNextActions(int maxCnt)
        {
            // 一回に取得するファイル情報　最大件数の0.8を取得する
            List<UploadFileInfo> fileUploadInfoList = new List<UploadFileInfo>();
            List<AUploadFolderInfo> createFolderInfoList = new List<AUploadFolderInfo>();
            List<(APIType, Action)> retArray = new List<(APIType, Action)>();

            // The lock is needed because finishing actions call this concurrently through the
            // refill callback, and both folderInfoList and the folder objects change here.
            lock (this)
            {
                if (maxCnt > 0)
                {
                    // Splits the quota 80/20 between files and folders with truncation: maxCnt 50
                    // gives 40 files and 10 folders, maxCnt 30 gives 24 and 6.
                    int fileCnt = (int)(maxCnt * 0.8);
                    int folderCnt = (int)(maxCnt * 0.2);

                    // Only maxCnt 1 reaches this, since (int)0.8 is 0; it then asks for 1 file and
                    // 0 folders.
                    if (fileCnt == 0)
                    {
                        // maxCntが小さい時にfileCnt=0となってしまう
                        fileCnt = 1;
                        folderCnt = maxCnt - fileCnt;
                    }

                    // 調整　
                    // MAX_FOLDER_INFO_CNTオーバーしてしまう場合
                    int nowFolderInfoListCnt = folderInfoList.Count;
                    // Keeps read-ahead folders under the cap: with 5 already listed and folderCnt
                    // 10, folderCnt becomes 5 and fileCnt 45 so the total stays maxCnt.
                    if (nowFolderInfoListCnt + folderCnt > MAX_FOLDER_INFO_CNT)
                    {
                        folderCnt = MAX_FOLDER_INFO_CNT - nowFolderInfoListCnt;
                        fileCnt = maxCnt - folderCnt;
                    }

                    // On return fileCnt and folderCnt hold the unfilled part of each quota, not
                    // the number drawn.
                    GetNextObjectInfo(ref fileCnt, fileUploadInfoList, ref folderCnt, createFolderInfoList);

                    // Passed as the zero quota for whichever kind the second pass must not draw.
                    int finalDstFolderCnt = 0;
                    // ファイル数、フォルダ数調整
                    // キューにためておけるフォルダ数は決まっている→調整する
                    if (folderCnt == 0 && fileCnt > 0)
                    {
                        // フォルダ数まできてなかった場合 あまりはファイルで埋める
                        fileCnt = maxCnt - fileCnt;
                        GetNextObjectInfo(ref fileCnt, fileUploadInfoList, ref finalDstFolderCnt, createFolderInfoList);
                    }
                    else if (fileCnt == 0 && folderCnt > 0)
                    {
                        // ファイル数まできてなかった場合 あまりはフォルダで埋める
                        int leftFolderCnt = MAX_FOLDER_INFO_CNT - createFolderInfoList.Count() - folderInfoList.Count;
                        // Free slots count both folders just drawn and those already listed: with
                        // 3 listed and 4 new, 3 more may be drawn.
                        if (leftFolderCnt > 0)
                        {
                            // Requests folders only, since the file quota passed in is zero.
                            GetNextObjectInfo(ref finalDstFolderCnt, fileUploadInfoList, ref leftFolderCnt, createFolderInfoList);
                        }
                    }
                    
                    // 次の処理から呼ばれる先読みリストの末尾に追加
                    folderInfoList.AddRange(createFolderInfoList);

                    // Each lambda captures its own item, so every queued action works on one file
                    // or folder when the scheduler runs it later.
                    retArray.AddRange(fileUploadInfoList.Select(item => (APIType.UploadFile, (Action)(() => { UploadFile(item); }))));
                    retArray.AddRange(createFolderInfoList.Select(item => (APIType.CreateFolder, (Action)(() => { CreateFolder(item); }))));
                }
            }
            return retArray;
        }

        /// <summary>
        /// Walks folderInfoList from the newest entry back to the oldest, asking each folder for up
        /// to the remaining file and folder quotas and lowering each count by how many items the
        /// folder appended; iterating backwards keeps indexes valid when RemoveAt drops an entry.
        /// Folders are still asked when a quota has reached zero. Only GetNextActions calls it,
        /// inside its lock.
        /// </summary>
        private void GetNextObjectInfo(ref int fileCnt, List<UploadFileInfo> fileUploadInfoList, ref int folderCnt, List<AUploadFolderInfo> createFolderInfoList)
        {
            bool isFileInfoList;
            bool isCreateFolderInfoList;
            int beforeCnt;
            int afterCnt;
            AUploadFolderInfo folderInfo;
            for (int index = folderInfoList.Count - 1; index >= 0; index--)
            {
                isFileInfoList = true;
                isCreateFolderInfoList = true;

                folderInfo = folderInfoList[index];
                beforeCnt = fileUploadInfoList.Count;
                isFileInfoList = folderInfo.GetNextFiles(fileCnt, fileUploadInfoList, Errors);
                // The count is taken from the list growth, not the return value, which only says
                // whether the folder has more.
                afterCnt = fileUploadInfoList.Count - beforeCnt;
                fileCnt -= afterCnt;

                beforeCnt = createFolderInfoList.Count;
                isCreateFolderInfoList = folderInfo.GetNextFolders(folderCnt, createFolderInfoList, Errors);
                afterCnt = createFolderInfoList.Count - beforeCnt;
                folderCnt -= afterCnt;

                // A folder is dropped only when it reports no more files and no more subfolders.
                if (isFileInfoList == false && isCreateFolderInfoList == false)
                {
                    folderInfoList.RemoveAt(index);
                }
            }
        }

        /// <summary>
        /// ロックを取って対象取得処理を行う
        /// </summary>
        private void AddGetTargetList()
        {
            // The callback runs inside the scheduler with its current executing actions; when 20
            // or fewer run, it tops up to 50, so 12 executing adds GetNextActions(38).
            lock (this)
            {
                Scheduler.AddAction(
                (Dictionary<Action, APIType> executingActions) =>
                {
                    int cnt = executingActions.Values.Count();
                    if (cnt <= MIN_THREASHOLD_CNT)
                    {
                        foreach (var item in GetNextActions(MAX_ACTION_CNT - cnt)) Scheduler.AddAction(item);
                    }
                }
            );
            }
        }

        private void UploadFile(UploadFileInfo info)
        {
            string fileName;
            string parentFolderId;
            long fileSize;
            string localPath;
            long fileUnit;
            long fileParts;

            MessagesForUsers? messageId = null;
            // Reads the item's fields under the same lock the other actions use.
            lock (this)
            {
                parentFolderId = info.ParentObjectId;
                fileSize = info.FileSize;
                localPath = info.LocalPath;
                fileName = info.GetName();
            }
            fileUnit = ApiConstFactory.Const.FILE_PART_UNIT_BYTES_SMALL;

            if (fileSize == 0)
            {
                fileParts = 1;
            }
            else
            {
                // Ceiling division: a size of 10 with a unit of 4 gives 2 + 1 = 3 parts; a
                // zero-byte file still sends one empty part.
                fileParts = (fileSize / fileUnit) + ((fileSize % fileUnit) > 0 ? 1 : 0);
            }

            var retId = string.Empty;

            try
            {
                // Parts are read in order from one stream, so each ReadBytes continues where the
                // last ended and the final part may be shorter than fileUnit.
                using (var fileStream = new FileStream(localPath, FileMode.Open, FileAccess.Read))
                using (var reader = new BinaryReader(fileStream))
                {
                    var timeout = TIMEOUT_UPLOAD_FILE;

                    for (long index = 0; index < fileParts; index++)
                    {
                        CommonUtil.MemoryCheckAndGcCollect();

                        var buffer2 = reader.ReadBytes((int)fileUnit);
                        // Byte position of this part within the file, sent with the total size so
                        // the server can place it.
                        var offset = index * fileUnit;
                        if (index + 1 >= fileParts)
                        {
                            timeout = TIMEOUT_LAST_UPLOAD_FILE;
                        }
                        // Cleared before each part so that a part returning no id is seen as a
                        // failure below.
                        retId = string.Empty;


                        // A new client is created and disposed for each part.
                        using (var uploadClient = FileUploadRepository.GetClient(ConnectSetting.InternetProtocol))
                        {
                            // リトライ付きで実行
                            var uploadTask = CommonUtil.ExecuteApiWithRetryAsync(async () =>
                            {
                                var requestModel = new FileUploadRequestModel();
                                requestModel.FileName = fileName;

                                var responceModel = await uploadClient.PostAsync(
                                    InjectionModel,
                                    requestModel,
                                    parentFolderId,
                                    buffer2,
                                    offset,
                                    fileSize,
                                    timeout,
                                    cts
                                );
                                retId = responceModel.FileId;
                            }, 3, 5, cts, null);
                            try
                            {
                                // Blocks this worker until the part's retries finish or fail.
                                uploadTask.Wait();
                            }
                            catch (AggregateException aggregateException)
                            {
                                // Rethrows the first inner exception so the catch below sees
                                // ApiErrorException or OperationCanceledException directly instead
                                // of an AggregateException.
                                throw aggregateException.InnerExceptions[0];
                            }
                        }

                        // Stops sending the remaining parts once a part returns no id.
                        if (String.IsNullOrEmpty(retId))
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                LogSingleton.Instance.Error(ex);
                // Cancellation adds no message here; API errors are mapped by status, and anything
                // else is a general backup failure.
                if (ex is ApiErrorException apiError)
                {
                    messageId = ProcessUploadFileException(apiError);
                }
                else if (ex is OperationCanceledException)
                {
                }
                else
                {
                    messageId = MessagesForUsers.E_PROJ0300_110002__アップロード__バックアップ失敗;
                }
            }
            finally
            {
                // Runs on success, failure and cancellation, and ends by calling AddGetTargetList
                // so every finished upload can top up the queue.
                if (messageId != null)
                {
                    LogSingleton.Instance.Error(messageId.Value.Message());
                    Errors.Add(messageId.Value);
                }

                // Cancellation takes precedence; otherwise an empty retId marks the file as
                // failed.
                if (cts.IsCancellationRequested)
                {
                    // キャンセル処理
                    LogSingleton.Instance.Debug("ファイルアップロード中断");
                    DumpInfo("File Uploading Canceled" + info.ToString());
                    Errors.SetCancelled();
                }
                else if (String.IsNullOrEmpty(retId))
                {
                    LogSingleton.Instance.Debug("ファイルアップロードAPI 失敗:" + localPath);
                    DumpInfo("File Uploading Failed " + info.ToString());
                }
                else
                {
                    DumpInfo("File Uploading UploadFile Succeeded " + info.ToString());
                }

                // 次の対象リストを取ってくる
                AddGetTargetList();
            }
        }

        /// <summary>
        /// Maps an API error to a user message: OK yields null so nothing is recorded, 404 means no
        /// destination, 409 is decided by the server error code, and every unlisted status or code
        /// falls back to the general backup failure.
        /// </summary>
        private MessagesForUsers? ProcessUploadFileException(ApiErrorException ex)
        {
            MessagesForUsers? retMessageId = null;
            switch (ex.StatusCode)
            {
                case System.Net.HttpStatusCode.OK:  // 200
                    // 正常終了
                    break;
                case System.Net.HttpStatusCode.BadRequest:  // 400
                case System.Net.HttpStatusCode.Unauthorized:    // 401
                case System.Net.HttpStatusCode.MethodNotAllowed:    // 405
                    retMessageId = MessagesForUsers.E_PROJ0300_110002__アップロード__バックアップ失敗;
                    break;
                case System.Net.HttpStatusCode.NotFound:    // 404
                    retMessageId = MessagesForUsers.E_PROJ0300_110007__アップロード__保存先なし;
                    break;
                case System.Net.HttpStatusCode.Conflict:  // 409
                    // For 409 the server's own error code chooses among permission,
                    // editing-in-progress, concurrent-operation and general failure messages.
                    switch (ex.XFBSErrorCode)
                    {
                        case XFBSErrorCode.ERR_PARAM_VALUE:
                        case XFBSErrorCode.ERR_PARAM_VALUESIZE:
                        case XFBSErrorCode.ERR_BINARY_MISS:
                        case XFBSErrorCode.ERR_UPLOAD_FILE:
                        case XFBSErrorCode.ERR_UPLOAD_RENAME:
                        case XFBSErrorCode.ERR_NEWOBJECT_AUTOREN:
                        case XFBSErrorCode.ERR_NEWOBJECT_AUTOREN_BRACKET:
                            retMessageId = MessagesForUsers.E_PROJ0300_110002__アップロード__バックアップ失敗;
                            break;
                        case XFBSErrorCode._21_ResourceExist:
                            retMessageId = MessagesForUsers.E_PROJ0300_110002__アップロード__バックアップ失敗;
                            break;
                        case XFBSErrorCode._41_AccountLock:
                            retMessageId = MessagesForUsers.E_PROJ0300_110006__アップロード__権限なし;
                            break;
                        case XFBSErrorCode.ERR_FILE_LOCK:
                            retMessageId = MessagesForUsers.E_PROJ0000_110025__アップロード__MSO編集中;
                            break;
                        case XFBSErrorCode.ERR_APICP_OPE:
                            retMessageId = MessagesForUsers.E_PROJ0000_110025__アップロード__MSO編集中;
                            break;
                        case XFBSErrorCode.ERR_OFFICE_ACTION:
                            retMessageId = MessagesForUsers.E_PROJ0000_110025__アップロード__MSO編集中;
                            break;
                        case XFBSErrorCode.ERR_FILE_SOFT_MANDATORY:
                        case XFBSErrorCode.ERR_FILE_HARD_MANDATORY:
                        case XFBSErrorCode.ERR_FILE_ABANDON_MANDATORY:
                            retMessageId = MessagesForUsers.E_PROJ0000_110027__アップロード__MSO複数編集中;
                            break;
                        case XFBSErrorCode.ERR_PATTERNFILE:
                            retMessageId = MessagesForUsers.E_PROJ0300_110002__アップロード__バックアップ失敗;
                            break;
                        case XFBSErrorCode.ERR_PATTERNFILE_BRACKET:
                            retMessageId = MessagesForUsers.E_PROJ0300_110002__アップロード__バックアップ失敗;
                            break;
                        case XFBSErrorCode.ERR_OVER_API_THREAD:
                            retMessageId = MessagesForUsers.E_PROJ0000_110036__同時操作__複数実行中;
                            break;
                        case XFBSErrorCode.ERR_HAS_ME_APPS_LOCK:
                            retMessageId = MessagesForUsers.E_PROJ0000_110027__アップロード__MSO複数編集中;
                            break;
                        default:
                            retMessageId = MessagesForUsers.E_PROJ0300_110002__アップロード__バックアップ失敗;
                            break;
                    }
                    break;
                case System.Net.HttpStatusCode.ServiceUnavailable:  // 503
                default:
                    retMessageId = MessagesForUsers.E_PROJ0300_110002__アップロード__バックアップ失敗;
                    break;
            }
            return retMessageId;
        }

        /// <summary>
        /// Creates one folder on the server under its parent id and records the outcome on the
        /// item, which is already in folderInfoList from when the action was built. On success the
        /// new id is stored through CreateFolderSucceeded; otherwise CreateFolderFailed clears it.
        /// Like UploadFile, it ends by calling AddGetTargetList.
        /// </summary>
        private void CreateFolder(AUploadFolderInfo item)
        {
            string parentFolderId;
            string createFolderName;

            string createdFolderId = string.Empty;
            MessagesForUsers? messageId = null;

            lock (this)
            {
                parentFolderId = item.ParentObjectId;
                createFolderName = item.GetName();
            }

            try
            {
                var repository = new CreateFolderToServerRepository();
                using (var client = repository.GetClient(ConnectSetting.InternetProtocol))
                {
                    // リトライ付きで実行
                    var createTask = CommonUtil.ExecuteApiWithRetryAsync(async () =>
                    {
                        var result = await client.PostAsync(
                            InjectionModel,
                            parentFolderId,
                            new CreateFolderToServerRequestModel()
                            {
                                FolderName = HttpUtility.UrlEncode(createFolderName),
                                ExistsFlg = 1,
                            },
                            cts);

                        createdFolderId = result.FolderId;
                    }, 3, 5, cts, null);
                    try
                    {
                        createTask.Wait();
                    }
                    catch (AggregateException aggregateException)
                    {
                        throw aggregateException.InnerExceptions[0];
                    }
                }
            }
            catch (Exception ex)
            {
                LogSingleton.Instance.Error(ex);
                if (ex is ApiErrorException apiError)
                {
                    messageId = ProcessCreateFolderException(apiError);
                }
                else
                {
                    // Unlike UploadFile, an OperationCanceledException lands here too and is
                    // recorded as the general backup failure.
                    messageId = MessagesForUsers.E_PROJ0300_110002__アップロード__バックアップ失敗;
                }
            }
            finally
            {
                if (messageId != null)
                {
                    LogSingleton.Instance.Error(messageId.Value.Message());
                    Errors.Add(messageId.Value);
                }

                // Locked because the item's state changes here while other actions may read folder
                // objects.
                lock (this)
                {
                    if (cts.IsCancellationRequested)
                    {
                        // キャンセル処理
                        LogSingleton.Instance.Debug("ファイルアップロード中断");
                        DumpInfo("Folder Creating Canceled" + item.ToString());
                        Errors.SetCancelled();
                    }
                    else if (!String.IsNullOrEmpty(createdFolderId))
                    {
                        item.CreateFolderSucceeded(createdFolderId);
                        DumpInfo("Folder Creating Succeeded " + item.ToString());
                    }
                    else
                    {
                        item.CreateFolderFailed();
                        LogSingleton.Instance.Debug("フォルダ作成API 失敗:" + item.LocalPath);
                        DumpInfo("Folder Creating Failed " + item.ToString());
                    }
                }

                // 次の対象リストを取ってくる
                AddGetTargetList();
            }
        }

        /// <summary>
        /// Same shape as the upload mapping but with folder-specific codes, such as quota and tag
        /// limits, each mapped to its own message; unlisted codes and statuses give the general
        /// backup failure.
        /// </summary>
        private MessagesForUsers? ProcessCreateFolderException(ApiErrorException ex)
        {
            MessagesForUsers? retMessageId = null;
            switch (ex.StatusCode)
            {
                case System.Net.HttpStatusCode.OK:
                    // 正常終了
                    break;
                case System.Net.HttpStatusCode.BadRequest:
                case System.Net.HttpStatusCode.Unauthorized:
                case System.Net.HttpStatusCode.MethodNotAllowed:
                    retMessageId = MessagesForUsers.E_PROJ0300_110002__アップロード__バックアップ失敗;
                    break;
                case System.Net.HttpStatusCode.NotFound:
                    retMessageId = MessagesForUsers.E_PROJ0300_110007__アップロード__保存先なし;
                    break;
                case System.Net.HttpStatusCode.Conflict:
                    switch (ex.XFBSErrorCode)
                    {
                        case XFBSErrorCode.ERR_PARAM_VALUE:
                        case XFBSErrorCode.ERR_PARAM_VALUESIZE:
                        case XFBSErrorCode.ERR_OFFICE_ACTION:
                        case XFBSErrorCode.ERR_ATTR_NOT_FOUND:
                        case XFBSErrorCode.ERR_NEWOBJECT_AUTOREN:
                        case XFBSErrorCode.ERR_PINFO_NONE:
                        case XFBSErrorCode.ERR_FILECABINET_LIMIT:
                        case XFBSErrorCode.ERR_SYSTEM:
                            retMessageId = MessagesForUsers.E_PROJ0300_110002__アップロード__バックアップ失敗;
                            break;
                        case XFBSErrorCode._15_TagLimitOver:
                            retMessageId = MessagesForUsers.ERR_USE_LIMIT_FLD_FILES;
                            break;
                        case XFBSErrorCode._41_AccountLock:
                            retMessageId = MessagesForUsers.E_PROJ0300_110006__アップロード__権限なし;
                            break;
                        case XFBSErrorCode._13_QuotalimitOver:
                            retMessageId = MessagesForUsers.E_PROJ0300_110001__アップロード__空き容量なし;
                            break;
                        case XFBSErrorCode.ERR_FILE_SOFT_MANDATORY:
                        case XFBSErrorCode.ERR_FILE_HARD_MANDATORY:
                        case XFBSErrorCode.ERR_HAS_ME_APPS_LOCK:
                            retMessageId = MessagesForUsers.E_PROJ0000_110027__アップロード__MSO複数編集中;
                            break;
                        case XFBSErrorCode.ERR_PATTERNFILE_BRACKET:
                            retMessageId = MessagesForUsers.E_PROJ0300_110002__アップロード__バックアップ失敗;
                            break;
                        case XFBSErrorCode.ERR_OVER_API_THREAD:
                            retMessageId = MessagesForUsers.E_PROJ0000_110036__同時操作__複数実行中;
                            break;
                        default:
                            retMessageId = MessagesForUsers.E_PROJ0300_110002__アップロード__バックアップ失敗;
                            break;
                    }
                    break;
                case System.Net.HttpStatusCode.ServiceUnavailable:
                default:
                    retMessageId = MessagesForUsers.E_PROJ0300_110002__アップロード__バックアップ失敗;
                    break;
            }
            return retMessageId;
        }

        private static void DumpInfo(string str)
        {
        }
    }
}
