/*
 * Drives the folder-list screen, with all screen state kept in a shared FolderModel. On load,
 * FolderViewModel clears that model and restores the saved window size and display mode for the
 * account. It then loads the ciphered connection settings, or recreates them, and fetches the
 * backup and root folders while input is locked. The back button saves the window settings,
 * cancels running work, polls until search and tree loading stop, clears the model and navigates
 * to the main menu. The two tree view models give a shared base its storage type, root type, root
 * id and target collection. TopicPathItemViewModel is one breadcrumb segment, and clicking it
 * selects the matching tree node through FolderModel.
 */
using GalmeRen.API.Const;
using GalmeRen.API.Models;
using GalmeRen.Controllers.MessageDialog;
using GalmeRen.Core.Commanders;
using GalmeRen.Core.Const;
using GalmeRen.Core.Models;
using GalmeRen.Core.Repositories;
using GalmeRen.Core.Utils;
using GalmeRen.Exceptions;
using GalmeRen.Models;
using GalmeRen.UserControls.FolderList.Events;
using GalmeRen.UserControls.FolderList.Models;
using GalmeRen.Utils.Delegates;
using GalmeRen.Views;
using Microsoft.Xaml.Behaviors;
using Prism.Events;
using Prism.Mvvm;
using Prism.Regions;
using Prism.Services.Dialogs;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using System;
using System.Collections.Immutable;
using System.Data.Common;
using System.Diagnostics.CodeAnalysis;
using System.Net.Http;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Security;
using System.Text.Json;
using System.Threading.Tasks;
using System.Text.Json.Serialization;
using Unity;
using LogSingleton = GalmeRen.Core.Utils.LogSingleton;
using CommonConst = GalmeRen.UserControls.FolderList.Commanders.CommonConst;
using MessagePack;
using System.Net.Security;
using System.Windows;
using System.Linq.Expressions;

namespace GalmeRen.UserControls.FolderList.ViewModels
{
    /// <summary>
    /// The instance is reused across navigations because IsNavigationTarget always returns true.
    /// Per-visit reset therefore happens in OnLoadedAction and OnClickBackButtonAction, not in the
    /// constructor.
    /// </summary>
    public class FolderViewModel : BindableBase, IDisposable, INavigationAware
    {
        #region Fields

        private readonly IEventAggregator eventAggregator;
        /// <summary>
        /// Holds the screen state. The bound properties below read and write straight through to
        /// it.
        /// </summary>
        private readonly FolderModel folderModel;
        /// <summary>
        /// Collects the command subscriptions made in the constructor so that Dispose(bool) can
        /// detach them together.
        /// </summary>
        private CompositeDisposable disposables = [];

        /// <summary>
        /// Starts as an empty model. If loading the settings file fails, the catch branches in
        /// OnLoadedAction add an account entry to whatever this currently holds, save it, and then
        /// hand it to folderModel.ConnectSetting.
        /// </summary>
        private CipheredConnectSettingModel connectSetting = new();

        /// <summary>
        /// 進捗画面から遷移してきたかどうか
        /// </summary>
        private bool isNavigatedFromProgress = false;

        #endregion

        #region Generated Props

        /// <summary>
        /// Gets the RegionManager
        /// </summary>
        [Dependency]
        public IRegionManager? RegionManager { get; set; }

        #region ヘッダー部分のバインディングプロパティ

        /// <summary>
        /// Gets the HeaderUserName
        /// </summary>
        public ReactivePropertySlim<string?> HeaderUserName { get; } = new(null, mode: ReactivePropertyMode.DistinctUntilChanged);

        /// <summary>
        /// Gets the HeaderAuthType
        /// </summary>
        public ReactivePropertySlim<AuthenticationType> HeaderAuthType { get; } = new(default, mode: ReactivePropertyMode.DistinctUntilChanged);

        #endregion

