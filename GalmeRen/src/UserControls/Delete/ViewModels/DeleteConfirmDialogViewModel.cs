/*
 * Backs a delete-confirmation dialog. When it opens, it reads the selected items from the dialog
 * parameters, drops any item that lies inside another selected folder, and records which parent
 * folders to reload. On Yes it closes the dialog and then takes one of two paths. It either
 * deletes the items itself through the fetch and delete clients, under ExclusiveFuncController, or
 * it hands one request to the gRPC client and reloads when FolderModel raises its completion
 * event. The first path walks each folder depth-first and collects failures in ErrStateList, then
 * shows the distinct error messages on the captured dispatcher, or reloads the folder list when
 * there are none.
 */
using GalmeRen.API.Models;
using GalmeRen.API.Models.FileSystemObject;
using GalmeRen.API.Utils;
using GalmeRen.Controllers;
using GalmeRen.Controllers.ExclusiveFunction;
using GalmeRen.Controllers.Grpc;
using GalmeRen.Controllers.MessageDialog;
using GalmeRen.Core.Commanders;
using GalmeRen.Core.Const;
using GalmeRen.Core.Utils;
using GalmeRen.Exceptions;
using GalmeRen.UserControls.FolderList.Events;
using GalmeRen.UserControls.FolderList.Models;
using FolderModel = GalmeRen.UserControls.FolderList.Models.FolderModel;
using GalmeRen.UserControls.MessageDialog.Models;
using GalmeRen.UserControls.FolderList.ViewModels;
using GalmeRen.Utils.Helpers;
using GalmeRen.ViewModels;
using Prism.Events;
using Prism.Services.Dialogs;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reactive.Disposables;
using System.Text.Json;
using System.Windows;
using System.Windows.Media.Imaging;
using GalmeRen.UserControls.FolderList.InterFace;
using Prism.Mvvm;
using System.Threading;
using Unity;

namespace GalmeRen.UserControls.Delete.ViewModels
{
    /// <summary>
    /// Prism dialog view model: Prism asks CanCloseDialog before closing, and RequestClose carries
    /// the Yes or No result back to the caller.
    /// </summary>
    public class DeleteConfirmDialogViewModel : BindableBase, IDialogAware
    {
        /// <summary>
        /// Shared instance that supplies the current folder, page, keyword and connection settings,
        /// and raises OnServiceFunctionComplete for the gRPC path.
        /// </summary>
        private FolderModel FolderModel;

        /// <summary>
        /// イベント情報
        /// </summary>
        private IEventAggregator EventAggregator;

        /// <summary>
        /// ダイアログ
        /// </summary>
        private IDialogService DialogService;

        /// <summary>
        /// UI更新用空コントロール
        /// </summary>
        System.Windows.Threading.Dispatcher dispatcher;

        /// <summary>
        /// 削除対象が種類
        /// </summary>
        public StrageType TargetStrageType;

        /// <summary>
        /// 手動バックアップ対象確認フラグ
        /// </summary>
        public bool IsManualBackupFolder;

        /// <summary>
        /// 自動バックアップ対象確認フラグ
        /// </summary>
        public bool IsAutoBackupFolder;

        /// <summary>
        /// 処理中のファイルを特定するフラグ
        /// </summary>
        bool IsSelectObject = false;

        /// <summary>
        /// MANAGERのマウント状態取得のために所持しているデータ
        /// </summary>
        [Dependency]
        public CommonInjectionModel InjectionModel { get; set; }

        /// <summary>
        /// 閉じるリクエストイベント
        /// </summary>
        public event Action<IDialogResult> RequestClose;

        /// <summary>
        /// タイトル
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// メッセージダイアログのモデル
        /// </summary>
        private MessageDialogModel Model = new MessageDialogModel();

        /// <summary>
        /// 購読の破棄用
        /// </summary>
        private CompositeDisposable Disposables = new CompositeDisposable();

        /// <summary>
        /// アイコン（バインド用）
        /// </summary>
        public ReactivePropertySlim<BitmapImage> IconImage { get; }
             = new ReactivePropertySlim<BitmapImage>();

        /// <summary>
        /// メッセージ（バインド用）
        /// </summary>
        public ReactivePropertySlim<string> Message { get; }
             = new ReactivePropertySlim<string>();

        /// <summary>
        /// 削除するデータ
        /// </summary>
        public ReactivePropertySlim<List<DeleteFileFolderRequest>> DeleteTargets
            { get; } = new ReactivePropertySlim<List<DeleteFileFolderRequest>>();

