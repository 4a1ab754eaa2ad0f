/*
 * Calls the sync-folder server APIs to create, edit, read, delete and leave a folder, using public
 * fields as request input and, for the detail call, as output. Each operation stores the caller's
 * token in the shared ct field, gets a repository client for the connection's protocol, and runs
 * the request through CommonUtil.ExecuteApiWithRetryAsync. The synchronous operations block on
 * that task and unwrap its first inner exception. On failure they log, show a user message on the
 * UI thread through the captured dispatcher, and rethrow. Cancellation is rethrown with no dialog.
 * Errors are mapped to messages by GenerateErrorMessage, except in Delete, which maps them itself.
 */
using System.Net;
using GalmeRen.API.Const;
using GalmeRen.API.Models;
using GalmeRen.API.Models.SyncFolder;
using GalmeRen.API.Repositories.SyncFolder;
using GalmeRen.Controllers.MessageDialog;
using GalmeRen.Core.Const;
using GalmeRen.Core.Models;
using GalmeRen.Core.Utils;
using GalmeRen.Exceptions;
using GalmeRen.ViewModels;
using System.Threading;
using System.Windows;
using System.Windows.Threading;

namespace GalmeRen.UserControls.SyncFolder.Models
{
    /// <summary>
    /// Holds both request input and detail output as public fields. A caller sets FolderName,
    /// LimitCapacity, UsedCapacity, Message, MemberInfo and ConnectSetting before NewCreate or
    /// Edit, and reads the same fields back after GetDetailAsync.
    /// </summary>
    public class SyncFolderModel
    {
        /// <summary>
        /// データコンテキスト（MainWindowVM）を格納
        /// </summary>
        private readonly MainWindowViewModel? dataContext;

        /// <summary>
        /// 共通モデル
        /// </summary>
        private readonly CommonInjectionModel injectionModel;

        /// <summary>
        /// キャンセルトークン
        /// </summary>
        private CancellationToken ct;

        /// <summary>
        /// UIスレッド操作用Dispatcher
        /// </summary>
        private readonly Dispatcher dispatcher;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SyncFolderModel()
        {
            // The main window's DataContext is read as MainWindowViewModel. Its InjectionModel
            // supplies the signed-in account ID and the context passed to every API call, and its
            // DialogService is used by every error dialog below.
            this.dataContext = ((FrameworkElement)Application.Current.MainWindow)
                .DataContext as MainWindowViewModel;
            // The dispatcher captured next belongs to whichever thread runs this constructor. The
            // object must be built on the UI thread, or the dispatcher.Invoke calls in the error
            // handlers won't run there.
            this.injectionModel = this.dataContext.InjectionModel;

            // UIスレッドのDispatcherを取得しておく
            dispatcher = Dispatcher.CurrentDispatcher;
        }

        #region プロパティ

        /// <summary>
        /// 名称
        /// </summary>
        public string FolderName = "";

        /// <summary>
        /// 容量制限
        /// </summary>
        public Core.Const.SyncFolderCapacitySetting LimitCapacity = Core.Const.SyncFolderCapacitySetting.NotSet;

        /// <summary>
        /// 使用容量(MB)
        /// </summary>
        public string UsedCapacity = "";

        /// <summary>
        /// メッセージ
        /// </summary>
        public string Message = "";

        /// <summary>
        /// 招待メンバー情報
        /// </summary>
        public MemberModel MemberInfo = new MemberModel();

        /// <summary>
        /// ログインID
        /// </summary>
        public string LoginId = "";

        /// <summary>
        /// メールアドレス
        /// </summary>
        public string MailAddress = "";

        /// <summary>
        /// アカウントID
        /// </summary>
        public string AccountId = "";

        /// <summary>
        /// 作成日時
        /// </summary>
        public string CreateDate = "";

        /// <summary>
        /// 同期設定情報
        /// </summary>
        public string SyncConfiguration = "";

        /// <summary>
        /// 接続情報(EntryModelから渡ってくる値)
        /// </summary>
        public CipheredConnectSettingModel ConnectSetting = new CipheredConnectSettingModel();

        #endregion

        #region API実行メソッド