        /// <summary>
        /// Set by Unity property injection. It supplies the account id that keys the settings
        /// files, and the name and auth type shown in the header.
        /// </summary>
        [Dependency]
        public CommonInjectionModel InjectionModel { get; set; }

        /// <summary>
        /// Its ModalDelegate is called with false after each successful save of the window
        /// settings.
        /// </summary>
        [Dependency]
        public ModalDelegateModel ModalDelegateModel { get; set; }

        #region ForFolderTreeコントロール
        /// <summary>
        /// The setter replaces the whole ReactivePropertySlim instance on the model. It raises
        /// PropertyChanged only when the new reference differs from the current one.
        /// </summary>
        public ReactivePropertySlim<bool> InListAcquisition
        {
            get => folderModel.InListAcquisition;
            set
            {
                if (folderModel.InListAcquisition == value)
                    return;

                folderModel.InListAcquisition = value;
                RaisePropertyChanged(nameof(InListAcquisition));
            }
        }
        /// <summary>
        /// Same pass-through pattern as InListAcquisition, for the tree's loading flag.
        /// </summary>
        public ReactivePropertySlim<bool> InTreeAcquisition
        {
            get => folderModel.InTreeAcquisition;
            set
            {
                if (folderModel.InTreeAcquisition == value)
                    return;

                folderModel.InTreeAcquisition = value;
                RaisePropertyChanged(nameof(InTreeAcquisition));
            }
        }
        #endregion

        #region 操作入力ロック
        /// <summary>
        /// The lock used while loading. OnLoadedAction sets its Value to true before the folder
        /// loads and back to false afterwards.
        /// </summary>
        public ReactivePropertySlim<bool> InAcquisition
        {
            get => folderModel.InAcquisition;
            set
            {
                if (folderModel.InAcquisition == value)
                    return;

                folderModel.InAcquisition = value;
                RaisePropertyChanged(nameof(InAcquisition));
            }
        }
        #endregion

        [Dependency]
        public IDialogService? DialogService { get; set; }

        /// <summary>
        /// Same pass-through pattern, targeting the model's IsEnableControl instance.
        /// </summary>
        public ReactivePropertySlim<bool> IsEnableControl
        {
            get => folderModel.IsEnableControl;
            set
            {
                if (folderModel.IsEnableControl == value)
                    return;

                folderModel.IsEnableControl = value;
                RaisePropertyChanged(nameof(IsEnableControl));
            }
        }

        #region Commands
        /// <summary>
        /// Gets the OnLoadedCommand
        /// </summary>
        public ReactiveCommand OnLoadedCommand { get; } = new ReactiveCommand();

        /// <summary>
        /// Gets the OnClickBackButtonCommand
        /// </summary>
        public ReactiveCommand OnClickBackButtonCommand { get; } = new ReactiveCommand();

        /// <summary>
        /// Gets the OnF5KeyDownCommand
        /// </summary>
        public ReactiveCommand OnF5KeyDownCommand { get; } = new ReactiveCommand();

        #endregion
        #endregion

        #region IDisposable support

        /// <summary>
        /// Makes Dispose(bool) run its cleanup only on the first call.
        /// </summary>
        private bool disposedValue = false; // 重複する呼び出しを検出するには

        #endregion

        #region Constructor
        /// <summary>
        /// Subscribes the three commands. It also registers _SaveWindowSetting as MainWindow's
        /// static save delegate, so the window can trigger the save; a later-built instance
        /// overwrites the registration.
        /// </summary>
        public FolderViewModel(IEventAggregator eventAggregator, IDialogService? dialogService)
        {
            this.eventAggregator = eventAggregator;
            // Obtains the shared model through GetInstance, passing the aggregator, InjectionModel
            // and the dialog service.
            folderModel = FolderModel.GetInstance(eventAggregator, InjectionModel, dialogService); 

            #region Command/Delegateハンドラの設定

            // Each subscription is added to disposables, so Dispose stops the commands from
            // calling back into this instance.
            OnLoadedCommand.Subscribe(() => OnLoadedAction()).AddTo(disposables);
            OnClickBackButtonCommand.Subscribe(_ => OnClickBackButtonAction()).AddTo(disposables);
            OnF5KeyDownCommand.Subscribe(_ => OnF5KeyDownAction()).AddTo(disposables);

            MainWindow.SaveFolderListWindowSettingDelegate = new SaveFolderListSettingDelegate(_SaveWindowSetting);
            #endregion
        }
        #endregion

