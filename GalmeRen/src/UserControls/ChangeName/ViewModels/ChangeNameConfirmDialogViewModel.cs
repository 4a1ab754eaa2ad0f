/*
 * Drives the rename-confirmation dialog. It is opened with an object ID and the current name, and
 * it enables the confirm button only when the typed name differs from the old one and is not
 * blank. On confirm, it checks the name locally, closes the dialog and sends the rename to the
 * server under ExclusiveFuncController's NowChangingName state, with retries through CommonUtil.
 * The result comes back on the captured dispatcher, where a null message applies the rename to
 * FolderModel and any other value shows a message dialog. Exceptions are logged and mapped to
 * message IDs by ExceptionProcess and GenerateErrorMessage, and subscriptions are released when
 * the dialog closes.
 */
using GalmeRen.API.Const;
using GalmeRen.API.Models;
using GalmeRen.API.Models.FileSystemObject;
using GalmeRen.API.Repositories.FileSystemObject;
using GalmeRen.Controllers.ExclusiveFunction;
using GalmeRen.Controllers.MessageDialog;
using GalmeRen.Core.Commanders;
using GalmeRen.Core.Const;
using GalmeRen.Core.Models;
using GalmeRen.Core.Utils;
using GalmeRen.Exceptions;
using GalmeRen.UserControls.FolderList.Models;
using FolderModel = GalmeRen.UserControls.FolderList.Models.FolderModel;
using GalmeRen.ViewModels;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Services.Dialogs;
using Reactive.Bindings;
using System;
using System.Linq;
using System.Net;
using System.Reactive.Disposables;
using System.Reactive.Subjects;
using System.Resources;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using System.Windows;
using System.Windows.Threading;
using Unity;
using Reactive.Bindings.Extensions;

namespace GalmeRen.UserControls.ChangeName.ViewModels
{
    /// <summary>
    /// オブジェクト名変更のViewModelです。(ConfirmDialog用)
    /// </summary>
    public class ChangeNameConfirmDialogViewModel : BindableBase, IDialogAware
    {
        /// <summary>
        /// Also assigned in the constructor from the main window's view model;
        /// messageDialogController and folderModel are both built from that constructor value.
        /// </summary>
        [Dependency]
        public CommonInjectionModel InjectionModel { get; set; }

        /// <summary>
        /// 画面を閉じる際に実施する処理
        /// </summary>
        public event Action<IDialogResult> RequestClose;

        /// <summary>
        /// ダイアログウィンドウのTitle
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// 現在の名称
        /// </summary>
        public string OldName { get; set; }

        /// <summary>
        /// Holds the command and NewName subscriptions; once OnDialogClosed disposes it, those
        /// handlers no longer run.
        /// </summary>
        private CompositeDisposable _disposables = new CompositeDisposable();

        /// <summary>
        /// フォルダ構成画面表示の接続設定(操作対象の構成定義フォルダ)
        /// </summary>
        public CipheredConnectSettingModel ConnectSetting = new CipheredConnectSettingModel();

        /// <summary>
        /// 変更名称
        /// </summary>
        public ReactivePropertySlim<string> NewName { get; set; } = new ReactivePropertySlim<string>();

        /// <summary>
        /// 変更操作対象のオブジェクトのオブジェクトID
        /// </summary>
        public ReactivePropertySlim<string> ChangeNameSourceObjectId { get; set; } = new ReactivePropertySlim<string>();

        /// <summary>
        /// 変更完了ボタン押下時のイベント
        /// </summary>
        public ReactiveCommand ChangeNameCommand { get; } = new ReactiveCommand();
        /// <summary>
        /// 戻るボタン押下時のイベント
        /// </summary>
        public ReactiveCommand ReturndButton { get; } = new ReactiveCommand();
        /// <summary>
        /// 変更完了ボタンの有効性
        /// </summary>
        public ReactivePropertySlim<bool> IsChangeButtonEnabled { get; set; } = new ReactivePropertySlim<bool>(false);

