/*
 * Prism dialog view model that asks for a network drive user ID and password, checks the pair over
 * gRPC, and hands it back to the opener. OnDialogOpened must run first, because it supplies the
 * dialog service, injection model and drive details that the OK handler reads. Pressing OK runs a
 * mount check up to three times. On success the dialog closes with OK and the ID and password as
 * result parameters. On failure an error message is shown and the dialog stays open for another
 * try. Closing disposes the command subscriptions and cancels any check still pending.
 */
using Prism.Common;
using Prism.Mvvm;
using Prism.Services.Dialogs;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using System;
using System.Reactive.Disposables;
using GalmeRen.Controllers.MessageDialog;
using GalmeRen.API.Models;
using GalmeRen.Core.Const;
using GalmeRen.Controllers.Grpc;
using GalmeRen.Core.Commanders;
using Grpc.Core;
using GalmeRen.Core.Utils;

namespace GalmeRen.UserControls.NetworkDriveRestoreDialog.ViewModels
{
    public class NetworkDriveRestoreDialogViewModel : BindableBase, IDialogAware
    {
        /// <summary>
        /// Prism shows this text as the dialog window title; DialogTitle below is a separate
        /// bindable value.
        /// </summary>
        public string Title => "ネットワークドライブユーザ名/パスワード設定";

        /// <summary>
        /// ダイアログを閉じる時に発動する
        /// </summary>
        public event Action<IDialogResult>? RequestClose;

        /// <summary>
        /// Shared by every OK attempt and cancelled in OnDialogClosed, so a check still awaiting
        /// the server ends with a Cancelled RpcException once the dialog is gone.
        /// </summary>
        private readonly System.Threading.CancellationTokenSource cts = new System.Threading.CancellationTokenSource();

        /// <summary>
        /// 管理対象を入れるCompositeDisposableを作成する
        /// </summary>
        private readonly CompositeDisposable _disposables = new();

        /// <summary>
        /// ダイアログ用サービス
        /// </summary>
        private IDialogService? _dialogService = null;

        /// <summary>
        /// インジェクションモデル
        /// </summary>
        private CommonInjectionModel? _injectionModel = null;

        /// <summary>
        /// ダイアログのタイトル
        /// </summary>
        public ReactiveProperty<string> DialogTitle { get; } = new ReactiveProperty<string>();

        /// <summary>
        /// ユーザーID
        /// </summary>
        public ReactiveProperty<string> Id { get; } = new ReactiveProperty<string>();

        /// <summary>
        /// パスワード
        /// </summary>
        public ReactiveProperty<string> Password { get; } = new ReactiveProperty<string>();

        /// <summary>
        /// 復元元フォルダのフルパス
        /// </summary>
        public ReactiveProperty<string> RestoreSourceFolderFullPath { get; } = new ReactiveProperty<string>();

        /// <summary>
        /// ネットワークドライブ物理パス
        /// </summary>
        public ReactiveProperty<string?> NetworkDrivePhysicalPath { get; } = new ReactiveProperty<string?>();

        /// <summary>
        /// ネットワークドライブのドライブレター
        /// </summary>
        public ReactiveProperty<string?> NetworkDriveDriveLetter { get; } = new ReactiveProperty<string?>();

        /// <summary>
        /// 接続中の状態の表示フラグ
        /// </summary>
        public ReactivePropertySlim<bool> IsVisibleNdAccessState { get; } = new ReactivePropertySlim<bool>(false);

        /// <summary>
        /// OKボタンが押された時のイベント
        /// </summary>
        public ReactiveCommand OkCommand { get; } = new ReactiveCommand();

        /// <summary>
        /// 戻るボタンが押された時のイベント
        /// </summary>
        public ReactiveCommand BackCommand { get; } = new ReactiveCommand();

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public NetworkDriveRestoreDialogViewModel()
        {
            // Both subscriptions go into _disposables, so after OnDialogClosed disposes it the
            // buttons no longer trigger any action.
            OkCommand.Subscribe(x => _OkAction()).AddTo(_disposables);
            BackCommand.Subscribe(x => OnBackwardButton()).AddTo(_disposables);
            IsVisibleNdAccessState.Value = false;
            // The flag is disposed together with the subscriptions when the dialog closes.
            IsVisibleNdAccessState.AddTo(_disposables);
    }

        /// <summary>
        /// 現在開いているダイアログが閉じることができるかどうかを判断する
        /// </summary>
        /// <returns>閉じることができるならtrue</returns>
        public bool CanCloseDialog()
        {
            // Closing is never blocked, even while a check is running; OnDialogClosed then cancels
            // that check through cts.
            return true;
        }