        #region Private Methods

        #region Commands Method

        /// <summary>
        /// ロードした際の動作
        /// </summary>
        private async void OnLoadedAction()
        {
            #region ユーザーコントロールの初期化
            // Empties the trees, list, path items, ObjectId lookup, search text, paging, history
            // and selection, so a reused instance starts clean.
            folderModel.SecurityTreeItems.Clear();
            folderModel.OnlineTreeItems.Clear();
            folderModel.ListItemsDispose();
            folderModel.TopicPathItemsDispose();
            folderModel.ObjectIdTreeItemsDispose();

            folderModel.SearchedKeyword = "";
            folderModel.SearchText.Value = "";

            // Paging is 1-based. Both counters start at 1, giving a single page until the root
            // list arrives.
            folderModel.CurrentPage.Value = 1;
            folderModel.TotalPage.Value = 1;

            folderModel.HistorieModel.Reset();

            folderModel.SelectedFolder = null;
            #endregion

            #region ウィンドウサイズ/表示モードの読込み・設定
            // Returns the stored size and mode, or writes and returns the 1024x768 normal-mode
            // defaults when the file is missing or corrupt.
            WindowSettingModel windowSetting = GetWindowSettingModel();
            Application.Current.MainWindow.Width = windowSetting.WindowWidth;
            Application.Current.MainWindow.Height = windowSetting.WindowHeight;
            // Icon mode is on only when the stored Mode equals the IconMode value. Any other
            // integer gives normal mode.
            folderModel.IsFolderListIconMode.Value = windowSetting.Mode == (int)CommonConst.FolderListWindowMode.IconMode;
            #endregion

            #region ファイル接続設定ファイルのロード
            // The repository is created here because the catch branches below also use it to write
            // the file back.
            CipheredConnectSettingModelRepository connectSettingRepository = SettingFileRepositoryFactory.CreateCipheredConnectSettingModelRepository();
            try
            {
                connectSetting = connectSettingRepository.LoadDefault();
            }
            catch (FileNotExistException ex)
            {
                //読み込ませるコピー元ファイルが存在しない場合はファイルを接続元ファイルがない状態で初期化して書き込む
                LogSingleton.Instance.Error(ex);
                // Missing file: builds an account entry, stores the logged-in account id through
                // its cipher setter, appends it and saves. The next load then finds a valid file.
                CipheredAccountConnectSettingModel cipheredAccountConnectSettingModel = new();
                cipheredAccountConnectSettingModel.SetLoggedInAccountIdWithCipher(InjectionModel.AccountId);
                connectSetting.Models.Add(cipheredAccountConnectSettingModel);
                connectSettingRepository.SaveDefault(connectSetting);
            }
            catch (MessagePackSerializationException ex)
            {
                //読み込ませるコピー元ファイルのデータが壊れている場合はファイルを接続元ファイルがない状態で初期化して書き込む
                LogSingleton.Instance.Error(ex);
                // Same recovery for a file whose MessagePack data cannot be deserialized. Other
                // exception types are not caught here.
                CipheredAccountConnectSettingModel cipheredAccountConnectSettingModel = new();
                cipheredAccountConnectSettingModel.SetLoggedInAccountIdWithCipher(InjectionModel.AccountId);
                connectSetting.Models.Add(cipheredAccountConnectSettingModel);
                connectSettingRepository.SaveDefault(connectSetting);
            }
            #endregion

            //モデル初期化
            folderModel.InjectionModel = InjectionModel;
            // The model receives the settings before the backup-folder and root-folder loads below
            // run.
            folderModel.ConnectSetting = connectSetting;

            //初期ロックフラグON
            folderModel.InAcquisition.Value = true;

            // 手動バックアップ用フォルダ作成実行
            try
            {
                // Only OperationCanceledException is absorbed, so the unlock steps below still run
                // after a cancelled load.
                await folderModel.CreateManualBackupFolder();
            }
            catch(OperationCanceledException)
            {
                // キャンセルの時はそのまま終了処理に進む
            }

            //ルートフォルダ取得実行
            try
            {
                // The root folder fetch runs after the backup folder step and gets the same
                // cancellation handling.
                await folderModel.GetRootFolderItemListActionAsync();
            }
            catch(OperationCanceledException)
            {
                // キャンセルの時はそのまま終了処理に進む
            }

            #region アイテムリスト表示処理
            // 準備完了と共にロックフラグOFF
            folderModel.IsEnableControl.Value = true;
            // Re-enables every control group after the loads finish or are cancelled. These are
            // the same groups that OnClickBackButtonAction disabled.
            folderModel.IsEnableControlFolderTree.Value = true;
            folderModel.IsEnableControlFolderList.Value = true;
            folderModel.IsEnableControlFolderOperation.Value = true;
            folderModel.IsEnableControlFolderStatus.Value = true;

            // Clears the tree, list and overall acquisition flags, lifting the input lock set
            // before the loads.
            folderModel.InTreeAcquisition.Value = false;
            folderModel.InListAcquisition.Value = false;
            folderModel.InAcquisition.Value = false;

            // オンラインのルートフォルダを選択状態に持っていく
            folderModel.SelectOnlineRootFolder();

            // 処理の中断キャンセルをチェックするフラグを開放
            folderModel.IsShown = true;
            #endregion
        }
        
