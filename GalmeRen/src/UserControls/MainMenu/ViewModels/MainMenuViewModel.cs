/*
 * Drives the main menu of a WPF client built on Prism: the constructor wires each button's
 * ReactiveCommand to a private handler, and each handler either navigates the shared
 * "ContentRegion" or runs a settings or service task. Several handlers load the ciphered
 * connection settings file in the same way, saving a fresh default file when it is missing or
 * cannot be deserialized. Logout follows the longest path. It shows a progress view, asks the
 * local gRPC service what work is running, confirms with the user and closes operation windows. It
 * then logs out of the service and the remote API, and ends at the login view or one journal step
 * back. OnNavigatedTo restarts a stopped background service and, on the first showing or after
 * such a restart, logs the service in and starts hourly and notification work.
 */
using GalmeRen.API.Const;
using GalmeRen.API.Models;
using GalmeRen.API.Repositories.Authentication;
using GalmeRen.API.Repositories.ExternalInformation;
using GalmeRen.API.Utils;
using GalmeRen.Controllers.ArchiveLogFiles;
using GalmeRen.Controllers.Grpc;
using GalmeRen.Controllers.MainWindow;
using GalmeRen.Controllers.MessageDialog;
using GalmeRen.Controllers.Service;
using GalmeRen.Controllers.Toast;
using GalmeRen.Core.Commanders;
using GalmeRen.Core.Models;
using GalmeRen.Core.Repositories;
using GalmeRen.Core.Utils;
using GalmeRen.Exceptions;
using GalmeRen.UserControls.FolderList.Models;
using GalmeRen.ViewModels;
using GalmeRen.Views;
using Grpc.Core;
using Prism.Ioc;
using Prism.Mvvm;
using Prism.Regions;
using Prism.Services.Dialogs;
using Reactive.Bindings;
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using System.ComponentModel;
using Unity;

namespace GalmeRen.UserControls.MainMenu.ViewModels
{
    
    /// <summary>
    /// Unity fills the [Dependency] properties after construction, so the constructor only wires
    /// subscriptions and must not touch RegionManager, DialogService or InjectionModel.
    /// </summary>
    public class MainMenuViewModel : BindableBase, IDisposable, INavigationAware
    {
        #region バインディングプロパティ

        /// <summary>
        /// These backing fields mirror the ReactiveProperty values through the private setters
        /// below, so BindableBase also raises PropertyChanged for the underscore-named properties.
        /// </summary>
        private string _headerUserName;
        private AuthenticationType _headerAuthType;
        private bool _isVisibleAdminPreferenceButton;
        /// <summary>
        /// Holds the dispatcher of the thread that built this view model; OnNavigatedTo uses it to
        /// run the login-view navigation on that thread after an await.
        /// </summary>
        private Dispatcher _dispatcher;

        /// <summary>
        /// The constructor subscribes to this value and copies each new value into _HeaderUserName.
        /// </summary>
        public ReactiveProperty<string> HeaderUserName { get; } = new ReactiveProperty<string>();
        /// <summary>
        /// SetProperty stores the value and raises PropertyChanged only when it differs from the
        /// current field.
        /// </summary>
        private string _HeaderUserName
        {
            get => _headerUserName;
            set => SetProperty(ref _headerUserName, value);
        }
        public ReactiveProperty<AuthenticationType> HeaderAuthType { get; } = new ReactiveProperty<AuthenticationType>();
        private AuthenticationType _HeaderAuthType
        {
            get => _headerAuthType;
            set => SetProperty(ref _headerAuthType, value);
        }
        /// <summary>
        /// OnNavigatedTo sets this from the admin flag and, in OEM mode, also from the storage-only
        /// plan flag.
        /// </summary>
        public ReactiveProperty<bool> IsVisibleAdminPreferenceButton { get; } = new ReactiveProperty<bool>();
        private bool _IsVisibleAdminPreferenceButton
        {
            get => _isVisibleAdminPreferenceButton;
            set => SetProperty(ref _isVisibleAdminPreferenceButton, value);
        }
        /// <summary>
        /// Each command is bound to a button, and the constructor subscribes it to the matching
        /// private handler; Dispose releases all of them.
        /// </summary>
        public ReactiveCommand OnClickBackupPreferenceButtonCommand { get; }
            = new ReactiveCommand();
        public ReactiveCommand OnClickFilesAndFoldersOperationButtonCommand { get; }
            = new ReactiveCommand();
        public ReactiveCommand OnClickBackupHistoryButtonCommand { get; }
            = new ReactiveCommand();
        public ReactiveCommand OnClickShowIndicatorButtonCommand { get; }
            = new ReactiveCommand();
        public ReactiveCommand OnClickToolInfoButtonCommand { get; }
            = new ReactiveCommand();
        public ReactiveCommand OnClickOutputLogButtonCommand { get; }
            = new ReactiveCommand();
        public ReactiveCommand OnClickLogoutCommand { get; }
            = new ReactiveCommand();
        /// <summary>
        /// Filled by Unity property injection, so it is still null while the constructor runs.
        /// </summary>
        [Dependency]
        public IRegionManager RegionManager { get; set; }
        [Dependency]
        public IContainerProvider ContainerProvider { get; set; }
        [Dependency]
        public IDialogService DialogService { get; set; }
        /// <summary>
        /// Shared session data read by most handlers: account id, protocol, display name, auth type
        /// and admin flag.
        /// </summary>
        [Dependency]
        public CommonInjectionModel InjectionModel { get; set; }
        #endregion

