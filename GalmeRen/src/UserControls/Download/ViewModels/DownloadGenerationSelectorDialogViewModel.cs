/*
 * Runs a two-step Prism dialog: the user first picks a backup generation for one download item,
 * then picks a local destination folder, and the dialog closes with a DownloadParams result.
 * OnDialogOpened awaits DownloadGenerationSelectorDialogModel.Setup and fills the generation list.
 * If the list is empty or an exception is thrown, it shows one mapped message and closes with No.
 * The private _currentState decides what the forward and back commands do and whether
 * UpdateForwardButtonState enables forward. Constructor subscriptions copy the selected generation
 * and destination path into the model as they change, and all of them are released together in
 * OnDialogClosed.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Media.Imaging;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using Prism.Mvvm;
using Unity;
using Prism.Services.Dialogs;
using GalmeRen.API.Models;
using GalmeRen.Controllers.Download;
using GalmeRen.Controllers.MessageDialog;
using GalmeRen.Core.Const;
using GalmeRen.Exceptions;
using GalmeRen.UserControls.Download.Models;
using GalmeRen.UserControls.MessageDialog.Models;
using GalmeRen.ViewModels;
using GalmeRen.Utils.Helpers;
using Microsoft.WindowsAPICodePack.Dialogs;

namespace GalmeRen.UserControls.Download.ViewModels
{
    public class DownloadGenerationSelectorDialogViewModel : BindableBase, IDialogAware
    {
        //画面の表示状態
        private enum DialogDisplayState
        {
            /// <summary>
            /// Holds until Setup finishes: UpdateForwardButtonState forces forward off here, and
            /// the back button cancels the whole dialog.
            /// </summary>
            NotInitialized,
            SelectDownloadGeneration,
            SelectDownloadDestinationFolder,
            /// <summary>
            /// Set when the user backs out. OnDialogOpened checks for it after the awaited Setup,
            /// so a result that arrives late does not fill a dialog that is already closing.
            /// </summary>
            Cancelled
        }
        private DialogDisplayState _currentState = DialogDisplayState.NotInitialized;

        [Dependency]
        public CommonInjectionModel InjectionModel { get; set; }

        /// <summary>
        /// Receives only IconImage through the constructor subscription; nothing else in this view
        /// model reads from it.
        /// </summary>
        MessageDialogModel _model = new MessageDialogModel();
        /// <summary>
        /// Collects every command and property subscription. Once OnDialogClosed disposes it, the
        /// commands and path/selection changes no longer reach the model.
        /// </summary>
        CompositeDisposable _disposables = new CompositeDisposable();

        public ReactiveProperty<BitmapImage> IconImage { get; } = new ReactiveProperty<BitmapImage>();
        public event Action<IDialogResult> RequestClose;

        //--ナビゲーションボタンモデル--//

        public ReactiveProperty<bool> IsForwardButtonEnabled { get; } = new ReactiveProperty<bool>(true);
        /// <summary>
        /// Turned off once the download request is handed over. Both the back command and the
        /// folder chooser take their CanExecute from it.
        /// </summary>
        public ReactiveProperty<bool> IsBeforeRequestDownloading { get; } = new ReactiveProperty<bool>(true);
        const string TEXT_FORWARD_NEXT = "次へ";
        const string TEXT_FORWARD_DOWNLOAD = "ダウンロード";

        //--ダウンロード世代の選択モデル--//

        //ダウンロード世代の一覧
        public ObservableCollection<GenerationInfo> downloadGenerations = new ObservableCollection<GenerationInfo>();

        /// <summary>
        /// Bindable wrapper over the public field. OnDialogOpened changes the existing collection
        /// in place with Clear and Add, so the view sees updates through collection notifications
        /// rather than SetProperty.
        /// </summary>
        public ObservableCollection<GenerationInfo> DownloadGenerations
        {
            get => downloadGenerations;
            set => SetProperty(ref downloadGenerations, value);
        }

        //世代選択時に使用するリソース
        public ReactivePropertySlim<string> DownloadSourcePath { get; } = new ReactivePropertySlim<string>(string.Empty);
        /// <summary>
        /// UpdateForwardButtonState reads Value.GenerationStr, so the property starts with a
        /// GenerationInfo instance rather than null.
        /// </summary>
        public ReactivePropertySlim<GenerationInfo> SelectedDownloadGeneration { get; set; } = new ReactivePropertySlim<GenerationInfo>(new GenerationInfo());

        //--ダウンロード格納先の選択モデル--//
        public ReactivePropertySlim<bool> IsVisibleSelectDestinationFolder { get; } = new ReactivePropertySlim<bool>(false);//世代選択画面
        /// <summary>
        /// Starts true so the loading view shows until OnDialogOpened has added at least one real
        /// generation.
        /// </summary>
        public ReactivePropertySlim<bool> IsVisibleProgressState { get; } = new ReactivePropertySlim<bool>(true);//取得中画面

        public ReactivePropertySlim<string> ForwardButtonText { get; } = new ReactivePropertySlim<string>();

        //格納先選択画面で使うリソース
        public ReactivePropertySlim<String> DownloadDestinationPath { get; } = new ReactivePropertySlim<String>(string.Empty);//ダウンロード格納先パス

        //--ダイアログの表示制御関連--//
        MessageDialogController messageDialogController = null;
        MainWindowViewModel dataContext = null;

        //ダイアログの表示設定
        public ReactiveCommand ForwardCommand { get; }
        public ReactiveCommand BackwardCommand { get; }
        public ReactiveCommand ChooseDestinationFolderCommand { get; }
        private readonly DownloadGenerationSelectorDialogModel model = new DownloadGenerationSelectorDialogModel();
        /// <summary>
        /// Returned by CanCloseDialog. OnForwardButton sets it false while it builds the result and
        /// back to true just before RequestClose.
        /// </summary>
        private bool canCloseDialog = true;

        public string Title { get; set; }

        /// <summary>
        /// ReactivePropertySlim pushes its current value on subscribe. DownloadDestinationPath and
        /// SelectedDownloadGeneration therefore call UpdateForwardButtonState at once while the
        /// state is still NotInitialized, which leaves forward disabled.
        /// </summary>
        public DownloadGenerationSelectorDialogViewModel() {
            IconImage
            .Subscribe(x => _model.IconImage = x)
            .AddTo(_disposables);

            // Select(x => x) passes the flag through unchanged, so IsForwardButtonEnabled alone
            // drives whether the command can execute.
            ForwardCommand = IsForwardButtonEnabled.Select(x => x).ToReactiveCommand();
            ForwardCommand
            .Subscribe(OnForwardButton)
            .AddTo(_disposables);

            BackwardCommand = IsBeforeRequestDownloading.Select(x => x).ToReactiveCommand();
            BackwardCommand
            .Subscribe(OnBackwardButton)
            .AddTo(_disposables);

            ChooseDestinationFolderCommand = IsBeforeRequestDownloading.Select(x => x).ToReactiveCommand();
            ChooseDestinationFolderCommand
            .Subscribe(OnChooseDestinationFolderButton)
            .AddTo(_disposables);


            IsVisibleSelectDestinationFolder.Value = false;
            IsVisibleSelectDestinationFolder.AddTo(_disposables);

            IsVisibleProgressState.Value = true;
            IsVisibleProgressState.AddTo(_disposables);

            ForwardButtonText.Value = TEXT_FORWARD_NEXT;
            ForwardButtonText.AddTo(_disposables);

            // Copies each destination path change into DownloadItem.ParentPath, skipping the copy
            // while Setup has not yet supplied an item, then re-checks the forward button.
            DownloadDestinationPath
                .Subscribe(x => {
                    if (this.model.DownloadItem != null)
                    {
                        this.model.DownloadItem.ParentPath = x;
                    }

                    UpdateForwardButtonState();
                })
                .AddTo(_disposables);

            // Writes the choice into model.SelectedGeneration, which OnForwardButton later reads
            // for the result's Generation.
            SelectedDownloadGeneration
                .Subscribe(x => {
                    this.model.SelectedGeneration = x;

                    UpdateForwardButtonState();
                })
                .AddTo(_disposables);
        }

        /// <summary>
        /// Reads the DownloadItem, DownloadSourcePath and DownloadSourceIsOnline parameters. Only a
        /// non-empty generation list, or an earlier cancel, leaves without the message and No
        /// result at the end.
        /// </summary>
        public async void OnDialogOpened(IDialogParameters parameters)
        {
            dataContext = Application.Current.MainWindow.DataContext as MainWindowViewModel;
            Title = Application.Current.MainWindow.Title;
            IconImage.Value = new BitmapImage(new Uri("pack://application:,,,/Resources/DeleteConfirm/imgAttention.jpg"));
            // Built from the main window view model's InjectionModel, not from the injected
            // property, and reuses that window's DialogService below.
            messageDialogController = new MessageDialogController(dataContext.InjectionModel);

            bool isOnline = parameters.GetValue<bool>("DownloadSourceIsOnline");

            MessagesForUsers ret;
            try
            {
                await model.Setup(InjectionModel, parameters.GetValue<DownloadItem>("DownloadItem"), parameters.GetValue<string>("DownloadSourcePath"),isOnline);

                // The back button can set Cancelled while Setup is still awaited; returning here
                // skips both filling the list and the error message.
                if (_currentState == DialogDisplayState.Cancelled) return;
                _currentState = DialogDisplayState.SelectDownloadGeneration;

                DownloadSourcePath.Value = model.DownloadSourcePath;
                // The list is cleared and then seeded with a blank first entry. Choosing that
                // entry gives an empty GenerationStr, which keeps forward disabled.
                downloadGenerations.Clear();
                //初期値
                downloadGenerations.Add(new GenerationInfo()
                {
                    DispStr = string.Empty,
                    GenerationStr = string.Empty,
                });
                // An empty list of download points falls through to E_PROJ0600_100001 and closes the dialog
                // with No.
                if (model.DownloadPoints.Count() != 0)
                {
                    foreach (var dlPoint in model.DownloadPoints)
                    {
                        downloadGenerations.Add(dlPoint);
                    }

                    //閲覧用バックアップ選択画面へ移行
                    IsVisibleProgressState.Value = false;

                    // Leaves the dialog open on the generation step without showing a message.
                    return;
                }

                ret = MessagesForUsers.E_PROJ0600_100001__復元__復元世代なし;
            }
            catch (Exception ex)
            {
                // Any exception that is not an ApiErrorException is reported as E_COMMON_090000.
                ret = MessagesForUsers.E_COMMON_090000__通信失敗エラー__通信エラーが発生;
                if (ex is ApiErrorException)
                {
                    // ApiErrorException is mapped by status code and error code; pairs not listed
                    // in the table also end up as E_COMMON_090000.
                    ret = getDownloadPointsErrLog((ApiErrorException)ex, isOnline);
                }
            }

            // Reached for both an empty list and a caught exception: the message is shown and
            // logged first, then the dialog closes with No.
            messageDialogController.ShowDialogAndWriteLog(dataContext.DialogService, ret);
            RequestClose?.Invoke(new DialogResult(ButtonResult.No));
        }

        //ログ出力対応表
        private MessagesForUsers getDownloadPointsErrLog(ApiErrorException ex, bool isOnline)
        {
            // E_COMMON_090000 is the default, so unlisted status codes and unlisted error codes under a
            // listed status all give E_COMMON_090000.
            MessagesForUsers ret = MessagesForUsers.E_COMMON_090000__通信失敗エラー__通信エラーが発生;
            switch (ex.StatusCode)
            {
                case HttpStatusCode.Unauthorized:
                    // Every listed 401 code sets the same value as the default, so any 401 yields
                    // E_COMMON_090000.
                    switch (ex.XFBSErrorCode)
                    {
                        case XFBSErrorCode.AccessTokenInvalid:
                        case XFBSErrorCode.AccessTokenTimeout:
                        case XFBSErrorCode.InvalidToken:
                        case XFBSErrorCode.InvalidPathOrToken:
                        case XFBSErrorCode.TokenValuePairFormatInvalid:
                            ret = MessagesForUsers.E_COMMON_090000__通信失敗エラー__通信エラーが発生;//接続エラー
                            break;
                    }
                    break;
                case HttpStatusCode.NotFound:
                    // Example: a 404 while online gives E_COMMON_090007, and the same 404 offline
                    // gives E_PROJ0600_100001.
                    if (isOnline)
                    {
                        ret = MessagesForUsers.E_COMMON_090007__ファイル操作エラー__存在しないフォルダおよびファイルが指定;//VPNの格納先に対象のボリュームがありません。	
                    }
                    else
                    {
                        ret = MessagesForUsers.E_PROJ0600_100001__復元__復元世代なし;//Indexが存在しない
                    }
                    break;
                case HttpStatusCode.MethodNotAllowed:
                    ret = MessagesForUsers.E_COMMON_090000__通信失敗エラー__通信エラーが発生;
                    break;
                // Example: AlreadyCopyProcessExists gives E_PROJ0000_110036, and both
                // AllHostsNotReleased and ArpFailed give ER118. A 409 code not listed keeps the
                // default.
                case HttpStatusCode.Conflict:
                    switch (ex.XFBSErrorCode)
                    {
                        case XFBSErrorCode.FqdnSessionIdInvalid:
                            ret = MessagesForUsers.E_COMMON_090000__通信失敗エラー__通信エラーが発生;
                            break;
                        case XFBSErrorCode.AlreadyCopyProcessExists:
                            ret = MessagesForUsers.E_PROJ0000_110036__同時操作__複数実行中;
                            break;
                        case XFBSErrorCode.UserGroupNotFound:
                            ret = MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生;
                            break;
                        case XFBSErrorCode.RestoreIPRestrictAllHostsNotReleased:
                        case XFBSErrorCode.RestoreIPRestrictOtherHostsAccessed:     // NOTE: メッセージは「許可されているホスト以外からのアクセスがありました」
                            ret = MessagesForUsers.ER118;
                            break;
                        case XFBSErrorCode.RestoreIPRestrictUnsetValue:
                            ret = MessagesForUsers.ER120;
                            break;
                        case XFBSErrorCode.RestoreIPRestrictTooManyEntries:
                            ret = MessagesForUsers.ER121;
                            break;
                        case XFBSErrorCode.RestoreIPRestrictArpFailed:              // NOTE: メッセージは「ARPプロトコルが失敗しました」
                            ret = MessagesForUsers.ER118;
                            break;
                        case XFBSErrorCode.UserGroupNotEmpty:
                            ret = MessagesForUsers.E_COMMON_090000__通信失敗エラー__通信エラーが発生;
                            break;
                    }
                    break;
                case HttpStatusCode.ServiceUnavailable:
                    ret = MessagesForUsers.E_COMMON_090000__通信失敗エラー__通信エラーが発生;//接続エラー
                    break;
                // 402 and 403 keep the E_COMMON_090000 default.
                case HttpStatusCode.PaymentRequired:
                case HttpStatusCode.Forbidden:
                    //ログ出力処理無し
                    break;
            }
            return ret;
        }

        /// <summary>
        /// Only the subscription container is disposed; the reactive properties stay readable by
        /// the view.
        /// </summary>
        public void OnDialogClosed()
        {
            _disposables.Dispose();
        }

        //世代・格納先の入力チェックによる「次へ」ボタンの制御
        private void UpdateForwardButtonState()
        {
            // Cancelled has no case, so the button keeps whatever value it last had.
            switch (_currentState)
            {
                case DialogDisplayState.NotInitialized:
                    this.IsForwardButtonEnabled.Value = false;
                    break;
                case DialogDisplayState.SelectDownloadGeneration:
                    // Example: picking the blank first entry gives an empty GenerationStr, so
                    // forward turns off.
                    this.IsForwardButtonEnabled.Value = !string.IsNullOrEmpty(this.SelectedDownloadGeneration.Value.GenerationStr);
                    break;

                case DialogDisplayState.SelectDownloadDestinationFolder:
                    // Checks Directory.Exists only when the path or the state changes. A folder
                    // deleted later on disk leaves the button enabled until the next check.
                    this.IsForwardButtonEnabled.Value = System.IO.Directory.Exists(this.DownloadDestinationPath.Value);
                    break;
            }
        }

        public bool CanCloseDialog() => this.canCloseDialog;

        //「次へ」ボタン挙動
        private async void OnForwardButton(object obj)
        {
            // The first press moves from generation selection to destination selection; the second
            // press confirms any overwrite and closes with the result.
            if (_currentState == DialogDisplayState.SelectDownloadGeneration)
            {
                _currentState = DialogDisplayState.SelectDownloadDestinationFolder;

                //ダウンロード格納先選択状態へ遷移
                IsVisibleSelectDestinationFolder.Value = true;
                ForwardButtonText.Value = TEXT_FORWARD_DOWNLOAD;

                // Re-evaluated because the enable rule switches from the generation check to the
                // folder-existence check.
                this.UpdateForwardButtonState();
            }
            else if (_currentState == DialogDisplayState.SelectDownloadDestinationFolder)
            {
                // Per-account "don't show next time" setting for the download overwrite warning;
                // when it is set, the confirmation is skipped.
                var checkboxHelper = new CheckBoxMessageDialogHelper(DontShowNextTime.Download, MessagesForUsers.W_PROJ0800_110001__ダウンロード__上書き確認, this.InjectionModel.AccountId);
                if (!checkboxHelper.DontShowNextTime)
                {
                    var buttonResult = ButtonResult.None;
                    // buttonResult stays None unless the callback sets it before ShowDialog
                    // returns. Any result other than Yes keeps the dialog open on the destination
                    // step.
                    checkboxHelper.ShowDialog(dataContext.DialogService, (ret) =>
                    {
                        buttonResult = ret.Result;
                    });

                    if (buttonResult != ButtonResult.Yes)
                    {
                        return; // ダイアログを閉じずに中断
                    }
                }

                // ダイアログを閉じても大丈夫になったらCloseする
                this.canCloseDialog = false;

                //ダウンロードダイアログへ容量制御とダウンロード準備を渡す
                this.IsForwardButtonEnabled.Value = false;
                // Disables back and folder selection so the request being handed over can no
                // longer be changed.
                this.IsBeforeRequestDownloading.Value = false;
                var result = new DialogResult(ButtonResult.Yes);
                // Carries a single DownloadItem whose ParentPath was already set from
                // DownloadDestinationPath by the constructor subscription.
                result.Parameters.Add("DownloadParams", new DownloadParams()
                {
                    IsOnline = model.DownloadSourceIsOnline,
                    IsAdmin = InjectionModel.IsAdmin,
                    Generation = model.SelectedGeneration.GenerationStr,
                    DownloadItems = new DownloadItem[]
                        {
                            this.model.DownloadItem
                        }
                });
                this.canCloseDialog = true;
                RequestClose?.Invoke(result);
            }

        }

        //「前へ」ボタン挙動
        private void OnBackwardButton(object obj)
        {
            // Before loading finishes or on the first step, back closes the dialog with No. On the
            // destination step it returns to generation selection and keeps the chosen path.
            switch (_currentState)
            {
                case DialogDisplayState.NotInitialized:
                case DialogDisplayState.SelectDownloadGeneration:
                    //一つ前の画面に戻る
                    this._currentState = DialogDisplayState.Cancelled;
                    RequestClose?.Invoke(new DialogResult(ButtonResult.No));
                    break;

                case DialogDisplayState.SelectDownloadDestinationFolder:
                    _currentState = DialogDisplayState.SelectDownloadGeneration;
                    IsVisibleSelectDestinationFolder.Value = false;
                    ForwardButtonText.Value = TEXT_FORWARD_NEXT;

                    this.UpdateForwardButtonState();
                    break;
            }
        }

        //格納先フォルダ選択ダイアログ
        private void OnChooseDestinationFolderButton(object obj)
        {
            CommonOpenFileDialog dialog = new CommonOpenFileDialog("フォルダーの選択");
            dialog.IsFolderPicker = true;
            // Finds the window that hosts this view model to own the folder picker; FirstOrDefault
            // gives null when no window matches.
            var window = Application.Current.Windows.OfType<Window>().Where(x => x.DataContext == this).FirstOrDefault();
            if (dialog.ShowDialog(window) == CommonFileDialogResult.Ok)
            {
                // The normalized full path is what triggers the destination subscription and
                // becomes ParentPath.
                string localPath = System.IO.Path.GetFullPath(dialog.FileName);
                this.DownloadDestinationPath.Value = localPath;
            }
        }
    }
}
