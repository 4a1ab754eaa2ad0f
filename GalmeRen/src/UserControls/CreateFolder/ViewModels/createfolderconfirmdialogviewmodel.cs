/*
 * Asks for a new folder name, checks it locally, and creates the folder on the server under the
 * object passed in as CreateFolderSourceObjectId. The Create command first asks
 * ExclusiveFuncController whether folder creation may start, then validates the name, closes the
 * dialog with Yes and runs CreateFolder through ExclusiveFuncController.TryExecute. CreateFolder
 * posts the URL-encoded name with retries and reports its outcome to a callback in every case. The
 * click handler marshals that callback through the dispatcher to CreateFolderCompleteNotify, which
 * either publishes a folder-list reload event or shows the error. ExceptionProcess and
 * GenerateErrorMessage turn exceptions into user messages.
 */
using Prism.Mvvm;
using Prism.Services.Dialogs;
using Prism.Events;
using static GalmeRen.Core.Utils.CommonUtil;
using GalmeRen.Core.Utils;
using GalmeRen.UserControls.CreateFolder.Views;
using GalmeRen.API.Models;
using GalmeRen.API.Models.Upload;
using System.Web;
using System.Windows;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using GalmeRen.API.Repositories.Upload;
using GalmeRen.Exceptions;
using GalmeRen.UserControls.FolderList.Events;
using System.Reactive.Disposables;
using System.Windows.Threading;
using GalmeRen.Controllers.ExclusiveFunction;
using GalmeRen.UserControls.FolderList.Models;
using GalmeRen.Core.Const;
using GalmeRen.Core.Commanders;
using System.Windows.Controls;
using Unity;
using GalmeRen.ViewModels;
using GalmeRen.Controllers.MessageDialog;