        #region 戻るボタンが押された際の動作
        /// <summary>
        /// メインメニュー画面に戻る
        /// </summary>
        private async void OnClickBackButtonAction()
        {
            #region UserControlが操作前の状態に戻ようにコントロールを初期化
            // Saves first so the user's current size and mode are stored before the fixed 1024x768
            // size below overwrites them.
            _SaveWindowSetting();

            // The main menu is shown at a fixed 1024x768, whatever size the folder list had.
            Application.Current.MainWindow.Width = 1024;
            Application.Current.MainWindow.Height = 768;

            // フォルダ一覧画面表示中フラグを解除する
            MainWindow.IsdisplayingFolderList = false;

            // IsShown=falseにすることにより、SelectionChargedを発生しなくして、不用意なwindowsサイズの設定を防ぐ
            folderModel.IsShown = false;

            //処理を中断させる
            folderModel.Cancel();

            //中断完了まで待機
            while (folderModel.IsSearchProcessing.Value || folderModel.IsTreeListLoading.Value)
            {
                // Polls every 100 ms, yielding to the UI thread each time, until both the search
                // and tree-loading flags report false after Cancel.
                await Task.Delay(100);
            }

            // Selection and history are reset only after the wait, once the cancelled work has
            // stopped.
            folderModel.SelectedFolder = null;
            folderModel.HistorieModel.Reset();

            // 他画面からの遷移フラグを初期化
            isNavigatedFromProgress = false;
            // Leaves the control groups disabled, so the reused instance comes back locked until
            // OnLoadedAction enables them.
            folderModel.IsEnableControlFolderTree.Value = false;
            folderModel.IsEnableControlFolderList.Value = false;
            folderModel.IsEnableControlFolderOperation.Value = false;
            folderModel.IsEnableControlFolderStatus.Value = false;

            // Unlike OnLoadedAction, this also clears FolderListSelectedItems before releasing the
            // item collections.
            folderModel.SecurityTreeItems.Clear();
            folderModel.OnlineTreeItems.Clear();
            folderModel.FolderListSelectedItems.Clear();
            folderModel.ListItemsDispose();
            folderModel.TopicPathItemsDispose();
            folderModel.ObjectIdTreeItemsDispose();

            #endregion

            // RegionManager is nullable and comes from property injection. It swaps ContentRegion
            // to MainMenuView.
            RegionManager.RequestNavigate("ContentRegion", "MainMenuView");

            // Forces a collection right after the tree, list and path items have been released.
            GC.Collect();
        }
        #endregion
        /// <summary>
        /// Action of F5 Key Down
        /// </summary>
        private void OnF5KeyDownAction()
        {
            // F5 publishes the same event as the header reload button, with a payload built from
            // the shared model.
            eventAggregator.GetEvent<OnClickFolderListHeaderReloadButtonEvent>().Publish(new(folderModel));
        }
        #endregion
        #region WindowModel

