/*
 * Runs a two-step restore dialog: the user first picks a restore point, then a destination folder,
 * and the view model then sends a restore request over gRPC. OnDialogOpened loads the points
 * through the model's Setup and fills the list, or shows an error and closes the dialog with No.
 * The private state field decides which step is shown, the Forward and Back commands move between
 * the steps, and UpdateForwardButtonState re-evaluates the Forward button whenever a property that
 * is synced to the model changes. When the chosen folder is on a mapped network drive, its UNC
 * path is resolved and a credential area is shown. Forward then checks that the drive can be
 * mounted, with up to three gRPC attempts, before it asks to confirm the overwrite and calls
 * RestoreFileItems.
 */
using GalmeRen.Controllers.Grpc;
using GalmeRen.Controllers.MessageDialog;
using GalmeRen.Core.Const;
using Microsoft.WindowsAPICodePack.Dialogs;
using Prism.Mvvm;
using Prism.Services.Dialogs;
using System;
using System.Reactive.Disposables;
using System.Collections.ObjectModel;
using GalmeRen.API.Models;
using Unity;
using GalmeRen.UserControls.MessageDialog.Models;
using GalmeRen.UserControls.Restore.Models;
using GalmeRen.Core.Utils;
using GalmeRen.ViewModels;
using System.Windows;
using Grpc.Core;
using GalmeRen.Exceptions;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using System.Linq;
using System.Reactive.Linq;
using Reactive.Bindings;
using System.Windows.Media.Imaging;
using System.Windows.Documents;
using System.IO;
using GalmeRen.Core.Commanders;
using Reactive.Bindings.Extensions;

namespace GalmeRen.UserControls.Restore.ViewModels
{
    /// <summary>
    /// 復元先の復旧ポイント選択画面
    /// のViewModelクラス
    /// </summary>
    public class RestorePointSelectorDialogViewModel : BindableBase, IDialogAware
    {
        /// <summary>
        /// ダイアログの表示状態
        /// </summary>
        private enum DialogDisplayState
        {
            NotInitialized, // 初期化前
            SelectRestorePoint, // 復旧ポイント・復元ポイントの選択
            SelectRestoreDestinationFolder, // 復元先フォルダの選択
            /// <summary>
            /// Set only by the Back button during loading or point selection; OnDialogOpened checks
            /// for it after its await, so a load that was cancelled changes nothing on screen.
            /// </summary>
            Cancelled,
        }

        /// <summary>
        /// 状態
        /// </summary>
        private DialogDisplayState _currentState = DialogDisplayState.NotInitialized;

        /// <summary>
        /// 遷移ボタンのテキスト
        /// </summary>
        private const string TEXT_FORWARD_NEXT = "次へ";
        /// <summary>
        /// Caption of the Forward button in the destination-folder step; TEXT_FORWARD_NEXT is shown
        /// in the restore-point step.
        /// </summary>
        private const string TEXT_FORWARD_RESTORE = "復元する";

        /// <summary>
        /// 依存性オブジェクト
        /// </summary>
        [Dependency]
        public CommonInjectionModel InjectionModel { get; set; }

        /// <summary>
        /// ウィンドウ表示用文字列
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// 遷移ボタンのコマンド
        /// </summary>
        public ReactiveCommand ForwardCommand { get; }

        /// <summary>
        /// 戻るボタンのコマンド
        /// </summary>
        public ReactiveCommand BackwardCommand { get; }

        /// <summary>
        /// フォルダ選択ボタンのコマンド
        /// </summary>
        public ReactiveCommand ChooseDestinationFolderCommand { get; }

        /// <summary>
        /// アイコン画像
        /// </summary>
        public ReactiveProperty<BitmapImage> IconImage { get; } = new ReactiveProperty<BitmapImage>();

        /// <summary>
        /// 遷移ボタンの有効/無効を表すプロパティ
        /// </summary>
        public ReactiveProperty<bool> IsForwardButtonEnabled { get; } = new ReactiveProperty<bool>(true);