namespace GalmeRen.UserControls.CreateFolder.ViewModels
{
    public class CreateFolderConfirmDialogViewModel : BindableBase, IDialogAware
    {
        private FolderModel folderModel;
        private IEventAggregator eventAggregator;
        private Dispatcher dispatcher;
        private CompositeDisposable _disposables = new();
        /// <summary>
        /// Limit used by IsPathTooLong: a 255-character name passes, and a 256-character name is
        /// rejected.
        /// </summary>
        private const int maxLength = 255;
        /// <summary>
        /// Characters that HasInvalidPathChars rejects: backslash, slash, colon, asterisk, question
        /// mark, double quote, angle brackets and vertical bar.
        /// </summary>
        private const string invalidPathChars = "\\/:*?\"<>|";
        [Dependency]
        public CommonInjectionModel InjectionModel { get; set; }
        /// <summary>
        /// Replaced by folderModel's setting in OnDialogOpened. CreateFolder reads its
        /// InternetProtocol to pick the API client.
        /// </summary>
        public Core.Models.CipheredConnectSettingModel ConnectSetting = new Core.Models.CipheredConnectSettingModel();
        public ReactivePropertySlim<string> NewName { get; set; } = new ReactivePropertySlim<string>(mode: ReactivePropertyMode.Default);
        /// <summary>
        /// Server object under which the folder is created. It is set once when the dialog opens
        /// and read by CreateFolder and by the ReloadParam built on Create.
        /// </summary>
        public ReactivePropertySlim<string> CreateFolderSourceObjectId { get; } = new ReactivePropertySlim<string>(mode: ReactivePropertyMode.Default);
        public ReactiveCommand CreateFolderCommand { get; } = new ReactiveCommand();
        public ReactiveCommand ReturndButton { get; } = new ReactiveCommand();
        public ReactivePropertySlim<bool> IsCreateButtonEnabled { get; set; } = new ReactivePropertySlim<bool>(mode: ReactivePropertyMode.Default);
        MainWindowViewModel dataContext = null;
        MessageDialogController messageDialogController = null;
        public event Action<IDialogResult> RequestClose;
        private bool canCloseDialog = true;
        public CreateFolderConfirmDialogViewModel(IEventAggregator eventAggregator, IDialogService dialogService)
        {
            CreateFolderCommand.Subscribe(OnChageButton).AddTo(_disposables);
            ReturndButton.Subscribe(OnReturndButton).AddTo(_disposables);
            dispatcher = Dispatcher.CurrentDispatcher;
            this.eventAggregator = eventAggregator;
            dataContext = Application.Current.MainWindow.DataContext as MainWindowViewModel;
            InjectionModel = dataContext!.InjectionModel;
            messageDialogController = new MessageDialogController(InjectionModel);
            folderModel = FolderModel.GetInstance(this.eventAggregator, InjectionModel, dialogService);
            //テキストボックスにキー入力をきっかけにイベント実行される
            NewName.Subscribe(x => InputNewName(x)).AddTo(_disposables);
        }
        public string Title { get; set; }
        public bool CanCloseDialog() => canCloseDialog;
        public void OnDialogOpened(IDialogParameters parameters)
        {
            Title = Application.Current.MainWindow.Title;
            CreateFolderSourceObjectId.Value = parameters.GetValue<string>("CreateFolderSourceObjectId");
            ConnectSetting = folderModel.ConnectSetting;
        }
        public void OnDialogClosed()
        {
            _disposables.Dispose();
        }
        /// <summary>
        /// テキストボックスの入力時に走る処理
        /// </summary>
        /// <param name="value">入力値</param>
        private void InputNewName(string value)
        {
            // Assigning the value the property already holds raises nothing under
            // DistinctUntilChanged, so this does not re-enter the subscription.
            NewName.Value = value;
            // A blank or whitespace-only name such as "   " keeps Create disabled.
            IsCreateButtonEnabled.Value = !string.IsNullOrWhiteSpace(NewName.Value);
        }
        /// <summary>
        /// Runs on Create: checks exclusivity, validates the name, closes the dialog and starts the
        /// server call as an exclusive task.
        /// </summary>
        private void OnChageButton(object obj)
        {
            MessageDialogController messageDialogController = new MessageDialogController(dataContext.InjectionModel);
            try
            {
                // Creation is refused while a conflicting operation is running; the returned message says why.
                MessagesForUsers? message = ExclusiveFuncController.Instance.CanExecute(ExecutingServiceState.NowCreatingFolder);
                if (message != null)
                {
                    messageDialogController.ShowDialogAndWriteLog(dataContext.DialogService, (MessagesForUsers)message);
                    return;
                }
                // The checks run in a fixed order (invalid characters, leading period, length),
                // and only the first failure is shown while the dialog stays open. For example,
                // ".a/b" reports only the invalid-character message.
                if (HasInvalidPathChars(NewName.Value))
                {
                    MessagesForUsers messagesForUsers = MessagesForUsers.E_PROB0100_090001__バックアップ設定失敗__ファイル指定失敗_無効な文字列;
                    this.messageDialogController.ShowDialogAndWriteLog(dataContext.DialogService, messagesForUsers);
                    return;
                }
                if (IsStartFromPeriod(NewName.Value))
                {
                    MessagesForUsers messagesForUsers = MessagesForUsers.E_PROB0100_090002__バックアップ設定失敗__ファイル指定失敗_先頭ピリオド;
                    this.messageDialogController.ShowDialogAndWriteLog(dataContext.DialogService, messagesForUsers);
                    return;
                }
                if (IsPathTooLong(NewName.Value))
                {
                    MessagesForUsers messagesForUsers = MessagesForUsers.E_PROB0100_090003__バックアップ設定失敗__ファイル指定失敗_ファイル名文字数超過;
                    this.messageDialogController.ShowDialogAndWriteLog(dataContext.DialogService, messagesForUsers);
                    return;
                }
                // The dialog closes before the server call starts. Later errors are shown through
                // the main window's dialog service.
                RequestClose?.Invoke(new DialogResult(ButtonResult.Yes));
                // Captures the source id and the currently selected folder's id at click time. The
                // reload that follows uses these values even if the selection changes meanwhile.
                ReloadParam reloadParam = new ReloadParam(this.folderModel, this.CreateFolderSourceObjectId.Value, this.folderModel.SelectedFolder?.ObjectId);
                Action<MessagesForUsers?, ReloadParam> CreateFolderCompleteNotifyTarget = CreateFolderCompleteNotify;
                // This is the dispatcher of the thread handling the click. BeginInvoke queues
                // CreateFolderCompleteNotify onto it, whatever thread CreateFolder finishes on.
                Dispatcher dispatcher = Dispatcher.CurrentDispatcher;
                // The lambda blocks on CreateFolder with GetAwaiter().GetResult(), so the
                // exclusive task lasts until the post and any retries have finished.
                ExclusiveTask exclTask = ExclusiveFuncController.Instance.TryExecute(ExecutingServiceState.NowCreatingFolder, (ct) => CreateFolder(msg => dispatcher.BeginInvoke(CreateFolderCompleteNotifyTarget, msg, reloadParam), ct).GetAwaiter().GetResult());
                // A non-null message from the exclusive task is shown to the user.
                MessagesForUsers? exclMsg = exclTask.GetMessage();
                if (exclMsg != null)
                {
                    messageDialogController.ShowDialogAndWriteLog(dataContext.DialogService, (MessagesForUsers)exclMsg);
                    return;
                }
            }
            catch (Exception ex)
            {
                // Handles exceptions raised while validating or starting the task. Failures inside
                // CreateFolder are reported through the callback instead.
                MessagesForUsers? errMsg = ExceptionProcess(ex);
                messageDialogController.ShowDialogAndWriteLog(dataContext.DialogService, (MessagesForUsers)errMsg!);
            }
        }
        /// <summary>
        /// Runs on the click thread's dispatcher after CreateFolder ends. A null errorMessage is
        /// treated as success.
        /// </summary>
        private void CreateFolderCompleteNotify(MessagesForUsers? errorMessage, ReloadParam reloadParam)
        {
            MessageDialogController messageDialogController = new MessageDialogController(dataContext.InjectionModel);
            if (errorMessage == null)
            {
                // On success, no reload is published when no folder is selected or
                // ObjectIdTreeItems is empty.
                if (this.folderModel.SelectedFolder == null || FolderModel.ObjectIdTreeItems.Count == 0)
                {
                    return;
                }
                // The folder list reloads using the ids captured when Create was clicked.
                eventAggregator.GetEvent<OnClickFolderListHeaderReloadButtonEvent>().Publish(reloadParam);
            }
            else
            {
                messageDialogController.ShowDialogAndWriteLog(dataContext.DialogService, (MessagesForUsers)errorMessage);
            }
        }
        private void OnReturndButton(object obj)
        {
            RequestClose?.Invoke(new DialogResult(ButtonResult.No));
        }
        // 指定した文字列が禁止文字列を含んでいるかを判定
        bool HasInvalidPathChars(string fileName)
        {
            // True if the name contains any character from invalidPathChars; for example, "a:b"
            // gives true and "ab" gives false.
            return invalidPathChars.Any(x => fileName.Contains(x));
        }
        // 文字が「.」で始まるかどうかを判定
        bool IsStartFromPeriod(string fileName)
        {
            // For example, ".config" gives true and "a.b" gives false.
            return fileName.StartsWith(".");
        }
        // 文字数が255文字を超えているかどうかを判定
        bool IsPathTooLong(string fileName)
        {
            // Length counts UTF-16 code units, so a character outside the Basic Multilingual Plane
            // counts as two toward the limit.
            return fileName.Length > maxLength;
        }
        /// <summary>
        /// フォルダ作成
        /// </summary>
        private async Task CreateFolder(Action<MessagesForUsers?> completeAction, CancellationToken ct)
        {
            MessagesForUsers? error = null;
            try
            {
                // Stops before any client is created if cancellation was already requested.
                ct.ThrowIfCancellationRequested();
                // The client depends on ConnectSetting.InternetProtocol, and using var disposes it
                // when the method exits.
                using var client = new CreateFolderToServerRepository().GetClient(ConnectSetting.InternetProtocol);
                // The post runs inside CommonUtil.ExecuteApiWithRetryAsync, and the token is
                // passed both to the wrapper and to the post itself.
                await CommonUtil.ExecuteApiWithRetryAsync(async () =>
                {
                    // The name is URL-encoded before sending, so "New Folder" is sent as
                    // "New+Folder".
                    await client.PostAsync(this.InjectionModel, CreateFolderSourceObjectId.Value, new CreateFolderToServerRequestModel { FolderName = HttpUtility.UrlEncode(NewName.Value) }, ct);
                }, 3, 5, ct);
            }
            catch (Exception ex)
            {
                // A cancellation makes ExceptionProcess return null, so the callback receives the
                // same null as on success.
                error = ExceptionProcess(ex);
            }
            finally
            {
                // Runs in the finally block, so completeAction is called exactly once, with null
                // on success or the mapped message on failure.
                completeAction(error);
            }
        }
        /// <summary>
        /// Logs every exception and maps it to a user message. Cancellation closes the dialog with
        /// Yes and returns null, so no message is shown.
        /// </summary>
        private MessagesForUsers? ExceptionProcess(Exception ex)
        {
            LogSingleton.Instance.Error(ex);
            MessagesForUsers message = MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生;
            if (ex is OperationCanceledException)
            {
                RequestClose?.Invoke(new DialogResult(ButtonResult.Yes));
                return null;
            }
            // An API error is mapped by status code and server error code; any other exception
            // gets the generic system-error message unless it is OutOfMemoryException.
            if (ex is ApiErrorException)
            {
                message = GenerateErrorMessage((ApiErrorException)ex);
            }
            else if (ex is OutOfMemoryException)
            {
                message = MessagesForUsers.E_COMMON_090013__システムエラー__メモリ不足が発生;
            }
            return message;
        }
        /// <summary>
        /// エラーメッセージ生成
        /// </summary>
        /// <param name="ex">APIから取得した例外</param>
        /// <returns>ユーザ向けエラーメッセージ</returns>
        private static MessagesForUsers GenerateErrorMessage(ApiErrorException ex)
        {
            // Forbidden and MethodNotAllowed break out of the switch and reach the generic return
            // at the end. BadRequest, Unauthorized and ServiceUnavailable return the generic
            // message directly, and NotFound returns the missing folder-or-file message.
            switch (ex.StatusCode)
            {
                case System.Net.HttpStatusCode.BadRequest:
                    return MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生;
                case System.Net.HttpStatusCode.Unauthorized:
                    return MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生;
                case System.Net.HttpStatusCode.Forbidden:
                    break;
                case System.Net.HttpStatusCode.NotFound:
                    return MessagesForUsers.E_COMMON_090007__ファイル操作エラー__存在しないフォルダおよびファイルが指定;
                case System.Net.HttpStatusCode.MethodNotAllowed:
                    break;
                case System.Net.HttpStatusCode.Conflict:
                    // A Conflict is decided by XFBSErrorCode, and every inner case returns, so
                    // control never reaches the ServiceUnavailable case. For example, a 409 with
                    // _21_ResourceExist yields the duplicate-folder message, and the
                    // XFBS_INCONSISTENT_STATE codes yield the missing folder-or-file message.
                    switch (ex.XFBSErrorCode)
                    {
                        case XFBSErrorCode.BADARG:
                        case XFBSErrorCode.XFBS_BADARG:
                        case XFBSErrorCode.XFBS_BADSTATE:
                        case XFBSErrorCode.XFBS_COMMUNICATION:
                        case XFBSErrorCode.XFBS_COMMUNICATION_OUT_OF_AREA:
                        case XFBSErrorCode.XFBS_ERROR:
                        case XFBSErrorCode.XFBS_ERROR_FPORT_FAIL_CREATE_FUSEFS:
                        case XFBSErrorCode.XFBS_ERROR_FPORT_FAIL_CREATE_FUSEFS_BROKEN:
                            return MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生;
                        case XFBSErrorCode._21_ResourceExist:
                            return MessagesForUsers.E_PROJ0000_110022__フォルダ作成__重複登録;
                        case XFBSErrorCode.XFBS_INVALID_PATH:
                            return MessagesForUsers.E_PROB0100_090001__バックアップ設定失敗__ファイル指定失敗_無効な文字列;
                        case XFBSErrorCode._29_NonAuthority:
                            return MessagesForUsers.NewFolderCreateAtRoomRoot;
                        case XFBSErrorCode.XFBS_INCONSISTENT_STATE_UPDATED:
                        case XFBSErrorCode.XFBS_INCONSISTENT_STATE_CREATED:
                        case XFBSErrorCode.XFBS_INCONSISTENT_STATE_DELETED:
                            return MessagesForUsers.E_COMMON_090007__ファイル操作エラー__存在しないフォルダおよびファイルが指定;
                        case XFBSErrorCode.XFBS_INCONSISTENT_STATE_RENAMED:
                            return MessagesForUsers.E_COMMON_090007__ファイル操作エラー__存在しないフォルダおよびファイルが指定;
                        case XFBSErrorCode.XFBS_INCONSISTENT_STATE_MOVED:
                            return MessagesForUsers.E_COMMON_090007__ファイル操作エラー__存在しないフォルダおよびファイルが指定;
                        default:
                            return MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生;
                    }
                case System.Net.HttpStatusCode.ServiceUnavailable:
                    return MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生;
            }
            // Reached for Forbidden, MethodNotAllowed and any status code not listed above.
            return MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生;
        }
    }
}