        /// <summary>
        /// フォルダ一覧画面ウィンドウサイズ取得
        /// </summary>
        /// <returns></returns>
        private WindowSettingModel? GetWindowSettingModel()
        {
            // Copies the saved settings for the account into a fresh model. On a missing or
            // corrupt file it writes defaults and reads them back, so the result matches what is
            // on disk. Any other failure, including one during recovery, reaches the outer catch,
            // which logs it and rethrows. A value is returned only on success.
            try
            {
                WindowSettingModel windowSetting = new();
                WindowSettingModelRepository fileRepository = SettingFileRepositoryFactory.CreateWindowSettingModelRepository();
                try
                {
                    windowSetting.Copy(fileRepository.LoadDefault(InjectionModel.AccountId));
                }
                catch (FileNotExistException ex)
                {
                    // Defaults used for recovery: normal mode, 768 high and 1024 wide.
                    WindowSettingModel newWindowSetting = new()
                    {
                        Mode = (int)CommonConst.FolderListWindowMode.NormalMode,
                        WindowHeight = 768,
                        WindowWidth = 1024,
                    };
                    LogSingleton.Instance.Error(ex);
                    fileRepository.SaveDefault(newWindowSetting, InjectionModel.AccountId);
                    //再度取得
                    windowSetting.Copy(fileRepository.LoadDefault(InjectionModel.AccountId));
                }
                catch (MessagePackSerializationException ex)
                {
                    // Same defaults and recovery, for data that fails MessagePack deserialization.
                    WindowSettingModel newWindowSetting = new()
                    {
                        Mode = (int)CommonConst.FolderListWindowMode.NormalMode,
                        WindowHeight = 768,
                        WindowWidth = 1024,
                    };
                    LogSingleton.Instance.Error(ex);
                    fileRepository.SaveDefault(newWindowSetting, InjectionModel.AccountId);
                    //再度取得
                    windowSetting.Copy(fileRepository.LoadDefault(InjectionModel.AccountId));
                }
                catch (Exception)
                {
                    // Rethrows unchanged so the outer catch logs it once and passes it on.
                    throw;
                }
                return windowSetting;
            }
            catch (Exception ex)
            {
                LogSingleton.Instance.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// ウィンドウ設定を保存
        /// </summary>
        private void _SaveWindowSetting()
        {
            // Without InjectionModel there is no account id to key the file, so nothing is saved.
            if (InjectionModel is null) return;
            WindowSettingModelRepository fileRepository = SettingFileRepositoryFactory.CreateWindowSettingModelRepository();
            try
            {
                // Captures the current mode and main window size, truncating the double sizes to
                // int, for example 1023.6 becomes 1023.
                WindowSettingModel settingModel = new()
                {
                    Mode = folderModel.IsFolderListIconMode.Value ? (int)CommonConst.FolderListWindowMode.IconMode : (int)CommonConst.FolderListWindowMode.NormalMode,
                    WindowHeight = (int)Application.Current.MainWindow.Height,
                    WindowWidth = (int)Application.Current.MainWindow.Width,
                };
                // Writes under the account id, the same key that GetWindowSettingModel reads with.
                fileRepository.SaveDefault(settingModel, InjectionModel.AccountId);
                //ランチャーに対して設定を変更したことを通知するイベントを発行する
                ModalDelegateModel.ModalDelegate(false);
            }
            catch (Exception ex)
            {
                // On any failure, logs the error, shows the file-write error dialog and rethrows.
                // DialogService is assumed to be injected by this point.
                LogSingleton.Instance.Error(ex);
                MessageDialogController errDialog = new(InjectionModel);
                errDialog.ShowDialogAndWriteLog(DialogService!, Core.Const.MessagesForUsers.E_COMMON_090004__ファイル操作エラー__ファイルの書き込みに失敗);
                throw;
            }
        }


        #endregion
        #endregion

        #region IDisposable Support
        /// <summary>
        /// Only managed cleanup exists: disposing releases the command subscriptions. No finalizer
        /// is declared.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    disposables.Dispose();
                }
                disposedValue = true;
            }
        }