        #region フィールド変数
        /// <summary>
        /// Becomes true only when OnNavigatedTo reaches the end of its try block. An early return
        /// or a caught exception leaves it false, so the next navigation repeats the service login
        /// and startup work.
        /// </summary>
        private bool _isNotFirstShowMainMenu = false;
        #endregion
        #region その他変数
        public int CntErr { get; set; } = 0;
        public int CntSuc { get; set; } = 0;
        #endregion


        /// <summary>
        /// Registers every subscription and then hands this instance to the main window's view
        /// model. The cast needs Application.Current.MainWindow to exist with a MainWindowViewModel
        /// DataContext; otherwise `as` yields null and the assignment throws.
        /// </summary>
        public MainMenuViewModel()
        {
            #region ReactivePropertyのSubscribeで各プロパティ変更時の処理を登録

            HeaderUserName.Subscribe(x => _HeaderUserName = x);
            HeaderAuthType.Subscribe(x => _HeaderAuthType = x);
            IsVisibleAdminPreferenceButton.Subscribe(x => _IsVisibleAdminPreferenceButton = x);
            OnClickBackupPreferenceButtonCommand.Subscribe(_ => _OnClickBackupPreferenceButton());
            OnClickFilesAndFoldersOperationButtonCommand.Subscribe(_ => _OnClickFilesAndFoldersOperationButton());
            OnClickBackupHistoryButtonCommand.Subscribe(_ => _OnClickBackupHistoryButton());
            OnClickShowIndicatorButtonCommand.Subscribe(_ => _OnClickShowIndicatorButtonAction());
            OnClickToolInfoButtonCommand.Subscribe(_ => _OnClickToolInfoButton());
            OnClickOutputLogButtonCommand.Subscribe(_ => _OnClickOutputLogButton());
            OnClickLogoutCommand.Subscribe(_ => _OnClickLogoutButton());

            // Captured here because the constructor runs on the thread that creates the view, and
            // OnNavigatedTo later marshals navigation back to it.
            _dispatcher = Dispatcher.CurrentDispatcher;

            (Application.Current.MainWindow.DataContext as MainWindowViewModel).MainMenuViewModel = this;
            #endregion
        }

        /// <summary>
        /// Swaps ContentRegion to the progress ring and passes a Message parameter only when text
        /// is given. For example, ShowProgress("Saving") navigates with Message set to "Saving",
        /// while ShowProgress() navigates with no parameters. Both then set _isProgress so that
        /// HideProgress knows there is a journal entry to return from.
        /// </summary>
        public void ShowProgress(string message = "")
        {
            if (string.IsNullOrEmpty(message))
            {
                RegionManager.RequestNavigate("ContentRegion", "ProgressRingView");
            }
            else
            {
                var navigationParameters = new NavigationParameters();
                navigationParameters.Add("Message", message);
                RegionManager.RequestNavigate("ContentRegion", "ProgressRingView", navigationParameters);
            }
            _isProgress = true;
        }

        /// <summary>
        /// Goes back one journal step to the view shown before ShowProgress. The flag makes a
        /// second call after the first do nothing, because only the first call after ShowProgress
        /// navigates.
        /// </summary>
        public void HideProgress()
        {
            if (_isProgress)
            {
                RegionManager.Regions["ContentRegion"].NavigationService.Journal.GoBack();
                _isProgress = false;
            }
        }

        private void _OnClickBackupPreferenceButton()
        {
            RegionManager.RequestNavigate("ContentRegion", "PreferenceView");
        }