        /// <summary>
        /// クローズ処理を要求するイベント
        /// </summary>
        public event Action<IDialogResult> RequestClose;

        /// <summary>
        /// 次へボタンが押下されたらTrue
        /// </summary>
        public ReactiveProperty<bool> IsBeforeRequestRestoring { get; } = new ReactiveProperty<bool>(true);

        /// <summary>
        /// 復元先フォルダ選択
        /// フォルダ表示用のラベルは非表示（デフォルト）
        /// </summary>
        public ReactivePropertySlim<bool> IsVisibleSelectDestinationFolder { get; } = new ReactivePropertySlim<bool>(false);

        /// <summary>
        /// 復元ポイントの取得処理中の状態
        /// プログレスバー表示用変数
        /// </summary>
        public ReactivePropertySlim<bool> IsVisibleProgressState { get; } = new ReactivePropertySlim<bool>(true);

        /// <summary>
        /// 遷移ボタンのテキスト
        /// </summary>
        public ReactivePropertySlim<string> ForwardButtonText { get; } = new ReactivePropertySlim<string>();

        /// <summary>
        /// 復元先フォルダのパス表示用テキストボックス
        /// </summary>
        public ReactivePropertySlim<string> RestoreDestinationPath { get; } = new ReactivePropertySlim<string>(string.Empty);

        /// <summary>
        /// 選択されている復旧ポイント
        /// </summary>
        public ReactivePropertySlim<string> SelectedRestoreTargetDate { get; set; } = new ReactivePropertySlim<string>(string.Empty);

        /// <summary>
        /// 復旧ポイントに表示するアイテム
        /// </summary>
        public ObservableCollection<string> RestorePoints
        {
            get { return restorePoints; }
            set { SetProperty(ref restorePoints, value); }
        }
        /// <summary>
        /// Backing field of RestorePoints; OnDialogOpened clears and fills this same instance, so
        /// the view sees collection-change events rather than a property change.
        /// </summary>
        public ObservableCollection<string> restorePoints = new ObservableCollection<string>();

        /// <summary>
        /// 復元元のパス
        /// </summary>
        public ReactivePropertySlim<string> RestoreSourcePath { get; } = new ReactivePropertySlim<string>(string.Empty);

        /// <summary>
        /// ダイアログウィンドウProperty
        /// </summary>
        private MessageDialogModel _model = new MessageDialogModel();

        /// <summary>
        /// リソース解放用
        /// </summary>
        private CompositeDisposable _disposables = new CompositeDisposable();

        /// <summary>
        /// MessageDialogController
        /// </summary>
        private MessageDialogController messageDialogController = null;


        /// <summary>
        /// MainWindowのViewModel（watchサービスの起動/停止でのみ使用する）
        /// </summary>
        private MainWindowViewModel dataContext = null;

        /// <summary>
        /// 再取得
        /// </summary>
        private readonly RestorePointSelectorDialogModel model = new RestorePointSelectorDialogModel();

        /// <summary>
        /// UNC path resolved from the destination's mapped drive letter; it is synced to the model
        /// and copied into the restore request only while the credential area is shown.
        /// </summary>
        public ReactiveProperty<string> RestoreNetworkPath { get; set; } = new ReactiveProperty<string>();
        /// <summary>
        /// Single drive letter of the chosen destination, set by the folder chooser and sent with
        /// the restore request.
        /// </summary>
        public ReactiveProperty<string> NetworkDriveDriveLetter { get; set; } = new ReactiveProperty<string>();
        /// <summary>
        /// Credentials typed for the network drive; the ShouldShowInputArea subscription resets
        /// both to null whenever the area is hidden.
        /// </summary>
        public ReactiveProperty<string> Id { get; set; } = new ReactiveProperty<string>();
        public ReactiveProperty<string> Password { get; set; } = new ReactiveProperty<string>();

        /// <summary>
        /// True only when the destination is on a network drive whose UNC name could be resolved;
        /// it gates the mountability check and the network fields of the restore request.
        /// </summary>
        public ReactiveProperty<bool> ShouldShowInputArea { get; } = new ReactiveProperty<bool>();

