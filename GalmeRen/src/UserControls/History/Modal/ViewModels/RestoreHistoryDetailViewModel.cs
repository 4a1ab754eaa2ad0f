/*
 * Backs a Prism view that shows one restore history entry, received as the navigation parameter
 * "HistoryDetail". OnNavigatedTo copies the entry's fields into reactive properties, works out
 * failed and not-run counts from the count strings, and picks which panels and buttons are
 * visible. The commands hand control back through ModalDelegateModel, copy the entry's error CSV
 * to a folder the user picks, or start a user retry. A retry reads its source details from the
 * error CSV, asks for a destination folder, with credentials for a mapped network drive, confirms
 * overwrite and sends a gRPC request on a worker thread. The retry action relies on dataContext
 * and messageDialogController, which OnNavigatedTo sets.
 */
using Prism.Services.Dialogs;
using Reactive.Bindings;
using GalmeRen.Core.Commanders;
using GalmeRen.Core.Utils;
using GalmeRen.UserControls.History.Models;
using FAzConst = GalmeRen.Core.Const;
using Prism.Common;
using Prism.Mvvm;
using Prism.Regions;
using System;
using System.IO;
using System.Reactive.Linq;
using System.Threading.Tasks;
using System.Windows;
using GalmeRen.ViewModels;
using Prism.Ioc;
using Unity;
using GalmeRen.Controllers.MessageDialog;
using GalmeRen.Controllers.ExclusiveFunction;
using GalmeRen.Controllers.Grpc;
using Grpc.Core;
using GalmeRen.API.Models;
using GalmeRen.Core.Repositories;
using GalmeRen.Core.Const;
using GalmeRen.Models;
using GalmeRen.Controllers.NetworkDriveRestoreDialog;
using System.Diagnostics;
using Microsoft.WindowsAPICodePack.Dialogs;

namespace GalmeRen.UserControls.History.Modal.ViewModels
{
    /// <summary>
    /// INavigationAware lets region navigation deliver the history entry; Dispose releases the
    /// reactive members bound by the view.
    /// </summary>
    public class RestoreHistoryDetailViewModel : BindableBase, IDisposable, INavigationAware
    {
        /// <summary>
        /// ContainerExtensionを使用してResolve時にDIが行われる(Unity)
        /// </summary>
        [Dependency]
        public ModalDelegateModel ModalDelegateModel { get; set; }

        /// <summary>
        /// Unity sets these [Dependency] properties after the constructor runs, so the constructor
        /// cannot use them; InjectionModel is handed to every dialog controller created here.
        /// </summary>
        [Dependency]
        public CommonInjectionModel InjectionModel { get; set; }

        /// <summary>
        /// Some messages go through this injected service and others through
        /// dataContext.DialogService from the main window.
        /// </summary>
        [Dependency]
        public IDialogService DialogService { get; set; }

        /// <summary>
        /// Getter-only, so the constructor can replace this instance with one whose CanExecute
        /// follows IsBeforeButtonEnabled.
        /// </summary>
        public ReactiveCommand OnClickBackButtonCommand { get; } = new ReactiveCommand();

        /// <summary>
        /// Both are replaced in the constructor by commands gated on
        /// IsOutputErrCsvFiledButtonEnabled and IsUserRetryButtonEnabled.
        /// </summary>
        public ReactiveCommand OnClickOutputErrorCsvButtonCommand { get; } = new ReactiveCommand();
        public ReactiveCommand OnClickUserRetryButtonCommand { get; } = new ReactiveCommand();

        /// <summary>
        /// Shown as "No. " followed by the entry id with newlines removed.
        /// </summary>
        public ReactiveProperty<string> Id { get; set; } = new ReactiveProperty<string>();

        public ReactiveProperty<string> Status { get; set; } = new ReactiveProperty<string>();

        public ReactiveProperty<string> BeginTime { get; set; } = new ReactiveProperty<string>();

        public ReactiveProperty<string> EndTime { get; set; } = new ReactiveProperty<string>();

        public ReactiveProperty<string> SrcPath { get; set; } = new ReactiveProperty<string>();

        public ReactiveProperty<string> DstPath { get; set; } = new ReactiveProperty<string>();