        /// <summary>
        /// Supplies the connection settings for the request and receives the rename once the server
        /// call reports no message.
        /// </summary>
        private FolderModel folderModel;

        private IEventAggregator eventAggregator;

        private Dispatcher dispatcher;

        /// <summary>
        /// Upper bound checked by IsPathTooLong; a name of exactly 255 characters passes, and one
        /// of 256 is rejected.
        /// </summary>
        private const int maxLength = 255;

        /// <summary>
        /// Characters rejected by HasInvalidPathChars: backslash, slash, colon, asterisk, question
        /// mark, double quote, both angle brackets and pipe.
        /// </summary>
        private const string invalidPathChars = "\\/:*?\"<>|";

        /// <summary>
        /// MainWindowViewModel（MainWindowのViewModel）
        /// </summary>
        private MainWindowViewModel dataContext = null;

        /// <summary>
        /// メッセージダイアログ制御
        /// </summary>
        private MessageDialogController messageDialogController = null;

        /// <summary>
        /// ダイアログを閉じるかどうかのフラグ
        /// </summary>
        private bool canCloseDialog = true;

        /// <summary>
        /// コンストラクター
        /// </summary>
        /// <param name="eventAggregator">IEventAggregator</param>
        public ChangeNameConfirmDialogViewModel(IEventAggregator eventAggregator, IDialogService dialogService)
        {
            ChangeNameCommand.Subscribe(OnChageButton).AddTo(_disposables);
            ReturndButton.Subscribe(OnReturndButton).AddTo(_disposables);
            dispatcher = Dispatcher.CurrentDispatcher;
            this.eventAggregator = eventAggregator;

            // 現在のメインウィンドウにセットされているデータコンテキストから、環境情報を取得する
            dataContext = Application.Current.MainWindow.DataContext as MainWindowViewModel;
            // The environment model is read from MainWindowViewModel, so the main window's
            // DataContext must already be that type before this dialog is built.
            InjectionModel = dataContext.InjectionModel;
            messageDialogController = new MessageDialogController(InjectionModel);

            folderModel = FolderModel.GetInstance(this.eventAggregator, InjectionModel, dialogService);

            // 変更名称のストリームの処理を登録
            NewName.Subscribe(x => InputNewName(x)).AddTo(_disposables);
        }

        /// <summary>
        /// ダイアログを閉じるかどうかを返します。
        /// </summary>
        /// <returns>ダイアログを閉じるかどうかのフラグ</returns>
        public bool CanCloseDialog()
        {
            // The flag is only set at its declaration, so closing is always permitted.
            return canCloseDialog;
        }

        /// <summary>
        /// オブジェクト名変更画面表示時のイベント
        /// </summary>
        /// <param name="parameters"></param>
        public void OnDialogOpened(IDialogParameters parameters)
        {
            // ダイアログウィンドウのTitle
            Title = Application.Current.MainWindow.Title;

            // パラメータから、変更操作対象の名称、オブジェクトID、フォルダ構成画面表示の接続設定を取得
            ChangeNameSourceObjectId.Value = parameters.GetValue<string>("ChangeNameSourceObjectId");
            // OldName has to be set before NewName, because writing NewName runs InputNewName,
            // which compares against OldName; in this order the button starts disabled.
            OldName = parameters.GetValue<string>("ChangeNameSourceObjectName");
            NewName.Value = OldName;
            // Replaces the default settings with FolderModel's, so the API client in ChangeName
            // uses FolderModel's protocol setting.
            ConnectSetting = folderModel.ConnectSetting;

        }

        /// <summary>
        /// オブジェクト名変更画面を閉じる時のイベント
        /// </summary>
        public void OnDialogClosed()
        {
            // Detaches the command and NewName handlers; after this, input and button clicks no
            // longer reach this view model.
            _disposables.Dispose();
        }