        /// <summary>
        /// ネットワークドライブ疎通確認中の表示
        /// プログレスバー表示用変数
        /// </summary>
        public ReactivePropertySlim<bool> IsVisibleNdAccessState { get; } = new ReactivePropertySlim<bool>(false);

        /// <summary>
        /// キャンセルトークン
        /// </summary>
        private readonly CancellationTokenSource cts = new CancellationTokenSource();
        /// <summary>
        /// The token source above goes to the model's Setup and is cancelled by Back during
        /// loading; this one goes to the mountability check and is cancelled in OnDialogClosed.
        /// </summary>
        private readonly CancellationTokenSource NDcts = new CancellationTokenSource();

        /// <summary>
        /// ダイアログを閉じて良いか(ファイル移動が始まったらできない)
        /// </summary>
        private bool canCloseDialog = true;

        /// <summary>
        /// 復元ポイントを選択するダイアログ
        /// </summary>
        public RestorePointSelectorDialogViewModel()
        {
            // Mirrors the icon into the message dialog model whenever it changes.
            this.IconImage.Subscribe(x => this._model.IconImage = x).AddTo(this._disposables);

            // CanExecute of Forward follows IsForwardButtonEnabled, so setting that property is
            // how every path in this class turns the button on or off.
            this.ForwardCommand = this.IsForwardButtonEnabled.Select(x => x).ToReactiveCommand();
            this.ForwardCommand.Subscribe(this.OnForwardButton).AddTo(this._disposables);
            // Back and the folder chooser both follow IsBeforeRequestRestoring, which turns false
            // once the restore request starts, so both are locked during the request.
            this.BackwardCommand = this.IsBeforeRequestRestoring.Select(x => x).ToReactiveCommand();
            this.BackwardCommand.Subscribe(this.OnBackwardButton).AddTo(this._disposables);
            this.ChooseDestinationFolderCommand = this.IsBeforeRequestRestoring.Select(x => x).ToReactiveCommand();
            this.ChooseDestinationFolderCommand.Subscribe(this.OnChooseDestinationFolderButton).AddTo(this._disposables);

            this.IsVisibleSelectDestinationFolder.Value = false;
            // Adding the properties to _disposables lets OnDialogClosed dispose them together with
            // the subscriptions.
            this.IsVisibleSelectDestinationFolder.AddTo(this._disposables);
            // The progress bar is shown from the start and hidden only after the restore points
            // have loaded.
            this.IsVisibleProgressState.Value = true;
            this.IsVisibleProgressState.AddTo(this._disposables);
            this.IsVisibleNdAccessState.Value = false;
            this.IsVisibleNdAccessState.AddTo(this._disposables);

            this.ForwardButtonText.Value = TEXT_FORWARD_NEXT;
            this.ForwardButtonText.AddTo(this._disposables);

            // モデルの値を、VewModelの値代入時に同期
            this.RestoreDestinationPath.Subscribe(x =>
            {
                // Each of the three synced properties copies its value into the model first, then
                // re-evaluates Forward; while the state is still NotInitialized, that evaluation
                // turns Forward off.
                this.model.RestoreDestinationPath = x;
                this.UpdateForwardButtonState();
            }).AddTo(this._disposables);
            this.SelectedRestoreTargetDate.Subscribe(x =>
            {
                // An empty date, such as the blank first list entry, keeps Forward disabled in the
                // restore-point step.
                this.model.SelectedRestoreTargetDate = x;
                this.UpdateForwardButtonState();
            }).AddTo(this._disposables);
            this.RestoreNetworkPath.Subscribe(x =>
            {
                this.model.RestoreNetworkPath = x;
                this.UpdateForwardButtonState();
            }).AddTo(this._disposables);

            // The value is cleared only on hide; showing the area again starts with empty fields.
            this.ShouldShowInputArea.Subscribe(x =>
            {
                // ユーザー名/パスワードの入力エリアを消すとき、現在の入力値をクリアする
                // ※誤った情報がまだ残っているかもしれないと不安を煽るため
                if (!x)
                {
                    Id.Value = null;
                    Password.Value = null;
                }
            });
        }