        /// <summary>
        /// Counts are kept as text for display; the total and succeeded counts come straight from
        /// the entry.
        /// </summary>
        public ReactiveProperty<string> RestoreTotalCount { get; set; } = new ReactiveProperty<string>();
        public ReactiveProperty<string> CompletedCount { get; set; } = new ReactiveProperty<string>();

        /// <summary>
        /// IncompletedCount shows the failed count and UndoneCount shows total minus succeeded
        /// minus failed; both stay empty when a count fails to parse.
        /// </summary>
        public ReactiveProperty<string> IncompletedCount { get; set; } = new ReactiveProperty<string>();
        public ReactiveProperty<string> UndoneCount { get; set; } = new ReactiveProperty<string>();

        /// <summary>
        /// OnNavigatedTo sets these flags according to the entry's status and counts.
        /// </summary>
        public ReactiveProperty<bool> IsVisibleOutputErrorCsv { get; set; } = new ReactiveProperty<bool>();
        public ReactiveProperty<bool> IsVisibleRetry { get; set; } = new ReactiveProperty<bool>();
        public ReactiveProperty<bool> IsStatusTextColorChange { get; set; } = new ReactiveProperty<bool>();
        public ReactiveProperty<bool> IsIncompletedStatus { get; set; } = new ReactiveProperty<bool>();
        public ReactiveProperty<bool> IsUndoneStatus { get; set; } = new ReactiveProperty<bool>();

        /// <summary>
        /// Toggled by OnClickUndoneNoticeTextCommand and reset to false on every navigation.
        /// </summary>
        public ReactiveProperty<bool> IsUndoneNoticeStatus { get; set; } = new ReactiveProperty<bool>();
        /// <summary>
        /// These start true and are cleared while the retry request runs, which disables the retry,
        /// back and CSV export commands until the finally block restores them.
        /// </summary>
        public ReactiveProperty<bool> IsUserRetryButtonEnabled { get; } = new ReactiveProperty<bool>(true);
        public ReactiveProperty<bool> IsBeforeButtonEnabled { get; } = new ReactiveProperty<bool>(true);
        public ReactiveProperty<bool> IsOutputErrCsvFiledButtonEnabled { get; } = new ReactiveProperty<bool>(true);

        public ReactiveCommand OnClickUndoneNoticeTextCommand { get; } = new ReactiveCommand();
        /// <summary>
        /// Replaced by the navigation parameter; the `as` cast yields null if the parameter is
        /// missing or of another type.
        /// </summary>
        DataGridRestoreHistoryModel _historyModel = new DataGridRestoreHistoryModel();
        /// <summary>
        /// Both are set in OnNavigatedTo; dataContext stays null unless the main window's
        /// DataContext is a MainWindowViewModel.
        /// </summary>
        private MessageDialogController messageDialogController = null;
        private MainWindowViewModel dataContext = null;
        /// <summary>
        /// Failed file count from the entry, reused as TotalFileCount in the retry request; reset
        /// to 0 on each navigation.
        /// </summary>
        private long failedFileCnt = 0;
        /// <summary>
        /// ToReactiveCommand over each enable flag makes the command's CanExecute follow that flag;
        /// Select(x =&gt; x == true) passes the value through unchanged.
        /// </summary>
        public RestoreHistoryDetailViewModel()
        {
            OnClickBackButtonCommand = IsBeforeButtonEnabled.Select(x => x == true).ToReactiveCommand();
            OnClickBackButtonCommand.Subscribe(_OnClickBackButtonAction);

            OnClickUserRetryButtonCommand = IsUserRetryButtonEnabled.Select(x => x == true).ToReactiveCommand();
            OnClickUserRetryButtonCommand.Subscribe(_OnClickUserRetryButtonAction);

            OnClickOutputErrorCsvButtonCommand = IsOutputErrCsvFiledButtonEnabled.Select(x => x == true).ToReactiveCommand();
            OnClickOutputErrorCsvButtonCommand.Subscribe(_OnClickOutputErrorCsvButtonAction);


            // This command has no CanExecute condition, so the notice can always be toggled.
            OnClickUndoneNoticeTextCommand = new ReactiveCommand();
            OnClickUndoneNoticeTextCommand.Subscribe(_OnClickUndoneNoticeButtonAction);

        }
        /// <summary>
        /// Prism reuses this instance on every navigation (see IsNavigationTarget), so each value
        /// shown here is set again and never carried over.
        /// </summary>
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            // 履歴情報とって設定しないとダメ
            _historyModel = navigationContext.Parameters["HistoryDetail"] as DataGridRestoreHistoryModel;
            // Newlines are removed so the id and status appear on one line.
            Id.Value = "No. " + _historyModel.Id.Replace("\n", "");
            Status.Value = _historyModel.StatusForView.Replace("\n", "");
            BeginTime.Value = _historyModel.BeginTime;
            EndTime.Value = _historyModel.EndTime;
            SrcPath.Value = _historyModel.SrcPath;
            DstPath.Value = _historyModel.DstPath;
            RestoreTotalCount.Value = _historyModel.TotalFileCount;
            CompletedCount.Value = _historyModel.SucceededFileCount;
            // Cleared first so that a parse failure below leaves these blank instead of showing
            // values from a previous entry.
            IncompletedCount.Value = string.Empty;
            UndoneCount.Value = string.Empty;