        /// <summary>
        /// 変更名称を入力した時のイベント
        /// </summary>
        /// <param name="value">入力された文字列</param>
        private void InputNewName(string value)
        {
            // Enables the confirm button only for a name that differs from OldName and is not
            // null, empty or whitespace. With OldName "report", typing "report" or "   " disables
            // it, and "report2" enables it.
            NewName.Value = value;
            // 変更完了ボタンの有効性定義
            if (NewName.Value != OldName)
            {
                if (!string.IsNullOrWhiteSpace(NewName.Value))
                {
                    IsChangeButtonEnabled.Value = true;
                }
                else
                {
                    IsChangeButtonEnabled.Value = false;
                }
            }
            else
            {
                IsChangeButtonEnabled.Value = false;
            }
        }

        /// <summary>
        /// 変更完了ボタン押下時のイベント
        /// </summary>
        /// <param name="obj"></param>
        private void OnChageButton(object obj)
        {
            var dialogController = new MessageDialogController(dataContext.InjectionModel);
            try
            {
                // A non-null result means the NowChangingName operation may not start now; the
                // message is shown and nothing is sent.
                MessagesForUsers? checkResult = ExclusiveFuncController.Instance.CanExecute(ExecutingServiceState.NowChangingName);
                if (checkResult != null)
                {
                    dialogController.ShowDialogAndWriteLog(dataContext.DialogService, (MessagesForUsers)checkResult);
                    return;
                }

                // ユーザーが入力した変更後の名称に禁則文字が存在しているか確認 
                if (HasInvalidPathChars(NewName.Value))
                {
                    // Each failed check shows its message and returns while leaving the dialog
                    // open. The checks run in the order invalid characters, leading period, then
                    // length, so ".a:b" reports only the invalid-character message.
                    MessagesForUsers messageId = MessagesForUsers.E_PROB0100_090001__バックアップ設定失敗__ファイル指定失敗_無効な文字列;
                    messageDialogController.ShowDialogAndWriteLog(this.dataContext.DialogService, messageId);
                    return;
                }

                // ユーザーが入力した変更後の名称にピリオド始まりの名称がないか確認 
                if (IsStartFromPeriod(NewName.Value))
                {
                    MessagesForUsers messageId = MessagesForUsers.E_PROB0100_090002__バックアップ設定失敗__ファイル指定失敗_先頭ピリオド;
                    messageDialogController.ShowDialogAndWriteLog(this.dataContext.DialogService, messageId);
                    return;
                }

                // ユーザーが入力した変更後の名称に255文字を超えていないか確認 
                if (IsPathTooLong(NewName.Value))
                {
                    MessagesForUsers messageId = MessagesForUsers.E_PROB0100_090003__バックアップ設定失敗__ファイル指定失敗_ファイル名文字数超過;
                    messageDialogController.ShowDialogAndWriteLog(this.dataContext.DialogService, messageId);
                    return;
                }

                // The dialog closes with Yes before the server call starts, so from here on the
                // user learns the outcome only through message dialogs.
                RequestClose?.Invoke(new DialogResult(ButtonResult.Yes));

                // Captured on the thread running the click handler, so the completion callback can
                // post its work back to that thread.
                var dispatcher = Dispatcher.CurrentDispatcher;
                // The delegate blocks its thread on ChangeName through GetAwaiter().GetResult()
                // until the request and its retries finish. The completion callback only queues
                // work with BeginInvoke, so the folder update or error dialog runs later on the
                // captured dispatcher.
                var executionResult = ExclusiveFuncController.Instance.TryExecute(
                ExecutingServiceState.NowChangingName,
                ct => ChangeName(
                        msg =>
                        {
                            dispatcher.BeginInvoke(new Action(() =>
                            {
                                // On a null message, the rename is applied to FolderModel with the
                                // same object ID and new name that were sent; any other value is
                                // shown as an error dialog.
                                if (msg == null)
                                {
                                    folderModel.ChangeObjectName(ChangeNameSourceObjectId.Value, NewName.Value);
                                }
                                else
                                {
                                    dialogController.ShowDialogAndWriteLog(dataContext.DialogService, (MessagesForUsers)msg);
                                }
                            }));
                        },
                        ct).GetAwaiter().GetResult()
                );


                // A non-null message carried by the execution result is shown, and the handler
                // ends.
                var message = executionResult.GetMessage();
                if (message != null)
                {
                    dialogController.ShowDialogAndWriteLog(dataContext.DialogService, (MessagesForUsers)message);
                    return;
                }
            }
            catch (Exception ex)
            {
                // Any exception from the checks or from starting the operation is logged and
                // mapped to a message ID before being shown.
                MessagesForUsers? error = ExceptionProcess(ex);
                dialogController.ShowDialogAndWriteLog(dataContext.DialogService, (MessagesForUsers)error);
            }
        }