        /// <summary>
        /// ダイアログが開いた時の処理
        /// DialogParameters:
        /// ・RestoreSourceObjectId 必須
        /// ・RestoreSourcePath 必須
        /// ・RestoreSourceObjectName 必須
        /// </summary>
        /// <param name="parameters"></param>
        public async void OnDialogOpened(IDialogParameters parameters)
        {
            // The main window's view model supplies the DialogService used by every error and
            // confirmation dialog here, and the injection model for the controller below.
            this.dataContext = Application.Current.MainWindow.DataContext as MainWindowViewModel;
            this.Title = Application.Current.MainWindow.Title;
            this.IconImage.Value = new BitmapImage(new Uri("pack://application:,,,/Resources/DeleteConfirm/imgAttention.jpg"));    // アイコン画像
            this.messageDialogController = new MessageDialogController(this.dataContext.InjectionModel);


            // Setup returns the API error as a value instead of throwing it; the token lets Back
            // cancel the load.
            ApiErrorException? apiEx = await this.model.Setup(
                this.InjectionModel,
                RestoreSourceObjectId: parameters.GetValue<string>("RestoreSourceObjectId"),
                RestoreSourcePath: parameters.GetValue<string>("RestoreSourcePath"),
                RestoreSourceObjectName: parameters.GetValue<string>("RestoreSourceObjectName"),
                cancelToken: cts.Token);
            // Back has already requested close during the await, so the method stops without
            // touching the list or the progress bar.
            if (this._currentState == DialogDisplayState.Cancelled) return;

            // Entering this state makes UpdateForwardButtonState require a selected date.
            this._currentState = DialogDisplayState.SelectRestorePoint;
            this.RestoreSourcePath.Value = this.model.RestoreSourcePath;
            // 初期化
            this.restorePoints.Clear();
            // An empty first entry; while it is selected, the date is empty and Forward stays
            // disabled.
            this.restorePoints.Add("");

            // Either an API error or zero points ends the dialog; for example, Setup with no error
            // and an empty sequence shows the no-generation message and closes with No.
            if (apiEx is not null || this.model.RestorePoints.Count() == 0)
            {
                MessagesForUsers messageID;
                // エラーログに出力し、復旧ポイント未発見のエラーを表示
                if (apiEx is not null)
                {
                    messageID = this.getRestorePointsErrLog(apiEx);
                }
                else
                {
                    messageID = MessagesForUsers.E_PROJ0600_100001__復元__復元世代なし;
                }
                this.messageDialogController.ShowDialogAndWriteLog(
                    dataContext.DialogService,
                    messageID);
                // Closing here leaves the progress bar visible, because the dialog is going away.
                this.RequestClose?.Invoke(new DialogResult(ButtonResult.No));
                return;
            }

            // 復元ポイントをダイアログ画面に表示
            foreach (var restorePoint in this.model.RestorePoints)
            {
                this.restorePoints.Add(restorePoint);
            }
            // The progress bar is hidden only on the success path.
            this.IsVisibleProgressState.Value = false;
        }