        private void _OnClickFilesAndFoldersOperationButton()
        {
            MainWindow.IsdisplayingFolderList = true;
            RegionManager.RequestNavigate("ContentRegion", "FolderView");
        }
        private void _OnClickBackupHistoryButton()
        {
            RegionManager.RequestNavigate("ContentRegion", "HistoryView");
        }
        /// <summary>
        /// Builds the admin settings URL and opens it with the shell. In OEM mode the URL comes
        /// from the company settings file and is chosen by protocol. In other modes it is the base
        /// URL for the protocol plus one of two fixed paths, with the AiO_Network path used only
        /// for that protocol.
        /// </summary>
        private void _OnClickShowAdminPreferenceAction()
        {
            // 会社毎の設定ファイルから管理者設定画面のURLを取得する
            string url;
            if (Core.Const.CoreConstFactory.Const.APP_MODE == GalmeRen.Core.Const.AppMode.OEM) 
            {
                var repository = SettingFileRepositoryFactory.CreateCompanySettingModelRepository();
                var companySetting = new CompanySettingModel();
                // When the file is missing or corrupt, a default file is saved, but companySetting
                // keeps the values of its fresh constructor. The URL then comes from an unloaded
                // model, and the blank check below catches an empty result.
                try
                {
                    try
                    {
                        companySetting.Copy(repository.LoadDefault());
                    }
                    catch (FileNotExistException ex)
                    {
                        LogSingleton.Instance.Error(ex);
                        // 存在しないのであれば、デフォルトの値
                        repository.SaveDefault(new CompanySettingModel());
                    }
                    catch (MessagePack.MessagePackSerializationException ex)
                    {
                        LogSingleton.Instance.Error(ex);
                        //ファイルが壊れていたのであれば、デフォルトの値
                        repository.SaveDefault(new CompanySettingModel());
                    }
                    catch
                    {
                        throw;
                    }
                }
                catch (Exception ex)
                {
                    LogSingleton.Instance.Error(ex);
                    throw;
                }
                // Example: with IPv6 the AdminUrlIpv6 field is used; with IPv4, or with any other
                // protocol value such as AiO_Network, AdminUrlIpv4 is used.
                url = InjectionModel.InternetProtocol switch
                {
                    InternetProtocolType.IPv4 => companySetting.AdminUrlIpv4,
                    InternetProtocolType.IPv6 => companySetting.AdminUrlIpv6,
                    _ => companySetting.AdminUrlIpv4
                };
            }
            else
            {
                url =
                    UrlUtil.GetBaseUrl(InjectionModel.InternetProtocol) 
                    + (InjectionModel.InternetProtocol == InternetProtocolType.AiO_Network ? Const.UiConstFactory.Const.ADMIN_SETTING_URL_PATH_AiO_Network : Const.UiConstFactory.Const.ADMIN_SETTING_URL_PATH);
            }

            // An empty or whitespace URL is logged and raised as an app exception, and no process
            // is started.
            if (string.IsNullOrWhiteSpace(url))
            {
                LogSingleton.Instance.Debug("URLの取得に失敗");
                throw new GalmeRenAppException("URL is Null or Empty or WhiteSpace");
            }

            // UseShellExecute true lets the operating system open the URL with its default
            // handler; on .NET Core the default is false, and the URL would then be treated as an
            // executable path.
            Process.Start(new ProcessStartInfo(url) { UseShellExecute = true });
        }

        /// <summary>
        /// Loads the connection settings and shows the indicator toast as a manual request with
        /// usage notification forced on. If the file is missing or cannot be deserialized, a new
        /// settings object is saved and used instead; it holds one account entry for the logged-in
        /// account. Any other failure is logged and rethrown out of the handler.
        /// </summary>
        private void _OnClickShowIndicatorButtonAction()
        {
            var connectSettingRepository = SettingFileRepositoryFactory.CreateCipheredConnectSettingModelRepository();
            // Starts as an empty model so that the fallback branches can add the current account
            // to it and save it as the new default.
            CipheredConnectSettingModel connectSetting = new ();
            try
            {
                try
                {
                    connectSetting = connectSettingRepository.LoadDefault();
                }
                catch (FileNotExistException ex)
                {
                    LogSingleton.Instance.Error(ex);
                    // 存在しないのであれば、デフォルトの値
                    var accountSetting = new CipheredAccountConnectSettingModel();
                    // Stores the current account id through the model's cipher helper before the
                    // entry is added and saved.
                    accountSetting.SetLoggedInAccountIdWithCipher(InjectionModel.AccountId);
                    connectSetting.Models.Add(accountSetting);
                    connectSettingRepository.SaveDefault(connectSetting);
                }
                catch (MessagePack.MessagePackSerializationException ex)
                {
                    LogSingleton.Instance.Error(ex);
                    //ファイルが壊れていたのであれば、デフォルトの値
                    var accountSetting = new CipheredAccountConnectSettingModel();
                    accountSetting.SetLoggedInAccountIdWithCipher(InjectionModel.AccountId);
                    connectSetting.Models.Add(accountSetting);
                    connectSettingRepository.SaveDefault(connectSetting);
                }
                catch
                {
                    // Exceptions other than the two handled ones pass unchanged to the outer
                    // catch, which logs them and rethrows.
                    throw;
                }

                // Reached only when loading or defaulting succeeded, so ShowIndicator always
                // receives either the loaded settings or the newly saved default.
                var toastController = new ToastController();
                toastController.ShowIndicator(InjectionModel, connectSetting, isManual: true, isEnableUsageNotify: true);
            }
            catch (Exception ex)
            {
                LogSingleton.Instance.Error(ex);
                throw;
            }
        }
        /// <summary>
        /// Navigates to the about view first, then loads the connection settings in the same way as
        /// the indicator handler. When the file is missing or corrupt it recreates the default with
        /// the current account entry, so a readable settings file exists afterwards.
        /// </summary>
        private void _OnClickToolInfoButton()
        {
            // バージョン情報を表示
            RegionManager.RequestNavigate("ContentRegion", "AboutView");

            var connectSettingRepository = SettingFileRepositoryFactory.CreateCipheredConnectSettingModelRepository();
            CipheredConnectSettingModel connectSetting = new ();
            try
            {
                try
                {
                    connectSetting = connectSettingRepository.LoadDefault();
                }
                catch (FileNotExistException ex)
                {
                    LogSingleton.Instance.Error(ex);
                    // 存在しないのであれば、デフォルトの値
                    var accountSetting = new CipheredAccountConnectSettingModel();
                    accountSetting.SetLoggedInAccountIdWithCipher(InjectionModel.AccountId);
                    connectSetting.Models.Add(accountSetting);
                    connectSettingRepository.SaveDefault(connectSetting);
                }
                catch (MessagePack.MessagePackSerializationException ex)
                {
                    LogSingleton.Instance.Error(ex);
                    //ファイルが壊れていたのであれば、デフォルトの値
                    var accountSetting = new CipheredAccountConnectSettingModel();
                    accountSetting.SetLoggedInAccountIdWithCipher(InjectionModel.AccountId);
                    connectSetting.Models.Add(accountSetting);
                    connectSettingRepository.SaveDefault(connectSetting);
                }
                catch
                {
                    throw;
                }
            }
            catch (Exception ex)
            {
                LogSingleton.Instance.Error(ex);
                throw;
            }
        }
        /// <summary>
        /// Hands the export of logs and settings to ArchiveLogFilesController, passing this view
        /// model, the dialog service and the session data.
        /// </summary>
        private void _OnClickOutputLogButton()
        {
            var archiveLogFilesController = new ArchiveLogFilesController();
            archiveLogFilesController.OutputLogAndSetteing(this, DialogService, InjectionModel);
        }