        /// <summary>
        /// フォルダ新規作成API
        /// </summary>
        public void NewCreate(CancellationToken cancellationToken)
        {
            // Each operation overwrites this shared field, so only the most recent call's token is
            // kept here.
            ct = cancellationToken;

            try
            {
                // If cancellation was already requested, the method stops before any client is
                // created. The OperationCanceledException goes to the first catch and is rethrown
                // without a dialog.
                ct.ThrowIfCancellationRequested();

                // As a using declaration, the client is disposed only when the try block exits.
                // That happens after the wait below, so the client stays alive across every retry
                // attempt.
                using var client = new FetchSyncFolderNewCreateRepository()
                    .GetClient(this.ConnectSetting.InternetProtocol);

                // Collects the account IDs to send, leaving out the signed-in user's own ID. For
                // example, members A1 (the current account), B2 and C3 give [B2, C3]. Order
                // follows MemberList and duplicates are kept.
                var accountIdList = new List<string>();
                foreach (var item in MemberInfo.MemberList)
                {
                    if (item.AccountId.Value == this.injectionModel.AccountId)
                        continue;
                    accountIdList.Add(item.AccountId.Value);
                }

                // The request is built inside the lambda, so each attempt reads the fields as they
                // are at that moment. FolderName and Message are URL-encoded, so "My Folder" is
                // sent as "My+Folder". LimitCapacity becomes 0 only for NotSet and 1 for any other
                // setting.
                var task = CommonUtil.ExecuteApiWithRetryAsync(
                    async () =>
                {
                    // APIへ渡すrequest用クラスに値を設定する
                    var request = new FetchSyncFolderNewCreateRequestModel
                    {
                        // 名称
                        FolderName = System.Web.HttpUtility.UrlEncode(FolderName),
                        // 容量制限
                        LimitCapacity = LimitCapacity == SyncFolderCapacitySetting.NotSet ? 0 : 1,
                        // 使用容量(MB)
                        UsedCapacity = this.UsedCapacity,
                        // アカウントID
                        AccountId = accountIdList,
                        // メッセージ
                        Message = System.Web.HttpUtility.UrlEncode(Message)
                    };

                    // API実行
                    var response = await client.PostAsync(this.injectionModel, 
                        request);
                }, 3, 5, ct);
                // This inner try only unwraps the AggregateException from Wait. Whatever it
                // rethrows is handled by the outer catches.
                try
                {
                    // Blocks the calling thread until the retry task ends. Because
                    // CancellationToken.None is passed, the wait itself can't be cancelled, so
                    // cancellation shows up only through the task, which was given ct.
                    task.Wait(CancellationToken.None);
                }
                catch (AggregateException aggregateException)
                {
                    // Wait wraps every failure in AggregateException. Rethrowing the first inner
                    // exception lets a cancelled task (TaskCanceledException derives from
                    // OperationCanceledException) and an ApiErrorException reach their typed
                    // catches, instead of all landing in the general handler.
                    throw aggregateException.InnerExceptions[0];
                }
            }
            // キャンセル実行時の例外の場合は、呼び出し元に処理を返す
            catch (OperationCanceledException)
            {
                // This catch must stay before catch (Exception), or a cancelled operation would be
                // logged and shown as an error dialog.
                throw;
            }
            catch (Exception ex)
            {
                // UIスレッドへ処理を渡す
                this.dispatcher.Invoke(() =>
                {
                    // Invoke is synchronous, so the worker thread waits until logging and the
                    // dialog call finish, and only then reaches the rethrow below.
                    LogSingleton.Instance.Error(ex);

                    // 例外からエラーメッセージを取得する
                    var messagesForUsers = MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生;
                    var messageDialogController = new MessageDialogController(
                        this.injectionModel);

                    // Any exception other than ApiErrorException keeps the unexpected-error
                    // message set above.
                    if (ex is ApiErrorException apiErr)
                    {
                        messagesForUsers = GenerateErrorMessage(apiErr);
                    }

                    messageDialogController.ShowDialogAndWriteLog(this.dataContext.DialogService,
                        messagesForUsers);
                });
                // The original exception is rethrown after the dialog, so the caller still sees
                // the failure.
                throw;
            }
        }