        /// <summary>
        /// 選択された対象
        /// </summary>
        public ObservableCollection<IObjectItemModel> TargetList = new ObservableCollection<IObjectItemModel>();

        /// <summary>
        /// はいイベント応答（バインド用）
        /// </summary>
        public ReactiveCommand DeleteCommand { get; } = new ReactiveCommand();

        /// <summary>
        /// いいえイベント応答（バインド用）
        /// </summary>
        public ReactiveCommand ReturndButton { get; } = new ReactiveCommand();

        private MainWindowViewModel DataContext = null;
        private MessageDialogController MessageDialogController = null;
        /// <summary>
        /// Each entry holds the name of the top-level item being deleted, the user message, and
        /// whether the failure came from deleting that item itself (true) rather than its contents
        /// (false).
        /// </summary>
        private List<(string executingName, MessagesForUsers, bool)> ErrStateList = new List<(string, MessagesForUsers, bool)>();
        /// <summary>
        /// Built in CreateInfoToDelete; lists the parent folders whose listing is republished after
        /// a successful delete.
        /// </summary>
        private ReloadParam ReloadParam = null;

        /// <summary>
        /// 現在処理しているファイル名・フォルダ名
        /// </summary>
        public string CurrentExecutingName { get; internal set; }

        /// <summary>
        /// ダイアログを閉じることができるかのフラグ
        /// </summary>
        private bool canCloseDialog = true;

        /// <summary>
        /// DeleteConfirmDialog ビューモデル
        /// </summary>
        /// <param name="eventAggregator"></param>
        /// <param name="dialogService"></param>
        public DeleteConfirmDialogViewModel(IEventAggregator eventAggregator, IDialogService dialogService)
        {

            // Both subscriptions mirror the bound values into Model so the dialog model stays in
            // step with the view.
            IconImage
                .Subscribe(x => Model.IconImage = x)
                .AddTo(Disposables);

            Message
                .Subscribe(x => Model.Message = x)
                .AddTo(Disposables);

            DeleteCommand.Subscribe(OnDeleteButton).AddTo(Disposables);
            ReturndButton.Subscribe(OnReturndButton).AddTo(Disposables);

            // Captures the dispatcher of the constructing thread, so completion work started from
            // the delete callback can be marshalled back to it.
            dispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;
            EventAggregator = eventAggregator;
            DialogService = dialogService;

            // 共通で持つデータを埋め込んでいるclass
            DataContext = Application.Current.MainWindow.DataContext as MainWindowViewModel;
            // Requires the main window's DataContext to be a MainWindowViewModel; otherwise the
            // 'as' cast yields null and this line throws.
            InjectionModel = DataContext.InjectionModel;

            MessageDialogController = new MessageDialogController(InjectionModel);
            FolderModel = FolderModel.GetInstance(EventAggregator, InjectionModel, dialogService);

        }


        /// <summary>
        /// 閉じることができるか
        /// </summary>
        /// <returns>
        /// 閉じることができるか(将来、register完了まで閉じないとかに使うかも)
        /// true：問題なく閉じれる false: 処理実行中とかなんかの理由で閉じれない
        /// </returns>
        public bool CanCloseDialog()
        {
            // OnDeleteButton clears this flag and then sets it again before raising RequestClose,
            // so the Yes path can still close.
            return this.canCloseDialog;
        }

        public void OnDialogOpened(IDialogParameters parameters)
        {
            Title = Application.Current.MainWindow.Title;
            IconImage.Value = new BitmapImage(new Uri("pack://application:,,,/Resources/DeleteConfirm/imgAttention.jpg", UriKind.Absolute));
            Message.Value = "削除を実行すると、世代管理分を含め削除します。\nまた、フォルダを削除するとフォルダ内のファイルすべて削除されます。\n削除してもよろしいですか？";

            // The caller must pass a FileListModel under the key "DeleteTargets".
            FileListModel deleteTarget = parameters.GetValue<FileListModel>("DeleteTargets");

            var deleteInfoAndParam = CreateInfoToDelete(deleteTarget.FileDataList);

            DeleteTargets.Value = deleteInfoAndParam.deleteInfo;

            // Only the first item's backup flags are read, and an empty list gives false for both.
            IsManualBackupFolder = deleteTarget.FileDataList.Select(c => c.IsManualBackupFolder).FirstOrDefault();
            IsAutoBackupFolder = deleteTarget.FileDataList.Select(c => c.IsAutoBackupFolder).FirstOrDefault();

            // Also decides whether the fetch and delete clients are created for online storage.
            TargetStrageType = parameters.GetValue<StrageType>("TargetStrageType");

            ReloadParam = deleteInfoAndParam.reloadParam;
        }

