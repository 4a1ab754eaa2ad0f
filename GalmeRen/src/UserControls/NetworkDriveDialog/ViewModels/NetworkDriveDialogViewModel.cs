/*
 * Asks for a network drive user name and password and verifies them before closing. OnDialogOpened
 * must run first: it takes the dialog service, backup source model and injection model from the
 * parameters and clears the inputs. OK sends the entered credentials, the drive letter and the
 * physical path over gRPC, trying up to three times until the check succeeds. On success the
 * dialog closes with OK and returns the credentials under "NetworkDriveId" and
 * "NetworkDrivePassword"; otherwise an error dialog is shown and this dialog stays open. Skip
 * closes with Abort, and closing disposes the subscriptions and cancels any pending check.
 */
using System;
using System.Reactive.Disposables;
using System.Threading;
using Prism.Mvvm;
using Prism.Events;
using Prism.Services.Dialogs;
using Prism.Regions;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;

using GalmeRen.API.Models;
using GalmeRen.Controllers.Grpc;
using GalmeRen.Core.Commanders;
using GalmeRen.Core.Models;
using GalmeRen.Core.Repositories;
using GalmeRen.Core.Utils;
using GalmeRen.Controllers.MessageDialog;
using CoreConst = GalmeRen.Core.Const;
using AutoBackupCommander = GalmeRen.Core.Commanders.AutoBackupCommander;

namespace GalmeRen.UserControls.NetworkDriveDialog.ViewModels
{
    /// <summary>
    /// ネットワークドライブ ユーザー名/パスワード設定のViewModelです
    /// </summary>
    public class NetworkDriveDialogViewModel : BindableBase, IDialogAware
    {
        #region [イベント定義]

        // ウインドウを閉じる際に発火させるイベント。
        public event Action<IDialogResult> RequestClose;

        #endregion

        #region [プロパティ定義]

        /// <summary>
        /// ダイアログタイトル
        /// </summary>
        public string Title
        {
            // The window title is fixed text. The DialogTitle reactive property is separate from
            // it.
            get => "ネットワークドライブユーザ名/パスワード設定";
        }

        /// <summary>
        /// ダイアログのタイトルテキスト
        /// </summary>
        public ReactiveProperty<string> DialogTitle { get; } = new ReactiveProperty<string>();

        /// <summary>
        /// ユーザー名
        /// </summary>
        public ReactiveProperty<string> Id { get; } = new ReactiveProperty<string>();

        /// <summary>
        /// パスワード
        /// </summary>
        public ReactiveProperty<string> Password { get; } = new ReactiveProperty<string>();

        /// <summary>
        /// ネットワークドライブの設定対象フォルダフルパス
        /// </summary>
        public ReactiveProperty<string> BackupSourceFolderFullPath { get; } = new ReactiveProperty<string>();

        /// <summary>
        /// ネットワークドライブの物理パス
        /// </summary>
        public ReactiveProperty<string> NetworkDrivePhysicalPath { get; } = new ReactiveProperty<string>();

        /// <summary>
        /// ネットワークドライブアクセス状態表示
        /// </summary>
        public ReactivePropertySlim<bool> IsVisibleNdAccessState { get; } = new ReactivePropertySlim<bool>(false);

        /// <summary>
        /// キャンセルトークンソース
        /// </summary>
        private readonly CancellationTokenSource cts = new CancellationTokenSource();

        #endregion

        #region [コマンド定義]

        /// <summary>
        /// OK押下イベント
        /// </summary>
        public ReactiveCommand OkCommand { get; } = new ReactiveCommand();

        /// <summary>
        /// スキップ押下イベント
        /// </summary>
        public ReactiveCommand SkipCommand { get; } = new ReactiveCommand();

        #endregion

        /// <summary>
        /// システム内変数: すべての購読解除用
        /// </summary>
        private CompositeDisposable _disposables = new CompositeDisposable();

        /// <summary>
        /// システム内変数: ダイアログサービス
        /// </summary>
        private IDialogService _dialogService = null;
        /// <summary>
        /// システム内変数: 共通注入モデル
        /// </summary>
        CommonInjectionModel _injectionModel = null;
        /// <summary>
        /// システム内変数: バックアップ元モデル
        /// </summary>
        BackupSourceModel _backupSourceModel = null;

        /// <summary>
        /// システム内メソッド: コンストラクタ
        /// </summary>
        public NetworkDriveDialogViewModel()
        {
            // _OkAction is async void, so the command returns as soon as the first await is
            // reached, before the check finishes.
            OkCommand.Subscribe(x => _OkAction()).AddTo(_disposables);

            SkipCommand.Subscribe(x =>
            {
                // Abort distinguishes a skip from a verified OK result.
                RequestClose?.Invoke(new DialogResult(ButtonResult.Abort));
            }).AddTo(_disposables);

            // ネットワークドライブアクセス表示状態を非表示にする
            IsVisibleNdAccessState.Value = false;
            // Adding the property to _disposables ties its lifetime to the dialog, so it is
            // disposed together with the subscriptions in OnDialogClosed.
            IsVisibleNdAccessState.AddTo(_disposables);
        }