        /// <summary>
        /// 戻るボタン押下時のイベント
        /// </summary>
        /// <param name="obj"></param>
        private void OnReturndButton(object obj)
        {
            RequestClose?.Invoke(new DialogResult(ButtonResult.No));
        }

        /// <summary>
        /// 名称に禁則文字が含まれているか判定する
        /// </summary>
        /// <param name="fileName">判定する文字列</param>
        /// <returns>禁則文字が含まれていればTrue</returns>
        private bool HasInvalidPathChars(string fileName)
        {
            // Checks every forbidden character against the name: "a:b" returns true and "report"
            // returns false.
            return invalidPathChars.Any(x => fileName.Contains(x));
        }

        /// <summary>
        /// ピリオドで始まる名称が存在しているか判定する
        /// </summary>
        /// <param name="fileName">判定する文字列</param>
        /// <returns>ピリオドで始まっていたらTrue</returns>
        private bool IsStartFromPeriod(string fileName)
        {
            // ".hidden" returns true; "a.b" returns false because only the first character is
            // checked.
            return fileName.StartsWith(".");
        }

        /// <summary>
        /// 名称が255文字を超えているか判定する
        /// </summary>
        /// <param name="fileName">判定する文字列</param>
        /// <returns>名称が255文字を超えていればTrue</returns>
        private bool IsPathTooLong(string fileName)
        {
            // Length counts UTF-16 code units, so characters outside the Basic Multilingual Plane
            // count as two.
            return fileName.Length > maxLength;
        }

        /// <summary>
        /// オブジェクト名称を変更する
        /// </summary>
        /// <param name="completeAction">完了・キャンセル・失敗時のアクション</param>
        /// <param name="ct">CancellationToken</param>
        private async Task ChangeName(Action<MessagesForUsers?> completeAction, CancellationToken ct)
        {
            // Stays null when the request completes without an exception, and that null is what
            // completeAction receives.
            MessagesForUsers? error = null;
            try
            {
                // A token that is already cancelled skips the request; the exception goes to the
                // catch and through ExceptionProcess.
                ct.ThrowIfCancellationRequested();

                // APIリクエストモデルを作成し、API通信を行う
                using (var ChangeNameClient = new ChangeNameRepository().GetClient(ConnectSetting.InternetProtocol))
                {
                    // Each attempt builds a fresh request model and reads NewName.Value and
                    // ChangeNameSourceObjectId.Value at that moment.
                    await CommonUtil.ExecuteApiWithRetryAsync(async () =>
                    {
                        var requestModel = new ChangeNameRequestModel();
                        // The name is URL-encoded before sending; for example, "a b" becomes
                        // "a+b".
                        requestModel.FileName = HttpUtility.UrlEncode(NewName.Value);
                        await ChangeNameClient.PutAsync(InjectionModel, ChangeNameSourceObjectId.Value, requestModel, ct);
                    }, 3, 5, ct);
                }
            }
            catch (Exception ex)
            {
                error = ExceptionProcess(ex);
            }
            finally
            {
                // Running in finally means the callback is invoked exactly once, whether the
                // request succeeded or threw.
                completeAction.Invoke(error);
            }
        }