        /// <summary>
        /// フォルダ編集API
        /// </summary>
        public void Edit(string objectId, CancellationToken cancellationToken)
        {
            // Follows the same flow as NewCreate, but sends the request to objectId through
            // PutAsync.
            ct = cancellationToken;

            try
            {
                ct.ThrowIfCancellationRequested();

                using var client = new FetchSyncFolderEditRepository()
                    .GetClient(this.ConnectSetting.InternetProtocol);

                // Leaves out the signed-in account ID, exactly as NewCreate does.
                var accountIdList = new List<string>();
                foreach (var item in MemberInfo.MemberList)
                {
                    if (item.AccountId.Value == this.injectionModel.AccountId)
                        continue;
                    accountIdList.Add(item.AccountId.Value);
                }

                // APIへ渡すrequest用クラスに値を設定する
                var request = new FetchSyncFolderNewCreateRequestModel
                {
                    // 名称
                    FolderName = System.Web.HttpUtility.UrlEncode(FolderName),
                    // 容量制限
                    LimitCapacity = LimitCapacity == SyncFolderCapacitySetting.NotSet ? 0 : 1,
                    // 使用容量(MB)
                    UsedCapacity = this.UsedCapacity,
                    // アカウントID
                    AccountId = accountIdList,
                    // メッセージ
                    Message = System.Web.HttpUtility.UrlEncode(Message)
                };

                // Unlike NewCreate, the request is built once before the retry call. Every attempt
                // therefore sends the same encoded values, even if the fields change in the
                // meantime.
                var task = CommonUtil.ExecuteApiWithRetryAsync(
                    async () =>
                    {
                        // API実行
                        var response = await client.PutAsync(this.injectionModel, 
                            objectId,
                            request);
                    }, 3, 5, ct);
                try
                {
                    // Uses the same non-cancellable wait and first-inner-exception unwrap as
                    // NewCreate.
                    task.Wait(CancellationToken.None);
                }
                catch (AggregateException aggregateException)
                {
                    throw aggregateException.InnerExceptions[0];
                }
            }
            // キャンセル実行時の例外の場合は、呼び出し元に処理を返す
            catch (OperationCanceledException)
            {
                throw;
            }
            catch (Exception ex)
            {
                // UIスレッドへ処理を渡す
                this.dispatcher.Invoke(() =>
                {
                    LogSingleton.Instance.Error(ex);

                    // 例外からエラーメッセージを取得する
                    var messagesForUsers = MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生;
                    var messageDialogController = new MessageDialogController(
                        this.injectionModel);

                    if (ex is ApiErrorException apiErr)
                    {
                        messagesForUsers = GenerateErrorMessage(apiErr);
                    }

                    messageDialogController.ShowDialogAndWriteLog(this.dataContext.DialogService,
                        messagesForUsers);
                });
                throw;
            }
        } 
        