        /// <summary>
        /// RestorePointsでエラー発生時の
        /// エラー内容をログに記録
        /// 処理に応じた対応要求内容を表示するエラーIDを返却
        /// </summary>
        /// <param name="ex"></param>
        /// <returns>対応要求内容を表示するエラーID</returns>
        private MessagesForUsers getRestorePointsErrLog(ApiErrorException ex)
        {
            // Starts from the generic system error; only the branches below that assign messageID
            // change it.
            MessagesForUsers messageID = MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生;
            // Worked cases: NotFound gives the no-generation message; Conflict with
            // UploadUnexecuted gives the same; Unauthorized with any XFBSErrorCode, or a status
            // not listed, keeps the system error.
            switch (ex.StatusCode)
            {
                case HttpStatusCode.Unauthorized:
                    switch (ex.XFBSErrorCode)
                    {
                        case XFBSErrorCode.Unexpected:          // MSG_RESTORE_ERR1
                        case XFBSErrorCode.Unauthorized:        // MSG_RESTORE_ERR1
                        case XFBSErrorCode.XFBSAccessFailed:    // MSG_RESTORE_ERR1
                        case XFBSErrorCode.Timeout:             // MSG_RESTORE_ERR1
                        case XFBSErrorCode.SeriesIdNotSet:      // MSG_RESTORE_ERR1
                            break;
                    }
                    break;
                // The only status that maps to the no-generation message by itself, with no check
                // on XFBSErrorCode.
                case HttpStatusCode.NotFound:                   // MSG_RESTORE_ERR2
                    messageID = MessagesForUsers.E_PROJ0600_100001__復元__復元世代なし;
                    break;
                case HttpStatusCode.MethodNotAllowed:           // MSG_RESTORE_ERR1
                    break;
                case HttpStatusCode.Conflict:
                    switch (ex.XFBSErrorCode)
                    {
                        case XFBSErrorCode.VersionDoesNotExist: // MSG_RESTORE_ERR1
                            break;
                        case XFBSErrorCode.VersionBreakdownOccured: // MSG_RESTORE_ERR1
                            messageID = MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生;
                            break;
                        case XFBSErrorCode.TransactionFailed:       // MSG_RESTORE_ERR1
                            break;
                        // The single Conflict sub-case that maps to the no-generation message.
                        case XFBSErrorCode.UploadUnexecuted:        // MSG_RESTORE_ERR4
                            messageID = MessagesForUsers.E_PROJ0600_100001__復元__復元世代なし;
                            break;
                    }
                    break;
                case HttpStatusCode.ServiceUnavailable:         // MSG_RESTORE_ERR1
                    break;
                case HttpStatusCode.PaymentRequired:            // MSG_RESTORE_ERR1
                    break;
                case HttpStatusCode.Forbidden:                  // MSG_RESTORE_ERR1
                    break;
            }
            return messageID;
        }

        /// <summary>
        /// ダイアログが閉じた時の処理
        /// </summary>
        public void OnDialogClosed()
        {
            // DIコンテナに登録されたこのViewModelのオブジェクトを毎回リセットする。
            // これによりダイアログを開くたびに、情報を再取得できる。
            this._disposables.Dispose();

            // ネットワークドライブの存在チェック中にダイアログが閉じられた場合、GrpcServiceで実行している存在チェック処理を停止する
            NDcts.Cancel();
        }

        /// <summary>
        /// 遷移ボタンの状態を更新する
        /// </summary>
        private void UpdateForwardButtonState()
        {
            // Cancelled has no case, so in that state the button keeps its last value.
            switch (this._currentState)
            {
                case DialogDisplayState.NotInitialized:
                    this.IsForwardButtonEnabled.Value = false;
                    break;
                case DialogDisplayState.SelectRestorePoint:
                    // 1件でも復元ポイントが選択されていたら有効にする
                    this.IsForwardButtonEnabled.Value = !string.IsNullOrEmpty(this.SelectedRestoreTargetDate.Value);
                    break;
                // Directory.Exists returns false for the initial empty path, so Forward stays
                // disabled until an existing folder has been chosen.
                case DialogDisplayState.SelectRestoreDestinationFolder:
                    // 復元先フォルダのパスが存在するかをチェックして、有効/無効を切り替える
                    this.IsForwardButtonEnabled.Value = Directory.Exists(this.RestoreDestinationPath.Value);
                    break;
            }
        }

        /// <summary>
        /// ダイアログを閉じて良いか判定
        /// </summary>
        /// <returns></returns>
        public bool CanCloseDialog() => this.canCloseDialog;