            #region ... 不完全用と未実行用の逆算 ...
            // IsNonStatusDetail becomes true only when all three counts parse and the status is
            // NoErrors.
            bool IsNonStatusDetail = false;
            bool CanUserRetry = _historyModel.CanUserRetry;
            long TotalFileCount = 0;
            long UndoneFileCount = 0;
            failedFileCnt = 0;
            try
            {
                // long.Parse throws on null, non-numeric or out-of-range text, and the catch below
                // handles it; the total is parsed last, so any failure leaves TotalFileCount at 0.
                long SucceededFileCount = long.Parse(_historyModel.SucceededFileCount);
                failedFileCnt = long.Parse(_historyModel.FailedFileCount);
                TotalFileCount = long.Parse(_historyModel.TotalFileCount);
                // Example: total 10, succeeded 6, failed 3 gives 1 not-run file; counts larger
                // than the total make this negative.
                UndoneFileCount = TotalFileCount - SucceededFileCount - failedFileCnt;
                IncompletedCount.Value = failedFileCnt.ToString();
                UndoneCount.Value = UndoneFileCount.ToString();
                IsNonStatusDetail = _historyModel.Status == RestoreResultStatus.NoErrors;
            }
            catch
            {
                // Any parse failure makes the entry count as abnormal, and with TotalFileCount
                // still 0 it falls into the hide-everything branch below.
                IsNonStatusDetail = false;
            }
            #endregion

            // ... 非表示設定 ...
            // 復元結果：正常時
            if (IsNonStatusDetail == true)
            {
                // 復元結果欄の文字色をデフォルトの状態にする
                IsStatusTextColorChange.Value = false;
                // 不完全欄を非表示にする
                IsIncompletedStatus.Value = false;
                // 未実行欄を非表示にする
                IsUndoneStatus.Value = false;
                // ユーザーリトライボタンを非表示にする
                IsVisibleRetry.Value = false;
                // エラーログ出力ボタンを非表示にする
                IsVisibleOutputErrorCsv.Value = false;
            }
            else
            {
                // Every abnormal result highlights the status text; the branches below decide
                // which panels and buttons appear.
                IsStatusTextColorChange.Value = true;
                // 復元結果＝異常の場合
                if (TotalFileCount == 0)
                {
                    // A total of zero, whether recorded or left by a parse failure, hides both
                    // count panels and both buttons.
                    IsIncompletedStatus.Value = false;
                    IsUndoneStatus.Value = false;
                    IsVisibleRetry.Value = false;
                    IsVisibleOutputErrorCsv.Value = false;
                }
                else if (UndoneFileCount > 0)
                {
                    // Example: total 10, succeeded 6, failed 3 leaves 1 not run, so both panels
                    // show and export is offered; retry stays hidden whenever files were not run.
                    IsIncompletedStatus.Value = true;
                    IsUndoneStatus.Value = true;
                    IsVisibleRetry.Value = false;
                    IsVisibleOutputErrorCsv.Value = true;
                }
                else
                {
                    if (failedFileCnt > 0)
                    {
                        // Every file was either restored or failed, for example total 10,
                        // succeeded 7, failed 3; only this case can show retry, and only when the
                        // entry allows it.
                        IsIncompletedStatus.Value = true;
                        IsUndoneStatus.Value = false;
                        IsVisibleRetry.Value = CanUserRetry;
                        IsVisibleOutputErrorCsv.Value = true;
                    }
                    else
                    {
                        // Reached when nothing failed and UndoneFileCount is 0 or negative while
                        // the status is still not NoErrors.
                        IsIncompletedStatus.Value = true;
                        IsUndoneStatus.Value = true;
                        IsVisibleRetry.Value = false;
                        IsVisibleOutputErrorCsv.Value = true;
                    }
                }
            }
            // The main window's view model supplies the dialog service used by the retry action.
            IsUndoneNoticeStatus.Value = false;
            dataContext = (Application.Current.MainWindow as Window).DataContext as MainWindowViewModel;
            messageDialogController = new MessageDialogController(InjectionModel);
        }