        /// <summary>
        /// ShowProgress sets this flag and HideProgress clears it. The logout handler navigates to
        /// the progress view directly without setting it, so HideProgress does not undo that
        /// navigation.
        /// </summary>
        bool _isProgress = false;
        /// <summary>
        /// Runs as async void from the command, so any exception not caught here reaches no caller.
        /// The order is: progress view, auto backup check, running-work check, cancel on Yes, close
        /// operation windows, reset shared state, service logout, settings reload, remote logout
        /// with retry, clear login state, login view. A No answer and most errors step back one
        /// journal entry to leave the progress view.
        /// </summary>
        private async void _OnClickLogoutButton()
        {
            var messageDialogController = new MessageDialogController(InjectionModel);
            var navigationParameters = new NavigationParameters
            {
                { "Message", "ログアウト中" }
            };
            RegionManager.RequestNavigate("ContentRegion", "ProgressRingView", navigationParameters);
            // Shared gRPC client for the local service; every service call below goes through it.
            var grpcClient = GrpcClientSingleton.Instance.Client;
            try
            {
                var result = ButtonResult.None;
                // サービス停止中、自動バックアップ同期中、世代管理実行中、
                // 復元実行中、ファイル削除実行中、監視対象フォルダへ移行バックアップ中、圧縮見えるくん 下りDL中、圧縮見えるくん DL解凍中、圧縮見えるくん 監視対象フォルダ更新中はログアウトさせない
                CurrentAutoBackupDetailResult currentAutoBackupDetail = await grpcClient.FetchCurrentAutoBackupDetailAsync(new());
                // Any status other than None is taken as backup work in progress; a Yes answer
                // stops the auto backup of every configured source, one after another, before the
                // flow continues.
                if (currentAutoBackupDetail.Status != EachAutoBackupStatusCode.None)
                {
                    result = messageDialogController.ShowDialogAndWriteLog(DialogService, Core.Const.MessagesForUsers.W_COMMON_090003__自動バックアップ中__自動バックアップ中にログアウト);
                    if (result == ButtonResult.Yes)
                    {
                        // Reads the per-account backup settings to get each source's
                        // ClientAutoBackupId. If the file had to be defaulted and the default
                        // lists no sources, no stop request is sent.
                        var backupSetting = _GetBackupSetting();
                        foreach (var backupSource in backupSetting.BackupSourceList)
                        {
                            await grpcClient.StopAutoBackupManuallyAsync(new ManualRequest { ClientAutoBackupId = backupSource.ClientAutoBackupId });
                        }
                    }
                    else
                    {
                        // A No answer keeps the user logged in; going back one journal step leaves
                        // the progress view.
                        RegionManager.Regions["ContentRegion"].NavigationService.Journal.GoBack();
                        return;
                    }
                }

                // The wrapper turns the raw service reply into an ExecutingServiceState. This
                // second dialog is shown even after a Yes to the auto backup question.
                var executingServiceResult = new ExecutingServiceResultWrapper(await grpcClient.FetchExecutingServiceAsync(new()));
                var state = executingServiceResult.Status;
                // Each kind of running service work gets its own confirmation dialog, and any
                // state not listed falls to a generic question.
                switch (state)
                {
                    case ExecutingServiceState.NowRunngingBackup:
                        result = messageDialogController.ShowDialogAndWriteLog(DialogService, Core.Const.MessagesForUsers.W_COMMON_110016__複数実行中__複数実行中にログアウト);
                        break;
                    case ExecutingServiceState.NowRestoringItems:
                        result = messageDialogController.ShowDialogAndWriteLog(DialogService, Core.Const.MessagesForUsers.W_COMMON_100003__復元中__復元中にログアウト);
                        break;
                    case ExecutingServiceState.NowDeletingItems:
                        result = messageDialogController.ShowDialogAndWriteLog(DialogService, Core.Const.MessagesForUsers.W_COMMON_100004__削除中__削除中にログアウト);
                        break;
                    default:
                        result = messageDialogController.ShowDialogAndWriteLog(DialogService, Core.Const.MessagesForUsers.W_PROQ0010_090001__ログアウト__ログアウトボタンを押下);
                        break;
                }

                // On Yes, the service is told to stop restoring and deleting whether or not that
                // work is running, and then exclusive functions are cancelled without exiting the
                // app. The two stop calls use the blocking gRPC forms, so the UI thread waits for
                // each reply.
                if (result == ButtonResult.Yes)
                {
                    grpcClient.StopRestoringFileItems(new());
                    grpcClient.StopDeletingFileFolder(new());
                    await Controllers.ExclusiveFunction.ExclusiveFuncController.Instance.Cancel(exitingApp: false);
                }
                else
                {
                    RegionManager.Regions["ContentRegion"].NavigationService.Journal.GoBack();
                    return;
                }
            }
            catch (RpcException ex)
            {
                // サービス側の接続先はlocalhostなのでNetworkErrorは発生しない
                LogSingleton.Instance.Error(ex);
                // Unavailable means the local service is not reachable: that case is only logged,
                // and logout goes on. Any other status code aborts with the system error dialog.
                if (ex.StatusCode != Grpc.Core.StatusCode.Unavailable)
                {
                    messageDialogController.ShowDialogAndWriteLog(DialogService, Core.Const.MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生);
                    RegionManager.Regions["ContentRegion"].NavigationService.Journal.GoBack();
                    return;
                }
            }
            #region 操作ダイアログ削除処理
            // ダイアログを全て閉じる
            var _window = OperationActionModel.PropertyWindowList;
            // Closes every open property window while enumerating the keys, and clears the
            // dictionary only after the loop, because removing entries during enumeration would
            // throw.
            foreach (var item in OperationActionModel.PropertyWindowList.Keys)
            {
                _window[item].Close();
            }
            _window.Clear();

            // Preview windows are closed and cleared in the same way as the property windows
            // above.
            var _toastwindow = OperationActionModel.PreviewWindowList;
            foreach (var item in OperationActionModel.PreviewWindowList.Keys)
            {
                _toastwindow[item].Close();
            }
            _toastwindow.Clear();
            #endregion
            #region ファイルコピー処理キャンセル処理の挿入
            // ファイルコピー処理がログアウト時に走っていたらキャンセル実行。
            PasteModel.SourceObjects.Clear();
            #endregion
            try
            {
                // Resets the shared ParallelActionDispatcherSingleton and ObjectImageManager state
                // before the service is logged out.
                Controllers.ExclusiveFunction.ParallelActionDispatcherSingleton.Reset();
                ObjectImageManager.Reset();
                var logoutApiResult = await grpcClient.ExecLogoutManuallyAsync(new());
                if (!logoutApiResult.IsSuccess)
                {
                    // Error codes 4 and 67 are handled by going straight to the login view and
                    // clearing the saved login state, with no error dialog. The remote logout API
                    // below is then skipped.
                    if (logoutApiResult.XFBSErrorCode is 4 or 67)
                    {
                        RegionManager.RequestNavigate("ContentRegion", "LoginView");
                        var cipheredLoginSettingRepository = SettingFileRepositoryFactory.CreateCipheredLoginSettingModelRepository();
                        //ログイン状態の初期化
                        cipheredLoginSettingRepository.SaveDefault(new CipheredLoginSettingModel());
                    }
                    else
                    {
                        messageDialogController.ShowDialogAndWriteLog(DialogService, Core.Const.MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生);
                        RegionManager.Regions["ContentRegion"].NavigationService.Journal.GoBack();
                    }
                    // Every failed service logout returns here, so the settings reload and the
                    // remote logout run only after a successful logout or an Unavailable service.
                    return;
                }
            }
            catch (RpcException ex)
            {
                // サービス側の接続先はlocalhostなのでNetworkErrorは発生しない
                LogSingleton.Instance.Error(ex);
                if (ex.StatusCode != Grpc.Core.StatusCode.Unavailable)
                {
                    messageDialogController.ShowDialogAndWriteLog(DialogService, Core.Const.MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生);
                    RegionManager.Regions["ContentRegion"].NavigationService.Journal.GoBack();
                    return;
                }
            }
            catch (Exception ex)
            {
                LogSingleton.Instance.Error(ex);
                messageDialogController.ShowDialogAndWriteLog(DialogService, Core.Const.MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生);
                RegionManager.Regions["ContentRegion"].NavigationService.Journal.GoBack();
                return;
            }

            // Uses the same load-or-default pattern as the button handlers, except that any other
            // exception shows the system error dialog and aborts instead of being rethrown.
            var connectSettingRepository = SettingFileRepositoryFactory.CreateCipheredConnectSettingModelRepository();
            CipheredConnectSettingModel connectSetting = new ();
            try
            {
                connectSetting = connectSettingRepository.LoadDefault();
            }
            catch (FileNotExistException ex)
            {
                LogSingleton.Instance.Error(ex);
                // 存在しないのであれば、デフォルトの値
                var accountSetting = new CipheredAccountConnectSettingModel();
                accountSetting.SetLoggedInAccountIdWithCipher(InjectionModel.AccountId);
                connectSetting.Models.Add(accountSetting);
                connectSettingRepository.SaveDefault(connectSetting);
            }
            catch (MessagePack.MessagePackSerializationException ex)
            {
                LogSingleton.Instance.Error(ex);
                //ファイルが壊れていたのであれば、デフォルトの値
                var accountSetting = new CipheredAccountConnectSettingModel();
                accountSetting.SetLoggedInAccountIdWithCipher(InjectionModel.AccountId);
                connectSetting.Models.Add(accountSetting);
                connectSettingRepository.SaveDefault(connectSetting);
            }
            catch (Exception ex)
            {
                LogSingleton.Instance.Error(ex);
                messageDialogController.ShowDialogAndWriteLog(DialogService, Core.Const.MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生);
                RegionManager.Regions["ContentRegion"].NavigationService.Journal.GoBack();
                return;
            }

            try
            {
                // ExecuteApiWithRetryAsync reruns _LogoutClientBase under its own retry rule. The
                // saved login state is cleared and the login view shown only if the call finally
                // succeeds.
                await Core.Utils.CommonUtil.ExecuteApiWithRetryAsync(_LogoutClientBase);
                // ログインしている認証方式を保持する情報の削除
                var cipheredLoginSettingRepository = SettingFileRepositoryFactory.CreateCipheredLoginSettingModelRepository();
                cipheredLoginSettingRepository.SaveDefault(new CipheredLoginSettingModel());
                RegionManager.RequestNavigate("ContentRegion", "LoginView");
            }
            catch (ApiErrorException ex)
            {
                // Both catches log, show the system error dialog and step back, which leaves the
                // user at the menu even though the service has already been logged out.
                LogSingleton.Instance.Error(ex);
                messageDialogController.ShowDialogAndWriteLog(DialogService, Core.Const.MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生);
                RegionManager.Regions["ContentRegion"].NavigationService.Journal.GoBack();
                return;
            }
            catch (Exception ex)
            {
                LogSingleton.Instance.Error(ex);
                messageDialogController.ShowDialogAndWriteLog(DialogService, Core.Const.MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生);
                RegionManager.Regions["ContentRegion"].NavigationService.Journal.GoBack();
                return;
            }

            // Local function so that the retry helper can call it with no arguments. Each attempt
            // builds a new logout client for the current protocol and sends the delete with the
            // session data.
            async Task _LogoutClientBase()
            {
                var logoutApiClient = new LogoutRepository().GetClient(InjectionModel.InternetProtocol);
                await logoutApiClient.DeleteAsync(InjectionModel);
            }
        }
        /// <summary>
        /// Disposes every reactive property and command, which also ends the subscriptions made in
        /// the constructor.
        /// </summary>
        public void Dispose()
        {
            HeaderUserName.Dispose();
            HeaderAuthType.Dispose();
            IsVisibleAdminPreferenceButton.Dispose();
            OnClickBackupPreferenceButtonCommand.Dispose();
            OnClickFilesAndFoldersOperationButtonCommand.Dispose();
            OnClickBackupHistoryButtonCommand.Dispose();
            OnClickShowIndicatorButtonCommand.Dispose();
            OnClickToolInfoButtonCommand.Dispose();
            OnClickOutputLogButtonCommand.Dispose();
            OnClickLogoutCommand.Dispose();
        }
        /// <summary>
        /// インジケータを表示する
        /// </summary>
        /// <param name="connectSetting"></param>
        private void _ShowIndicator(CipheredConnectSettingModel connectSetting)
        {
            #region Indicatorの通知ポップアップ表示
            // Unlike the manual indicator button, this call passes isManual false and takes the
            // usage notification flag from the per-account notify settings. When the notify file
            // is missing or corrupt it is replaced, and the flag keeps the new model's default
            // value. Every error is logged and swallowed, so navigation goes on.
            try
            {
                var notifySettingRepository = SettingFileRepositoryFactory.CreateCipheredNotifySettingModelRepository();
                var notifySetting = new CipheredNotifySettingModel();
                try
                {
                    notifySetting.Copy(notifySettingRepository.LoadDefault(InjectionModel.AccountId));
                }
                catch (FileNotExistException ex)
                {
                    LogSingleton.Instance.Error(ex);
                    // 存在しないのであれば、デフォルトの値
                    notifySettingRepository.SaveDefault(new CipheredNotifySettingModel(), InjectionModel.AccountId);
                }
                catch (MessagePack.MessagePackSerializationException ex)
                {
                    LogSingleton.Instance.Error(ex);
                    //ファイルが壊れていたのであれば、デフォルトの値
                    notifySettingRepository.SaveDefault(new CipheredNotifySettingModel(), InjectionModel.AccountId);
                }
                catch
                {
                    throw;
                }
                var toastController = new ToastController();
                toastController.ShowIndicator(InjectionModel, connectSetting, isManual: false, notifySetting.IsEnableUsageNotify);
            }
            catch (Exception ex)
            {
                LogSingleton.Instance.Error(ex);
            }
            #endregion
        }