        /// <summary>
        /// 現在開いているダイアログが閉じる時の処理を行う
        /// </summary>
        public void OnDialogClosed()
        {
            // subscription解除
            _disposables.Dispose();

            // キャンセル
            cts.Cancel();
        }

        /// <summary>
        /// ダイアログが開かれたときのの初期化処理
        /// </summary>
        /// <param name="parameters">パラメータ</param>
        public void OnDialogOpened(IDialogParameters parameters)
        {
            // The key strings must match the ones the opener puts in the parameters.
            _dialogService = parameters.GetValue<IDialogService>("DialogService");
            _injectionModel = parameters.GetValue<CommonInjectionModel>("InjectionModel");
            RestoreSourceFolderFullPath.Value = parameters.GetValue<string>("RestoreSourceFolderFullPath");
            NetworkDrivePhysicalPath.Value = parameters.GetValue<string>("NetworkDrivePhysicalPath");
            NetworkDriveDriveLetter.Value = parameters.GetValue<string>("NetworkDriveDriveLetter");

            // Both fields are cleared on every opening, so earlier input never carries over; the
            // view's PasswordBox handler refills Password as the user types.
            Id.Value = default!;
            Password.Value = default!;
        }

        /// <summary>
        /// OKボタンが押された時のイベント処理
        /// </summary>
        private async void _OkAction()
        {
            // Snapshot taken before any await, so the values sent and the values returned stay the
            // same even if the user edits the fields during the check.
            var id = Id.Value;
            var password = Password.Value;

            var grpcClient = GrpcClientSingleton.Instance.Client;
            // A null ID or password is sent as an empty string, while the result parameters at the
            // end carry the raw values.
            var request = new NetworkDriveRequest
            {
                DriveLetter = NetworkDriveDriveLetter.Value!,
                NetworkDrivePhysicalPath = NetworkDrivePhysicalPath.Value!,
                Id = id == null ? string.Empty : id,
                Password = password == null ? string.Empty : password,
            };

            // Example: first attempt throws and is logged, second returns IsSuccess false, third
            // succeeds; resultFlg becomes true and the loop stops. If all three fail, the loop
            // ends with resultFlg still false.
            int maxTryCount = 3;
            bool resultFlg = false;

            // Shows the connecting indicator for the whole retry loop; it is hidden again after
            // the loop.
            IsVisibleNdAccessState.Value = true;

            // ネットワークドライブ接続確認のリトライ処理
            for (int tryCount = 1; tryCount <= maxTryCount && resultFlg == false; tryCount++)
            {
                // Any failure other than cancellation is logged and the loop moves on to the next
                // attempt. A cancellation leaves the handler at once, without the message or the
                // close below.
                try
                {
                    // ネットワークドライブ接続確認処理実行
                    var response = await grpcClient.CheckNetworkDrveMountableAsync(request, cancellationToken: cts.Token);

                    // A response with IsSuccess false is not logged, but it still uses up one
                    // attempt.
                    if (response.IsSuccess == true)
                    {
                        resultFlg = true;
                    }
                }
                // キャンセル時はログ出力せずに処理を終了する
                catch (RpcException ex) when (ex.StatusCode == StatusCode.Cancelled) { return; }
                catch (RpcException ex)
                {
                    LogSingleton.Instance.Error(ex);
                }
                catch (Exception ex)
                {
                    LogSingleton.Instance.Error(ex);
                }
            }

            IsVisibleNdAccessState.Value = false;

            // Relies on OnDialogOpened having set _injectionModel and _dialogService; the dialog
            // stays open so the user can correct the input.
            if (!resultFlg)
            {
                // メッセージダイアログコントローラ
                var messageDIalogController = new MessageDialogController(_injectionModel!);

                // メッセージ：指定したネットワークドライブにアクセスできない。
                messageDIalogController.ShowDialogAndWriteLog(_dialogService!, MessagesForUsers.E_COMMON_090050__ネットワークドライブのユーザ名またはパスワードが間違えている場合);

                return;
            }

            // ID/PWの入力成功時、ID/PWを返す
            DialogParameters resultParams = new DialogParameters
            {
                { "NetworkDriveId", id },
                { "NetworkDrivePassword", password }
            };

            // Only a successful check closes the dialog with OK.
            RequestClose?.Invoke(new DialogResult(ButtonResult.OK, resultParams));
        }

        /// <summary>
        /// 戻るボタンが押された時のイベント処理
        /// </summary>
        private void OnBackwardButton()
        {
            // Cancel closes with no parameters, so the opener receives no ID or password.
            RequestClose?.Invoke(new DialogResult(ButtonResult.Cancel));
        }
    }
}