        /// <summary>
        /// フォルダ詳細取得
        /// </summary>
        /// <param name="objectId"></param>
        /// <param name="cancellationToken"></param>
        public async Task GetDetailAsync(string objectId, CancellationToken cancellationToken)
        {
            // Fills this object's fields from the server's detail for objectId. Because the method
            // is awaited, it has no Wait or AggregateException unwrapping step.
            ct = cancellationToken;

            try
            {
                ct.ThrowIfCancellationRequested();

                var client = new FetchSyncFolderGetDetailRepository().GetClient(this.ConnectSetting.InternetProtocol);

                var response = new FetchSyncFolderGetDetailResponseModel();
                // Awaiting the helper rethrows the original exception directly, so the typed
                // catches below see it unwrapped.
                await CommonUtil.ExecuteApiWithRetryAsync(async () =>
                {
                    // Only File[0] is read. If the response's File collection is empty, the
                    // indexing below throws.
                    response = await client.GetAsync(this.injectionModel, objectId);
                    FolderName = response.File[0].FolderName;
                    // Enum.ToObject does not check that the integer matches a named member. A
                    // server value with no SyncFolderCapacitySetting name is stored as is instead
                    // of failing.
                    LimitCapacity = (Core.Const.SyncFolderCapacitySetting)System.Enum.ToObject(
                        typeof(Core.Const.SyncFolderCapacitySetting), 
                        response.File[0].LimitCapacity);
                    UsedCapacity = response.File[0].UsedCapacity;
                    LoginId = response.File[0].LoginId;
                    MailAddress = response.File[0].Email;
                    AccountId = response.File[0].AccountId;

                    CreateDate = response.File[0].CreateDate;

                    // Entries are appended, not replaced. The folder's own login ID, e-mail and
                    // account ID come first, then each listed member, and the two kinds differ
                    // only in the second Member flag. Calling again on the same instance adds them
                    // all again. A later Edit leaves out whichever entry matches the signed-in
                    // account.
                    MemberInfo.MemberList.Add(new MemberViewModel(new Member(LoginId, MailAddress, AccountId, false, false, false)));

                    foreach (var member in response.File[0].MembersInfo)
                    {
                        MemberInfo.MemberList.Add(new MemberViewModel(new Member(member.LoginId, member.Email, member.AccountId, false, true, false)));
                    }
                    Message = response.File[0].Message;
                    SyncConfiguration = response.File[0].SyncConfiguration;

                }, 3, 5, ct);
            }
            // キャンセル実行時の例外の場合は、呼び出し元に処理を返す
            catch (OperationCanceledException)
            {
                throw;
            }
            catch (Exception ex)
            {
                // Logging and the dialog run directly on the thread that resumes after the await,
                // not through the dispatcher as in the synchronous operations.
                LogSingleton.Instance.Error(ex);

                // 後続の処理でエラーが発生していた場合、ダイアログによるエラー表示を行う
                var errMessage = MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生;
                var dialogController = new MessageDialogController(this.injectionModel);

                // 例外からエラーメッセージを取得する
                if (ex is ApiErrorException apiErr)
                {
                    errMessage = GenerateErrorMessage(apiErr);
                }

                dialogController.ShowDialogAndWriteLog(this.dataContext.DialogService,
                    errMessage);
                // The exception is rethrown so awaiting callers still see the failure after the
                // dialog.
                throw;
            }
        }