        /// <summary>
        /// Returns true when the storage plan request for the company code completes without
        /// throwing, and false on any exception, which is logged. The response is not inspected, so
        /// the result reflects only whether the call succeeded.
        /// </summary>
        private async Task<bool> _FetchIsOEMStorageOnlyPlan(CipheredConnectSettingModel connectSetting)
        {
            try
            {
                // The using declaration disposes the client when the method exits, on both the
                // return path and the catch path.
                using var client = new OEMStoragePlanRepository().GetClient(InjectionModel.InternetProtocol);
                await client.GetAsync(InjectionModel, Core.Utils.OEMCompanySingleton.Instance.LoadCompanyCode());
                return true;
            }
            catch (Exception ex)
            {
                LogSingleton.Instance.Error(ex);
                return false;
            }
        }

        /// <summary>
        /// Returns the per-account backup settings. When the file is missing or corrupt, a default
        /// file is saved and then read back, so the result matches what is on disk. If that reread
        /// fails too, the outer catch logs the exception and rethrows it.
        /// </summary>
        private BackupSettingModel _GetBackupSetting() 
        {
            try
            {
                var rtn = new BackupSettingModel();
                var repository = SettingFileRepositoryFactory.CreateBackupSettingModelRepository();
                try
                {
                    rtn.Copy(repository.LoadDefault(InjectionModel.AccountId));
                }
                catch (FileNotExistException ex)
                {
                    LogSingleton.Instance.Error(ex);
                    // 存在しないのであれば、デフォルトの値
                    repository.SaveDefault(new BackupSettingModel(), InjectionModel.AccountId);
                    rtn.Copy(repository.LoadDefault(InjectionModel.AccountId));
                }
                catch (MessagePack.MessagePackSerializationException ex)
                {
                    LogSingleton.Instance.Error(ex);
                    //ファイルが壊れていたのであれば、デフォルトの値
                    repository.SaveDefault(new BackupSettingModel(), InjectionModel.AccountId);
                    rtn.Copy(repository.LoadDefault(InjectionModel.AccountId));
                }
                catch
                {
                    throw;
                }
                return rtn;
            }
            catch (Exception ex)
            {
                LogSingleton.Instance.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Runs on every navigation to the menu; it is async void, so only the exceptions caught
        /// here are handled. It restarts a registered service that has stopped, makes sure a
        /// connection settings file exists and sets the admin button visibility. On the first
        /// showing, or after a restart, it also does the service login and startup work. The header
        /// labels are refreshed afterwards on every path that does not return early.
        /// </summary>
        async void INavigationAware.OnNavigatedTo(NavigationContext navigationContext)
        {
            bool isServiceStart = false;
            try
            {
                #region AutoBackupLoadServiceが起動していなければ再起動
                var appServiceController = new AppServiceController();
                // Only a registered service is checked; an unregistered one is left alone, and
                // isServiceStart stays false.
                if (appServiceController.IsRegisteredService())
                {
                    if(!appServiceController.IsRunning())
                    {
                        LogSingleton.Instance.Info("サービス停止中を検知：サービス起動実施");
                        appServiceController.Start();
                        isServiceStart = true;
                    }
                }

                var connectSettingRepository = SettingFileRepositoryFactory.CreateCipheredConnectSettingModelRepository();
                CipheredConnectSettingModel connectSetting = new ();
                try
                {
                    // A missing or corrupt file is overwritten with an empty model that, unlike in
                    // the button handlers, has no account entry. Other errors are rethrown, and of
                    // those the outer catches handle only InvalidOperationException and
                    // Win32Exception.
                    connectSetting = connectSettingRepository.LoadDefault();
                }
                catch (FileNotExistException ex)
                {
                    LogSingleton.Instance.Error(ex);
                    // 存在しないのであれば、デフォルトの値
                    connectSettingRepository.SaveDefault(connectSetting);
                }
                catch (MessagePack.MessagePackSerializationException ex)
                {
                    LogSingleton.Instance.Error(ex);
                    //ファイルが壊れていたのであれば、デフォルトの値
                    connectSettingRepository.SaveDefault(connectSetting);
                }
                catch (Exception ex)
                {
                    LogSingleton.Instance.Error(ex);
                    throw;
                }
                #endregion
                //管理者権限
                IsVisibleAdminPreferenceButton.Value =
                    Core.Const.CoreConstFactory.Const.APP_MODE switch
                    {
                        Core.Const.AppMode.OEM => InjectionModel.IsAdmin && !Core.Utils.OEMCompanySingleton.Instance.IsStorageOnlyPlan,
                        _ => InjectionModel.IsAdmin,
                    };

                // ログイン完了後初回表示でなく、服運用管理サービスを開始していない場合に通信処理を行わない
                if (_isNotFirstShowMainMenu is false | isServiceStart is true)
                {
                    var grpcClient = GrpcClientSingleton.Instance.Client;
                    // Logs the background service in for this session. A failed result sends the
                    // user to the login view and returns before _isNotFirstShowMainMenu is set, so
                    // the next showing tries again.
                    var serviceLogoutResult = await grpcClient.ExecLoginManuallyAsync(new ImageAuthRequest());
                    if (!serviceLogoutResult.IsSuccess)
                    {
                        // Invoke runs the navigation synchronously on the captured dispatcher,
                        // because this code follows an await.
                        _dispatcher.Invoke(() =>
                        {
                            LogSingleton.Instance.Debug("ログインAPIのレスポンスがnullだった");
                            RegionManager.RequestNavigate("ContentRegion", "LoginView");
                        });
                        return;
                    }

                    var autoBackupController = new MainWindowEventController()
                    {
                        DialogService = DialogService,
                        InjectionModel = InjectionModel,
                    };
                    // The event handlers are called directly, with a null sender and empty args,
                    // so their work runs once now instead of waiting for the events; null! only
                    // suppresses the nullable warning.
                    autoBackupController.HourlyExecEventAction(null!, new EventArgs());
                    autoBackupController.GetSyncFolderUpdateNoticeEventAction(null!, new EventArgs());
                    // Shows the indicator with the settings loaded above, which may be the empty
                    // default saved earlier in this method.
                    _ShowIndicator(connectSetting);

                    // 自動バックアップ履歴を初回の最新に更新
                    var autoBackupHistoryListModelRepository = SettingFileRepositoryFactory.CreateAutoBackupHistoryListModelRepository();
                    var autoBackupHistories = new AutoBackupHistoryListModel();
                    try
                    {
                        // Reads the carbon-copy history for the account. A missing file gets an
                        // empty default saved, and any other error is logged without stopping
                        // startup.
                        autoBackupHistories.Copy(autoBackupHistoryListModelRepository.LoadFromCarbonCopy(InjectionModel.AccountId));
                    }
                    catch (FileNotExistException ex)
                    {
                        LogSingleton.Instance.Error(ex);
                        // 存在しないのであれば、デフォルトの値
                        autoBackupHistoryListModelRepository.SaveDefault(new AutoBackupHistoryListModel(), InjectionModel.AccountId);
                    }
                    catch (Exception ex)
                    {
                        LogSingleton.Instance.Error(ex);
                    }
                }
                _isNotFirstShowMainMenu = true;
            }
            catch (InvalidOperationException ex)
            {
                LogSingleton.Instance.Error(ex);
            }
            catch (Win32Exception ex)
            {
                LogSingleton.Instance.Error(ex);
            }

            #region 画面右上に表示するラベルの更新
            // Runs after the try/catch, so the header shows the current session even when the
            // startup work failed. The constructor's subscriptions copy these values into the
            // bound backing properties.
            HeaderUserName.Value = InjectionModel.DisplayName;
            HeaderAuthType.Value = InjectionModel.AuthType;

            #endregion
        }
        /// <summary>
        /// Returning true makes Prism reuse this instance on every navigation instead of creating a
        /// new one, so state such as _isNotFirstShowMainMenu carries over between showings.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext) => true;
        public void OnNavigatedFrom(NavigationContext navigationContext) { }
    }

}