        /// <summary>
        /// エラーの振り分けを行う
        /// </summary>
        /// <param name="ex">例外</param>
        /// <returns>エラー時に表示するメッセージID</returns>
        private MessagesForUsers? ExceptionProcess(Exception ex)
        {
            // Logging happens before classification, so every exception is logged, cancellations
            // included.
            LogSingleton.Instance.Error(ex);
            MessagesForUsers? error = MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生;
            // Cancellation closes the dialog with Yes and returns null, so the caller gets no
            // message ID for it.
            if (ex is OperationCanceledException)
            {
                RequestClose?.Invoke(new DialogResult(ButtonResult.Yes));
                return null;
            }

            // An API error is mapped by status code; OutOfMemoryException gets its own message,
            // and every other exception keeps E_COMMON_090012.
            if (ex is ApiErrorException apiErrorException)
            {
                error = GenerateErrorMessage(apiErrorException);
            }
            else if (ex is OutOfMemoryException)
            {
                error = MessagesForUsers.E_COMMON_090013__システムエラー__メモリ不足が発生;
            }
                
            return error;
        }

        /// <summary>
        /// APIのエラーから画面に表示するメッセージを制御する
        /// </summary>
        /// <param name="ex">APIのエラー</param>
        /// <returns>メッセージID</returns>
        private static MessagesForUsers GenerateErrorMessage(ApiErrorException ex)
        {
            // Only 404 and certain 409 service codes produce a specific message; 400, 401, 405,
            // 503 and any other status get E_COMMON_090012. For example, a 409 with
            // ReleaseVerAlreadyExist maps to E_PROJ0000_110017.
            switch (ex.StatusCode)
            {
                case HttpStatusCode.BadRequest:
                    return MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生;
                case HttpStatusCode.Unauthorized:
                    return MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生;
                case HttpStatusCode.NotFound:
                    return MessagesForUsers.E_COMMON_090007__ファイル操作エラー__存在しないフォルダおよびファイルが指定;
                case HttpStatusCode.MethodNotAllowed:
                    return MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生;
                case HttpStatusCode.Conflict:
                    // For 409 responses the service error code selects the message; codes not
                    // listed fall back to E_COMMON_090012.
                    return ex.XFBSErrorCode switch
                    {
                        XFBSErrorCode.ObjectLocked => MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生,
                        XFBSErrorCode.ObjectProcessing => MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生,
                        XFBSErrorCode.ObjectProcessingCancel => MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生,
                        XFBSErrorCode.InvalidSession => MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生,
                        XFBSErrorCode.WorkAreafullBKR => MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生,
                        XFBSErrorCode.ReatributeProcessing => MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生,
                        XFBSErrorCode.NoEntryPoint => MessagesForUsers.E_COMMON_090007__ファイル操作エラー__存在しないフォルダおよびファイルが指定,
                        XFBSErrorCode.FileNameError => MessagesForUsers.E_PROB0100_090001__バックアップ設定失敗__ファイル指定失敗_無効な文字列,
                        XFBSErrorCode.EntryPointInspractical => MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生,
                        XFBSErrorCode.DirectoryNotFound => MessagesForUsers.E_COMMON_090007__ファイル操作エラー__存在しないフォルダおよびファイルが指定,
                        XFBSErrorCode._21_ResourceExist => MessagesForUsers.E_PROJ0000_110017__名前変更__重複登録,
                        XFBSErrorCode.RevisionAlreadyExist or XFBSErrorCode.RevisionNameAlreadyExist or XFBSErrorCode.RevisionFolderAlreadyExist => MessagesForUsers.E_PROJ0000_110017__名前変更__重複登録,
                        XFBSErrorCode.CannotChangeEntryPoint => MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生,
                        XFBSErrorCode.ReleaseVerAlreadyExist => MessagesForUsers.E_PROJ0000_110017__名前変更__重複登録,
                        _ => MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生
                    };
                case HttpStatusCode.ServiceUnavailable:
                    return MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生;
                default:
                    return MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生;
            }
        }
    }
}