        public void OnDialogClosed()
        {
            // Disposes the command subscriptions as well, so the commands do nothing once the
            // dialog has closed.
            Disposables.Dispose();
        }

        private void OnDeleteButton(object obj)
        {
            canCloseDialog = false;

            DeleteFileFolderListRequest req = new DeleteFileFolderListRequest();

            // A fresh list for each press, so errors from an earlier run are not shown again.
            ErrStateList = new List<(string, MessagesForUsers, bool)>();

            CurrentExecutingName = string.Empty;

            // Snapshots of the folder, page and keyword are taken before the dialog closes and are
            // passed on to Reload.
            string tmpObjectId = FolderModel.SelectedFolder.ObjectId;
            int tmpPage = FolderModel.CurrentPage.Value;
            string tmpSearchedKeyword = FolderModel.SearchedKeyword;
            
            canCloseDialog = true;
            RequestClose?.Invoke(new DialogResult(ButtonResult.Yes));
            // Runs the deletion here when the target is Online storage or a manual backup folder,
            // unless it is an auto-backup folder. For example, Online plus auto-backup goes to the
            // gRPC branch instead.
            if ((TargetStrageType == StrageType.Online || IsManualBackupFolder) && !IsAutoBackupFolder)
            {
                // Typed delegate, so it can be passed to Dispatcher.BeginInvoke with its four
                // arguments.
                Action<List<MessagesForUsers>, string, int, string> DeleteCompleteNotifyTarget = DeleteCompleteNotify;
                // Runs the walk under the NowOnlineDeleting state with a cancellation token. When
                // TryExecute reports a message instead, that message is shown and logged.
                MessagesForUsers? exclusiveMessage =
                    ExclusiveFuncController.Instance.TryExecute(
                        ExecutingServiceState.NowOnlineDeleting, (ct) =>
                        {
                            DeleteList(DeleteTargets.Value, (errList) =>
                            {
                                // Completion is queued asynchronously on the captured dispatcher
                                // with the snapshot values.
                                dispatcher.BeginInvoke(DeleteCompleteNotifyTarget, errList, tmpObjectId, tmpPage, tmpSearchedKeyword);
                            }, ct);
                        }).GetMessage();
                if (exclusiveMessage.HasValue)
                {
                    MessageDialogController.ShowDialogAndWriteLog(DataContext.DialogService, exclusiveMessage.Value);
                }
            }
            else
            {
                // Sends the whole trimmed list in one gRPC request, then waits for FolderModel's
                // completion event to reload.
                req.DeleteFileFolderRequests.Add(DeleteTargets.Value);

                var client = GrpcClientSingleton.Instance.Client;

                client.ExecDeleteFileFolderAsync(req);

                OnServiceFunctionComplete ReloadAction = null;
                // Declared as null first so the lambda can unsubscribe itself; the handler fires
                // once, on whichever service completion comes next.
                ReloadAction = (ExecutingServiceState ExecuteFuncType) =>
                {
                    FolderModel.OnServiceFunctionComplete -= ReloadAction;
                    Reload(tmpObjectId, tmpPage, tmpSearchedKeyword);
                };
                FolderModel.OnServiceFunctionComplete += ReloadAction;
            }
        }