        // このコードは、破棄可能なパターンを正しく実装できるように追加されました。
        public void Dispose()
        {
            // このコードを変更しないでください。クリーンアップ コードを Dispose(bool disposing) に記述します。
            Dispose(true);
            // Tells the runtime no finalizer work remains once cleanup has run.
            GC.SuppressFinalize(this);
        }
        #endregion

        #region Implements INavigationAware

        /// <summary>
        /// 画面を離れたときに呼び出されます。
        /// </summary>
        /// <param name="navigationContext"></param>
        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            // Nothing happens when leaving; the reset is done by the back button handler instead.
            return;
        }

        /// <summary>
        /// 遷移先に遷移してきたときのイベントをトリガします。
        /// </summary>
        /// <param name="navigationContext">ナビゲーション コンテキスト</param>
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            //画面遷移用のヘッダーに情報を表示する。
            HeaderUserName.Value = InjectionModel.DisplayName;
            // The header is refreshed from InjectionModel on every arrival, because the reused
            // instance does not rebuild it.
            HeaderAuthType.Value = InjectionModel.AuthType;
        }

        /// <summary>
        /// 自身が呼び出された時に、既存インスタンスを再利用するかを決定します。(既存インスタンスを再利用しない場合は、falseを返してください。)<br />
        /// パフォーマンスに多大な影響があるため、無条件で true を返却する実装とする。
        /// </summary>
        /// <param name="navigationContext">ナビゲーション コンテキスト</param>
        /// <returns>ターゲット オブジェクトを決定できない場合は、true を返す必要があります。</returns>
        /// <remarks>戻り値が true は、遷移先のインスタンスを再利用し、ライフサイクルイベントで OnNavigatedTo を実行する<br />
        /// 戻り値が false は、遷移先インスタンスを破棄し新規インスタンスを作成してフルナビゲーションで遷移する</remarks>
        public bool IsNavigationTarget(NavigationContext navigationContext) => true;

        #endregion
    }

    /// <summary>
    /// The constructor registers a callback on FolderModel that sets
    /// NodeSelectionManager.FolderToShowAndSelect. This lets the model reveal and select a folder
    /// in the online tree; the most recently built instance's callback is the one kept.
    /// </summary>
    public class OnlineFolderTreeViewModel : AbstructFolderTreeViewModel
    {
        #region Constructor
        public OnlineFolderTreeViewModel(IEventAggregator eventAggregator, IDialogService? dialogService) : base(eventAggregator, dialogService)
        {
            FolderModel.ShowAndSelectOnlineFolder = (FolderTreeItemViewModel selectFolder) =>
            {
                NodeSelectionManager.FolderToShowAndSelect.Value = selectFolder;
            };
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// The overrides below feed the base class the online-specific storage type, root type,
        /// root id and collection.
        /// </summary>
        protected override StrageType GetStorageType()
        {
            return StrageType.Online;
        }

        protected override VirtualFolderType GetRootVirtualFolderType()
        {
            return VirtualFolderType.OnlineRootFolder;
        }

        protected override string GetRootFolderId()
        {
            // A fixed id string for the online root, distinct from the one the security tree
            // returns.
            return "OnlineRootFolderID";
        }

        protected override ReactiveCollection<FolderTreeItemViewModel> GetTargetTreeItems()
        {
            return folderModel.OnlineTreeItems;
        }

        /// <summary>
        /// Writes back a collection the base supplies, so folderModel.OnlineTreeItems points at it.
        /// </summary>
        protected override void SetTargetTreeItems(ReactiveCollection<FolderTreeItemViewModel> target)
        {
            folderModel.OnlineTreeItems = target;
        }


        #endregion
    }

    /// <summary>
    /// Mirrors the online tree, registering ShowAndSelectSecurityFolder and using the security
    /// collection and root values.
    /// </summary>
    public class SecurityFolderTreeViewModel : AbstructFolderTreeViewModel
    {
        #region Constructor
        public SecurityFolderTreeViewModel(IEventAggregator eventAggregator, IDialogService? dialogService) : base(eventAggregator, dialogService)
        {
            FolderModel.ShowAndSelectSecurityFolder = (FolderTreeItemViewModel selectFolder) =>
            {
                NodeSelectionManager.FolderToShowAndSelect.Value = selectFolder;
            };
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// The overrides below give the base class the security storage type, root type, root id
        /// and collection.
        /// </summary>
        protected override StrageType GetStorageType()
        {
            return StrageType.Security;
        }

        protected override VirtualFolderType GetRootVirtualFolderType()
        {
            return VirtualFolderType.SecurityRootFolder;
        }

        protected override string GetRootFolderId()
        {
            // A fixed id string for the security root, distinct from the online root's.
            return "SecurityRootFolderID";
        }

        protected override ReactiveCollection<FolderTreeItemViewModel> GetTargetTreeItems()
        {
            return folderModel.SecurityTreeItems;
        }

        /// <summary>
        /// Writes back a collection the base supplies, so folderModel.SecurityTreeItems points at
        /// it.
        /// </summary>
        protected override void SetTargetTreeItems(ReactiveCollection<FolderTreeItemViewModel> target)
        {
            folderModel.SecurityTreeItems = target;
        }


        #endregion
    }
    /// <summary>
    /// パス表示用のViewModel
    /// </summary>
    public class TopicPathItemViewModel : BindableBase, IDisposable
    {
        #region ユーザーコントロールのプロパティ

        /// <summary>
        /// Assigned from the constructor argument.
        /// </summary>
        [Dependency]
        private IEventAggregator? eventAggregator;

        /// <summary>
        /// Gets or sets the FolderTreeItemViewModel
        /// </summary>
        public FolderTreeItemViewModel? FolderTreeItemViewModel { get; set; }

        #endregion

        #region Commands Method

        /// <summary>
        /// パスのテキストリンクがクリックされた時の動作（フォルダ移動）
        /// </summary>
        public void OnClickTextLinkAction()
        {
            // テキストリンク無効の場合は処理終了
            if (!IsTextLinkEnabled.Value) return;

            // Stops when ObjectId is null or empty, except for the online root, which is let
            // through without one.
            if (string.IsNullOrEmpty(FolderTreeItemViewModel.ObjectId) && FolderTreeItemViewModel.VirtualFolderType != VirtualFolderType.OnlineRootFolder)
            {
                // ObjectIdがない場合は移動できないので終了
                return;
            }

            // Resolves the segment's ObjectId to the node held in FolderModel.ObjectIdTreeItems,
            // so selection acts on that lookup's instance rather than the one stored in this
            // segment.
            FolderTreeItemViewModel folderTreeItemViewModel = FolderModel.ObjectIdTreeItems[FolderTreeItemViewModel.ObjectId];
            folderTreeItemViewModel.cts = null;
            // フォルダ一覧は機能内ステートは持たず、UserControlの初期化で一から読み込む関係で、履歴内容はパスを見て判断する。
            // そのため履歴を削除するメソッドは実装しない。
            folderTreeItemViewModel.IsAddHistory = true;  //履歴追加要求。
            // Selects the node with IsAddHistory set to true, so this move is recorded in history.
            FolderModel.SelectTreeItem(folderTreeItemViewModel);
        }

        #endregion

        #region Generated Props

        /// <summary>
        /// Gets the Name
        /// </summary>
        public ReactivePropertySlim<string> Name { get; set; } = new(null, mode: ReactivePropertyMode.DistinctUntilChanged);

        /// <summary>
        /// Gets the IsTextLinkEnabled
        /// </summary>
        public ReactivePropertySlim<bool> IsTextLinkEnabled { get; set; } = new(false, mode: ReactivePropertyMode.DistinctUntilChanged);

        /// <summary>
        /// Gets the IsTooltipEnabled
        /// </summary>
        public ReactivePropertySlim<bool> IsTooltipEnabled { get; set; } = new(false, mode: ReactivePropertyMode.DistinctUntilChanged);

        /// <summary>
        /// Gets the TooltipText
        /// </summary>
        public ReactivePropertySlim<string> TooltipText { get; set; } = new(null, mode: ReactivePropertyMode.DistinctUntilChanged);

        /// <summary>
        /// Gets the TabIndex
        /// </summary>
        public ReactivePropertySlim<int> TabIndex { get; set; } = new(0, mode: ReactivePropertyMode.DistinctUntilChanged);

        /// <summary>
        /// Bound to the segment's link. The constructor routes it to OnClickTextLinkAction.
        /// </summary>
        public ReactiveCommand OnClickTextLinkCommand { get; } = new ReactiveCommand();

        #endregion

        #region IDisposable Support

        /// <summary>
        /// Holds the command subscription and is disposed in Dispose(bool).
        /// </summary>
        private CompositeDisposable disposables { get; } = [];

        #region IDisposable support

        /// <summary>
        /// Makes Dispose(bool) run its cleanup only on the first call.
        /// </summary>
        private bool disposedValue = false; // 重複する呼び出しを検出するには

        #endregion

        #endregion

        #region Constructor
        /// <summary>
        /// A null name becomes "". The tooltip is shown only when its text is non-empty; for
        /// example, a tooltip of "" gives IsTooltipEnabled false.
        /// </summary>
        public TopicPathItemViewModel(IEventAggregator eventAggregator, FolderTreeItemViewModel vm, string name, string tooltip, bool isTextLinkEnabled, int tabIndex)
        {
            this.eventAggregator = eventAggregator;

            FolderTreeItemViewModel = vm;
            Name.Value = name ?? "";
            TooltipText.Value = tooltip;
            IsTextLinkEnabled.Value = isTextLinkEnabled;
            IsTooltipEnabled.Value = !string.IsNullOrEmpty(tooltip);
            TabIndex.Value = tabIndex;

            // Clicks run OnClickTextLinkAction, which returns at once while IsTextLinkEnabled is
            // false.
            OnClickTextLinkCommand.Subscribe(_ => OnClickTextLinkAction()).AddTo(disposables);
        }
        #endregion

        #region IDisposable Support
        /// <summary>
        /// On the first call with disposing true, releases the command subscription and marks the
        /// instance disposed.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    disposables.Dispose();
                }
                disposedValue = true;
            }
        }

        // このコードは、破棄可能なパターンを正しく実装できるように追加されました。
        public void Dispose()
        {
            // このコードを変更しないでください。クリーンアップ コードを Dispose(bool disposing) に記述します。
            Dispose(true);
            // No finalizer work remains once Dispose has run.
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