        /// <summary>
        /// Returning true makes Prism reuse this instance for any navigation to this view instead
        /// of creating a new one.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        /// <summary>
        /// Nothing is released here; cleanup happens in Dispose.
        /// </summary>
        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }

        /// <summary>
        /// Passes false to the shared modal delegate; the command is disabled while a retry is
        /// running.
        /// </summary>
        private void _OnClickBackButtonAction()
        {
            ModalDelegateModel.ModalDelegate(false);
        }

        /// <summary>
        /// Flips the not-run notice between shown and hidden on each click.
        /// </summary>
        private void _OnClickUndoneNoticeButtonAction()
        {
            IsUndoneNoticeStatus.Value = !IsUndoneNoticeStatus.Value;
        }

        /// <summary>
        /// Copies the entry's error CSV into a folder the user picks; entries that ended more than
        /// 90 days ago are refused with a message before any dialog opens.
        /// </summary>
        private void _OnClickOutputErrorCsvButtonAction()
        {
            MessageDialogController _messageDialogController = new MessageDialogController(InjectionModel);
            bool isOver90Days = false;
            if (!String.IsNullOrEmpty(_historyModel.EndTime))
            {
                // Only dates are compared: if today is day D, an entry that ended on D-91 is
                // refused and one that ended on D-90 goes on. An empty EndTime skips the check.
                isOver90Days = DateTime.Parse(_historyModel.EndTime).Date < DateTime.Now.Date.AddDays(-90);
            }
            if (isOver90Days)
            {
                _messageDialogController.ShowDialogAndWriteLog(this.DialogService, FAzConst.MessagesForUsers.I_LVPROE0210_100002__復元状況詳細_90日以前に実施した復元のエラー情報を出力するを押下した場合);
                return;
            }
            CommonOpenFileDialog dialog = new CommonOpenFileDialog("出力先フォルダ選択") { IsFolderPicker = true };
            dialog.RestoreDirectory = true;
            if (dialog.ShowDialog() == CommonFileDialogResult.Ok)
            {
                try
                {
                    FileInfo errorCSVInf = new FileInfo(_historyModel.ErrorCSVPath);
                    var outputFilePath = Path.Combine(dialog.FileName, errorCSVInf.Name);
                    // Compares full paths case-insensitively. When the picked folder already holds
                    // the source CSV, nothing is deleted or copied, but the success message still
                    // shows.
                    bool isSameFile = string.Equals(Path.GetFullPath(outputFilePath), errorCSVInf.FullName, StringComparison.OrdinalIgnoreCase);

                    if (File.Exists(outputFilePath) && !isSameFile)
                    {
                        // Attributes are reset first because File.Delete fails on a read-only
                        // file.
                        File.SetAttributes(outputFilePath, FileAttributes.Normal);
                        File.Delete(outputFilePath);
                    }

                    // CopyTo without overwrite throws if the target exists, which is why any
                    // existing file is deleted above.
                    if (!isSameFile) errorCSVInf.CopyTo(outputFilePath);
                    _messageDialogController.ShowDialogAndWriteLog(this.DialogService, FAzConst.MessagesForUsers.I_LVPROE0210_100001__復元状況詳細__エラー情報の出力完了);
                }
                catch (Exception ex)
                {
                    // Any failure, such as a missing source CSV or a denied write, is logged,
                    // shown as a write error, and Explorer opens on the error CSV's own folder.
                    LogSingleton.Instance.Error(ex);
                    _messageDialogController.ShowDialogAndWriteLog(this.DialogService, GalmeRen.Core.Const.MessagesForUsers.E_COMMON_090004__ファイル操作エラー__ファイルの書き込みに失敗);
                    // エラーログフォルダを開く
                    string eventlogDir = System.IO.Path.GetDirectoryName(_historyModel.ErrorCSVPath);
                    ProcessStartInfo pi = new ProcessStartInfo("explorer", eventlogDir);
                    System.Diagnostics.Process.Start(pi);
                }
            }
        }

        /// <summary>
        /// Retry steps run in order: exclusivity check, reading the error CSV, the folder choice
        /// loop, drive checks, overwrite confirmation, then the gRPC request. Any failed step shows
        /// a message or returns quietly, and the request is not sent.
        /// </summary>
        public async void _OnClickUserRetryButtonAction()
        {
            string errCsvPath = _historyModel.ErrorCSVPath;
            // Messages in this method mostly go through the main window's dialog service, so
            // dataContext must be set by OnNavigatedTo first.
            IDialogService dialogService = dataContext.DialogService;

            // リストアコマンダへ各種情報を要求
            string RestoreSourceFolderFullPath = string.Empty;　// リストア先ユーザー選択フォルダ
            string srcObjectName = string.Empty;                // Reader から
            string srcObjectId = string.Empty;                  // Reader から
            string restorePointId = string.Empty;               // Reader から ← TargetDate っていう命名...
            string dstFolderPath = string.Empty;                // Reader から(が今後 Common へ移動するかも知れないので将来的にほぼ不要)
            string NetworkDrivePhysicalPath = string.Empty;     // リストア先ユーザー選択フォルダからの逆引き
            string NetworkDriveDriveLetter = string.Empty;      // リストア先ユーザー選択フォルダからの逆引き

            string DestNetworkFolderId = string.Empty;          // ネットワークドライブ用
            string DestNetworkFolderPassword = string.Empty;    // ネットワークドライブ用

            DriveType driveType = DriveType.Unknown;  // ドライブの種類

            // まずは排他チェック
            var msg = ExclusiveFuncController.Instance.CanExecute(ExecutingServiceState.NowRestoringItems);
            // CanExecute returns null when restoring may start; otherwise its message is shown
            // below. The message is then preset to the invalid-CSV one and cleared only when the
            // CSV is valid and its first failure record is a file entry. Any exception while
            // reading keeps that message.
            if (msg is null)
            {
                msg = FAzConst.MessagesForUsers.E_LVPROE0210_110001__復元リトライ__リトライ対象外CSVファイル; // ユーザーリトライもエラー時のメッセージはこの通常のもの使いまーす
                try
                {
                    // Erroe.csv 必要情報を取る
                    using (RestoreLogReader reader = new RestoreLogReader(errCsvPath))
                    {
                        if (reader.IsValidFile())
                        {
                            srcObjectName = reader.SrcObjectName;
                            srcObjectId = reader.SrcObjectId;
                            restorePointId = reader.PointId;
                            dstFolderPath = reader.DstDolderPath;
                            // 先頭の失敗情報がファイル情報であれば読み込み成功とする
                            var failedInfo = reader.ReadNextFailedInfo();
                            if (failedInfo != null && failedInfo.IsFileInfo())
                            {
                                msg = null;
                            }
                        }
                    }
                }
                catch { }
            }
            if (msg != null)
            {
                // The dialog result is discarded and the retry ends.
                _ = messageDialogController.ShowDialogAndWriteLog(dialogService, msg.Value);
                // なにかしらエラーがあるので中断
                return;
            }

            // The loop repeats only when the network drive dialog is cancelled; every other path
            // breaks out of it or returns.
            while (true)
            {
                // フォルダ選択（リストア先ユーザー選択フォルダ） その１
                CommonOpenFileDialog dialog = new CommonOpenFileDialog("フォルダーの選択") { IsFolderPicker = true };
                // Opens the picker at the destination recorded in the CSV when that folder still
                // exists.
                if (Directory.Exists(dstFolderPath))
                {
                    dialog.InitialDirectory = dstFolderPath;
                }

                // フォルダ選択（リストア先ユーザー選択フォルダ） その２
                if (dialog.ShowDialog() != CommonFileDialogResult.Ok)
                    return;
                else
                {
                    // The full path is checked for a leading \\ so a UNC path picked directly is
                    // rejected; a network destination must be reached through a mapped drive
                    // letter.
                    RestoreSourceFolderFullPath = Path.GetFullPath(dialog.FileName);
                    if (RestoreSourceFolderFullPath.StartsWith(@"\\"))
                    {
                        // ユーザー選択にてネットワークパスが設定されている場合、後続の処理が失敗- #STDEV-8689
                        _ = messageDialogController.ShowDialogAndWriteLog(this.DialogService, FAzConst.MessagesForUsers.E_COMMON_130001__復元__ネットワークドライブの割り当て設定なし);
                        return;
                    }
                    else
                    {
                        // フォルダ選択（リストア先ユーザー選択フォルダ） その３
                        try
                        {
                            // Takes the first character of the root, so "D:\restore\out" gives
                            // "D", which DriveInfo then receives in lowercase.
                            NetworkDriveDriveLetter = (new DirectoryInfo(RestoreSourceFolderFullPath).Root).ToString().Substring(0, 1);
                            var dri = new DriveInfo(NetworkDriveDriveLetter.ToLower());
                            driveType = dri.DriveType;

                            // ここでドライブをチェック（種類が判別できないドライブにリストアはダメ）
                            if (driveType == DriveType.Unknown || driveType == DriveType.NoRootDirectory)
                            {
                                // Unknown or NoRootDirectory means the drive type cannot be
                                // determined, so the retry stops with an access error.
                                _ = this.messageDialogController.ShowDialogAndWriteLog(dataContext.DialogService, FAzConst.MessagesForUsers.E_COMMON_090053__ネットワークドライブ接続__ドライブにアクセスできない);
                                return;
                            }

                            if (driveType == DriveType.Network)
                            {
                                //フォルダを選択したときに、ドライブレター（Z: A: などドライブレター）から
                                //ネットワークフォルダUNCパスに変換する。
                                NetworkDrivePhysicalPath = NetworkDriveUtil.GetUniversalName(NetworkDriveDriveLetter + ":\\");
                                // Converts the mapped root, for example "Z:\", to its UNC path; an
                                // empty result means the letter has no network mapping.
                                if (string.IsNullOrEmpty(NetworkDrivePhysicalPath))
                                {
                                    _ = messageDialogController.ShowDialogAndWriteLog(DialogService, FAzConst.MessagesForUsers.E_COMMON_130001__復元__ネットワークドライブの割り当て設定なし);
                                    return;
                                }

                                // NW ドライブ用のダイアログ表示と諸々の処理
                                var networkDriveRestoreDialogController = new NetworkDriveRestoreDialogController(InjectionModel);
                                (ButtonResult result,string destNetworkFolderId, string destNetworkFolderPassword) = networkDriveRestoreDialogController.ShowDialog(
                                    DialogService,
                                    RestoreSourceFolderFullPath,
                                    NetworkDrivePhysicalPath,
                                    NetworkDriveDriveLetter);
                                // OK stores the entered credentials and leaves the loop; Cancel
                                // reopens the folder picker; any other result ends the retry with
                                // no message.
                                if (result == ButtonResult.OK)
                                {
                                    DestNetworkFolderId = destNetworkFolderId;
                                    DestNetworkFolderPassword = destNetworkFolderPassword;
                                    break;
                                }
                                else if (result == ButtonResult.Cancel)
                                {
                                    // ダイアログで「いいえ」ボタンを押された場合、フォルダ選択画面へ戻る
                                    continue;
                                }
                                else
                                {
                                    // エラー
                                    return;
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // Exceptions from reading the drive or from the network dialog end the
                            // retry with an access error.
                            LogSingleton.Instance.Error(ex);
                            _ = messageDialogController.ShowDialogAndWriteLog(dataContext.DialogService, FAzConst.MessagesForUsers.E_COMMON_090053__ネットワークドライブ接続__ドライブにアクセスできない);
                            return;
                        }
                        // Drives that are not network drives leave the loop right after the type
                        // check.
                        break;
                    }
                }
            }

            // 完全上書きにて実行してもよろしいですか？
            if (ButtonResult.Yes != messageDialogController.ShowDialogAndWriteLog(dialogService, FAzConst.MessagesForUsers.W_PROJ0610_100001__復元__上書き確認))
                return;

            // Disabled before the await so that back, export and a second retry cannot start while
            // the request runs; the finally block turns them back on even if the call fails.
            IsUserRetryButtonEnabled.Value = false;
            IsBeforeButtonEnabled.Value = false;
            IsOutputErrCsvFiledButtonEnabled.Value = false;
            try
            {
                // The blocking gRPC call runs on the thread pool to keep the UI responsive;
                // TotalFileCount carries the entry's failed count.
                await Task.Run(() =>
                {
                    AutoBackupCommander.AutoBackupCommanderClient _client = GrpcClientSingleton.Instance.Client;
                    var req = new UserRetryRestoreInfo
                    {
                        RestoreBaseInfo = new RestoreInfo
                        {
                            DestFolderPath = RestoreSourceFolderFullPath,
                            SourceFolderPath = this.SrcPath.Value,
                            ObjectId = srcObjectId,
                            ObjectName = srcObjectName,
                            TargetDate= restorePointId,
                        },
                        ErrCsvFilePath = errCsvPath,
                        TotalFileCount = failedFileCnt
                    };
                    // ネットワークドライブ
                    if (driveType == DriveType.Network)
                    {
                        // Network fields are filled only for network drives; each ?? keeps the
                        // request's own value if the local is null.
                        req.RestoreBaseInfo.DestNetworkFolderPath = NetworkDrivePhysicalPath ?? req.RestoreBaseInfo.DestNetworkFolderPath;
                        req.RestoreBaseInfo.NetworkDriveDriveLetter = NetworkDriveDriveLetter ?? req.RestoreBaseInfo.NetworkDriveDriveLetter;
                        req.RestoreBaseInfo.DestNetworkFolderId = DestNetworkFolderId ?? req.RestoreBaseInfo.DestNetworkFolderId;
                        req.RestoreBaseInfo.DestNetworkFolderPassword = DestNetworkFolderPassword ?? req.RestoreBaseInfo.DestNetworkFolderPassword;
                    }

                    // The response is ignored; failures such as RpcException are caught below and
                    // only logged, with no message to the user.
                    _client.UserRetryRestoreFileItems(req);
                }
                );
            }
            catch (Exception ex)
            {
                LogSingleton.Instance.Error(ex);
                // 通信エラー
            }
            finally
            {
                // The buttons are re-enabled whatever the outcome of the request.
                IsUserRetryButtonEnabled.Value = true;
                IsBeforeButtonEnabled.Value = true;
                IsOutputErrCsvFiledButtonEnabled.Value = true;
            }

            return;
        }

        /// <summary>
        /// Disposes the reactive properties and commands listed here, which ends their
        /// subscriptions to the view.
        /// </summary>
        public void Dispose()
        {
            Id.Dispose();
            Status.Dispose();
            IsStatusTextColorChange.Dispose();
            BeginTime.Dispose();
            EndTime.Dispose();
            SrcPath.Dispose();
            RestoreTotalCount.Dispose();
            CompletedCount.Dispose();
            IncompletedCount.Dispose();
            UndoneCount.Dispose();
            IsIncompletedStatus.Dispose();
            IsUndoneStatus.Dispose();
            IsVisibleOutputErrorCsv.Dispose();
            IsVisibleRetry.Dispose();
            OnClickBackButtonCommand.Dispose();
            IsUndoneNoticeStatus.Dispose();
            OnClickUndoneNoticeTextCommand.Dispose();
            OnClickUserRetryButtonCommand.Dispose();    
            OnClickOutputErrorCsvButtonCommand.Dispose();
        }
    }
}