        /// <summary>
        /// 遷移ボタン押下時の処理
        /// </summary>
        /// <param name="obj"></param>
        private async void OnForwardButton(object obj)
        {
            // 復元ポイント選択中なら、復元先を選ぶ画面に進める
            if (this._currentState == DialogDisplayState.SelectRestorePoint)
            {
                // A path chosen earlier is kept after Back, so re-entering this step can enable
                // Forward at once if that folder still exists.
                this._currentState = DialogDisplayState.SelectRestoreDestinationFolder;
                this.IsVisibleSelectDestinationFolder.Value = true;
                this.ForwardButtonText.Value = TEXT_FORWARD_RESTORE;
                this.UpdateForwardButtonState();
            }
            // 復元先フォルダ選択中なら、保存先フォルダのパスを親ウィンドウに通知する
            else if (this._currentState == DialogDisplayState.SelectRestoreDestinationFolder)
            {
                // 復元先のネットワークドライブの存在をチェックする。
                if (this.ShouldShowInputArea.Value)
                {
                    // Disabled during the check so that repeated clicks cannot start parallel
                    // checks.
                    this.IsForwardButtonEnabled.Value = false;

                    // Takes the first character of the root, for example "Z:\data" gives root
                    // "Z:\" and then "Z".
                    var driveLetter = new DirectoryInfo(RestoreDestinationPath.Value)
                        .Root.ToString().Substring(0, 1);

                    var grpcClient = GrpcClientSingleton.Instance.Client;
                    // A null or empty Id or Password is sent as an empty string.
                    var request = new NetworkDriveRequest
                    {
                        DriveLetter = driveLetter,
                        NetworkDrivePhysicalPath = RestoreNetworkPath.Value,
                        Id = string.IsNullOrEmpty(Id.Value) ? string.Empty : Id.Value,
                        Password = string.IsNullOrEmpty(Password.Value) ? string.Empty : Password.Value,
                    };

                    // Wi-Fiドライブを考慮して リトライ実行 ※3回
                    int maxTryCount = 3;
                    bool resultFlg = false;
                    this.IsVisibleNdAccessState.Value = true;
                    // Stops early once resultFlg is set; an exception or a response with IsSuccess
                    // false both count as a failed attempt. For example, one failure and then a
                    // success makes two calls.
                    for (int tryCount = 1; tryCount <= maxTryCount && !resultFlg; tryCount++)
                    {
                        try
                        {
                            var response = await grpcClient.CheckNetworkDrveMountableAsync(
                                request, cancellationToken: this.NDcts.Token).ResponseAsync;
                            if (response.IsSuccess)
                            { resultFlg = true; }
                        }
                        catch (RpcException ex)
                        {
                            // Cancelled comes from NDcts in OnDialogClosed; the method returns
                            // without resetting the progress bar or the button because the dialog
                            // is closing.
                            if (ex.StatusCode == StatusCode.Cancelled)
                            {
                                //キャンセル
                                return;
                            }
                            // Other RPC errors are logged, and the next attempt runs.
                            LogSingleton.Instance.Error(ex);
                        }
                        catch (Exception ex)
                        {
                            LogSingleton.Instance.Error(ex);
                        };
                    }
                    this.IsVisibleNdAccessState.Value = false;

                    // After three failed attempts, the credential error is shown and Forward is
                    // enabled again so the user can edit the credentials and retry.
                    if (!resultFlg)
                    {
                        // NW接続に失敗した場合は、エラーダイアログを表示する
                        this.messageDialogController.ShowDialogAndWriteLog(
                            dataContext.DialogService,
                            MessagesForUsers.E_COMMON_090050__ネットワークドライブのユーザ名またはパスワードが間違えている場合);
                        this.IsForwardButtonEnabled.Value = true;
                        return;
                    }

                    this.IsForwardButtonEnabled.Value = true;
                }

                // 確認ダイアログ表示
                var replyButton = this.messageDialogController.ShowDialogAndWriteLog(
                    dataContext.DialogService,
                    MessagesForUsers.W_PROJ0610_100001__復元__上書き確認);
                if (replyButton != ButtonResult.Yes)
                {
                    return;
                }

                // 復元リクエストを送信して、復元処理の開始を待つ
                this.canCloseDialog = false;
                // With canCloseDialog false, CanCloseDialog refuses to close the dialog, and
                // turning these two properties off disables all three commands while the request
                // runs.
                this.IsForwardButtonEnabled.Value = false;
                this.IsBeforeRequestRestoring.Value = false;
                try
                {
                    // Task.Run keeps the blocking RestoreFileItems call off the UI thread; the
                    // request reads the model values that the constructor subscriptions keep in
                    // sync.
                    await Task.Run(() => {
                        // 復元リクエスト実行 
                        var client = GrpcClientSingleton.Instance.Client;
                        var criteria = new RestoreInfo
                        {
                            DestFolderPath = this.model.RestoreDestinationPath,
                            SourceFolderPath = this.RestoreSourcePath.Value,
                            ObjectId = this.model.RestoreSourceObjectId,
                            ObjectName = this.model.RestoreSourceObjectName,
                            TargetDate = this.model.SelectedRestoreTargetDate,
                        };

                        // The network fields are added only while the credential area is shown;
                        // the Id and Password are added only when they are not null.
                        if (ShouldShowInputArea.Value)
                        {
                            criteria.DestNetworkFolderPath = this.model.RestoreNetworkPath;
                            criteria.NetworkDriveDriveLetter = NetworkDriveDriveLetter.Value;
                            if (Id.Value != null) criteria.DestNetworkFolderId = Id.Value;
                            if (Password.Value != null) criteria.DestNetworkFolderPassword = Password.Value;
                        }

                        // A synchronous call, so the await ends only after the server has answered
                        // or the call has thrown.
                        client.RestoreFileItems(criteria);
                    });
                }
                catch (Exception ex)
                {
                    // Any failure of the request is logged and shown as the generic system error.
                    LogSingleton.Instance.Error(ex);
                    this.messageDialogController.ShowDialogAndWriteLog(
                        dataContext.DialogService,
                        MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生);
                }
                finally
                {
                    // Runs after success and failure alike, so closing is allowed again and the
                    // dialog closes with Yes in both cases.
                    this.canCloseDialog = true;
                    // ファイル移動中は他の操作を禁止する。移動が終わってからダイアログを閉じる
                    this.RequestClose?.Invoke(new DialogResult(ButtonResult.Yes));
                }
            }
        }