        private void OnReturndButton(object obj)
        {
            RequestClose?.Invoke(new DialogResult(ButtonResult.No));
        }
        /// <summary>
        /// Exceptions that escape the walk, such as cancellation or a failed fetch, are recorded
        /// through ExceptionProcess. The finally block always reports the distinct messages, so two
        /// identical network errors produce one message.
        /// </summary>
        private void DeleteList(List<DeleteFileFolderRequest> objectModels, Action<List<MessagesForUsers>> completeAction, CancellationToken ct)
        {
            try
            {
                DeleteListAsync(objectModels, ct, true);
            }
            catch (Exception ex)
            {
                ExceptionProcess(ex);
            }
            finally
            {
                completeAction.Invoke(ErrStateList.Select(c => c.Item2).Distinct().ToList());
            }
        }
        /// <summary>
        /// Runs synchronously, blocking on each API call. Only the top-level call from DeleteList
        /// passes isSelectObject true; recursive calls use the default false, so
        /// CurrentExecutingName keeps the top-level item's name throughout its subtree.
        /// </summary>
        private void DeleteListAsync(List<DeleteFileFolderRequest> objectModels, CancellationToken ct, bool isSelectObject = false)
        {
            // Cancellation is checked before the list, before each item and on each refetch pass.
            // The thrown OperationCanceledException reaches DeleteList, where ExceptionProcess
            // clears all recorded errors.
            ct.ThrowIfCancellationRequested();
            foreach (DeleteFileFolderRequest targetModel in objectModels)
            {
                ct.ThrowIfCancellationRequested();
                if (isSelectObject) {
                    CurrentExecutingName = targetModel.ObjectName;
                }

                if (targetModel.ObjectType == EnumObjectType.Folder)
                {
                    // Fetches up to 100 children per request; the loop repeats until a fetch
                    // returns no folders and no files.
                    FetchObjectInfoResponseModelNew GotObject = GetTargetList(targetModel.ObjectId, ct);
                    while (0 < GotObject.FolderObjects.Count + GotObject.FileObjects.Count)
                    {
                        ct.ThrowIfCancellationRequested();
                        List<string> folderIds = GotObject.FolderObjects.Select(c => c.FolderId)?.ToList();
                        List<string> fileIds = GotObject.FileObjects.Select(c => c.FileId)?.ToList();

                        // Errors raised while deleting contents are tagged as not belonging to the
                        // selected item itself.
                        IsSelectObject = false;
                        GotObject = null;
                        if (0 < fileIds.Count)
                        {
                            // Files are deleted in one batch call through the List<string> branch
                            // of DeletePostAsync.
                            DeletePostAsync(fileIds, ct);
                        }
                        fileIds.Clear();

                        // ここで再帰呼び出し
                        if (0 < folderIds.Count)
                        {
                            List<DeleteFileFolderRequest> requests = new List<DeleteFileFolderRequest>();
                            foreach (string folderId in folderIds)
                            {
                                requests.Add(new DeleteFileFolderRequest()
                                {
                                    ObjectId = folderId
                                });
                            }
                            DeleteListAsync(requests, ct);
                        }
                        folderIds.Clear();

                        // Stops refetching once any error is recorded for this top-level item;
                        // otherwise a child that cannot be deleted would be fetched again on every
                        // pass.
                        if (ErrStateList.Any((c) => c.executingName == CurrentExecutingName))
                        {
                            break;
                        }

                        // Refetches to pick up children beyond the first 100, or ones that are
                        // still left.
                        GotObject = GetTargetList(targetModel.ObjectId, ct);
                    }
                }

                // Errors from deleting the item itself are tagged true only at the top level.
                IsSelectObject = isSelectObject;
                DeletePostAsync(targetModel.ObjectId, ct);

                if (isSelectObject)
                {
                    // When the selected item itself was deleted without error but errors were
                    // recorded for its contents, those content errors are dropped. For example, if
                    // one file inside folder X fails and X is then removed, X's entries are
                    // cleared and no dialog appears for X.
                    if (!ErrStateList.Any((c) => c.executingName == CurrentExecutingName && c.Item3)
                        && ErrStateList.Any((c) => c.executingName == CurrentExecutingName && !c.Item3))
                    {
                        ErrStateList.RemoveAll((c) => c.executingName == CurrentExecutingName);
                    }
                }
            }
        }

        /// <summary>
        /// 対象ファイル取得（ループ用）
        /// </summary>
        /// <param name="objectId">
        /// 対象のObjectId
        /// </param>
        /// <returns>
        /// FetchObjectInfoResponseModelNewのList
        /// </returns>
        private FetchObjectInfoResponseModelNew GetTargetList(string objectId, CancellationToken ct)
        {
            // Starts as an empty response and is replaced by the fetch result.
            FetchObjectInfoResponseModelNew ListData = new FetchObjectInfoResponseModelNew();

            // The client type depends on the connection protocol and on whether the target is
            // Online storage; it is disposed after the fetch.
            using (var fetchClient = SecurityOnlineFactory.GetFetchObjectInfoClient(FolderModel.ConnectSetting.InternetProtocol, TargetStrageType == StrageType.Online))
            {
                try
                {
                    // Blocks on the retry helper. The AggregateException from Wait is unwrapped to
                    // its first inner exception, so that callers and ExceptionProcess see the
                    // original exception type.
                    CommonUtil.ExecuteApiWithRetryAsync(async () =>
                    {
                        var result = await fetchClient.GetAsync(InjectionModel, objectId, new FetchObjectInfoRequestModelNew { Limit = 100 });
                        ListData = result;
                    }, 3, 5, ct).Wait();
                }
                catch (AggregateException ex)
                {
                    throw ex.InnerExceptions[0];
                }
            }
            return ListData;
        }