        #region [Prism, IDialogAwareインターフェイスからのメソッド]

        public bool CanCloseDialog()
        {
            return true;
        }

        public void OnDialogClosed()
        {
            // Subscriptions are disposed first and the token is cancelled second. An in-flight
            // check then ends with StatusCode.Cancelled, and _OkAction responds by returning
            // without touching the disposed properties or raising RequestClose.
            _disposables.Dispose();

            // キャンセル
            cts.Cancel();
        }

        public void OnDialogOpened(IDialogParameters parameters)
        {
            // 渡されたデータを表示する
            _dialogService = parameters.GetValue<IDialogService>("DialogService");              // ダイアログサービス
            // The backup source model is kept for _OkAction, which reads its drive letter and
            // physical path.
            _backupSourceModel = parameters.GetValue<BackupSourceModel>("BackupSourceModel");   // バックアップ元モデル
            _injectionModel = parameters.GetValue<CommonInjectionModel>("InjectionModel");      // 共通注入モデル

            BackupSourceFolderFullPath.Value = _backupSourceModel.BackupSourceFolderFullPath;   // バックアップ元フルパス
            NetworkDrivePhysicalPath.Value = _backupSourceModel.NetworkDrivePhysicalPath;       // ネットワークドライブ物理パス

            // ID/PWを初期化する
            Id.Value = null;
            // The credentials are cleared on every open, so a reopened dialog always starts blank.
            Password.Value = null;
        }
        #endregion

        /// <summary>
        /// システム内メソッド: OKボタン押下処理（ネットワークドライブアクセスチェック）
        /// </summary>
        private async void _OkAction()
        {
            // ネットワークドライブ認証情報をクライアントへ設定
            var id = Id.Value;
            // Both values are captured before any await, so the request and the returned
            // parameters use the same snapshot even if the fields are edited during the check.
            var password = Password.Value;

            var grpcClient = GrpcClientSingleton.Instance.Client;
            // Null inputs are sent as empty strings, because protobuf-generated string setters
            // reject null.
            var request = new NetworkDriveRequest
            {
                DriveLetter = _backupSourceModel.NetworkDriveDriveLetter,
                NetworkDrivePhysicalPath = _backupSourceModel.NetworkDrivePhysicalPath,
                Id = id == null ? string.Empty : id,
                Password = password == null ? string.Empty : password,
            };

            // ネットワークドライブアクセスチェック結果フラグ
            int maxTryCount = 3;
            // For example, if the first attempt returns IsSuccess false and the second succeeds,
            // resultFlg becomes true and the loop stops after two calls. Attempts follow each
            // other with no delay.
            bool resultFlg = false;

            // ネットワークアクセス状態を表示する
            IsVisibleNdAccessState.Value = true;

            // 最大３回アクセスを実行する
            for (int tryCount = 1; tryCount <= maxTryCount && resultFlg == false; tryCount++)
            {
                // Each failure counts as one of the three attempts, whether the response reports
                // IsSuccess false or the call throws.
                try
                {
                    // ネットワークドライブアクセスチェックを行う
                    IsSuccessResult response = await grpcClient.CheckNetworkDrveMountableAsync(request, null, null, cts.Token);

                    // 成功だった場合、ループからぬける
                    if (response.IsSuccess)
                    {
                        resultFlg = true;
                    }
                }
                catch (global::Grpc.Core.RpcException rpcEx)
                {
                    // A cancelled call returns at once. The access indicator stays visible and no
                    // error dialog is shown.
                    if (rpcEx.StatusCode == global::Grpc.Core.StatusCode.Cancelled)
                    {
                        // 接続中止（一部Windowsで本処理に入る模様）
                        return;
                    }
                    LogSingleton.Instance.Error(rpcEx);
                }
                catch (Exception ex)
                {
                    // Any other exception is logged, and the loop moves on to the next attempt.
                    LogSingleton.Instance.Error(ex);
                }
            }

            // ネットワークアクセス状態を非表示にする
            IsVisibleNdAccessState.Value = false;

            // 成功しなかった場合
            if (resultFlg == false)
            {
                // エラー: ネットワークドライブ 接続エラー
                var messageDIalogController = new MessageDialogController(_injectionModel);
                // This is reached only after all three attempts fail. The dialog stays open, so
                // the user can correct the input and press OK again.
                messageDIalogController.ShowDialogAndWriteLog(_dialogService, CoreConst.MessagesForUsers.E_COMMON_090050__ネットワークドライブのユーザ名またはパスワードが間違えている場合);
                return;
            }

            // ネットワークドライブクレデンシャル情報
            var resultParams = new DialogParameters();
            {
                // The raw inputs are returned here and may be null, unlike the request, which
                // received empty strings in their place.
                resultParams.Add("NetworkDriveId", id);
                resultParams.Add("NetworkDrivePassword", password);
            }
            RequestClose?.Invoke(new DialogResult(ButtonResult.OK, resultParams));
        }
    }
}