        /// <summary>
        /// フォルダ削除
        /// </summary>
        public void Delete(string objectId, CancellationToken cancellationToken)
        {
            // Sends objectId in the request body through PostAsync. The flow matches NewCreate
            // except for the error mapping below.
            ct = cancellationToken;

            try
            {
                ct.ThrowIfCancellationRequested();

                using var client = new FetchSyncFolderDeleteRepository()
                    .GetClient(this.ConnectSetting.InternetProtocol);

                // APIへ渡すrequest用クラスに値を設定する
                var request = new 
                    FetchSyncFolderDeleteRequestModel
                {
                    // オブジェクトID
                    ObjectId = objectId
                };


                var task = CommonUtil.ExecuteApiWithRetryAsync(
                    async () =>
                    {
                        // API実行
                        var response = await client.PostAsync(this.injectionModel,
                            request);
                    }, 3, 5, ct);
                try
                {
                    // Uses the same non-cancellable wait and unwrap as NewCreate, so cancellation
                    // and API errors reach their own catches.
                    task.Wait(CancellationToken.None);
                }
                catch (AggregateException aggregateException)
                {
                    throw aggregateException.InnerExceptions[0];
                }
            }
            // キャンセル実行時の例外の場合は、呼び出し元に処理を返す
            catch (OperationCanceledException)
            {
                throw;
            }
            catch (Exception ex)
            {
                // UIスレッドへ処理を渡す
                this.dispatcher.Invoke(() =>
                {
                    LogSingleton.Instance.Error(ex);

                    // 例外からエラーメッセージを取得する
                    MessagesForUsers messagesForUsers = MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生;
                    var messageDialogController = new MessageDialogController(this.injectionModel);

                    // Maps errors here instead of calling GenerateErrorMessage, and the results
                    // differ. A 409 with XFBS_RECYCLE_LOCKED gives ERR_SYNC_FOLDER_DELETE_LOCKED
                    // here but the unexpected-error message there. The XFBS_SYNCFULLER codes and
                    // XFBS_SYNCFOLDER_WITHDRAW_MASTER fall to the default here instead of getting
                    // their own messages.
                    if (ex is ApiErrorException apiErr)
                    {
                        switch (apiErr.StatusCode)
                        {
                            // 400, 401, 405 and 503 all give the unexpected-error message, the
                            // same result as the default branch.
                            case HttpStatusCode.BadRequest:
                            case HttpStatusCode.Unauthorized:
                            case HttpStatusCode.MethodNotAllowed:
                            case HttpStatusCode.ServiceUnavailable:
                                messagesForUsers = MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生;
                                break;

                            case HttpStatusCode.NotFound:
                                messagesForUsers = MessagesForUsers.E_COMMON_090007__ファイル操作エラー__存在しないフォルダおよびファイルが指定;
                                break;

                            case HttpStatusCode.Conflict:
                                // For 409 the XFBS code chooses the message. For example,
                                // XFBS_WORKDIR_NOSPACE gives ERR_WORKDIR_NOSPACE, and an unlisted
                                // code gives the unexpected-error default.
                                switch (apiErr.XFBSErrorCode)
                                {
                                    // 他ユーザーが別タブで操作しているため、書き込みはできない。
                                    case XFBSErrorCode.XFBS_WRITE_DENIEDSOFTLOCK:
                                        messagesForUsers = MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生;
                                        break;

                                    // 他ユーザーがごみ箱を操作しているため、処理はできない。（ロック）
                                    case XFBSErrorCode.XFBS_RECYCLE_LOCKED:
                                        messagesForUsers = MessagesForUsers.ERR_SYNC_FOLDER_DELETE_LOCKED;
                                        break;

                                    case XFBSErrorCode.XFBS_ACCESS_DENIED:
                                        messagesForUsers = MessagesForUsers.E_COMMON_090008__ファイル操作エラー__ファイルおよびフォルダに対するアクセス権限がない;
                                        break;

                                    case XFBSErrorCode.XFBS_WORKDIR_NOSPACE:
                                        messagesForUsers = MessagesForUsers.ERR_WORKDIR_NOSPACE;
                                        break;

                                    case XFBSErrorCode.XFBS_NET_ERROR:
                                        messagesForUsers = MessagesForUsers.E_COMMON_090000__通信失敗エラー__通信エラーが発生;
                                        break;
                                    default:
                                        messagesForUsers = MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生;
                                        break;
                                }
                                // Leaves the outer switch after the inner one; C# allows no
                                // fall-through into the next case.
                                break;
                            default:
                                messagesForUsers = MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生;
                                break;
                        }
                    }
                    messageDialogController.ShowDialogAndWriteLog(this.dataContext.DialogService,
                        messagesForUsers);
                });
                throw;
            }
        }

        /// <summary>
        /// フォルダ脱退
        /// </summary>
        public void Withdrawal(string objectId, CancellationToken cancellationToken)
        {
            // Leaves the folder identified by objectId through PostAsync, with the same flow and
            // error handling as NewCreate. A 409 with XFBS_SYNCFOLDER_WITHDRAW_MASTER becomes
            // ERR_SYNC_FOLDER_CANNOT_LEAVE through GenerateErrorMessage.
            ct = cancellationToken;

            try
            {
                ct.ThrowIfCancellationRequested();

                using var client = new FetchSyncFolderWithdrawalRepository()
                    .GetClient(this.ConnectSetting.InternetProtocol);

                // APIへ渡すrequest用クラスに値を設定する
                var request = new
                    FetchSyncFolderWithdrawalRequestModel
                    {
                        // オブジェクトID
                        ObjectId = objectId
                    };

                var response = new FetchSyncFolderWithdrawalResponseModel();
                var task = CommonUtil.ExecuteApiWithRetryAsync(
                    async () =>
                    {
                        // API実行
                        response = await client.PostAsync(this.injectionModel,
                            request);
                    }, 3, 5, ct);
                try
                {
                    // Uses the same non-cancellable wait and first-inner-exception unwrap as
                    // NewCreate.
                    task.Wait(CancellationToken.None);
                }
                catch (AggregateException aggregateException)
                {
                    throw aggregateException.InnerExceptions[0];
                }
            }
            // キャンセル実行時の例外の場合は、呼び出し元に処理を返す
            catch (OperationCanceledException)
            {
                throw;
            }
            catch (Exception ex)
            {
                // UIスレッドへ処理を渡す
                this.dispatcher.Invoke(() =>
                {
                    LogSingleton.Instance.Error(ex);

                    // 例外からエラーメッセージを取得する
                    var messagesForUsers = MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生;
                    var messageDialogController = new MessageDialogController(
                        this.injectionModel);

                    if (ex is ApiErrorException apiErr)
                    {
                        messagesForUsers = GenerateErrorMessage(apiErr);
                    }

                    messageDialogController.ShowDialogAndWriteLog(this.dataContext.DialogService,
                        messagesForUsers);
                });
                throw;
            }
        }
        #endregion

