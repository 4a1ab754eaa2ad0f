/*
 * Runs periodic background work for the main window. The hourly handler reloads three setting
 * files, recreating any that are missing or fail to deserialize, then checks for a newer tool
 * version, fetches server messages, refreshes the indicator and deletes log and CSV files older
 * than 90 days. A second handler polls the server for updated sync folders, appends their IDs to a
 * per-account file and raises a tray toast. Both handlers read account and connection data from
 * InjectionModel. The version check and the message fetch are async void, so the hourly handler
 * does not wait for them before the cleanup steps run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using GalmeRen.API.Models;
using GalmeRen.API.Models.Indicator;
using GalmeRen.API.Models.SyncFolder;
using GalmeRen.API.Repositories.ExternalInformation;
using GalmeRen.API.Repositories.SyncFolder;
using GalmeRen.API.Utils;
using GalmeRen.Controllers.Grpc;
using GalmeRen.Controllers.Toast;
using GalmeRen.Core.Commanders;
using GalmeRen.Core.Const;
using GalmeRen.Core.Controllers.Indicator;
using GalmeRen.Core.Models;
using GalmeRen.Core.Repositories;
using GalmeRen.Core.Utils;
using GalmeRen.Exceptions;
using GalmeRen.Utils.Toasts;
using Prism.Services.Dialogs;

namespace GalmeRen.Controllers.MainWindow
{
    // ファイル管理画面のイベントことを行うアクションクラス
    public class MainWindowEventController
    {
        /// <summary>
        /// One-shot suppression flag for GetSyncFolderUpdateNoticeEventAction: setting it to false
        /// makes the next call return immediately and reset it to true, so exactly one polling run
        /// is skipped.
        /// </summary>
        public bool IsEnableUpdateNotice = true;
        /// <summary>
        /// Date of the last log cleanup, kept only in this instance; null until the first run, so
        /// the first hourly tick always cleans.
        /// </summary>
        DateTime? _prevDeleteHistoryDate;
        /// <summary>
        /// Date of the last CSV cleanup; works the same way as the log cleanup date, but is tracked
        /// separately so each cleanup keeps its own daily schedule.
        /// </summary>
        DateTime? _prevDeleteCsvDate;
        /// <summary>
        /// Shared by every handler here as the source of the account ID, registration state, plan
        /// and internet protocol; it must be assigned before the hourly handler runs, or the first
        /// AccountId access throws and the outer catch ends the run.
        /// </summary>
        public CommonInjectionModel InjectionModel { get; set; }
        /// <summary>
        /// Used only to hand to the update toast in _CheckVersion.
        /// </summary>
        public IDialogService DialogService { get; set; }
        // コンストラクタ
        public MainWindowEventController() :
            base()
        {
        }

        // 定時処理
        public void HourlyExecEventAction(object sender, EventArgs e)
        {
            // Any exception that reaches the outer catch is logged and ends this tick, so every
            // step after the failing one is skipped until the next call.
            try
            {
                // 通知設定情報の読込
                CipheredNotifySettingModelRepository cipheredNotifySettingModelRepository = SettingFileRepositoryFactory.CreateCipheredNotifySettingModelRepository();
                // Stays a fresh default instance whenever loading fails, so the indicator step
                // still receives a usable notify setting.
                CipheredNotifySettingModel cipheredNotifySettingModel = new();
                try
                {
                    // Copy fills the existing instance rather than replacing the reference, so the
                    // default object created above is what later steps see.
                    cipheredNotifySettingModel.Copy(cipheredNotifySettingModelRepository.LoadDefault(InjectionModel.AccountId));
                }
                catch (FileNotExistException fe)
                {
                    // ファイルが無いならデフォルト値で保存をして空のモデルを返す
                    LogSingleton.Instance.Error(fe);
                    // Writes a separate new default model to disk; the in-memory model used below
                    // is the untouched default from above, which has the same content.
                    cipheredNotifySettingModelRepository.SaveDefault(new CipheredNotifySettingModel(), InjectionModel.AccountId);
                }
                catch (MessagePack.MessagePackSerializationException me)
                {
                    // デシリアライズに失敗したならデフォルト値で保存をして空のモデルを返す
                    LogSingleton.Instance.Error(me);
                    cipheredNotifySettingModelRepository.SaveDefault(new CipheredNotifySettingModel(), InjectionModel.AccountId);
                }
                catch (Exception)
                {
                    // Any other load error is rethrown to the outer catch, which skips the version
                    // check, messages, indicator and both cleanups for this tick.
                    throw;
                }

                // ツール接続設定情報の読込
                CipheredConnectSettingModelRepository cipheredConnectSettingModelRepository = SettingFileRepositoryFactory.CreateCipheredConnectSettingModelRepository();
                // Same load-or-recreate pattern as the notify setting, but this model is passed to
                // three later steps, so it must never be left null.
                CipheredConnectSettingModel cipheredConnectSettingModel = new();
                try
                {
                    // Unlike the other loads, this assigns the returned reference instead of
                    // copying into the existing instance, and it passes string.Empty instead of
                    // the account ID.
                    cipheredConnectSettingModel = cipheredConnectSettingModelRepository.LoadDefault(string.Empty);
                }
                catch (FileNotExistException fe)
                {
                    // ファイルが無いならデフォルト値で保存をして空のモデルを返す
                    LogSingleton.Instance.Error(fe);
                    // Saves the same empty instance that the rest of this tick will use, so disk
                    // and memory match after recovery.
                    cipheredConnectSettingModelRepository.SaveDefault(cipheredConnectSettingModel);
                }
                catch (MessagePack.MessagePackSerializationException me)
                {
                    // デシリアライズに失敗したならデフォルト値で保存をして空のモデルを返す
                    LogSingleton.Instance.Error(me);
                    cipheredConnectSettingModelRepository.SaveDefault(cipheredConnectSettingModel);
                }
                catch (Exception)
                {
                    // Rethrown to the outer catch, which ends the tick before any network step
                    // runs.
                    throw;
                }

                // ユーザー設定情報の読込
                ToolSettingModel toolSettingModel = new();
                // Only its IsEnableAutoUpdate value is read later, inside _CheckVersion.
                ToolSettingModelRepository toolSettingModelRepository = SettingFileRepositoryFactory.CreateToolSettingModelRepository();
                try
                {
                    // On success the loaded values are copied into the local model; on the
                    // recovery paths below the local model keeps its defaults.
                    toolSettingModel.Copy(toolSettingModelRepository.LoadDefault(InjectionModel.AccountId));
                }
                catch (FileNotExistException fe)
                {
                    // ファイルが無いならデフォルト値で保存をして空のモデルを返す
                    LogSingleton.Instance.Error(fe);
                    // Recreates the per-account file with defaults; the local model keeps its own
                    // default values for this tick.
                    toolSettingModelRepository.SaveDefault(new ToolSettingModel(), InjectionModel.AccountId);
                }
                catch (MessagePack.MessagePackSerializationException me)
                {
                    // デシリアライズに失敗したならデフォルト値で保存をして空のモデルを返す
                    LogSingleton.Instance.Error(me);
                    toolSettingModelRepository.SaveDefault(new ToolSettingModel(), InjectionModel.AccountId);
                }
                catch (Exception)
                {
                    // Propagates unexpected errors to the outer catch, so the version check never
                    // runs with a half-loaded tool setting.
                    throw;
                }

                // ツールのバージョンチェック
                _CheckVersion(cipheredConnectSettingModel, toolSettingModel);

                // メッセージ取得
                _GetMessage(cipheredConnectSettingModel);

                // インジケータ表示
                _ShowIndicator(cipheredConnectSettingModel, cipheredNotifySettingModel);

                // ログフォルダを確認して、古いファイルの削除
                _DeleteLog();

                // CSVフォルダを確認して、古いファイルの削除
                _DeleteCsv();
            }
            catch (Exception ex)
            {
                // The single sink for failures in the synchronous part of this tick; exceptions
                // raised after the first await inside _CheckVersion or _GetMessage are handled
                // inside those methods, not here.
                LogSingleton.Instance.Error(ex);
            }
        }
        /// <summary>
        /// Event handler that polls for sync folder updates; as async void, callers cannot await
        /// it, and every failure path inside logs and returns instead of throwing.
        /// </summary>
        public async void GetSyncFolderUpdateNoticeEventAction(object sender, EventArgs e)
        {
            // Consumes the one-shot suppression: a false value skips this call and re-enables the
            // next one.
            if (!IsEnableUpdateNotice)
            {
                IsEnableUpdateNotice = true;
                return;
            }

            // Without an injection model there is no account to poll for, so nothing is read or
            // saved.
            if (this.InjectionModel == null)
            {
                return;
            }

            // ログイン情報が無ければ実行を抜ける
            if (!InjectionModel.IsRegistration || InjectionModel.Plan == "0")
            {
                // Unregistered accounts and plan "0" return here before any file or network
                // access.
                return;
            }

            // The connection setting supplies the internet protocol used to build the API client
            // below.
            CipheredConnectSettingModelRepository connectSettingRepository = SettingFileRepositoryFactory.CreateCipheredConnectSettingModelRepository();
            CipheredConnectSettingModel connectSetting = new();
            try
            {
                // 接続設定情報の読込
                connectSetting.Copy(connectSettingRepository.LoadDefault(string.Empty));
            }
            catch (FileNotExistException fe)
            {
                // NotifySettingModelRepositoryで作られるファイルなのでケースとしてあまりないかもしれないが
                // ファイルが無かったらファイルを作ってあげる
                LogSingleton.Instance.Error(fe);

                // 取得数をリセットしたいので
                CipheredAccountConnectSettingModel accountConnectSettingModel = new CipheredAccountConnectSettingModel();
                // On a missing file, a new per-account entry is created for the current account,
                // added to the empty setting and saved, so later runs find the file.
                accountConnectSettingModel.SetLoggedInAccountIdWithCipher(InjectionModel.AccountId);

                // Adds the entry to the fresh in-memory setting, which is then both saved and used
                // for this request.
                connectSetting.Models.Add(accountConnectSettingModel);
                connectSettingRepository.SaveDefault(connectSetting);
            }
            catch (MessagePack.MessagePackSerializationException me)
            {
                // デシリアライズに失敗したならデフォルト値で保存をして空のモデルを返す
                LogSingleton.Instance.Error(me);

                // 取得数をリセットしたいので
                CipheredAccountConnectSettingModel accountConnectSettingModel = new CipheredAccountConnectSettingModel();
                accountConnectSettingModel.SetLoggedInAccountIdWithCipher(InjectionModel.AccountId);

                // Same recovery as the missing-file case, applied when the stored file cannot be
                // deserialized.
                connectSetting.Models.Add(accountConnectSettingModel);;
                connectSettingRepository.SaveDefault(connectSetting);
            }
            catch (Exception ex)
            {
                // ファイル読込に失敗したのでエラー表示をするだけにする
                LogSingleton.Instance.Error(ex);
                // Other read errors abort the poll entirely, since no connection setting is
                // available to build the client.
                return;
            }

            // Assigned only inside the try; every catch path returns, so the response is always
            // set when it is used after the block.
            FetchSyncFolderUpdateNoticeResponseModel response;
            try
            {
                // 既読手続きをとるかとらないか
                var request = new FetchSyncFolderUpdateNoticeRequestModel()
                {
                    MarkRead = 1
                };

                // クライアント取得
                var client = new FetchSyncFolderUpdateNoticeRepository().GetClient(connectSetting.InternetProtocol);
                // The injection model goes with the request; the response lists the sync folders
                // the server reports as updated.
                response = await client.GetAsync(InjectionModel, request);
                // A null or empty folder list means nothing changed: the call ends without
                // touching the notice file or showing a toast.
                if (response.FoldersList == null || response.FoldersList.Count == 0)
                {
                    // Returns before the notice file is read, so an empty poll leaves the stored
                    // folder list unchanged.
                    return;
                }
            }
            catch (ApiErrorException ex)
            {
                // API errors are logged twice, once as the exception and once as the mapped user
                // message below.
                LogSingleton.Instance.Error(ex);
                // Only NotFound, and Conflict carrying the code _19_ExistenceIsimpossible, map to
                // the missing-folder message; every other status or code maps to the
                // unexpected-error message, which is logged and not shown.
                MessagesForUsers message = ex.StatusCode switch
                {
                    HttpStatusCode.NotFound => MessagesForUsers.E_COMMON_090007__ファイル操作エラー__存在しないフォルダおよびファイルが指定,
                    HttpStatusCode.Conflict => ex.XFBSErrorCode switch
                    {
                        XFBSErrorCode.Code07_EncodingError => MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生,
                        XFBSErrorCode._19_ExistenceIsimpossible => MessagesForUsers.E_COMMON_090007__ファイル操作エラー__存在しないフォルダおよびファイルが指定,
                        XFBSErrorCode.Code32_MultipleNumberOfFolderSearchResult => MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生,
                        XFBSErrorCode._28_LimitOver => MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生,
                        _ => MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生,
                    },
                    HttpStatusCode.Unauthorized => MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生,
                    HttpStatusCode.MethodNotAllowed => MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生,
                    HttpStatusCode.ServiceUnavailable => MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生,
                    _ => MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生,
                };
                // The mapped message is written to the log only; the user sees nothing, and the
                // poll ends.
                LogSingleton.Instance.Error(message.Message());
                return;
            }
            catch (Exception ex)
            {
                LogSingleton.Instance.Error(ex);
                // Non-API failures such as network errors are logged and end the poll without
                // saving anything.
                return;
            }

            // シンクロナイズフォルダに更新があったかを判定するポーリンググループファイルの読込
            SyncFolderUpdateNoticeRepository syncFolderUpdateNoticeRepository = SettingFileRepositoryFactory.CreateSyncFolderUpdateNoticeRepository();
            // Holds folder IDs that are still marked as updated; when the file is missing or
            // unreadable, this empty model is saved and then filled below.
            SyncFolderUpdateNoticeModel syncFolderUpdateNoticeModel = new();
            try
            {
                // Copying into the existing instance means the recovery paths can save and reuse
                // the same object.
                syncFolderUpdateNoticeModel.Copy(syncFolderUpdateNoticeRepository.LoadDefault(InjectionModel.AccountId));
            }
            catch (FileNotExistException fe)
            {
                // ファイルが無いならデフォルト値で保存をして空のモデルを返す
                LogSingleton.Instance.Error(fe);
                // Persists the empty model so the file exists before the new IDs are added and
                // saved again below.
                syncFolderUpdateNoticeRepository.SaveDefault(syncFolderUpdateNoticeModel, InjectionModel.AccountId);
            }
            catch (MessagePack.MessagePackSerializationException me)
            {
                // デシリアライズに失敗したならデフォルト値で保存をして空のモデルを返す
                LogSingleton.Instance.Error(me);
                syncFolderUpdateNoticeRepository.SaveDefault(syncFolderUpdateNoticeModel, InjectionModel.AccountId);
            }
            catch (Exception ex)
            {
                LogSingleton.Instance.Error(ex);
                // Other read errors stop here, so the server's update list from this poll is not
                // stored.
                return;
            }

            // 更新があったシンクロ対象フォルダのリストをモデルに退避
            try
            {
                // IDs are appended to the stored list with no duplicate check; a folder reported
                // on two polls appears twice.
                foreach (var folder in response.FoldersList)
                {
                    syncFolderUpdateNoticeModel.UpdateSyncFolderIdList.Add(folder.ObjectId);
                }
                // Saved before the toast, so the stored list already holds the new IDs when the
                // notification appears.
                syncFolderUpdateNoticeRepository.SaveDefault(syncFolderUpdateNoticeModel, InjectionModel.AccountId);
            }
            catch (Exception ex)
            {
                LogSingleton.Instance.Error(ex);
                // If saving fails, no toast is shown for this poll.
                return;
            }

            // シンクロ対象フォルダ更新有を通知する
            // タスクトレイから吹き出しを出すので、ウィンドウには表示させない
            IndicatorToast indicatorToast = new IndicatorToast();
            // Shown as a tray balloon for the current account, not in the window.
            indicatorToast.SyncFolderUpdateNotify(InjectionModel);
        }
        // メッセージ取得
        private async void _GetMessage(CipheredConnectSettingModel connectSetting)
        {
            // Called from the hourly tick; without an injection model there is no account whose
            // messages could be fetched.
            if (this.InjectionModel == null)
            {
                return;
            }

            // 指定クライアントモードの時(専用ツールモードの時)は通知メッセージは表示しない
            if (CoreConstFactory.Const.APP_MODE == AppMode.OEM)
            {
                // OEM mode never fetches or shows server messages.
                return;
            }
            // Every failure in this method, including rethrown load errors, ends in the catch
            // below and is only logged, because the method is async void and nothing awaits it.
            try
            {
                // 既読通知メッセージ情報モデルの読込
                AlreadyReadServerNoticeRepository alreadyReadNoticeModelRepository = SettingFileRepositoryFactory.CreateAlreadyReadNoticeModelRepository();
                // Holds the IDs of messages the user has already seen; an empty model means every
                // fetched message counts as unread.
                AlreadyReadServerNoticeModel alreadyReadNoticeModel = new();
                try
                {
                    // Loaded per account, so read state is not shared between accounts.
                    alreadyReadNoticeModel.Copy(alreadyReadNoticeModelRepository.LoadDefault(InjectionModel.AccountId));
                }
                catch (FileNotExistException fe)
                {
                    // ファイルが無かったらファイルを作ってあげる
                    LogSingleton.Instance.Error(fe);
                    // Recreates the file with no read items; the local model stays empty, so all
                    // messages returned in this tick can be shown.
                    alreadyReadNoticeModelRepository.SaveDefault(new AlreadyReadServerNoticeModel(), InjectionModel.AccountId);
                }
                catch (MessagePack.MessagePackSerializationException me)
                {
                    // デシリアライズに失敗したならデフォルト値で保存をして空のモデルを返す
                    LogSingleton.Instance.Error(me);
                    // Same recovery when the stored read list cannot be deserialized.
                    alreadyReadNoticeModelRepository.SaveDefault(new AlreadyReadServerNoticeModel(), InjectionModel.AccountId);
                }
                catch (Exception)
                {
                    // Rethrown to this method's outer catch, which logs it and ends the fetch
                    // before any API call.
                    throw;
                }

                // Starts as an empty response; if the wrapped call never assigns a result, the
                // loop below runs on this initial instance.
                MessageResponseModel messageResponseModel = new MessageResponseModel();
                // The API call runs inside CommonUtil.ExecuteApiWithRetryAsync, and its result is
                // written into the captured local variable.
                await CommonUtil.ExecuteApiWithRetryAsync(async () =>
                {
                    var indicatorController = IndicatorControllerFactory.Create();
                    messageResponseModel = await indicatorController.ExecGetMessage(InjectionModel, connectSetting);
                });

                // Each message passes two filters, already read and currently showing, before it
                // is registered and displayed.
                foreach (MessageInnerModel message in messageResponseModel.Messages)
                {
                    // 表示済のメッセージに含まれているメッセージIDと一致するものがあれば処理をスキップ
                    if (alreadyReadNoticeModel.AlreadyReadItems.Any(x => x.MessageId == message.MessageId))
                    {
                        // Messages whose ID is in the stored read list are never shown again.
                        continue;
                    }

                    // ポップアップ中のメッセージは処理をスキップ
                    if (NotifyControlSingleton.Instance.IsNotifyShowing(message.MessageId))
                    {
                        // Skips a message still on screen from an earlier tick, which prevents
                        // duplicate popups.
                        continue;
                    }

                    // ポップアップ中リストに追加
                    NotifyControlSingleton.Instance.AddShowingNotifyId(message.MessageId);

                    // このnotifyはタスクトレイから吹き出しが出るので、ウィンドウには表示しない
                    IndicatorToast indicatorToast = new IndicatorToast();
                    // The image URL is treated as a relative path joined to the protocol's base
                    // URL; for example, a base ending in a slash plus "img/a.png" yields the full
                    // image address.
                    string uri = UrlUtil.GetBaseUrl(InjectionModel.InternetProtocol) + message.ImageUrl;
                    int imageHeight = 0;
                    int imageWidth = 0;

                    // A missing or non-numeric height leaves 0, because TryParse sets its out
                    // value to 0 on failure; for example, "abc" and "" both give 0.
                    int.TryParse(message.ImageHeight, out imageHeight);
                    // The width is parsed the same way, so a bad value becomes 0 instead of
                    // throwing.
                    int.TryParse(message.ImageWidth, out imageWidth);

                    // The toast receives the read-state flag and the injection model.
                    indicatorToast.MessageNotify(uri, message.ImageLinkUrl,
                                                    imageHeight, imageWidth,
                                                    message.Title, message.Contents,
                                                    message.MessageId, message.IsEnableShowNextTime,
                                                    InjectionModel);
                }
            }
            catch (Exception ex)
            {
                // （Notification.Wpf側で例外の発生状況が分からないためエラーのみ出力して終了させる）
                LogSingleton.Instance.Error(ex);
            }
        }

        // インジケータ表示
        private void _ShowIndicator(CipheredConnectSettingModel connectSetting, CipheredNotifySettingModel notifySetting)
        {
            // Runs synchronously within the hourly tick; any exception here goes to the hourly
            // handler's outer catch and skips both cleanups.
            var toastController = new ToastController();
            // Passes false for the third flag and the user's usage-notify preference from the
            // notify setting.
            toastController.ShowIndicator(InjectionModel, connectSetting, false, notifySetting.IsEnableUsageNotify);
        }

        // ツールのバージョンチェック
        private async void _CheckVersion(CipheredConnectSettingModel connectSetting, ToolSettingModel toolSettingModel)
        {

            // Without an injection model there is nothing to check against, so the method returns.
            if (this.InjectionModel == null)
            {
                return;
            }

            // Asks the auto-backup service over gRPC whether a backup is in progress.
            AutoBackupCommander.AutoBackupCommanderClient grpcClient = GrpcClientSingleton.Instance.Client;

            // 自動バックアップ直後はCacheの総数リミットに達している状況が発生し使用不可になるのでバージョンチェック中止
            try
            {
                // A nonzero Status means a backup is running, and the check stops for this tick.
                CurrentAutoBackupDetailResult grpcResponse = await grpcClient.FetchCurrentAutoBackupDetailAsync(new Google.Protobuf.WellKnownTypes.Empty());

                // 自動バックアップ実施中の時はバージョンチェックはしない
                if (grpcResponse.Status != 0)
                {

                    // Skipping now leaves the next hourly tick to try again.
                    return;
                }

            }
            // 自動バックアップ監視機能が起動していないと使えない
            catch (global::Grpc.Core.RpcException re) when (re.StatusCode == global::Grpc.Core.StatusCode.Unavailable)
            {
                // ソフトをたちあげた直後、利用できないのでスキップする。
                // ここで失敗しても処理を通過させる(ツールが落ちると動かなくなるので)
            }
            catch (global::Grpc.Core.RpcException re)
            {
                // Any other gRPC failure is logged and cancels the check for this tick; the
                // Unavailable case above falls through and the check continues.
                LogSingleton.Instance.Error(re);
                return;
            }

            // 自動でアップデートの時はバージョンチェックはしない
            if (toolSettingModel.IsEnableAutoUpdate)
            {
                // Users with automatic updates enabled never get the manual update notice.
                return;
            }

            try
            {
                // バージョン情報ファイルの取得と判定
                var versionCheckXmlRepository = new VersionCheckXmlRepository();
                // The client is built from the connection setting's protocol, as in the other
                // network calls in this class.
                var client = versionCheckXmlRepository.GetClient(connectSetting.InternetProtocol);
                var response = await client.GetAsync(InjectionModel, CoreConstFactory.Const.STATIC_REMOTE_FILE_SERVICE_NAME);

                // アセンブリからバージョンキー取得
                Version toolVersion = Assembly.GetExecutingAssembly().GetName().Version;

                // A notice is raised only when the remote version compares greater than the
                // assembly version. Equal or older versions do nothing.
                if (Version.TryParse(response.Version, out Version remoteVersion) && remoteVersion.CompareTo(toolVersion) > 0)
                {
                    // 取得したxmlの内容で更新通知が実行可能かどうかを判定します
                    // ダウンロードリンクのURLは相対パスなのでここで絶対パスに変換しています
                    IndicatorToast indicatorToast = new IndicatorToast();
                    // The fixed update ID allows only one update notice on screen, however many
                    // ticks find a newer version.
                    if (NotifyControlSingleton.Instance.IsNotifyShowing(indicatorToast.UPDATE_NOTIFY_ID))
                    {
                        // 多重表示防止
                        return;
                    }

                    // Registered before the notice is shown, so a later tick sees it as already
                    // showing.
                    NotifyControlSingleton.Instance.AddShowingNotifyId(indicatorToast.UPDATE_NOTIFY_ID);
                    // The download URL from the XML is passed as received, along with the dialog
                    // service and injection model.
                    indicatorToast.UpdateNotify(response.DownloadUrl, DialogService, InjectionModel);
                }
            }
            catch (Exception ex)
            {
                // Any failure fetching or parsing the version file is only logged; the notice is
                // retried on the next tick.
                LogSingleton.Instance.Error(ex);
            }
        }

        // ログフォルダを確認して、古いファイルの削除
        private void _DeleteLog()
        {
            // 現在の日時を取得
            var startOfToday = DateTime.Now;

            // 前回削除した日時が未設定か、前回削除した日以降に日にちが変わっていれば処理実行
            if (!_prevDeleteHistoryDate.HasValue
                || _prevDeleteHistoryDate.Value.Date < startOfToday.Date)
            {
                // 削除しなくてはならない日付
                DateTime oldDateTime = startOfToday.Date.AddDays(-90);

                // 削除対象のディレクトリ
                List<string> deleteTargetDirectoryList = new List<string>();

                // OEM以外の場合
                deleteTargetDirectoryList.Add(LogSingleton.Instance.GetLogFileDirectory(string.Empty));

                // フィンテック向けバージョンの場合
                if (CoreConstFactory.Const.APP_MODE == AppMode.OEM)
                {
                    // 法人会社コードを使用したディレクトリを探す
                    deleteTargetDirectoryList.Add(LogSingleton.Instance.GetLogFileDirectory(OEMCompanySingleton.Instance.LoadCompanyCode()));
                }

                // The general directory is always added, and OEM mode adds a second one named by
                // the company code; each directory is handled independently.
                foreach (var deleteTargetDirectory in deleteTargetDirectoryList)
                {
                    // A failure in one directory, including a missing one, is logged, and the loop
                    // moves on to the next directory.
                    try
                    {
                        // directoryInfoはnullを返すことは無い
                        var directoryInfo = new DirectoryInfo(deleteTargetDirectory);

                        // ディレクトリパラメータで指定されたディレクトリ内のファイルを返す
                        var fileInfos = directoryInfo.EnumerateFiles("*.log").ToList();

                        // ToList above takes the whole file list before any file is deleted, so
                        // deletions do not affect the enumeration.
                        foreach (var fileInfo in fileInfos)
                        {
                            // The comparison is strict: a file last written exactly 90 days before
                            // today is kept, while one written 91 days before is deleted.
                            if (fileInfo.LastWriteTime.Date < oldDateTime.Date)
                            {
                                // ファイルを削除
                                try
                                {
                                    // A file that cannot be deleted, for example because it is
                                    // locked, is logged and skipped; the remaining files are still
                                    // processed.
                                    File.Delete(fileInfo.FullName);
                                }
                                catch (Exception e)
                                {
                                    // ロックがかかっている場合はログ出力のみ
                                    LogSingleton.Instance.Error(e);
                                }
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        // Missing directories land here too and are logged as errors, unlike the
                        // CSV cleanup, which ignores them.
                        LogSingleton.Instance.Error(e);
                    }
                }

                // Recorded even when some deletions failed, so failed files are not retried until
                // the next calendar day.
                _prevDeleteHistoryDate = startOfToday;
            }
        }


        // CSVフォルダを確認して、古いファイルの削除
        private void _DeleteCsv()
        {
            // 現在の日時を取得
            var startOfToday = DateTime.Now;

            // 前回削除した日時が未設定か、前回削除した日以降に日にちが変わっていれば処理実行
            if (!_prevDeleteCsvDate.HasValue
                || _prevDeleteCsvDate.Value.Date < startOfToday.Date)
            {
                // 削除しなくてはならない日付
                DateTime oldDateTime = startOfToday.Date.AddDays(-90);

                // 指定したアカウントIDに該当するデータを削除
                List<string> deleteTargetDirectoryList = new List<string>();

                // OEM以外の場合
                // 除外フォルダの表示依頼の一覧フォルダパス
                deleteTargetDirectoryList.Add(Path.Combine(CoreConstFactory.Const.LOCAL_FILE_BASE_DIR_PATH, CoreConstFactory.Const.ERROR_LIST_CSV_FOLDERNAME_SUFFIX, InjectionModel.AccountId));

                // 除外フォルダの削除依頼の一覧フォルダパス
                deleteTargetDirectoryList.Add(Path.Combine(CoreConstFactory.Const.LOCAL_FILE_BASE_DIR_PATH, CoreConstFactory.Const.DIFF_COMPARE_DELETE_LIST_CSV_FOLDERNAME_SUFFIX, InjectionModel.AccountId));

                // フィンテック向けバージョンの場合
                if (CoreConstFactory.Const.APP_MODE == AppMode.OEM)
                {
                    // 法人会社コードを使用したディレクトリを探す
                    deleteTargetDirectoryList.Add(Path.Combine(CoreConstFactory.Const.LOCAL_FILE_BASE_DIR_PATH, Core.Utils.OEMCompanySingleton.Instance.LoadCompanyCode(), CoreConstFactory.Const.ERROR_LIST_CSV_FOLDERNAME_SUFFIX, InjectionModel.AccountId));

                    // 法人会社コードを使用したディレクトリを探す
                    deleteTargetDirectoryList.Add(Path.Combine(CoreConstFactory.Const.LOCAL_FILE_BASE_DIR_PATH, Core.Utils.OEMCompanySingleton.Instance.LoadCompanyCode(), CoreConstFactory.Const.DIFF_COMPARE_DELETE_LIST_CSV_FOLDERNAME_SUFFIX, InjectionModel.AccountId));
                }

                // The two account-scoped CSV folders are always checked, and OEM mode adds the
                // same two under the company code, for up to four directories.
                foreach (var deleteTargetDirectory in deleteTargetDirectoryList)
                {
                    // Each directory has its own try, so one missing or unreadable folder does not
                    // stop the others.
                    try
                    {
                        // directoryInfoはnullを返すことは無い
                        var directoryInfo = new DirectoryInfo(deleteTargetDirectory);

                        // ディレクトリパラメータで指定されたディレクトリ内のファイルを返す
                        var fileInfos = directoryInfo.EnumerateFiles("*.csv").ToList();

                        // The list is taken in full by ToList before deletion starts, as in the
                        // log cleanup.
                        foreach (var fileInfo in fileInfos)
                        {
                            // Uses the same 90-day cutoff as the log cleanup: a file written
                            // exactly 90 days ago is kept.
                            if (fileInfo.LastWriteTime.Date < oldDateTime.Date)
                            {
                                // ファイルを削除
                                try
                                {
                                    // Locked or otherwise undeletable files are logged and
                                    // skipped.
                                    fileInfo.Delete();
                                }
                                catch (Exception e)
                                {
                                    // ロックがかかっている場合はログ出力のみ
                                    LogSingleton.Instance.Error(e);
                                }
                            }
                        }
                    }
                    catch (DirectoryNotFoundException)
                    {
                        // 前回の削除ディレクトリの処理で作られてないディレクトリに関してはスルーさせる
                    }
                    catch (Exception e)
                    {
                        // Errors other than a missing directory are logged, and the loop continues
                        // with the next directory.
                        LogSingleton.Instance.Error(e);
                    }
                }

                // 今実行したので今を入れる
                _prevDeleteCsvDate = startOfToday;
            }
        }
    }
}