        /// <summary>
        /// 削除処理
        /// </summary>
        /// <param name="objectId">
        /// 対象のObjectId
        /// </param>
        private void DeletePostAsync(object objectId, CancellationToken ct)
        {
            try
            {
                using (var deleteClient = SecurityOnlineFactory.GetDeleteObjectClient(FolderModel.ConnectSetting.InternetProtocol, TargetStrageType == StrageType.Online))
                {
                    try { 
                        CommonUtil.ExecuteApiWithRetryAsync(async () =>
                        {
                            if (objectId.GetType() == typeof(List<string>))
                            {
                                await deleteClient.PostAsync(InjectionModel, (List<string>)objectId);
                            }
                            else
                            {
                                await deleteClient.PostAsync(InjectionModel, (string)objectId);
                            }
                        }, 3, 5, ct).Wait();
                    }
                    catch (AggregateException ex)
                    {
                        throw ex.InnerExceptions[0];
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionProcess(ex);
            }
        }

        /// <summary>
        /// 削除処理での例外処理
        /// </summary>
        /// <param name="ex">
        /// 発生した例外
        /// </param>
        private void ExceptionProcess(Exception ex)
        {
            // Every exception is logged. The message defaults to the unexpected-system-error entry
            // unless a more specific type below matches.
            LogSingleton.Instance.Error(ex);

            MessagesForUsers messagesForUsers = MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生;
            if (ex is OperationCanceledException)
            {
                // A cancelled run discards all collected errors, so DeleteCompleteNotify receives
                // an empty list and reloads.
                ErrStateList.Clear();
            }
            else
            {
                if (ex is ApiErrorException apiEx)
                {
                    messagesForUsers = GenerateErrorMessage(apiEx);
                }
                else if (ex is HttpRequestException)
                {
                    messagesForUsers = MessagesForUsers.E_COMMON_090000__通信失敗エラー__通信エラーが発生;
                }
                else if (ex is OutOfMemoryException)
                {
                    messagesForUsers = MessagesForUsers.E_COMMON_090013__システムエラー__メモリ不足が発生;
                }

                // Tags the error with the top-level name and the current IsSelectObject value,
                // which the checks in DeleteListAsync rely on.
                ErrStateList.Add((CurrentExecutingName, messagesForUsers, IsSelectObject));
            }
        }

        /// <summary>
        /// APIエラーからユーザー向けメッセージを生成
        /// </summary>
        /// <param name="ex">
        /// 発生した例外
        /// </param>
        private MessagesForUsers GenerateErrorMessage(ApiErrorException ex)
        {
            // A 404 maps to the not-found message. A 409 is resolved by its XFBS error code, and
            // any unlisted code or status falls through to the unexpected-error message.
            switch (ex.StatusCode)
            {
                case HttpStatusCode.NotFound:
                    return MessagesForUsers.E_COMMON_090007__ファイル操作エラー__存在しないフォルダおよびファイルが指定;
                case HttpStatusCode.Conflict:
                    switch (ex.XFBSErrorCode)
                    {
                        case XFBSErrorCode.ManualBkFlgErr:
                            return MessagesForUsers.E_PROJ0000_110036__同時操作__複数実行中;
                        case XFBSErrorCode.MasterMntErr:
                            return MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生;
                        case XFBSErrorCode.MasterLoadErr:
                            return MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生;
                        case XFBSErrorCode.MasterSaveErr:
                            return MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生;
                        case XFBSErrorCode.BinaryAlreadyExist:
                            return MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生;
                        case XFBSErrorCode.DisconnectFailure:
                        case XFBSErrorCode.ConnectionIsNotEstablished:
                        case XFBSErrorCode.InterruptSucceedSomeCasesShowErrorDialog:
                            return MessagesForUsers.E_COMMON_090000__通信失敗エラー__通信エラーが発生;
                        case XFBSErrorCode._68_PasswordWrong:
                            return MessagesForUsers.E_COMMON_090016__ログイン失敗__ログインIDまたはパスワードが誤っている;
                        case XFBSErrorCode.PasswordAuthAlreadyLocked:
                            return MessagesForUsers.E_COMMON_090017__ログイン失敗__ログインIDは現在停止中;
                    }
                    break;
            }
            return MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生;
        }

        /// <summary>
        /// Publishes ReloadParam synchronously on the captured dispatcher. The three snapshot
        /// arguments are accepted but not read here.
        /// </summary>
        private void Reload(string tmpObjectId, int tmpPage, string tmpSearchedKeyword)
        {
            // フォルダリスト画面へ遷移
            dispatcher.Invoke(() =>
            {
                EventAggregator.GetEvent<OnClickFolderListHeaderReloadButtonEvent>()
                    .Publish(ReloadParam);
            });

        }

        /// <summary>
        /// Receives distinct messages. More than one is shown together under the online-delete
        /// multiple-cause message, exactly one is shown alone, and none triggers a reload. A run
        /// with errors does not reload.
        /// </summary>
        private void DeleteCompleteNotify(List<MessagesForUsers> errorMessages, string tmpObjectId, int tmpPage, string tmpSearchedKeyword)
        {
            if (0 < errorMessages.Count)
            {
                if (1 < errorMessages.Count)
                {
                    MultiErrorShowDialogHelper.ShowErrorDialog(MessagesForUsers.E_PROJ0000_110040__オンライン削除__複数要因, errorMessages);
                }
                else
                {
                    MessageDialogController.ShowDialogAndWriteLog(DataContext.DialogService, errorMessages.First());
                }
            }
            else
            {
                Reload(tmpObjectId, tmpPage, tmpSearchedKeyword);
            }
        }

        /// <summary>
        /// Keeps only items with no selected folder among their ancestors. For example, selecting
        /// folder A (path "root/A") and file f (path "root/A/f") gives folderIds {A}; f's ancestors
        /// {root, A} contain A, so f is dropped, while A's ancestors {root} do not, so A is kept.
        /// </summary>
        private (List<DeleteFileFolderRequest> deleteInfo, ReloadParam reloadParam) CreateInfoToDelete(IEnumerable<IObjectItemModel> filedataList)
        {
            var folderIds = filedataList.Where(item => item.ObjectType == EnumObjectType.Folder).Select(item => item.ObjectId).ToHashSet();
            var filesToDelete = filedataList.Select(item => new ObjectToDelete(item));
            var foldersNotParentOfOthers = filesToDelete.Where(objToDelete => folderIds.All(folderId => !objToDelete.pathIdElms.Contains(folderId)));
            var deleteInfo = foldersNotParentOfOthers.Select(objToDelete =>
                new DeleteFileFolderRequest()
                {
                    ObjectId = objToDelete.model.ObjectId,
                    ObjectName = objToDelete.model.Text.Value,
                    ObjectType = objToDelete.model.ObjectType,
                }).ToList();
            var reloadParam = new ReloadParam(FolderModel, null);

            // The parents of the kept items, ordered by ObjectIdPath length and de-duplicated,
            // become the folders to reload. Items without a Parent add nothing.
            var maxDepthFirst = foldersNotParentOfOthers.Where(item => item.model.Parent != null).Select(item => item.model.Parent)
                .OrderBy(item => item.ObjectIdPath.Length);
            reloadParam.reloadObjectIds.AddRange(maxDepthFirst.Select(item => item.ObjectId).ToHashSet());
            return (deleteInfo, reloadParam);
        }

        /// <summary>共通部品が知る必要のないgenは内部クラスに</summary>
        private class ObjectToDelete
        {
            /// <summary>共通部品が知る必要のないgenは内部クラスに</summary>
            public readonly IObjectItemModel model;

            /// <summary>共通部品が知る必要のないgenは内部クラスに</summary>
            public readonly HashSet<string> pathIdElms;

            /// <summary>共通部品が知る必要のないgenは内部クラスに</summary>
            public ObjectToDelete(IObjectItemModel model)
            {
                this.model = model;
                // ObjectIdPath is split on '/', and the item's own ID is removed, so the set holds
                // only the ancestor IDs used by CreateInfoToDelete.
                this.pathIdElms = model.ObjectIdPath.Split('/').ToHashSet();
                this.pathIdElms.Remove(model.ObjectId);
            }
        }
    }
}