        /// <summary>
        /// 戻るボタン押下時の処理
        /// </summary>
        /// <param name="obj"></param>
        private void OnBackwardButton(object obj)
        {
            // From loading or point selection, Back cancels the load and closes with No; from the
            // destination step it returns to point selection and keeps the chosen path; Cancelled
            // does nothing.
            switch (this._currentState)
            {
                case DialogDisplayState.NotInitialized:
                case DialogDisplayState.SelectRestorePoint:
                    this._currentState = DialogDisplayState.Cancelled;
                    // Cancelling lets Setup stop; when it returns, OnDialogOpened sees the
                    // Cancelled state and exits.
                    this.cts.Cancel();

                    this.RequestClose?.Invoke(new DialogResult(ButtonResult.No));
                    break;
                case DialogDisplayState.SelectRestoreDestinationFolder:
                    // The destination area is hidden but its values are kept, and Forward is
                    // re-evaluated against the selected date.
                    this._currentState = DialogDisplayState.SelectRestorePoint;
                    this.IsVisibleSelectDestinationFolder.Value = false;
                    this.ForwardButtonText.Value = TEXT_FORWARD_NEXT;
                    this.UpdateForwardButtonState();
                    break;
            }
        }

        /// <summary>
        /// フォルダ選択ボタン押下時の処理
        /// </summary>
        /// <param name="obj"></param>
        private void OnChooseDestinationFolderButton(object obj)
        {
            // フォルダ選択ダイアログの表示
            var commonOpenFileDialog = new CommonOpenFileDialog("フォルダーの選択");
            // Folder-picker mode, so FileName holds the chosen folder.
            commonOpenFileDialog.IsFolderPicker = true;
            // The owner is the window whose DataContext is this view model, or null if none
            // matches.
            var win = Application.Current.Windows.OfType<Window>()
                .Where(x => x.DataContext == this)
                .FirstOrDefault();
            if (commonOpenFileDialog.ShowDialog(win) == CommonFileDialogResult.Ok)
            {
                // Assigning the path already triggers UpdateForwardButtonState, so the branches
                // below that set Forward to false override that result.
                this.RestoreDestinationPath.Value = Path.GetFullPath(commonOpenFileDialog.FileName);

                // ネットワークパスを指定していた場合、ネットワーク情報入力エリアは非表示
                if (this.RestoreDestinationPath.Value.StartsWith(@"\\"))
                {
                    // A UNC path picked directly is rejected, and the message asks for a mapped
                    // drive; the path itself stays set.
                    this.ShouldShowInputArea.Value = false;
                    this.IsForwardButtonEnabled.Value = false;
                    this.messageDialogController.ShowDialogAndWriteLog(
                       dataContext.DialogService,
                        MessagesForUsers.E_COMMON_130001__復元__ネットワークドライブの割り当て設定なし);
                    return;
                }

                // Drive-letter extraction and DriveInfo can throw; any exception is handled by the
                // catch below as an inaccessible drive.
                try
                {
                    // 選択した復元先のフォルダパスからドライブレターを抽出
                    NetworkDriveDriveLetter.Value = new DirectoryInfo(RestoreDestinationPath.Value)
                        .Root.ToString().Substring(0, 1);

                    // ドライブレター情報から ドライブ情報を取得し、ドライブの種類を取得
                    var drive = new DriveInfo(NetworkDriveDriveLetter.Value.ToLower());
                    // The drive type decides the branch: Unknown or NoRootDirectory is an error,
                    // Network shows the credential area, and any other type hides it and leaves
                    // Forward as UpdateForwardButtonState set it.
                    var driveType = drive.DriveType;
                    if (driveType == DriveType.Unknown ||
                        driveType == DriveType.NoRootDirectory)
                    {
                        // ドライブの種類が不明の場合、メッセージ表示のみ
                        // ドライブの情報が読み取れないときも、メッセージ表示のみ
                        this.ShouldShowInputArea.Value = false;
                        this.IsForwardButtonEnabled.Value = false;
                        this.messageDialogController.ShowDialogAndWriteLog(
                            dataContext.DialogService,
                            MessagesForUsers.E_COMMON_090053__ネットワークドライブ接続__ドライブにアクセスできない);
                    }
                    else if (driveType == DriveType.Network)
                    {
                        // ドライブの種類がネットワークドライブの場合、ユーザー認証情報入力エリアを表示する

                        // ネットワークドライブパスを合わせて取得
                        RestoreNetworkPath.Value = NetworkDriveUtil.GetUniversalName(NetworkDriveDriveLetter.Value + ":" + "\\");
                        // The UNC name of the drive root, for example "Z:\"; an empty result means
                        // it could not be resolved.
                        if (string.IsNullOrEmpty(RestoreNetworkPath.Value))
                        {
                            this.ShouldShowInputArea.Value = false;
                            this.IsForwardButtonEnabled.Value = false;
                            this.messageDialogController.ShowDialogAndWriteLog(
                                dataContext.DialogService,
                                MessagesForUsers.E_COMMON_090054__ネットワークドライブ接続__ドライブのUNCパス名が取得できない);
                        }
                        else
                        {
                            // Showing the area does not change Forward, which was already
                            // evaluated when the path was assigned.
                            this.ShouldShowInputArea.Value = true;
                        }

                    }
                    else
                    {
                        // ドライブの種類情報エリアが ネットワークドライブではない場合、入力エリアを非表示
                        this.ShouldShowInputArea.Value = false;
                    }
                }
                catch (Exception ex)
                {
                    // Any failure while reading the drive hides the credential area, disables
                    // Forward, logs the exception and shows the inaccessible-drive message.
                    this.ShouldShowInputArea.Value = false;
                    this.IsForwardButtonEnabled.Value = false;
                    LogSingleton.Instance.Error(ex);
                    this.messageDialogController.ShowDialogAndWriteLog(
                            dataContext.DialogService,
                            MessagesForUsers.E_COMMON_090053__ネットワークドライブ接続__ドライブにアクセスできない);
                }
            }
        }
    }
}