        #region 共通メッソド

        /// <summary>
        /// エラーメッセージ変換処理
        /// </summary>
        /// <param name="ex"></param>
        /// <returns></returns>
        private static MessagesForUsers GenerateErrorMessage(ApiErrorException ex)
        {
            // Maps by HTTP status first and, only for 409, by XFBS code. Any unlisted status or
            // code returns the unexpected-error message, so a new specific message needs its own
            // case here. For example, 404 gives the missing-folder message whatever the XFBS code,
            // while 409 with XFBS_SYNCFULLER_FOLDCR_EXCEEDENCE gives E_PROM0000_110011.
            switch (ex.StatusCode)
            {
                case HttpStatusCode.BadRequest:
                case HttpStatusCode.Unauthorized:
                case HttpStatusCode.MethodNotAllowed:
                    return MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生;

                case HttpStatusCode.NotFound:
                    return MessagesForUsers.E_COMMON_090007__ファイル操作エラー__存在しないフォルダおよびファイルが指定;

                case HttpStatusCode.Conflict:
                    switch (ex.XFBSErrorCode)
                    {
                        // These conflict codes return the same message as the inner default, so
                        // listing them does not change the result.
                        case XFBSErrorCode.XFBS_WRITE_DENIEDSOFTLOCK:
                        case XFBSErrorCode.XFBS_CHUNK_UPLOAD_FAILED:
                        case XFBSErrorCode.XFBS_CHUNK_CHUNK_DOWNLOAD_FAILED:
                        case XFBSErrorCode.XFBS_NODE_TAGET_WRITE_PERMISSION:
                        case XFBSErrorCode.XFBS_RECYCLE_LOCKED:
                        case XFBSErrorCode.XFBS_CHUNK_SAVE_FAILED:
                        case XFBSErrorCode.XFBS_CHUNK_SAVE_FAILED_PERMISSION:
                            return MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生;
                        case XFBSErrorCode.XFBS_SYNCFOLDER_WITHDRAW_MASTER:
                            return MessagesForUsers.ERR_SYNC_FOLDER_CANNOT_LEAVE;
                        case XFBSErrorCode.XFBS_ACCESS_DENIED:
                            return MessagesForUsers.E_COMMON_090008__ファイル操作エラー__ファイルおよびフォルダに対するアクセス権限がない;
                        case XFBSErrorCode.XFBS_WORKDIR_NOSPACE:
                            return MessagesForUsers.ERR_WORKDIR_NOSPACE;
                        case XFBSErrorCode.XFBS_NET_ERROR:
                            return MessagesForUsers.E_COMMON_090000__通信失敗エラー__通信エラーが発生;
                        // The three XFBS_SYNCFULLER codes each map to a different E_PROM0000
                        // message.
                        case XFBSErrorCode.XFBS_SYNCFULLER_STORAGETE_EXCEEDENCE:
                            return MessagesForUsers.E_PROM0000_110010__同期フォルダ__契約残量超過;
                        case XFBSErrorCode.XFBS_SYNCFULLER_FILEUPLOAD_EXCEEDENCE:
                            return MessagesForUsers.E_PROM0000_110002__同期フォルダ__設定容量超過;
                        case XFBSErrorCode.XFBS_SYNCFULLER_FOLDCR_EXCEEDENCE:
                            return MessagesForUsers.E_PROM0000_110011__同期フォルダ__フォルダ5000超過;
                        default:
                            return MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生;
                    }
                // 503 returns the same message as the default branch; listing it does not change
                // the result.
                case HttpStatusCode.ServiceUnavailable:
                    return MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生;
                default:
                    return MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生;
            }
        }
        #endregion
    }
}
