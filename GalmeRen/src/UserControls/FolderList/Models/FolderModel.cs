/*
 * Drives the folder tree and folder list screens from one shared model: it fetches folder, file
 * and search data from the online and security storage APIs and turns the results into tree nodes
 * and list rows. Tree nodes are kept in the static ObjectIdTreeItems cache, which AddViewModel
 * fills and the Delete and Remove methods empty. A node marked FullResult makes GetTreeObjectInfo
 * skip its fetch. Each public action first replaces Cts through Cancel, which cancels whatever ran
 * before, then waits on a one-slot semaphore and releases it in finally only if it got it. The
 * fetch helpers show their own error dialogs and return null, so callers treat null as "stop,
 * already reported". A 5-second timer polls a gRPC service for background-service status.
 */
using GalmeRen.API.Const;
using GalmeRen.API.Models;
using GalmeRen.API.Models.FileSystemObject;
using GalmeRen.API.Models.Preference;
using GalmeRen.API.Models.Upload;
using GalmeRen.API.Repositories.FileSystemObject;
using GalmeRen.API.Repositories.Preference;
using GalmeRen.API.Repositories.Upload;
using GalmeRen.API.Utils;
using GalmeRen.Controllers.ExclusiveFunction;
using GalmeRen.Controllers.Grpc;
using GalmeRen.Controllers.MessageDialog;
using GalmeRen.Core.Attributes;
using GalmeRen.Core.Commanders;
using GalmeRen.Core.Const;
using GalmeRen.Core.Models;
using GalmeRen.Core.Utils;
using GalmeRen.Exceptions;
using GalmeRen.UserControls.FolderList.Events;
using GalmeRen.UserControls.FolderList.InterFace;
using GalmeRen.UserControls.FolderList.ViewModels;
using GalmeRen.Utils.Helpers;
using GalmeRen.Views;
using Google.Protobuf.WellKnownTypes;
using Grpc.Core;
using Prism.Events;
using Prism.Mvvm;
using Prism.Services.Dialogs;
using Reactive.Bindings;
using Unity;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using System.Web;
using GalmeRen.Core.Extensions;

namespace GalmeRen.UserControls.FolderList.Models
{
    /// <summary>
    /// Created only through GetInstance, since the constructor is private. The tree cache, history,
    /// and show-and-select callbacks are static, so they outlive this instance and are shared by
    /// every caller.
    /// </summary>
    public class FolderModel : BindableBase, IDisposable
    {

        /// <summary>
        /// 受け取ったシングルトンのインスタンス
        /// </summary>
        private static FolderModel instance;

        /// <summary>
        /// フォルダツリー表示用の仮想ルートフォルダの名称
        /// </summary>
        public const string VirtualAutoBackupRootFolderID = "VirtualAutoBackupFolderID";
        public const string VirtualAutoBackupFolderName = "自動バックアップ";

        /// <summary>
        /// Cache key of the virtual manual-backup root node. SelectFolderTreeAction treats this ID
        /// as virtual and does not fetch it from the API. GetManualBackupFolderList reuses the
        /// cached node under this key when it exists.
        /// </summary>
        public const string VirtualManualBackupRootFolderID = "VirtualManualBackupFolderID";

        public const string VirtualManualBackupFolderName = "手動バックアップ";
        public const string ReserveManualBackupFolderName = "【手動バックアップ】";
        public const string ReserveSecurityFolderName = "セキュリティフォルダ";

        public const string AutoBackupAdminFolderName = "管理者フォルダ";
        public const string AutoBackupUserFolderName = "利用者フォルダ";

        public const string ManualBackupAdminFolderName = "管理者フォルダ";
        public const string ManualBackupUserFolderName = "利用者フォルダ";
        /// <summary>
        /// Built as "//", then the security folder, the reserved manual-backup folder and the user
        /// folder name. AddTreeFolder compares a folder's ObjectPath with this path and the admin
        /// path below. On a match it inserts the folder under the virtual manual-backup root
        /// instead of walking its ID path.
        /// </summary>
        private const string ManualBackupUserPath = "//" + ReserveSecurityFolderName + "/" + ReserveManualBackupFolderName + "/" + ManualBackupUserFolderName;
        private const string ManualBackupAdminPath = "//" + ReserveSecurityFolderName + "/" + ReserveManualBackupFolderName + "/" + ManualBackupAdminFolderName;

        public const string OnlineRootFolderName = "オンラインストレージ";
        public const string SecurityRootFolderName = "セキュリティ領域(フォルダ)";
        /// <summary>
        /// フォルダツリー表示用の仮想ルートフォルダの名称
        /// </summary>
        public const string OnlineRootFolderID = "OnlineRootFolderID";
        /// <summary>
        /// AddTreeFolder skips this ID and OnlineRootFolderID when it walks an ObjectIdPath looking
        /// for a cached ancestor.
        /// </summary>
        public const string SecurityRootFolderID = "SecurityRootFolderID";

        /// <summary>
        /// Instance
        /// </summary>
        private IEventAggregator EventAggregator;
        /// <summary>
        /// Captured in the constructor from the thread that first calls GetInstance. Every
        /// Dispatcher.Invoke and BeginInvoke in this class targets that thread.
        /// </summary>
        private Dispatcher Dispatcher;
        /// <summary>
        /// Ticks every 5 seconds from construction and calls OnWatchTimer with the tick count,
        /// which OnWatchTimer ignores.
        /// </summary>
        private ReactiveTimer _updateTimer;

        /// <summary>
        /// Returned by GetDropTarget to say where a drag point landed relative to a container and
        /// its item controls.
        /// </summary>
        public enum DropResult
        {
            OutOfRange,  // コンテナ範囲外
            ItemHit,     // アイテムヒット
            MarginArea,  // マージン部（コンテナはヒットしているがアイテムはヒットしていない
        }
        /// <summary>
        /// Model初期化時に常にTokenを生成する
        /// </summary>
        private CancellationToken CancelToken;
        /// <summary>
        /// TaskのCancelTokenみたいなやつ
        /// </summary>
        public CancellationTokenSource Cts;

        /// <summary>
        /// 同期フォルダ検索・ページ送りの進行に必要な情報
        /// </summary>
        private List<string> syncOwnerMemberFolderIdList;
        /// <summary>
        /// Holds one entry per page, index CurrentPage - 1: the position in
        /// syncOwnerMemberFolderIdList where that page's sync-folder search starts. Entry 0 is
        /// always 0. Later entries are added only when a full page finds more data after it.
        /// </summary>
        private List<int> syncOwnerMemberFolderSearchIdxList;
        /// <summary>
        /// Parallel to the index list: the result offset inside the starting member folder for each
        /// page. Both lists are created and cleared together with syncOwnerMemberFolderIdList.
        /// </summary>
        private List<int> syncOwnerMemberFolderSearchOffsetList;

        /// <summary>
        /// Sort settings used when ReloadActionTreeList reloads or re-searches the list. The tree
        /// fetches always use ascending name order instead.
        /// </summary>
        public SortByType SortBy;
        public ThreeStateOrderBy OrderBy;

        /// <summary>
        /// The constructor assigns InjectionModel from its argument only while the property is
        /// still null, so a value already present is kept.
        /// </summary>
        [Dependency]
        public CommonInjectionModel InjectionModel { get; set; }
        [Dependency]
        public IDialogService DialogService { get; set; }

        /// <summary>
        /// Chosen in the constructor from APP_MODE, one of four implementations. It supplies
        /// root-folder loading and the IsExcludeFolder check used whenever children are listed. It
        /// stays null if APP_MODE matches none of the four cases.
        /// </summary>
        public IFolderModelAppMode FolderModelAppMode { get; set; }

/// <summary>
/// The last status OnWatchTimer saw. The status text and processing flag are rebuilt only when a
/// poll returns a different status.
/// </summary>
private ExecutingServiceState curExecutingServiceState = ExecutingServiceState.NotExecuting;
        /// <summary>
        /// Maps ObjectId to tree node for every node this model has added, including virtual roots.
        /// AddViewModel writes both child and parent here. A FullResult entry makes
        /// GetTreeObjectInfo return null without a request, so anything that needs fresh children
        /// must reset the status first.
        /// </summary>
        public static System.Collections.Generic.Dictionary<string, FolderTreeItemViewModel> ObjectIdTreeItems { get; set; } = new System.Collections.Generic.Dictionary<string, FolderTreeItemViewModel>();
        /// <summary>
        /// Static like the tree cache. RemoveObjectIdTreeItem tells it about every removed ID, and
        /// ReloadActionTreeList enqueues each folder selected after a reload.
        /// </summary>
        private static HistoryModel historieModel = new HistoryModel();

        public HistoryModel HistorieModel { get { return historieModel; } }

        /// <summary>
        /// Both callbacks start as null and are assigned outside this class. SelectTreeItem calls
        /// one of them directly, so they must be set before any tree selection happens.
        /// </summary>
        public static System.Action<FolderTreeItemViewModel> ShowAndSelectOnlineFolder = null;
        public static System.Action<FolderTreeItemViewModel> ShowAndSelectSecurityFolder = null;

        /// <summary>
        /// 操作時のビジー状態管理用ロック
        /// リスト・ツリー選択、ツリー操作、ファイル操作で共通で使用し、
        /// 1操作しか実行できないようにする
        /// </summary>
        private readonly SemaphoreSlim Semaphore = new SemaphoreSlim(1, 1);
        /// <summary>
        /// Cached by GetLWActionExecuter and replaced when the light-weight dispatcher instance
        /// changes.
        /// </summary>
        private DefaultParallelActionExecuter lightWeightActionExecuter = null;
        /// <summary>
        /// Root collections bound to the two trees. SelectOnlineRootFolder picks the first child of
        /// OnlineTreeItems[0] as the default selection.
        /// </summary>
        public ReactiveCollection<FolderTreeItemViewModel> SecurityTreeItems { get; set; } = new ReactiveCollection<FolderTreeItemViewModel>();
        public ReactiveCollection<FolderTreeItemViewModel> OnlineTreeItems { get; set; } = new ReactiveCollection<FolderTreeItemViewModel>();
        public ReactiveCollection<FolderListItemViewModel> FolderListSelectedItems { get; set; } = new ReactiveCollection<FolderListItemViewModel>();
        /// <summary>
        /// isSelectedIdChange is true only when both the old and the new folder are non-null and
        /// their ObjectIds differ, so the first selection or a clear to null keeps the paging
        /// state. Any assignment of a non-null folder clears the selection flag on every other
        /// cached node. An ID change sets TotalPage back to 1, turns off all four paging buttons
        /// and drops the sync-folder paging lists. CurrentPage itself is not changed here.
        /// </summary>
        public FolderTreeItemViewModel SelectedFolder { get => selectedFolder; set { var isSelectedIdChange = selectedFolder != null && value != null && selectedFolder.ObjectId != value.ObjectId; SetProperty(ref selectedFolder, value); if (selectedFolder != null) { ResetSelected(selectedFolder); }  if (isSelectedIdChange) { TotalPage.Value = 1; PagingStateTop.Value = false; PagingStatePrev.Value = false; PagingStateNext.Value = false; PagingStateLast.Value = false; ResetSyncOwnerMemberFolderIdList(); } } }
        public ReactiveCollection<FolderListItemViewModel> ListItems { get; set; } = new ReactiveCollection<FolderListItemViewModel>();
        public ReactivePropertySlim<Boolean> IsSearchResultDisplayed { get; set; } = new ReactivePropertySlim<bool>(false);
        public ObservableCollection<TopicPathItemViewModel> TopicPathItemViewModelList { get; } = new ObservableCollection<TopicPathItemViewModel>();
        /// <summary>
        /// Counted through ScopedRefCountBool by both search paths, so nested or overlapping
        /// searches share one flag.
        /// </summary>
        public GalmeRen.Utils.Helpers.RefCountBool IsSearchProcessing { get; set; } = new GalmeRen.Utils.Helpers.RefCountBool();
        public GalmeRen.Utils.Helpers.RefCountBool IsTreeListLoading { get; set; } = new GalmeRen.Utils.Helpers.RefCountBool();
        /// <summary>
        /// ProcessIcon
        /// </summary>
        public ReactivePropertySlim<Boolean> IsProcessing { get; set; } = new ReactivePropertySlim<Boolean>(false);
        /// <summary>
        /// ステータステキスト
        /// </summary>
        public ReactivePropertySlim<String> StatusText { get; set; } = new ReactivePropertySlim<String>();
        /// <summary>
        /// プロセスステータステキスト
        /// </summary>
        public ReactivePropertySlim<String> ProcessStatusText { get; set; } = new ReactivePropertySlim<String>();
        /// <summary>
        /// フォルダリスト アイコン選択状態
        /// </summary>
        public ReactivePropertySlim<Boolean> IsFolderListIconMode { get; set; } = new ReactivePropertySlim<bool>(false);
        /// <summary>
        /// Distinct from InListAcquisition and InTreeAcquisition; only InTreeAcquisition and
        /// InListAcquisition are changed by the code in this class.
        /// </summary>
        public ReactivePropertySlim<bool> InAcquisition { get; set; } = new ReactivePropertySlim<bool>(false);
        public ReactivePropertySlim<bool> InListAcquisition { get; set; } = new ReactivePropertySlim<bool>(false);
        /// <summary>
        /// Wraps InListAcquisition with false as its initial state. Every list-loading method opens
        /// a ScopedRefCount on it for its whole run, and these scopes nest. For example, ReloadList
        /// calls GetFolderItemListActionAsync, which calls GetFolderItemListAsync, and each opens
        /// its own scope.
        /// </summary>
        private readonly RefCountToggleSetter InListAcquisitionSettter;
        public ReactivePropertySlim<bool> InTreeAcquisition { get; set; } = new ReactivePropertySlim<bool>(false);
        /// <summary>
        /// The keyword both search actions use. ReloadActionTreeList passes it again when a reload
        /// keeps the search result on screen.
        /// </summary>
        public string SearchedKeyword = "";
        public ReactivePropertySlim<String> SearchText { get; set; } = new ReactivePropertySlim<String>();
        /// <summary>
        /// 現在のページ
        /// </summary>
        public ReactivePropertySlim<Int32> CurrentPage { get; set; } = new ReactivePropertySlim<Int32>();
        /// <summary>
        /// 最大ページ
        /// </summary>
        public ReactivePropertySlim<Int32> TotalPage { get; set; } = new ReactivePropertySlim<Int32>();
        /// <summary>
        /// 先頭活性状態
        /// </summary>
        public ReactivePropertySlim<Boolean> PagingStateTop { get; set; } = new ReactivePropertySlim<Boolean>();
        /// <summary>
        /// 前へ活性状態
        /// </summary>
        public ReactivePropertySlim<Boolean> PagingStatePrev { get; set; } = new ReactivePropertySlim<Boolean>();
        /// <summary>
        /// 次へ活性状態
        /// </summary>
        public ReactivePropertySlim<Boolean> PagingStateNext { get; set; } = new ReactivePropertySlim<Boolean>();
        /// <summary>
        /// 最終活性状態
        /// </summary>
        public ReactivePropertySlim<Boolean> PagingStateLast { get; set; } = new ReactivePropertySlim<Boolean>();
        /// <summary>
        /// The normal search sets this false and the sync-folder search sets it true, so it tells
        /// which paging scheme the current list uses.
        /// </summary>
        public ReactivePropertySlim<Boolean> IsSearchingSyncFolder { get; set; } = new ReactivePropertySlim<Boolean>();
        /// <summary>
        /// ReloadAction returns at once while this is false, so reload requests made before the
        /// view is shown are dropped.
        /// </summary>
        public bool IsShown { get; set; } = false;
        /// <summary>
        /// Its InternetProtocol is passed to every client factory in this class, so it decides the
        /// connection used by all API calls.
        /// </summary>
        public CipheredConnectSettingModel ConnectSetting = new CipheredConnectSettingModel();
        #region 活性状態保持プロパティ
        /// <summary>
        /// The constructor sets only IsEnableControl to true and the other four to false.
        /// ReloadAction and ReloadActionTreeList wrap their work in ToggleHelper.FalseToTrue on the
        /// list and operation flags. SearchFolderItemListAction sets the list flag false itself and
        /// back to true in finally.
        /// </summary>
        public ReactivePropertySlim<bool> IsEnableControl {get;set;} = new ReactivePropertySlim<bool>();
        public ReactivePropertySlim<bool> IsEnableControlFolderOperation {get;set;} = new ReactivePropertySlim<bool>();
        public ReactivePropertySlim<bool> IsEnableControlFolderList {get;set;} = new ReactivePropertySlim<bool>();
        public ReactivePropertySlim<bool> IsEnableControlFolderTree {get;set;} = new ReactivePropertySlim<bool>();
        public ReactivePropertySlim<bool> IsEnableControlFolderStatus {get;set;} = new ReactivePropertySlim<bool>();
        #endregion
        /// <summary>
        /// The three helper models are built in the constructor with a reference to this instance,
        /// after FolderModelAppMode is chosen.
        /// </summary>
        public PasteModel PasteModel { get; set; }
        public OperationCheckModel OperationCheckModel;
        public OperationActionModel OperationActionModel { get; set; }

        /// <summary>
        /// Raised by OnWatchTimer with NowDeletingItems on every poll whose result reports deletion
        /// complete, before the status-change check.
        /// </summary>
        public event OnServiceFunctionComplete OnServiceFunctionComplete;

        /// <summary>
        /// Makes Dispose run its work once; later calls do nothing.
        /// </summary>
        private bool disposedValue = false;

        /// <summary>
        /// Singleton
        /// </summary>
        public static FolderModel GetInstance(IEventAggregator eventAggregator, CommonInjectionModel injectionModel, IDialogService dialogService)
        {
            // Only the first call builds the instance. The arguments of every later call are
            // ignored, even if they differ.
            if (instance == null)
            {
                instance = new FolderModel(eventAggregator, injectionModel, dialogService);
            }
            return instance;// コンストラクタを隠蔽
        }
        /// <summary>
        /// Singleton
        /// </summary>
        private FolderModel(IEventAggregator eventAggregator, CommonInjectionModel injectionModel, IDialogService dialogService)
        {
            // Whichever thread makes the first GetInstance call becomes the target for all dialog
            // and list updates that are marshalled through Dispatcher.
            Dispatcher = Dispatcher.CurrentDispatcher;

            if (InjectionModel == null && injectionModel != null)
            {
                this.InjectionModel = injectionModel;
            }
            this.EventAggregator = eventAggregator;
            this.DialogService = dialogService;
            IsEnableControl.Value = true;
            IsEnableControlFolderOperation.Value = false;
            IsEnableControlFolderList.Value = false;
            IsEnableControlFolderTree.Value = false;
            IsEnableControlFolderStatus.Value = false;
            IsProcessing.Value = false;
            IsSearchResultDisplayed.Value = false;
            IsSearchingSyncFolder.Value = false;
            CurrentPage.Value = 1;
            TotalPage.Value = 1;
            PagingStateTop.Value = false;
            PagingStatePrev.Value = false;
            PagingStateNext.Value = false;
            PagingStateLast.Value = false;
            Cts = null;
            // The timer subscription is made and started before the rest of the setup, so
            // OnWatchTimer can run as soon as the first 5-second interval passes.
            _updateTimer = new ReactiveTimer(TimeSpan.FromSeconds(5));
            _updateTimer.Subscribe(OnWatchTimer);
            _updateTimer.Start();
            // Cts starts as a source linked to a token that never cancels. The first Cancel(Cts)
            // call therefore has a valid source to cancel and dispose.
            CancelToken = new CancellationToken();
            Cts = CancellationTokenSource.CreateLinkedTokenSource(CancelToken);
            // APP_MODE decides which IFolderModelAppMode implementation handles root loading and
            // folder exclusion. A mode outside these four cases leaves FolderModelAppMode null.
            switch (CoreConstFactory.Const.APP_MODE)
            {
                case AppMode.PC:
                    FolderModelAppMode = new FolderModelPC(this);
                    break;
                case AppMode.PRO:
                    FolderModelAppMode = new FolderModelPRO(this);
                    break;
                case AppMode.OEM:
                    FolderModelAppMode = new FolderModelOEM(this);
                    break;
                case AppMode.VPN:
                    FolderModelAppMode = new FolderModelVPN(this);
                    break;
            }
            // Each helper model gets this instance as its owner. PasteModel and
            // OperationActionModel also get the event aggregator.
            this.PasteModel= new PasteModel(this, eventAggregator);
            this.OperationCheckModel = new OperationCheckModel(this);
            this.OperationActionModel = new OperationActionModel(this, eventAggregator);
            // Assigned last because it is readonly and wraps InListAcquisition, which already
            // exists as a property initializer.
            InListAcquisitionSettter = new RefCountToggleSetter(InListAcquisition, false);

        }

        private FolderTreeItemViewModel selectedFolder;

        private void DispTreeItemInfo(List<FolderTreeItemViewModel> targets)
        {

            foreach (FolderTreeItemViewModel target in targets)
            {
                if (ObjectIdTreeItems.ContainsKey(target.ObjectId))
                {
                    var cash = ObjectIdTreeItems[target.ObjectId];
                }
                if (target.Children.Count > 0)
                {
                    DispTreeItemInfo(target.Children.ToList());
                }
            }
        }

        private void DispTreeItemInfo()
        {

            foreach (var item in ObjectIdTreeItems)
            {
            }
        }

        /// <summary>
        /// BitmapCacheOption.OnLoad makes EndInit read the whole image into memory, so the using
        /// block can dispose the stream right after. Freezing makes the bitmap read-only and usable
        /// from threads other than the one that made it, when CanFreeze allows it.
        /// </summary>
        public static BitmapImage CreateBitmap(byte[] bytes, bool freezing = true)
        {
            using (var _pms = new WrapperStream(new MemoryStream(bytes)))
            {
                var bmp = new BitmapImage();
                bmp.BeginInit();
                bmp.StreamSource = _pms;
                bmp.CacheOption = BitmapCacheOption.OnLoad;
                bmp.EndInit();
                if (freezing && bmp.CanFreeze) bmp.Freeze();
                return bmp;
            }
        }

        /// <summary>
        /// Same steps as the byte-array overload, for an existing MemoryStream. Disposal goes
        /// through the WrapperStream that wraps the caller's stream.
        /// </summary>
        public static BitmapImage CreateBitmap(MemoryStream pms, bool freezing = true)
        {
            using (var _pms = new WrapperStream(pms))
            {
                var bmp = new BitmapImage();
                bmp.BeginInit();
                bmp.StreamSource = _pms;
                bmp.CacheOption = BitmapCacheOption.OnLoad;
                bmp.EndInit();
                if (freezing && bmp.CanFreeze) bmp.Freeze();
                return bmp;
            }
        }

        /// <summary>
        /// マニュアルバックアップフォルダを作成する。同じ名前のフォルダがあった場合は何もしない。
        /// ID未設定の場合はアドレス帳のデフォルト設定値から取る
        /// </summary>
        /// <returns></returns>
        public async Task CreateManualBackupFolder()
        {
            // Picks the folder name from IsAdmin; the admin and user names are different
            // constants.
            string adminUserFolderName = InjectionModel.IsAdmin == true ? ManualBackupAdminFolderName : ManualBackupUserFolderName;

            try
            {
                // The lookup takes three steps. First it lists the online root ("" ID, page 1,
                // folders only) and takes the ID of the entry whose FolderType is RootFolder. Then
                // it lists that ID in security storage and looks for the reserved manual-backup
                // folder by name. Finally it lists that folder's children and stops if the admin
                // or user folder already exists. A null response at the first two steps ends the
                // method without a dialog here, because GetObjectInfo already showed one.
                var securityResponse = await GetObjectInfo("", 1, ThreeStateOrderBy.Ascending, SortByType.Name, StrageType.Online, kind: Kind.Folder);

                if (securityResponse != null)
                {
                    var securityFolderId = securityResponse.FolderObjects.Where(v => v.FolderType == CommonAttribute.GetStringValue(FolderType.RootFolder)).FirstOrDefault()?.FolderId;

                    if (securityFolderId != null)
                    {
                        var manualBackupResponse = await GetObjectInfo(securityFolderId, 1, ThreeStateOrderBy.Ascending, SortByType.Name, StrageType.Security, kind: Kind.Folder);
                        if (manualBackupResponse != null)
                        {  
                            // If the reserved folder is not found, manualBackupFolderId stays
                            // null. Creation still goes ahead, and the private overload then asks
                            // the default-upload-destination API for the folder ID instead.
                            var manualBackupFolderId = manualBackupResponse.FolderObjects.Where(v => v.FolderName == ReserveManualBackupFolderName).FirstOrDefault()?.FolderId;
                            if (manualBackupFolderId != null)
                            {

                                var adminUserResponse = await GetObjectInfo(manualBackupFolderId, 1, ThreeStateOrderBy.Ascending, SortByType.Name, StrageType.Security, kind: Kind.Folder);
                                // A failed listing of the reserved folder's children ends the
                                // method. The error dialog was already shown inside GetObjectInfo.
                                if (adminUserResponse == null)
                                {
                                    return;
                                }
                                // If a child with the wanted name already exists, nothing is
                                // created, so calling this method again is harmless.
                                if (adminUserResponse.FolderObjects.Where(item => item.FolderName.Equals(adminUserFolderName)).Any())
                                {
                                    return;
                                }
                            }
                            // Held as a typed Action so Dispatcher.BeginInvoke can pass the
                            // message as its one argument.
                            Action<MessagesForUsers?> CreateFolderCompleteNotifyTarget = CreateFolderCompleteNotify;

                            // TryExecute runs the lambda under the NowCreatingFolder state. The
                            // lambda blocks on the private async overload with
                            // GetAwaiter().GetResult(). Its completion callback posts any error to
                            // the captured Dispatcher with BeginInvoke, so that dialog is queued
                            // rather than shown inline.
                            var taskResult = ExclusiveFuncController.Instance.TryExecute(ExecutingServiceState.NowCreatingFolder, (ct) =>
                            {
                                CreateManualBackupFolder(manualBackupFolderId, adminUserFolderName, (msg) =>
                                {
                                     Dispatcher.BeginInvoke(CreateFolderCompleteNotifyTarget, msg);
                                }
                                , ct).GetAwaiter().GetResult();
                            });
                            MessageDialogController dialogController = new MessageDialogController(InjectionModel);
                            // A message from TryExecute itself is shown separately from the one
                            // the completion callback posts.
                            MessagesForUsers? taskMsg = taskResult.GetMessage();
                            if (taskMsg.HasValue)
                            {
                                dialogController.ShowDialogAndWriteLog(DialogService, (MessagesForUsers)taskMsg, null);
                            }
                        }
                    }
                }

            }
            catch (OperationCanceledException)
            {
                // Cancellation passes through to the caller. RpcException is handled below. Any
                // other exception type also reaches the caller.
                throw;
            }
            catch (RpcException ex)
            {
                LogSingleton.Instance.Error(ex);
                // An Unavailable status is only logged. Every other gRPC status shows the generic
                // error dialog on the captured Dispatcher thread.
                if (ex.StatusCode != StatusCode.Unavailable)
                {
                    MessageDialogController dialogController = new MessageDialogController(InjectionModel);
                    Dispatcher.Invoke(() =>
                    {
                        dialogController.ShowDialogAndWriteLog(DialogService, MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生, null);
                    });
                }

            }
        }

        /// <summary>
        /// Runs on the Dispatcher thread through BeginInvoke. A null message means success, and
        /// then nothing is shown.
        /// </summary>
        void CreateFolderCompleteNotify(MessagesForUsers? errorMessage)
        {
            if (errorMessage != null)
            {
                MessageDialogController dialogController = new MessageDialogController(InjectionModel);
                dialogController.ShowDialogAndWriteLog(DialogService, (MessagesForUsers)errorMessage, null);
            }
        }

        /// <summary>
        /// Always calls completeAction exactly once, from finally, with null on success or the
        /// mapped error. Cancellation is an Exception too, so a cancelled run reports the generic
        /// error message rather than throwing.
        /// </summary>
        private async Task CreateManualBackupFolder(string manualBackupFolderId, String adminUserFolderName, Action<MessagesForUsers?> completeAction, CancellationToken ct)
        {
            MessagesForUsers? error = null;
            try
            {
                var securityFolderId = "";
                // With no known manual-backup folder ID, the default upload destination API is
                // asked for one, with DeviceName set to the reserved folder name and type Backup.
                // Its FolderId becomes the parent for the new folder.
                if (manualBackupFolderId == null)
                {
                    var defaultUploadDestFolderRepository = new DefaultUploadDestFolderRepository();
                    DefaultUploadDestFolderResponseModel folderResponse = null;
                    using (var client = defaultUploadDestFolderRepository.GetClient(ConnectSetting.InternetProtocol))
                    {

                        await CommonUtil.ExecuteApiWithRetryAsync(async () =>
                        {
                            folderResponse = await client.GetAsync(InjectionModel, new DefaultUploadDestFolderRequestModel
                            {
                                DeviceName = ReserveManualBackupFolderName,
                                Type = ServerUploadTargetRootFolderType.Backup
                            });
                        }, token: ct);
                        securityFolderId = folderResponse.FolderId;
                    }
                }
                else
                {
                    securityFolderId = manualBackupFolderId;
                }
                // The inner try maps create-folder API errors. Any ApiErrorException that reaches
                // the outer catch came from the destination lookup, so it is mapped with the
                // upload-destination table instead.
                try
                {
                    // An empty or null parent ID skips creation and leaves error null, so the
                    // callback reports success.
                    if (!string.IsNullOrEmpty(securityFolderId))
                    {
                        using (var client = new CreateFolderToServerRepository().GetClient(ConnectSetting.InternetProtocol))
                        {
                            await CommonUtil.ExecuteApiWithRetryAsync(async () =>
                            {
                                await client.PostAsync(InjectionModel, securityFolderId, new CreateFolderToServerRequestModel
                                {
                                    FolderName = HttpUtility.UrlEncode(adminUserFolderName),
                                    ExistsFlg = 1
                                });
                            }, token: ct);
                        }
                    }
                }
                catch (ApiErrorException ex)
                {
                    error = GenerateCreateFolderApiErrorMessage(ex);
                }
            }
            catch (ApiErrorException ex)
            {
                // Only destination-lookup API errors get here, because create-folder API errors
                // are caught by the inner handler.
                error = GenerateUploadDestFolderApiErrorMessage(ex);
            }
            catch (Exception)
            {
                error = MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生;
            }
            finally
            {
                // The callback always runs, whether creation succeeded, failed or nothing was
                // attempted.
                completeAction(error);
            }
        }

        /// <summary>
        /// 宛先フォルダ取得のファイル操作に関する例外から対応するエラーメッセージを生成する
        /// </summary>
        /// <param name="ex"></param>
        /// <returns></returns>
        private static MessagesForUsers GenerateUploadDestFolderApiErrorMessage(ApiErrorException ex)
        {
            // Maps only 404 and the same-name 409 to specific messages. Every other status or 409
            // sub-code falls back to E_COMMON_090012.
            switch (ex.StatusCode)
            {
                case HttpStatusCode.NotFound:
                    return MessagesForUsers.E_COMMON_090007__ファイル操作エラー__存在しないフォルダおよびファイルが指定;  // 対象のファイル・フォルダが見つからない
                case HttpStatusCode.Conflict:
                    switch (ex.XFBSErrorCode)
                    {
                        case XFBSErrorCode._21_ResourceExist:
                            return MessagesForUsers.E_PROJ0000_110022__フォルダ作成__重複登録;  // すでに同名のフォルダが存在している
                    }
                    break;
            }
            return MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生;  // 上記以外
        }

        /// <summary>
        /// （セキュリティ・オンライン）フォルダ作成フォルダの例外から対応するエラーメッセージを生成する
        /// </summary>
        /// <param name="ex"></param>
        /// <returns></returns>
        private static MessagesForUsers GenerateCreateFolderApiErrorMessage(ApiErrorException ex)
        {
            // Unlike the upload-destination mapping, a Conflict with _5_ConflictState maps to the
            // concurrent-operation message. Every other Conflict sub-code, and every status other
            // than 404 and 409, returns the generic error.
            switch (ex.StatusCode)
            {
                case HttpStatusCode.NotFound:
                    return MessagesForUsers.E_COMMON_090007__ファイル操作エラー__存在しないフォルダおよびファイルが指定;  // 対象のファイル・フォルダが見つからない
                case HttpStatusCode.Conflict:
                    switch (ex.XFBSErrorCode)
                    {
                        case XFBSErrorCode._21_ResourceExist:
                            return MessagesForUsers.E_PROJ0000_110022__フォルダ作成__重複登録;  // すでに同名のフォルダが存在している
                        case XFBSErrorCode._5_ConflictState:
                            return MessagesForUsers.E_PROJ0000_110036__同時操作__複数実行中;  // フォルダ操作の同時実行エラー
                        default:
                            return MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生;  // 上記以外
                    }
            }
            return MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生;  // 上記以外
        }

        /// <summary>
        /// フォルダ情報取得処理
        /// </summary>
        /// <param name="targetId">取得対象フォルダID</param>
        /// <param name="page">要求ページ数</param>
        /// <returns></returns>
        private async Task<FetchObjectInfoResponseModelNew> GetObjectInfo(string targetId, int page, ThreeStateOrderBy orderBy, SortByType sortBy,StrageType strageType, CancellationToken? token = null, Kind kind = Kind.All, bool useLimit = false)
        {
            // Returns the response, or null after logging and showing a dialog for an
            // ApiErrorException or a non-Unavailable RpcException. Callers read null as "failed
            // and already reported". Cancellation is checked before the request and again after
            // it, and is rethrown.
            try
            {
                // The default page size is 100. A folder-only request without useLimit sends Limit
                // 0. The offset is limit * (page - 1): page 3 with limit 100 gives offset 200, and
                // with limit 0 the offset is always 0 whatever the page.
                Int32 limit = 100;
                if(kind == Kind.Folder && useLimit == false) limit = 0;
                ThrowIfCancel(token);
                // The factory's second argument is true only for online storage. Every other
                // StrageType gets the security client.
                using (IFetchObjectsClient client = SecurityOnlineFactory.GetFetchObjectInfoClient(ConnectSetting.InternetProtocol,strageType == StrageType.Online))
                {
                    FetchObjectInfoResponseModelNew repponse = null;

                    await CommonUtil.ExecuteApiWithRetryAsync(async () =>
                    {
                        // OrderBy None and Ascending both send ascending, and only Descending
                        // sends descending. SortBy SaveTime sends "save_time", and every other
                        // value sends "name".
                        repponse = await client.GetAsync(InjectionModel, targetId, new FetchObjectInfoRequestModelNew { OrderBy = orderBy == ThreeStateOrderBy.None ? SortOrder.Ascending : orderBy == ThreeStateOrderBy.Ascending ? SortOrder.Ascending : SortOrder.Descending, SortBy = sortBy == SortByType.SaveTime ? "save_time" : "name", Limit = limit, Offset = (limit * (page - 1)), Kind = kind }, token);
                    }, token: token);

                    // A cancel that happened during the request discards the response by throwing
                    // instead of returning it.
                    ThrowIfCancel(token);
                    return repponse;
                }
            }
            catch (OperationCanceledException)
            {
                throw;
            }
            catch (ApiErrorException ex)
            {
                // The API error is logged, then one dialog is chosen by HTTP status and, for 409,
                // by XFBSErrorCode. The method then falls through to return null.
                LogSingleton.Instance.Error(ex);
                MessageDialogController controller = new MessageDialogController(InjectionModel);
                switch (ex.StatusCode)
                {
                    case HttpStatusCode.BadRequest:
                    case HttpStatusCode.Unauthorized:
                        // クライアントエラー（想定外の動作のため、汎用異常メッセージ【HttpStatusCode：400，401】）
                        controller.ShowDialogAndWriteLog(DialogService, MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生, null);
                        break;
                    case HttpStatusCode.NotFound:
                        // 存在しないID
                        controller.ShowDialogAndWriteLog(DialogService, MessagesForUsers.E_COMMON_090007__ファイル操作エラー__存在しないフォルダおよびファイルが指定, null);
                        break;
                    case HttpStatusCode.MethodNotAllowed:
                        //API仕様上起こらない（stsubコードにフォルダIDに紐づくフォルダがない場合に返される）
                        controller.ShowDialogAndWriteLog(DialogService, MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生, null);
                        break;
                    case HttpStatusCode.Conflict:
                        switch (ex.XFBSErrorCode)
                        {
                            // Conflict sub-codes without a case of their own reach the default
                            // branch and show the generic error.
                            case (XFBSErrorCode.XFBS_ERROR_INPUT_VALUE_NOT_APPLICABLE):
                            case (XFBSErrorCode.XFBS_ERROR_NO_EXIST_FOLDER_ID_ON_DATABASE):
                                controller.ShowDialogAndWriteLog(DialogService, MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生, null);
                                break;
                            case (XFBSErrorCode._21_ResourceExist):
                                controller.ShowDialogAndWriteLog(DialogService, MessagesForUsers.E_PROJ0000_110022__フォルダ作成__重複登録, null);
                                break;
                            case (XFBSErrorCode._5_ConflictState):
                                controller.ShowDialogAndWriteLog(DialogService, MessagesForUsers.E_PROJ0000_110036__同時操作__複数実行中, null);
                                break;
                            case (XFBSErrorCode.XFBS_ERROR_UNABLE_ACCESS_MIGRATION_FILE):
                                controller.ShowDialogAndWriteLog(DialogService, MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生, null);
                                break;
                            // The three migration-in-progress codes share message I10118. The
                            // codes below map to I10120 and I10121.
                            case (XFBSErrorCode.XFBS_ERROR_OBJECT_MIGRATING_TO_ONLINE_SPACE):
                            case (XFBSErrorCode.XFBS_ERROR_OBJECT_MIGRATING_TO_SECURE_SPACE):
                            case (XFBSErrorCode.FOLDER_SIMULTANEOUS_OPERATION_ERROR_MIGRATION_EXECUTING):
                                controller.ShowDialogAndWriteLog(DialogService, MessagesForUsers.I10118, null);
                                break;
                            case (XFBSErrorCode.XFBS_ERROR_OBJECT_MIGRATING_TO_OTHER_MODEL):
                                controller.ShowDialogAndWriteLog(DialogService, MessagesForUsers.I10120, null);
                                break;
                            case (XFBSErrorCode.XFBS_ERROR_MIGRATION_FOLDER):
                                controller.ShowDialogAndWriteLog(DialogService, MessagesForUsers.I10121, null);
                                break;
                            default:
                                {
                                    controller.ShowDialogAndWriteLog(DialogService, MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生, null);
                                    break;
                                }
                        }
                        break;
                    case HttpStatusCode.ServiceUnavailable:
                    default:

                        controller.ShowDialogAndWriteLog(DialogService, MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生, null);
                        break;
                }
            }
            catch (RpcException ex)
            {
                LogSingleton.Instance.Error(ex);
                // An Unavailable gRPC status is only logged. Any other gRPC status shows the
                // generic error on the captured Dispatcher thread.
                if (ex.StatusCode != StatusCode.Unavailable)
                {
                    MessageDialogController dialogController = new MessageDialogController(InjectionModel);
                    Dispatcher.Invoke(() =>
                    {
                        dialogController.ShowDialogAndWriteLog(DialogService, MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生, null);
                    });
                }
            }
            // Reached only after a handled API or gRPC error.
            return null;

        }

        /// <summary>
        /// フォルダ情報取得処理
        /// </summary>
        /// <param name="targetId">取得対象フォルダID</param>
        /// <param name="page">要求ページ数</param>
        /// <returns></returns>
        private async Task<SearchObjectInfoResponseModel> SearchObjectInfo(string targetId, string keyword, int offset, ThreeStateOrderBy orderBy, SortByType sortBy, CancellationToken token, int limit = 100, int targetFolderDisable = 1 /*0:選択フォルダ含む, 1:選択フォルダ除く*/)
        {

            // Returns null without any request or dialog while the main window is not showing the
            // folder list. Both search callers treat this the same as a failed request and stop.
            if (!MainWindow.IsdisplayingFolderList)
            {
                return null;
            }

            try
            {
                // The token is checked before and after the call and handed to the retry helper.
                // It is not passed to client.GetAsync itself.
                ThrowIfCancel(token);
                using (ISearchObjectsClient client = new SearchObjectInfoRepository().GetClient(ConnectSetting.InternetProtocol))
                {
                    SearchObjectInfoResponseModel repponse = null;

                    await CommonUtil.ExecuteApiWithRetryAsync(async () =>
                    {
                        // Sends Kind All, no tag, the caller's limit and offset, and
                        // TargetFolderDisable as given: 1 from the normal search, 0 from the
                        // sync-folder search, following the signature's inline note.
                        repponse = await client.GetAsync(InjectionModel, new SearchObjectInfoRequestModel { OrderBy = orderBy == ThreeStateOrderBy.None ? SortOrder.Ascending : orderBy == ThreeStateOrderBy.Ascending ? SortOrder.Ascending : SortOrder.Descending, SortBy = sortBy == SortByType.SaveTime ? "save_time" : "name", Limit = limit, Offset = offset, Kind = API.Const.Kind.All, TargetFolderId = targetId, Keyword = keyword, Tag = null, TargetFolderDisable = targetFolderDisable });
                    }, token: token);
                    ThrowIfCancel(token);
                    return repponse;
                }
            }
            catch (OperationCanceledException)
            {
                throw;
            }
            catch (ApiErrorException ex)
            {
                // Same dialog mapping as GetObjectInfo, with two differences.
                // XFBS_ERROR_NO_EXIST_TAG joins the generic group, and the migrating-to-online and
                // migrating-to-secure codes fall to the default generic message.
                LogSingleton.Instance.Error(ex);
                MessageDialogController controller = new MessageDialogController(InjectionModel);
                switch (ex.StatusCode)
                {
                    case HttpStatusCode.BadRequest:
                    case HttpStatusCode.Unauthorized:
                        // クライアントエラー（想定外の動作のため、汎用異常メッセージ【HttpStatusCode：400，401】）
                        controller.ShowDialogAndWriteLog(DialogService, MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生, null);
                        break;
                    case HttpStatusCode.NotFound:
                        // 存在しないID
                        controller.ShowDialogAndWriteLog(DialogService, MessagesForUsers.E_COMMON_090007__ファイル操作エラー__存在しないフォルダおよびファイルが指定, null);
                        break;
                    case HttpStatusCode.MethodNotAllowed:
                        //API仕様上起こらない（stsubコードにフォルダIDに紐づくフォルダがない場合に返される）
                        controller.ShowDialogAndWriteLog(DialogService, MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生, null);
                        break;
                    case HttpStatusCode.Conflict:
                        switch (ex.XFBSErrorCode)
                        {
                            case (XFBSErrorCode.XFBS_ERROR_INPUT_VALUE_NOT_APPLICABLE):
                            case (XFBSErrorCode.XFBS_ERROR_NO_EXIST_FOLDER_ID_ON_DATABASE):
                            case (XFBSErrorCode.XFBS_ERROR_NO_EXIST_TAG):
                                controller.ShowDialogAndWriteLog(DialogService, MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生, null);
                                break;
                            case (XFBSErrorCode._21_ResourceExist):
                                controller.ShowDialogAndWriteLog(DialogService, MessagesForUsers.E_PROJ0000_110022__フォルダ作成__重複登録, null);
                                break;
                            case (XFBSErrorCode._5_ConflictState):
                                controller.ShowDialogAndWriteLog(DialogService, MessagesForUsers.E_PROJ0000_110036__同時操作__複数実行中, null);
                                break;
                            case (XFBSErrorCode.XFBS_ERROR_OBJECT_MIGRATING_TO_OTHER_MODEL):
                                controller.ShowDialogAndWriteLog(DialogService, MessagesForUsers.I10120, null);
                                break;
                            case (XFBSErrorCode.XFBS_ERROR_MIGRATION_FOLDER):
                                controller.ShowDialogAndWriteLog(DialogService, MessagesForUsers.I10121, null);
                                break;
                            default:
                                {
                                    controller.ShowDialogAndWriteLog(DialogService, MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生, null);
                                    break;
                                }
                        }
                        break;
                    case HttpStatusCode.ServiceUnavailable:
                    default:

                        controller.ShowDialogAndWriteLog(DialogService, MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生, null);
                        break;
                }
            }
            catch (RpcException ex)
            {
                LogSingleton.Instance.Error(ex);
                if (ex.StatusCode != StatusCode.Unavailable)
                {
                    MessageDialogController dialogController = new MessageDialogController(InjectionModel);
                    Dispatcher.Invoke(() =>
                    {
                        dialogController.ShowDialogAndWriteLog(DialogService, MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生, null);
                    });
                }
            }
            return null;

        }

        /// <summary>
        /// ファイル情報取得処理
        /// </summary>
        /// <param name="targetId">取得対象フォルダID</param>
        /// <returns></returns>
        private async Task<FileDetailResponseBaseModel> GetFileDetail(string targetId, CancellationToken token)
        {
            // Fetches detail for one object through the client the factory returns for the flag
            // true, with the same retry, cancel, log and dialog pattern as GetObjectInfo. It
            // returns null on a handled error.
            try
            {
                ThrowIfCancel(token);
                GetObjectDetailWrapperClient client = SecurityOnlineFactory.GetObjectDetailClient(ConnectSetting.InternetProtocol, true);
                FileDetailResponseBaseModel response = null;
                await CommonUtil.ExecuteApiWithRetryAsync(async () =>
                {
                    response = await client.GetObjectDetail(InjectionModel, targetId, token);
                }, token: token);
                ThrowIfCancel(token);
                return response;
            }
            catch (OperationCanceledException)
            {
                throw;
            }
            catch (ApiErrorException ex)
            {
                LogSingleton.Instance.Error(ex);
                MessageDialogController controller = new MessageDialogController(InjectionModel);
                // 400 has no case of its own and falls to the default generic message. A 409 whose
                // sub-code is not listed below shows no dialog, but the method still returns null.
                switch (ex.StatusCode)
                {
                    case HttpStatusCode.Unauthorized:
                        // 認証エラー（想定外の動作のため、汎用異常メッセージ【HttpStatusCode：400，401】）
                        controller.ShowDialogAndWriteLog(DialogService, MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生, null);
                        break;
                    case HttpStatusCode.NotFound:   // フォルダ選択で404が返却されることはないが念のため
                        // 存在しないID
                        controller.ShowDialogAndWriteLog(DialogService, MessagesForUsers.E_COMMON_090007__ファイル操作エラー__存在しないフォルダおよびファイルが指定, null);
                        break;
                    case HttpStatusCode.MethodNotAllowed:   // フォルダ選択で405が返却されることはないが念のため
                        //API仕様上起こらない（stsubコードにフォルダIDに紐づくフォルダがない場合に返される）
                        controller.ShowDialogAndWriteLog(DialogService, MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生, null);
                        break;
                    case HttpStatusCode.Conflict:
                        switch (ex.XFBSErrorCode)
                        {
                            case (XFBSErrorCode.XFBS_ERROR_NO_EXIST_FOLDER_ID_ON_DATABASE):
                                controller.ShowDialogAndWriteLog(DialogService, MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生, null);
                                break;
                            case (XFBSErrorCode._21_ResourceExist):
                                controller.ShowDialogAndWriteLog(DialogService, MessagesForUsers.E_PROJ0000_110022__フォルダ作成__重複登録, null);
                                break;
                            case (XFBSErrorCode._5_ConflictState):
                                controller.ShowDialogAndWriteLog(DialogService, MessagesForUsers.E_PROJ0000_110036__同時操作__複数実行中, null);
                                break;
                            case (XFBSErrorCode.XFBS_ERROR_OBJECT_MIGRATING_TO_ONLINE_SPACE):
                            case (XFBSErrorCode.XFBS_ERROR_OBJECT_MIGRATING_TO_SECURE_SPACE):
                            case (XFBSErrorCode.FOLDER_SIMULTANEOUS_OPERATION_ERROR_MIGRATION_EXECUTING):
                                controller.ShowDialogAndWriteLog(DialogService, MessagesForUsers.I10118, null);
                                break;
                            case (XFBSErrorCode.XFBS_ERROR_OBJECT_MIGRATING_TO_OTHER_MODEL):
                                controller.ShowDialogAndWriteLog(DialogService, MessagesForUsers.I10120, null);
                                break;
                            case (XFBSErrorCode.XFBS_ERROR_MIGRATION_FOLDER):
                                controller.ShowDialogAndWriteLog(DialogService, MessagesForUsers.I10121, null);
                                break;
                        }
                        break;
                    case HttpStatusCode.ServiceUnavailable:
                    default:
                        // 汎用異常（500エラーも含む）
                        controller.ShowDialogAndWriteLog(DialogService, MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生, null);
                        break;
                }
            }
            catch (RpcException ex)
            {
                LogSingleton.Instance.Error(ex);
                if (ex.StatusCode != StatusCode.Unavailable)
                {
                    MessageDialogController dialogController = new MessageDialogController(InjectionModel);
                    Dispatcher.Invoke(() =>
                    {
                        dialogController.ShowDialogAndWriteLog(DialogService, MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生, null);
                    });
                }
            }
            return null;
        }

        /// <summary>
        /// ファイルのチューブル取得処理
        /// </summary>
        /// <param name="token">キャンセルトークン</param>
        /// <param name="targetList">取得対象アイテム</param>
        private void GetFolderItemImageAsync (CancellationToken token, IEnumerable<FolderListItemViewModel> targetList)
        {
            // Runs synchronously. It hands each item to ObjectImageManager.SetThumbnail with the
            // current icon-mode flag and the token. Any deferred loading is up to that method.
            foreach (FolderListItemViewModel target in targetList) 
            { 
                ObjectImageManager.Instance.SetThumbnail(Dispatcher, ConnectSetting.InternetProtocol, InjectionModel, target, IsFolderListIconMode.Value, token);
            }
        }
        
        /// <summary>
        /// リストページボタン状態更新
        /// </summary>
        private void RefreshPageButton()
        {
            // With CurrentPage 1 and TotalPage 1 all four buttons are off. With 1 of 3, only Next
            // and Last are on. With 3 of 3, only Top and Prev are on. With 2 of 3, all are on. A
            // CurrentPage above TotalPage also lands in the last branch and turns all four on.
            if (CurrentPage.Value == 1)
            {
                //1ページ目は前へと先頭を無効
                PagingStateTop.Value = false;
                PagingStatePrev.Value = false;

                if (TotalPage.Value == 1)
                {
                    //最大ページが1のみ
                    PagingStateNext.Value = false;
                    PagingStateLast.Value = false;
                }
                else
                {
                    PagingStateNext.Value = true;
                    PagingStateLast.Value = true;
                }
            }
            else if (CurrentPage.Value == TotalPage.Value)
            {
                //最大ページ時は次へと最後を無効
                PagingStateNext.Value = false;
                PagingStateLast.Value = false;

                PagingStateTop.Value = true;
                PagingStatePrev.Value = true;
            }
            else
            {
                PagingStateNext.Value = true;
                PagingStateLast.Value = true;
                PagingStateTop.Value = true;
                PagingStatePrev.Value = true;
            }
        }

        /// <summary>
        /// Called by the 5-second timer; the tick count is unused. Being async void, it must not
        /// throw, so every exception is caught and the processing indicator is cleared. The gRPC
        /// failure is logged at Debug level, any other failure at Error level.
        /// </summary>
        private async void OnWatchTimer(long obj)
        {
            var statusText = string.Empty;
            try
            {
                var client = GrpcClientSingleton.Instance.Client;
                // Each poll asks the gRPC service for the executing-service state, including
                // whether item deletion finished.
                var result = new ExecutingServiceResultWrapper(await client.FetchExecutingServiceDelItemAsync(new Empty()));
                if(result.IsDeleteItemsComplete) {
                    OnServiceFunctionComplete?.Invoke(ExecutingServiceState.NowDeletingItems);
                }
                // Returns early when the status is unchanged, so the text is only rebuilt on a
                // change. The deletion-complete event above still fires on every poll that reports
                // it.
                if (curExecutingServiceState == result.Status) return;   //Toggleの変更がない場合何もしない
                List<String> mesList = ExclusiveFuncController.Instance.GetStatusTextList(result.Status);
                curExecutingServiceState = result.Status;    //制御状態の変更がある場合のみ取得できたステータスを保存
                // The indicator is on only when the status yields at least one text. Several texts
                // are joined with "/", for example two texts become "first/second".
                IsProcessing.Value = mesList.Count > 0;
                ProcessStatusText.Value = string.Join("/", mesList);
            }
            catch (RpcException ex)
            {
                LogSingleton.Instance.Debug(ex);
                IsProcessing.Value = false;
                ProcessStatusText.Value = string.Empty;
            }catch(Exception ex)
            {
                LogSingleton.Instance.Error(ex);
                IsProcessing.Value = false;
                ProcessStatusText.Value = string.Empty;
            }
            
        }

        /// <summary>
        /// Refreshes the children of one cached node. An empty ID or an ID not in the cache is
        /// ignored. Nodes in the auto-backup branch keep their current children. The manual-backup
        /// root is rebuilt from the per-user backup folders. Any other node is re-listed from the
        /// API, and its children are synced: removed when missing from the response, inserted in
        /// sorted order when new.
        /// </summary>
        private async Task ReloadFolderTree(string objectId, CancellationToken token)
        {
            if (string.IsNullOrEmpty(objectId))
            {
                return;
            }
            if (!ObjectIdTreeItems.ContainsKey(objectId))
            {
                return;
            }
            var target = ObjectIdTreeItems[objectId];
            // Setting NoResult first matters. GetTreeObjectInfo returns null for a cached
            // FullResult node, which would otherwise skip this refresh.
            target.FolderNodeStatus = FolderNodeStatus.NoResult;

            // The auto-backup roots, and the manual-backup user root for an admin outside PC mode,
            // are not refetched here.
            if (target.VirtualFolderType == VirtualFolderType.AutoBackupRootFolder || target.VirtualFolderType == VirtualFolderType.AutoBackupUserRootFolder
                || (target.VirtualFolderType == VirtualFolderType.ManualBackupUserRootFolder && CoreConstFactory.Const.APP_MODE != AppMode.PC && InjectionModel.IsAdmin))
            {
            }
            else if (target.VirtualFolderType == VirtualFolderType.ManualBackupRootFolder)
            {
                // Lists the storage root with an empty ID, then derives the backup folders from
                // it. For admins, GetManualBackupFolderList then runs on the thread pool to
                // collect each user's folders.
                FetchObjectInfoResponseModelNew response = await GetTreeObjectInfo("", target.StrageType, token);
                if (response != null)
                {
                    var result = await GetManualBackupRootFolderList(response, 0);
                    List<FolderTreeItemViewModel> addList = result.Item1;
                    if (InjectionModel.IsAdmin)
                    {
                        addList = await Task.Run(() => GetManualBackupFolderList(addList));
                    }
                    // Children whose IDs are not in the new list are removed, and the new items
                    // are appended with isInsert false, so they keep the order of the built list.
                    var removeItems = target.Children.Select(x => x.ObjectId).ToList();
                    foreach (var item in addList)
                    {
                        removeItems.Remove(item.ObjectId);
                    }
                    foreach (var removeId in removeItems)
                    {
                        DeleteViewModel(target, removeId);
                    }
                    foreach (var item in addList)
                    {
                        AddViewModel(target, item, false);
                    }
                }
            }
            else
            {
                target.FolderNodeStatus = FolderNodeStatus.NoResult;
                target.InAcquisition = true;

                var targetObjectId = target.ObjectId;

                // For a non-admin outside PC mode, the manual-backup user root is listed from the
                // storage root instead of by its own ID.
                if (target.VirtualFolderType == VirtualFolderType.ManualBackupUserRootFolder && CoreConstFactory.Const.APP_MODE != AppMode.PC && !InjectionModel.IsAdmin)
                {
                    targetObjectId = "";
                }
                try
                {
                    FetchObjectInfoResponseModelNew response = await GetTreeObjectInfo(targetObjectId, target.StrageType, token);
                    if (response != null)
                    {
                        // The stale-child check uses every returned folder, including ones skipped
                        // below. A child that is later excluded is therefore not removed here if
                        // the server still returns it.
                        var removeItems = target.Children.Select(x => x.ObjectId).ToList();
                        foreach (var item in response.FolderObjects)
                        {
                            removeItems.Remove(item.FolderId);
                        }
                        foreach (var removeId in removeItems)
                        {
                            DeleteViewModel(target, removeId);
                        }
                        foreach (var item in response.FolderObjects)
                        {
                            ThrowIfCancel(token);
                            // The reserved manual-backup folder and app-mode exclusions are never
                            // added as ordinary children. New children go in with isInsert true,
                            // so they keep name order.
                            if (item.FolderName == ReserveManualBackupFolderName)
                            {
                                continue;
                            }
                            if (await FolderModelAppMode.IsExcludeFolder(item, target.StrageType))
                            {
                                continue;
                            }
                            AddViewModel(target, new FolderTreeItemViewModel(InjectionModel, item.FolderName, item.FolderPath, item.SaveTimeStr, item.FolderId, item.FolderIdPath, item.AccountId, item.LoginId, item.FolderType,
                                item.ParentFolderType, EnumObjectType.Folder, VirtualFolderType.Other, target.StrageType, item.StorageFolder.ToString(), item.StorageSubFolder.ToString(), item.ThumbUrl, (item.ShareStatus == 0 ? false : true), false,
                                item.IsEnableAutoDelete, item.IsViewOnly, false, item.IsSyncFolderCreator, item.AutoDeleteDate, item.AutoDeleteState, item.CanDownload, target), true);
                        }
                        // Marks the node complete only when the server's total equals the child
                        // count. If a folder was skipped above, the counts differ and the node
                        // stays NoResult.
                        if (response.ResultAllCount == target.Children.Count)
                        {
                            target.FolderNodeStatus = FolderNodeStatus.FullResult;
                        }

                        ObjectIdTreeItems[target.ObjectId] = target;
                    }
                }
                finally
                {
                    // Cleared in finally so a cancelled or failed fetch does not leave the node
                    // showing as loading.
                    target.InAcquisition = false;
                }
            }
        }

        /// <summary>
        /// フォルダ情報取得処理
        /// </summary>
        /// <returns></returns>
        private async Task<ReactiveCollection<FolderListItemViewModel>> SearchFolderItemListActionAsync(string keyword, CancellationToken token, bool isDispMessage = true)
        {
            // Normal keyword search inside the selected folder. It leaves ListItems as they are
            // when nothing is selected, when the selected folder has an empty ID, or when it is
            // the virtual auto-backup root.
            try
            {

                if (selectedFolder == null)
                {
                    return ListItems;
                };
                if (!string.IsNullOrEmpty(selectedFolder.ObjectId) && selectedFolder.ObjectId != VirtualAutoBackupRootFolderID)
                {
                    IsSearchingSyncFolder.Value = false;

                    ThrowIfCancel(token);

                    // Offset is (CurrentPage - 1) * 100 with limit 100, so page 3 asks for results
                    // 200 to 299. targetFolderDisable 1 excludes the selected folder itself.
                    SearchObjectInfoResponseModel response = await SearchObjectInfo(selectedFolder.ObjectId, keyword, (CurrentPage.Value - 1) * 100, OrderBy, SortBy, token, 100, 1);
                    if (response != null)
                    {
                        ThrowIfCancel(token);

                        //アイテム数が0件の場合はメッセージを表示する
                        if (response.FolderObjects.Count() == 0 && response.FileObjects.Count() == 0 && isDispMessage)
                        {
                            //メッセージ：「検索結果がありません。」を表示する
                            MessageDialogController controller = new MessageDialogController(InjectionModel);
                            controller.ShowDialogAndWriteLog(DialogService, MessagesForUsers.E_PROC0120_100001__簡易検索__検索結果取得結果なし, null);
                        }

                        //ページ数算出
                        this.TotalPage.Value = Convert.ToInt32(Math.Ceiling(((double)response.ResultAllCount / 100))) == 0 ? 1 : Convert.ToInt32(Math.Ceiling(((double)response.ResultAllCount / 100)));

                        // TotalPage is ceil(ResultAllCount / 100) with a minimum of 1: 250 hits
                        // give 3 pages and 0 hits give 1. The buttons are then refreshed from it.
                        RefreshPageButton();

                        // The old rows are disposed and cleared only after a successful response,
                        // so a failed search keeps the previous list on screen.
                        ListItemsDispose();
                        foreach (var item in response.FolderObjects)
                        {
                            ThrowIfCancel(token);
                            // Each result costs one extra detail request to build its parent node.
                            // GetParentFolder uses the model's current Cts rather than this
                            // method's token, and returns null on failure or cancel.
                            var parent = await GetParentFolder(item.FileIdPath, selectedFolder.StrageType);

                            ListItems.Add(new FolderListItemViewModel(InjectionModel, item.FolderName, item.FilePath, 0, "", item.SaveTimeStr, item.FileId, item.FileIdPath, InjectionModel.AccountId, InjectionModel.AccountId, item.FileType,
                            item.ParentFileType, EnumObjectType.Folder, VirtualFolderType.Other, selectedFolder.StrageType, item.StorageFolder.ToString(), item.StorageSubFolder.ToString(), item.ThumbUrl, (item.ShareStatus == 0 ? false : true), false,
                            item.IsEnableAutoDelete, item.IsViewOnly, false, IsFolderListIconMode.Value, item.IsSyncFolderCreator, item.AutoDeleteDate, item.AutoDeleteState, item.CanDownload, parent));
                        }
                        foreach (var item in response.FileObjects)
                        {
                            ThrowIfCancel(token);
                            var parent = await GetParentFolder(item.FileIdPath, selectedFolder.StrageType);

                            ListItems.Add(new FolderListItemViewModel(InjectionModel, item.FileName, item.FilePath, item.FileSize, item.ModifiedTimeStr, item.SaveTimeStr, item.FileId, item.FileIdPath, InjectionModel.AccountId, InjectionModel.AccountId, item.FileType,
                            item.ParentFileType, EnumObjectType.File, VirtualFolderType.Other, selectedFolder.StrageType, item.StorageFolder.ToString(), item.StorageSubFolder.ToString(), item.ThumbUrl, (item.ShareStatus == 0 ? false : true), item.IsAttachment,
                            item.IsEnableAutoDelete, item.IsViewOnly, false, IsFolderListIconMode.Value, item.IsSyncFolderCreator, item.AutoDeleteDate, item.AutoDeleteState, item.CanDownload, parent));
                        }
                        ThrowIfCancel(token);
                        // Thumbnails are requested only after every row has been added.
                        GetFolderItemImageAsync(token, ListItems);
                    }
                }
            }
            catch (OperationCanceledException)
            {
                throw;
            }
            return ListItems;
        }
        /// <summary>
        /// Keyword search across the member folders of a sync folder, 100 rows per page, with pages
        /// found as the user moves forward. Each page starts at a stored (member-folder index,
        /// offset) pair. Results are gathered across folders until 100 rows are collected. Then a
        /// one-row probe decides whether a next page exists.
        /// </summary>
        private async Task<ReactiveCollection<FolderListItemViewModel>> SearchSyncFolderItemListActionAsync(string keyword, CancellationToken token, bool isDispMessage = true)
        {
            try
            {
                if (selectedFolder == null)
                {
                    return ListItems;
                };
                if (!string.IsNullOrEmpty(selectedFolder.ObjectId) && selectedFolder.ObjectId != VirtualAutoBackupRootFolderID)
                {
                    IsSearchingSyncFolder.Value = true;

                    ThrowIfCancel(token);

                    //同期フォルダ中メンバー管理ｉ配下の全フォルダのフォルダIDを検索のマスタとして取得
                    if (syncOwnerMemberFolderIdList == null)
                    {
                        // 取得失敗・キャンセル時に途中までのリストが残らないよう、全件取得後に保持する
                        List<string> memberFolderIdList = new List<string>();
                        // Collects the IDs of every child folder of the selected sync folder,
                        // paging with limit 100 until a page returns no results. Only folder
                        // entries are kept. The list is stored only after every page succeeds, and
                        // a failed page returns without saving anything.
                        int pageNo = 1;

                        while (true)
                        {
                            FetchObjectInfoResponseModelNew response = await GetObjectInfo(selectedFolder.ObjectId, pageNo, ThreeStateOrderBy.Ascending, SortByType.Name, selectedFolder.StrageType, token, Kind.All, false);

                            // 取得失敗時（エラーは取得処理内で処理済み）は検索を終了する
                            if (response == null)
                            {
                                return ListItems;
                            }

                            if (response.ResultCount < 1)
                            {
                                break;
                            }

                            foreach (FetchFolderObjectInfoInnerModel syncFolder in response.FolderObjects)
                            {
                                memberFolderIdList.Add(syncFolder.FolderId);
                            }

                            pageNo++;
                        }

                        // The first page always starts at member folder 0, offset 0.
                        syncOwnerMemberFolderIdList = memberFolderIdList;

                        syncOwnerMemberFolderSearchIdxList = new List<int>() { 0 };
                        syncOwnerMemberFolderSearchOffsetList = new List<int>() { 0 };
                    }

                    // These lookups need CurrentPage - 1 to be a recorded page. A page is recorded
                    // only when the page before it was full and the probe found more data.
                    int idx = 0;                // 何回目の検索か取得（メンバーフォルダIDのリストのインデックスに該当）
                    if (syncOwnerMemberFolderSearchIdxList.Count > 0)
                    {
                        idx = syncOwnerMemberFolderSearchIdxList[CurrentPage.Value - 1];
                    }

                    int tmpOffset = 0;           // 検索処理中に取得したオフセットを退避
                    if (syncOwnerMemberFolderSearchOffsetList.Count > 0)
                    {
                        tmpOffset = syncOwnerMemberFolderSearchOffsetList[CurrentPage.Value - 1];
                    }
                    // Loaded once per search so each folder row can show whether it has an update
                    // badge.
                    SyncFolderUpdateBadgeModel syncFolderUpdateBadgeModel = new SyncFolderUpdateBadgeModel(InjectionModel);
                    syncFolderUpdateBadgeModel.Load();

                    ListItemsDispose();
                    int count = 0;

                    // Member folders are searched in list order. Inside one folder the loop keeps
                    // asking from tmpOffset until a response has no results, then moves to the
                    // next folder with offset 0. tmpOffset goes up by one for each added row,
                    // whether folder or file.
                    for (count = idx; count < syncOwnerMemberFolderIdList.Count; count++)
                    {
                        //分割されたメンバーフォルダの順に検索
                        while (true)
                        {
                            // Ascending name order and targetFolderDisable 0 keep each folder's
                            // results stable, so a stored offset points at the same row next time.
                            SearchObjectInfoResponseModel response = await SearchObjectInfo(syncOwnerMemberFolderIdList[count], keyword, tmpOffset, ThreeStateOrderBy.Ascending, SortByType.Name, token, 100, 0);

                            // 取得失敗時・フォルダ一覧非表示時は検索を終了する
                            if (response == null)
                            {
                                return ListItems;
                            }

                            if (response.ResultCount < 1)
                            {
                                break;
                            }

                            foreach (SearchFolderObjectInfoInnerModel item in response.FolderObjects)
                            {
                                ThrowIfCancel(token);
                                var parent = await GetParentFolder(item.FileIdPath, selectedFolder.StrageType);

                                ListItems.Add(new FolderListItemViewModel(InjectionModel, item.FolderName, item.FilePath, 0, "", item.SaveTimeStr, item.FileId, item.FileIdPath, InjectionModel.AccountId, InjectionModel.AccountId, item.FileType,
                                item.ParentFileType, EnumObjectType.Folder, VirtualFolderType.Other, selectedFolder.StrageType, item.StorageFolder.ToString(), item.StorageSubFolder.ToString(), item.ThumbUrl, (item.ShareStatus == 0 ? false : true), false,
                                item.IsEnableAutoDelete, item.IsViewOnly, syncFolderUpdateBadgeModel.IsUpdate(item.FileId), IsFolderListIconMode.Value, item.IsSyncFolderCreator, item.AutoDeleteDate, item.AutoDeleteState, item.CanDownload, parent));
                                // Example: folder A has 70 hits and B has 50. Page 1 takes A's 70,
                                // asks A again at offset 70 and gets nothing, then takes 30 of B's
                                // and stops at 100. That leaves count at B's index and tmpOffset
                                // at 30.
                                tmpOffset++;

                                // 取得結果が100件に達したらフォルダについて、ループを抜ける
                                if (ListItems.Count >= 100)
                                    break;
                            }

                            // 取得結果が100件に達したらファイルについて、ループを抜ける
                            if (ListItems.Count >= 100)
                                break;

                            foreach (SearchFileObjectInfoInnerModel item in response.FileObjects)
                            {
                                ThrowIfCancel(token);
                                var parent = await GetParentFolder(item.FileIdPath, selectedFolder.StrageType);

                                ListItems.Add(new FolderListItemViewModel(InjectionModel, item.FileName, item.FilePath, item.FileSize, item.ModifiedTimeStr, item.SaveTimeStr, item.FileId, item.FileIdPath, InjectionModel.AccountId, InjectionModel.AccountId, item.FileType,
                                item.ParentFileType, EnumObjectType.File, VirtualFolderType.Other, selectedFolder.StrageType, item.StorageFolder.ToString(), item.StorageSubFolder.ToString(), item.ThumbUrl, (item.ShareStatus == 0 ? false : true), item.IsAttachment,
                                item.IsEnableAutoDelete, item.IsViewOnly, false, IsFolderListIconMode.Value, item.IsSyncFolderCreator, item.AutoDeleteDate, item.AutoDeleteState, item.CanDownload, parent));
                                tmpOffset++;

                                // 取得結果が100件に達したらフォルダについて、ループを抜ける
                                if (ListItems.Count >= 100)
                                    break;
                            }

                            // 取得結果が100件に達したら、ループを抜ける
                            if (ListItems.Count >= 100)
                                break;
                        }

                        // Leaving the for loop here keeps count and tmpOffset pointing at the
                        // first row not shown, which is where the next page must start.
                        if (ListItems.Count >= 100)
                            break;

                        // A folder that was searched to the end makes the next folder start from
                        // its first result.
                        tmpOffset = 0;
                    }

                    //アイテム数が0件の場合はメッセージを表示する
                    if (ListItems.Count == 0 && isDispMessage)
                    {
                        //メッセージ：「検索結果がありません。」を表示する
                        MessageDialogController controller = new MessageDialogController(InjectionModel);
                        controller.ShowDialogAndWriteLog(DialogService, MessagesForUsers.E_PROC0120_100001__簡易検索__検索結果取得結果なし, null);
                    }

                    // Only a full page can have a next page. A page with fewer than 100 rows ends
                    // the results and turns Next off.
                    if (ListItems.Count >= 100)
                    {
                        // The probe runs only when the next page has not been recorded yet.
                        // Otherwise Next is turned on directly.
                        bool nextDataExist = false;                             // 次ページにデータが存在するか

                        // CurrentPage.Value + 1 はインクリメント前のページ数
                        if (CurrentPage.Value + 1 > syncOwnerMemberFolderSearchIdxList.Count)
                        {
                            // Asks for one row at a time from the current position onward. It
                            // stops at the first folder that still has data, or when a request
                            // fails.
                            for (; count < syncOwnerMemberFolderIdList.Count; count++)
                            {
                                SearchObjectInfoResponseModel response = await SearchObjectInfo(syncOwnerMemberFolderIdList[count], keyword, tmpOffset, ThreeStateOrderBy.Ascending, SortByType.Name, token, 1, 0);

                                ThrowIfCancel(token);

                                // 取得失敗時は次ページなしとして扱う
                                if (response == null)
                                {
                                    break;
                                }

                                if (response.FolderObjects.Count > 0 || response.FileObjects.Count > 0)
                                {
                                    nextDataExist = true;
                                    break;
                                }

                                tmpOffset = 0;
                            }

                            if (nextDataExist)
                            {
                                // The position where the probe found data becomes the start of the
                                // next page. In the example above, page 2 starts at folder B,
                                // offset 30, and TotalPage grows by one.
                                syncOwnerMemberFolderSearchIdxList.Add(count);
                                syncOwnerMemberFolderSearchOffsetList.Add(tmpOffset);
                                this.TotalPage.Value++;
                                PagingStateNext.Value = true;
                            }
                            else
                            {
                                PagingStateNext.Value = false;
                            }
                        }
                        else
                        {
                            PagingStateNext.Value = true;
                        }
                    }
                    else
                    {
                        PagingStateNext.Value = false;
                    }

                    // Jumping to the first or last page is never offered in the sync-folder
                    // search, since later pages are only known once reached. Prev is on only past
                    // page 1.
                    PagingStateTop.Value = false;
                    PagingStateLast.Value = false;
                    if (CurrentPage.Value > 1)
                    {
                        PagingStatePrev.Value = true;
                    }
                    else
                    {
                        PagingStatePrev.Value = false;
                    }

                    ThrowIfCancel(token);

                    // Thumbnails are requested only after the whole page has been collected.
                    GetFolderItemImageAsync(token, ListItems);
                }
            }
            catch (OperationCanceledException)
            {
                throw;
            }

            return ListItems;
        }

        /// <summary>
        /// Builds a parent node from a "/"-separated ID path, taking the second-to-last ID.
        /// Example: "R/A/B" reversed is [B, A, R], so the parent is A. A path with a single segment
        /// makes index 1 out of range. Only cancellation is caught here, so that exception reaches
        /// the caller.
        /// </summary>
        private async Task<FolderTreeItemViewModel> GetParentFolder(string objectIdPath, StrageType strageType)
        {
            try
            {

                // Uses the model's current Cts, not a token from the caller, so any newer
                // operation cancels this lookup.
                ThrowIfCancel(Cts.Token);

                List<string> targetIdList = objectIdPath.Split('/').ToList();

                targetIdList.Reverse();
                string parentObjectId = targetIdList[1];
                // The badge data is loaded again on every call, which means once per search
                // result.
                var syncFolderUpdateBadgeModel = new SyncFolderUpdateBadgeModel(InjectionModel);
                syncFolderUpdateBadgeModel.Load();
                var response = await GetFileDetail(parentObjectId, Cts.Token);
                // 取得失敗時は親フォルダなしとして扱う
                if (response == null)
                {
                    return null;
                }
                // The node is built for display as a list row's parent only. It is not added to
                // the tree or to ObjectIdTreeItems.
                FolderTreeItemViewModel parentFolder = new FolderTreeItemViewModel(InjectionModel, response.FileName, response.FilePath, response.SaveTime, response.ObjectId, response.FileIdPath, InjectionModel.AccountId, InjectionModel.LoginId, response.FileType, response.ParentFileType, EnumObjectType.Folder,
                    VirtualFolderType.Other, strageType,response.StorageFolder?.ToString(), response.StorageSubFolder.ToString(), response.ThumbUrl, response.IsShared, response.IsAttachment, response.IsEnableAutoDelete, response.IsViewOnly, syncFolderUpdateBadgeModel.IsUpdate(parentObjectId),
                    response.IsSyncConfiguration, response.AutoDeleteDate, response.AutoDeleteState, true, null, null, true);
                return parentFolder;
            }
            catch (OperationCanceledException)
            {
                // Cancellation yields null instead of throwing, so a search loop keeps adding rows
                // with no parent until its own token check stops it.
                return null;
            }

        }


        /// <summary>
        /// Admins get their list from the synchronous parallel builder run on the thread pool, with
        /// a real page count. Other users get page count 1.
        /// </summary>
        private async Task<(List<FolderTreeItemViewModel>, int)> GetManualBackupRootFolderList(FetchObjectInfoResponseModelNew targetResponse, int page = 0)
        {
            if (InjectionModel.IsAdmin == true)
            {
                return await Task.Run(() => GetManualBackupRootFolderListIsAdmin(targetResponse, page));
            }
            else
            {
                return (await GetManualBackupRootFolderListIsUser(targetResponse), 1); // 管理者以外はその人が持つマニュアルに保存したフォルダが一件だけなので、1ページ固定で返却する。
            }
        }

        /// <summary>
        /// Expects a node of type ManualBackupRootFolder in ObjectIdTreeItems; First() throws when
        /// there is none. For each reserved manual-backup folder in the root listing, it lists that
        /// folder's children in security storage and adds each as a UserFolder node under the
        /// cached root. It stops at the first failed listing and returns what it has gathered.
        /// </summary>
        private async Task<List<FolderTreeItemViewModel>> GetManualBackupRootFolderListIsUser(FetchObjectInfoResponseModelNew targetResponse)
        {
            if (InjectionModel.IsAdmin == true)
                return null;

            var ManualRoot = ObjectIdTreeItems.Where(x => x.Value.VirtualFolderType == VirtualFolderType.ManualBackupRootFolder).ToList().First().Value;
            if (ManualRoot == null) return null;

            List<FolderTreeItemViewModel> manualRootFolder = new List<FolderTreeItemViewModel>();

            var targets = from item in targetResponse.FolderObjects
                          where item.FolderName == ReserveManualBackupFolderName
                          select new { ObjectId = item.FolderId, LoginId = item.LoginId };

            foreach (var target in targets)
            {
                ThrowIfCancel(Cts.Token);

                // Page 1 with Kind All sends limit 100, so at most the first 100 entries of each
                // reserved folder are read.
                FetchObjectInfoResponseModelNew response = await GetObjectInfo(target.ObjectId, 1, ThreeStateOrderBy.Ascending, SortByType.Name, StrageType.Security, Cts.Token, Kind.All);
                if (response != null)
                {
                    foreach (FetchFolderObjectInfoInnerModel item in response.FolderObjects)
                    {
                        ThrowIfCancel(Cts.Token);
                        // マニュアルバックアップの直下のフォルダ
                        FolderTreeItemViewModel addFolder = new FolderTreeItemViewModel(InjectionModel, VirtualManualBackupFolderName, item.FolderPath, item.SaveTimeStr, item.FolderId, item.FolderIdPath, item.AccountId, target.LoginId, item.FolderType,
                                    item.ParentFolderType, EnumObjectType.Folder, VirtualFolderType.UserFolder, StrageType.Security,item.StorageFolder.ToString(), item.StorageSubFolder.ToString(), item.ThumbUrl, (item.ShareStatus == 0 ? false : true), false,
                                    item.IsEnableAutoDelete, item.IsViewOnly, false, item.IsSyncFolderCreator, item.AutoDeleteDate, item.AutoDeleteState, item.CanDownload, ManualRoot);
                        manualRootFolder.Add(addFolder);
                    }
                }
                else
                {
                    break;
                }
            }
            return manualRootFolder;
        }


        // 管理者の場合（バックアップフォルダが複数ある） 管理者フォルダと利用者フォルダは無条件で表示
        // （バックアップフォルダにアクセス権がなくても表示】
        public (List<FolderTreeItemViewModel>, int) GetManualBackupRootFolderListIsAdmin(FetchObjectInfoResponseModelNew targetResponse, int page)
        {
            // Parallel lookup across every folder in the root listing, one per LoginId. Each
            // folder's children are listed without the cache shortcut, and the folder counts only
            // if a child has the reserved manual-backup name. The method blocks while the actions
            // run, so callers run it through Task.Run.
            if (InjectionModel.IsAdmin == false) return (null,0);

            List<FolderTreeItemViewModel> manualRootFolder = new List<FolderTreeItemViewModel>();

            var targets = (from folders in targetResponse.FolderObjects
                          select new { ObjectId = folders.FolderId, LoginId = folders.LoginId }).ToList();

            // 該当ページの検索対象を絞るため、カウンターを用意
            var startCnt = 100 * (page - 1) + 1;
            // For page 2, startCnt is 101 and endCnt 200, so later Skip(100).Take(100) keeps the
            // second hundred. Page 0 keeps every hit and never uses these bounds.
            var endCnt = startCnt + 99;

            int cnt = 0;
            int totalPage = 0;

            // Copied into a local so the parallel actions marshal their list updates through this
            // dispatcher.
            Dispatcher dispatcher = Dispatcher;

            // The returned source is linked to the current Cts and to the light-weight
            // dispatcher's own token, and is disposed when this method returns. pad is the
            // executor that runs the actions.
            using var executer = GetLWActionExecuter(out var pad);

            var token = executer.Token;

            var actions = targets.Select(target => new Action(() =>
            {
                // Each action checks the linked token first, so actions that start after a cancel
                // do nothing.
                if (token.IsCancellationRequested) return;

                try
                {
                    // useCache false makes every folder's children fetched even when its node is
                    // FullResult in the cache.
                    FetchObjectInfoResponseModelNew response = GetTreeObjectInfo(target.ObjectId, StrageType.Security, token: token, useCache: false).GetAwaiter().GetResult();
                    if (response != null)
                    {
                        // 取得結果にバックアップ保存先が設定されているか
                        var item = response.FolderObjects.Where(v => v.FolderName == ReserveManualBackupFolderName).FirstOrDefault();
                        if (item != null)
                        {
                            // Running on the dispatcher serializes the shared counter and list
                            // updates across the parallel actions. cnt counts every hit, so it can
                            // serve as the total. Every hit is added here, and the page is cut out
                            // after sorting, since the actions finish in any order.
                            dispatcher.Invoke(() =>
                            {
                                ++cnt;
                                // マニュアルバックアップはここで対応
                                FolderTreeItemViewModel addFolder = new FolderTreeItemViewModel(InjectionModel, VirtualManualBackupFolderName, item.FolderPath, item.SaveTimeStr, item.FolderId, item.FolderIdPath, item.AccountId, target.LoginId, item.FolderType,
                                item.ParentFolderType, EnumObjectType.Folder, VirtualFolderType.UserFolder,StrageType.Security,item.StorageFolder.ToString(), item.StorageSubFolder.ToString(), item.ThumbUrl, (item.ShareStatus == 0 ? false : true), false,
                                item.IsEnableAutoDelete, item.IsViewOnly, false, item.IsSyncFolderCreator, item.AutoDeleteDate, item.AutoDeleteState, item.CanDownload, null);
                                manualRootFolder.Add(addFolder);
                            });
                        }
                    }
                }
                catch (OperationCanceledException)
                {
                }
                catch (Exception ex)
                {
                    LogSingleton.Instance.Error(ex);
                    throw;
                }
            })).ToArray();

            try
            {
                if (actions.Length > 0)
                {
                    pad.Execute(actions, token);

                    // On cancel the partial results are dropped: the list is empty and the page
                    // count comes out as 1.
                    if (token.IsCancellationRequested)
                    {
                        manualRootFolder.Clear();
                        cnt = 0;
                    }
                    else
                    {
                        // CancellationTokenSource.CancelAsyncがあるため、ソート処理はキャンセル判定後に行う
                        manualRootFolder.Sort((folder1, folder2) =>
                        {
                            // Sorts by the position of each folder's LoginId in the original
                            // listing, so the output order matches the server order no matter
                            // which action finished first. Folders with the same LoginId compare
                            // equal.
                            int x = targets.FindIndex(x => x.LoginId == folder1.LoginId);
                            int y = targets.FindIndex(x => x.LoginId == folder2.LoginId);
                            return (x < y) ? -1 : (x == y) ? 0 : 1;
                        });
                        // アクセス権を確認した件数が検索範囲に含まれているもののみ残す（page 0 は全件取得）
                        if (page != 0)
                        {
                            manualRootFolder = manualRootFolder.Skip(startCnt - 1).Take(endCnt - startCnt + 1).ToList();
                        }
                    }
                }
                else
                {
                    manualRootFolder.Clear();
                    cnt = 0;
                }
            }
            catch (Exception ex)
            {
                LogSingleton.Instance.Error(ex);
                throw;
            }

            // 総件数（cnt）からページ数を取得
            // 仮に件数が0件でも1ページなのでそれは印字する
            totalPage = Convert.ToInt32(Math.Ceiling(((double)cnt / 100))) == 0 ? 1 : Convert.ToInt32(Math.Ceiling(((double)cnt / 100)));

            // With cnt 0 the page count is 1, and with 230 hits it is ceil(2.3) = 3.
            return (manualRootFolder, totalPage);
        }


        /// <summary>
        /// 手動バックアップ用のツリー取得処理
        /// 「手動バックアップ」フォルダはユーザーごと（バックアップフォルダ配下のusr_「アカウントID」フォルダ）に存在する
        /// そのため取得した手動バックアップフォルダをマージして１つのツリーにして表示する
        /// </summary>
        /// <param name="manualFolders">手動バックアップフォルダ一覧</param>
        /// <returns></returns>
        public List<FolderTreeItemViewModel> GetManualBackupFolderList(List<FolderTreeItemViewModel> manualFolders)
        {
            // Turns each user's manual-backup folder into its child folders under one shared
            // virtual root. Non-admin input is reparented as it is. Admin input is listed per
            // folder in parallel, and the children are returned grouped by LoginId in input order.
            FolderTreeItemViewModel manualRootFolder = null;
            List<FolderTreeItemViewModel> manualTreeItemList = new List<FolderTreeItemViewModel>();

            // Reuses the cached virtual root. When none is cached, it builds one that is not added
            // to ObjectIdTreeItems.
            if (ObjectIdTreeItems.ContainsKey(VirtualManualBackupRootFolderID))
            {
                manualRootFolder = ObjectIdTreeItems[VirtualManualBackupRootFolderID];
            }
            else
            {
                manualRootFolder = new FolderTreeItemViewModel(InjectionModel, VirtualManualBackupFolderName, "", "", VirtualManualBackupRootFolderID, VirtualManualBackupRootFolderID, InjectionModel.AccountId, "", CommonAttribute.GetStringValue(FolderType.RootFolder), CommonAttribute.GetStringValue(FolderType.RootFolder), EnumObjectType.Folder,
                   VirtualFolderType.ManualBackupRootFolder, StrageType.Security, "", "", "", false, false, false, false, false, false, "", "", false, null);
            }

            // Non-admin input is already the user's own folders, so each is only reparented, and
            // the root is marked FullResult. The admin path below does not change the root's
            // status.
            if (InjectionModel.IsAdmin == false) // 管理者以外は自身のデータだけしかとれないため、for文で個別に処理する必要がない。
            {
                foreach (var folder in manualFolders)
                {
                    ThrowIfCancel(Cts.Token);
                    folder.Parent = manualRootFolder;
                    manualTreeItemList.Add(folder);
                }
                manualRootFolder.FolderNodeStatus = FolderNodeStatus.FullResult;

                return manualTreeItemList;
            }

            // The executor and linked source work as in GetManualBackupRootFolderListIsAdmin.
            // Cancelling Cts also stops these actions.
            using var executer = GetLWActionExecuter(out var pad);

            var token = executer.Token;
            /*
             loginIdいぜんの親へのアクセスが上手く行かないため、ログインID単位に取得した子供リストを更新する辞書を用意する。
            */
            var loginIdToChildren = new Dictionary<string, List<FolderTreeItemViewModel>>();

            // Evaluated lazily at the final foreach, giving LoginIds in input order for
            // concatenating the per-user lists.
            var targets = manualFolders.Select(folder => folder.LoginId);

            var actions = manualFolders.Select(target =>
            {
                return new Action(() =>
                {
                    List<FolderTreeItemViewModel> childrenList;

                    if (token.IsCancellationRequested) return;

                    // The dictionary is shared by the parallel actions, so creating each LoginId's
                    // list is done under a lock. Additions to a list happen on the Dispatcher
                    // thread.
                    lock (loginIdToChildren)
                    {
                        if (!loginIdToChildren.TryGetValue(target.LoginId, out childrenList))
                        {
                            childrenList = new List<FolderTreeItemViewModel>();
                            loginIdToChildren.Add(target.LoginId, childrenList);
                        }
                    }

                    try
                    {
                        // Uses the cache-aware fetch. A folder whose node is FullResult yields
                        // null and adds no children.
                        FetchObjectInfoResponseModelNew response = GetTreeObjectInfo(target.ObjectId, StrageType.Security, token: token).GetAwaiter().GetResult();
                        if (response == null)
                        {
                            return;
                        }

                        FolderTreeItemViewModel addFolder = null;
                        foreach (FetchFolderObjectInfoInnerModel item in response.FolderObjects)
                        {
                            if (token.IsCancellationRequested) return;
                            // Nodes are built and added on the Dispatcher thread, so each list is
                            // only changed there.
                            Dispatcher.Invoke(() =>
                            {
                                addFolder = new FolderTreeItemViewModel(InjectionModel, VirtualManualBackupFolderName,
                                item.FolderPath, item.SaveTimeStr, item.FolderId, item.FolderIdPath, item.AccountId, target.LoginId, item.FolderType,
                                item.ParentFolderType, EnumObjectType.Folder, VirtualFolderType.UserFolder, StrageType.Security, item.StorageFolder.ToString(), item.StorageSubFolder.ToString(), item.ThumbUrl, (item.ShareStatus == 0 ? false : true), false,
                                item.IsEnableAutoDelete, item.IsViewOnly, false, item.IsSyncFolderCreator, item.AutoDeleteDate, item.AutoDeleteState, item.CanDownload, manualRootFolder);
                                childrenList.Add(addFolder);
                            });
                        }
                    }
                    catch (OperationCanceledException)
                    {
                    }
                    catch (Exception ex)
                    {
                        LogSingleton.Instance.Error(ex);
                        throw;
                    }
                });
            }).ToArray();

            try
            {
                if (actions.Length > 0)
                {
                    pad.Execute(actions, token);

                    // A cancelled run returns an empty list rather than a partial one.
                    if (token.IsCancellationRequested)
                    {
                        return manualTreeItemList;
                    }

                    // Every LoginId got a list at the start of its action unless that action was
                    // skipped after a cancel, and that case already returned above.
                    foreach (var loginId in targets)
                    {
                        manualTreeItemList.AddRange(loginIdToChildren[loginId]);
                    }
                }
            }
            catch (Exception ex)
            {
                LogSingleton.Instance.Error(ex);
                throw;
            }

            return manualTreeItemList;
        }


        /// <summary>
        /// Records whether the selection should skip reloading, then hands the node to the online
        /// callback for Online storage. Every other storage type goes to the security callback.
        /// </summary>
        public static void SelectTreeItem(FolderTreeItemViewModel target, bool preventReload = false)
        {
            target.PreventReload = preventReload;
            if (target.StrageType == StrageType.Online)
            {
                ShowAndSelectOnlineFolder(target);
            }
            else
            {
                ShowAndSelectSecurityFolder(target);
            }
        }

        /// <summary>
        /// Clears the selection on every cached node except the given one, so only one tree node
        /// stays selected across both trees.
        /// </summary>
        private static void ResetSelected(FolderTreeItemViewModel except)
        {
            ObjectIdTreeItems.Where(item => item.Value != except).ToList().ForEach(x => x.Value.ClearSelection());
        }

        /// <summary>
        /// Makes every cached node fetchable again, because GetTreeObjectInfo skips only FullResult
        /// nodes.
        /// </summary>
        public static void ResetNodeStatus()
        {
            ObjectIdTreeItems.ToList().ForEach(x => x.Value.FolderNodeStatus = FolderNodeStatus.NoResult);
        }

        /// <summary>
        /// The three sync-folder paging lists are always set and cleared together, so checking the
        /// ID list is enough.
        /// </summary>
        private void ResetSyncOwnerMemberFolderIdList()
        {
            if (syncOwnerMemberFolderIdList != null)
            {
                syncOwnerMemberFolderIdList = null;
                syncOwnerMemberFolderSearchIdxList = null;
                syncOwnerMemberFolderSearchOffsetList = null;
            }
        }

        /// <summary>
        /// ドロップ対象エレメントを取得する
        /// </summary>
        /// <param name="point"></param>
        /// <returns></returns>
        public static T GetDataObject<T>(UIElement target, Point point)
        {
            // Hit-tests the point, then walks up the visual tree from the hit element to the first
            // ancestor of type T. It returns default(T) when nothing is hit or no ancestor
            // matches.
            T ret = default(T);
            HitTestResult result = VisualTreeHelper.HitTest(target, point);
            if (result != null)
            {
                for (DependencyObject obj = result.VisualHit;
                  obj != null;
                  obj = VisualTreeHelper.GetParent(obj))
                {
                    if (obj is T found)
                    {
                        ret = found;
                        break;
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// ドロップターゲットを判別
        /// </summary>
        /// <param name="point">stump</param>
        /// <param name="targetCtrl">検索要求を出すコントロール。アイテムの親要素に当たるコントロールを想定する。</param>
        /// <param name="objectItem">操作対象のアイテム</param>
        /// <param name="isMouseTargetArea">操作を行うエリアを判定する関数。</param>
        /// <returns></returns>
        public static DropResult GetDropTarget<T>(Point point, UIElement targetCtrl, out IObjectItemModel objectItem, Func<UIElement, Point, bool> isMouseTargetArea) where T : Control
        {
            // Returns OutOfRange when the area check rejects the point. Otherwise it returns
            // ItemHit with the item if a T control is found under the point, or MarginArea if not.
            // A null area check skips the range test, so the result is never OutOfRange then.
            DropResult ret = DropResult.OutOfRange;

            objectItem = null;

            if (isMouseTargetArea != null)
            {
                if (!isMouseTargetArea(targetCtrl, point))
                {
                    return ret;
                }
            }
            ret = DropResult.MarginArea;

            var target = GetDataObject<T>(targetCtrl, point);

            if (target != null)
            {                                               // 親要素ヒット
                ret = DropResult.ItemHit;                   // がアイテム上ならヒット
                // The matched control's DataContext must be an IObjectItemModel, or this cast
                // throws.
                objectItem = (IObjectItemModel)target.DataContext;
            }

            return ret;
        }

        /// <summary>
        /// Fetches page 1 of child folders without useLimit, meaning the request is sent with Limit
        /// 0.
        /// </summary>
        public async Task<FetchObjectInfoResponseModelNew> GetTreeObjectInfo(string targetId, StrageType strageType, CancellationToken? token = null, bool useCache = true)
        {
            return await GetTreeObjectInfo(targetId, strageType, 1, token, false, useCache);
        }

        public async Task<FetchObjectInfoResponseModelNew> GetTreeObjectInfo(string targetId, StrageType strageType, Int32 page, CancellationToken? token = null, bool useLimit = false, bool useCache = true)
        {
            // A cached FullResult node returns null without a request. Null therefore means either
            // "already complete" or "failed", and callers here treat both as nothing to add.
            if (useCache)
            {
                if (ObjectIdTreeItems.ContainsKey(targetId))
                {
                    if (ObjectIdTreeItems[targetId].FolderNodeStatus == FolderNodeStatus.FullResult)
                    {
                        return null;
                    }
                }
            }
            // Always folders only, ascending by name, so tree children come back in a stable
            // order.
            return await GetObjectInfo(targetId, page, ThreeStateOrderBy.Ascending, SortByType.Name, strageType, token, Kind.Folder, useLimit);
        }

        /// <summary>
        /// Makes sure a folder is present in the tree by inserting each missing ancestor down from
        /// the nearest cached one. It runs exclusively: it cancels the previous operation, waits
        /// for the semaphore and releases it only if acquired. Cancellation ends it quietly.
        /// </summary>
        public async Task AddTreeFolder(IObjectItemModel folder)
        {
            bool isLocked = false;
            try
            {
                Cts = Cancel(Cts);
                await Semaphore.WaitAsync(Cts.Token);
                isLocked = true;
                ThrowIfCancel(Cts.Token);
                string targetFolderId = folder.ObjectId;
                string parentIdPath = folder.ObjectIdPath;
                // Example: a path "R/A/B/C" for folder C, with A cached. Reversed it is [C, B, A,
                // R]. C is skipped because it is the folder itself, B is collected, and A is
                // found, becomes parent, is collected, and stops the walk. Reversing the collected
                // IDs gives [A, B, C], the order to descend in.
                List<string> targetIdList = parentIdPath.Split('/').ToList();
                FolderTreeItemViewModel parent = null;
                FolderTreeItemViewModel targetParent = null;

                targetIdList.Reverse();
                List<string> searchList = new List<string>();

                FolderTreeItemViewModel manualBackupFolder = null;
                // TryGetValue leaves the out value null when the key is missing, so the
                // reassignment that follows changes nothing.
                if (!ObjectIdTreeItems.TryGetValue(VirtualManualBackupRootFolderID, out manualBackupFolder))
                {
                    manualBackupFolder = null;
                }
                if (manualBackupFolder != null && (folder.ObjectPath.Equals(ManualBackupUserPath) || folder.ObjectPath.Equals(ManualBackupAdminPath)))
                {
                    // 自分がマニュアルバックアップの「管理者フォルダ」「利用者フォルダ」であった場合、挿入先を「マニュアルバックアップ」にする（上位IDをID検索しないと本来の挿入場所に戻れない。）
                    parent = manualBackupFolder;
                    searchList.Add(folder.ObjectId);
                }
                else
                {
                    foreach (string id in targetIdList)
                    {
                        ThrowIfCancel(Cts.Token);
                        // The tree's own root IDs are never looked up in the API path.
                        if (id == OnlineRootFolderID || id == SecurityRootFolderID)
                        {
                            continue;
                        }
                        if (ObjectIdTreeItems.ContainsKey(id) && targetFolderId != id)
                        {
                            parent = ObjectIdTreeItems[id];
                            searchList.Add(id);
                            break;
                        }
                        else
                        {
                            searchList.Add(id);
                        }
                    }
                    searchList.Reverse();
                }
                // Nothing is done when no cached ancestor is on the path, since there is no node
                // to start from.
                if (parent == null)
                {
                    return;
                }
                if (targetFolderId == parent.ObjectId)
                {
                    return;
                }
                // Each ID in top-down order is listed, and the child on the path is added under
                // the current parent, which then moves one level down.
                foreach (string id in searchList)
                {
                    ThrowIfCancel(Cts.Token);
                    int page = 1;
                    FetchObjectInfoResponseModelNew response = await GetTreeObjectInfo(id, folder.StrageType, page, Cts.Token);
                    if (response != null)
                    {
                        // When the first page is incomplete, later pages are requested until one
                        // contains an ID from the path or page passes maxPage. maxPage is
                        // ceil(ResultAllCount / 100): 250 gives 2 + 1 = 3.
                        if (response.ResultAllCount != response.ResultCount)
                        {
                            int maxPage = response.ResultAllCount / 100;
                            maxPage += response.ResultAllCount % 100 == 0 ? 0 : 1;
                            while (response != null
                                && !targetIdList.FindAll(new Predicate<string>(response.FolderObjects.Select(v => v.FolderId).ToList().Contains)).Any()
                                && maxPage >= page)
                            {
                                page++;
                                response = await GetTreeObjectInfo(id, folder.StrageType, page, Cts.Token);
                            }
                            // 追加ページの取得に失敗した場合、以降の階層は挿入できないため終了する
                            if (response == null)
                            {
                                break;
                            }
                        }
                        foreach (FetchFolderObjectInfoInnerModel item in response.FolderObjects)
                        {
                            ThrowIfCancel(Cts.Token);
                            if (targetIdList.Contains(item.FolderId))
                            {
                                // A child that is already present is not added again, and parent
                                // does not move down in that case.
                                if (parent.GetViewModel(item.FolderId) == null)
                                {
                                    parent.IsExpanded.Value = true;
                                    FolderTreeItemViewModel targetFolder;
                                    // When the parent is already complete and the child is cached,
                                    // the cached node is reused. Otherwise a new node is built.
                                    // Either way it is inserted in name order, expanded under its
                                    // parent, and becomes the next parent.
                                    if (parent.FolderNodeStatus == FolderNodeStatus.FullResult && ObjectIdTreeItems.ContainsKey(item.FolderId))
                                    {
                                        targetFolder = ObjectIdTreeItems[item.FolderId];
                                    }
                                    else
                                    {
                                        targetFolder = new FolderTreeItemViewModel(InjectionModel, item.FolderName, item.FolderPath, item.SaveTimeStr, item.FolderId, item.FolderIdPath, item.AccountId, InjectionModel.AccountId, item.FolderType,
                                        item.ParentFolderType, EnumObjectType.Folder, VirtualFolderType.Other, folder.StrageType, item.StorageFolder.ToString(), item.StorageSubFolder.ToString(), item.ThumbUrl, (item.ShareStatus == 0 ? false : true), false,
                                        item.IsEnableAutoDelete, item.IsViewOnly, false, item.IsSyncFolderCreator, item.AutoDeleteDate, item.AutoDeleteState, item.CanDownload, parent, null, true);
                                    }
                                    AddViewModel(parent, targetFolder, true);
                                    parent = targetFolder;
                                }
                                // The walk ends as soon as the target folder itself has been
                                // placed.
                                if (item.FolderId == folder.ObjectId)
                                {
                                    targetParent = parent;
                                    break;
                                }                              
                            }
                        }
                    }                    
                    else
                    {
                        // この階層を取得できない場合、以降の階層を誤った親に挿入しないよう終了する
                        break;
                    }
                }
            }
            catch (OperationCanceledException)
            {
            }
            finally
            {
                // Release only when this call got the semaphore. When WaitAsync was cancelled, it
                // may be held by another operation and must not be released here.
                if (isLocked)
                    Semaphore.Release();
            }
        }

        /// <summary>
        /// Refreshes the tree and list after a change. It returns before taking the semaphore while
        /// the view is hidden. The list-enabled flag is toggled around the work, and cancellation
        /// ends it quietly.
        /// </summary>
        public async Task ReloadAction(ReloadParam reloadInfo)
        {
            if (IsShown == false)
            {
                return;
            }
            bool isLocked = false;
            try
            {
                Cts = Cancel(Cts);
                await Semaphore.WaitAsync(Cts.Token);
                isLocked = true;
                ThrowIfCancel(Cts.Token);
                using (ToggleHelper.FalseToTrue(this.IsEnableControlFolderList))
                {
                    await ReloadActionTreeList(Cts, reloadInfo);
                }
            }
            catch (OperationCanceledException)
            {
            }
            finally
            {
                if (isLocked)
                    Semaphore.Release();
            }
        }

        private async Task ReloadActionTreeList(CancellationTokenSource cts, ReloadParam reloadInfo)
        {
            // Thrown before the try block, so it is not logged here and reaches ReloadAction's
            // caller, because ReloadAction only catches cancellation.
            if (reloadInfo == null)
            {
                throw new ArgumentException("ReloadParam が指定されなかった");
            }
            using ScopedRefCountBool _ = new ScopedRefCountBool(IsTreeListLoading);
            try
            {
                // Expanded nodes lose FullResult so that later fetches of them go back to the API.
                ObjectIdTreeItems.Where(x => x.Value.IsExpanded.Value == true).ToList().ForEach(x => x.Value.FolderNodeStatus = FolderNodeStatus.NoResult);
                if (reloadInfo.reloadSyncOwnerMemberFolder)
                {
                    this.ResetSyncOwnerMemberFolderIdList();
                }
                // When the selection is gone or no longer cached, the roots are reloaded and the
                // first online child is selected. The token is passed so the root loader does not
                // try to take the semaphore this reload already holds.
                if (SelectedFolder == null || !ObjectIdTreeItems.ContainsKey(SelectedFolder.ObjectId))
                {
                    SelectedFolder = null;
                    if (await GetRootFolderItemListActionAsync(cts.Token, true) == true)
                    {
                        SelectedFolder = SelectOnlineRootFolder();
                        // 選択を初期化した結果、さらに選択対象が0件だった場合は、リスト操作も何もできないため、ここで操作を終了させる。
                        if (SelectedFolder == null)
                        {
                            return;
                        }
                    }
                    else
                    {
                        return;
                    }
                }
                else
                {
                    // The requested next folder counts only if it is given and cached. Without it,
                    // the current selection is kept and the list is fully reloaded. With it, the
                    // switch happens only if the selection still equals prevtSelectFolderId. For
                    // example, if the user picked another folder meanwhile, that pick wins and the
                    // list is reloaded for it.
                    var paramSelectFolder = (reloadInfo.nextSelectFolderId != null && ObjectIdTreeItems.TryGetValue(reloadInfo.nextSelectFolderId, out var x)) ? x : null;
                    bool selectedFolderIdChanged;
                    FolderTreeItemViewModel nextSelectFolder;
                    if (paramSelectFolder == null)
                    {
                        selectedFolderIdChanged = true;
                        nextSelectFolder = SelectedFolder;
                    }
                    else
                    {
                        selectedFolderIdChanged = reloadInfo.prevtSelectFolderId != SelectedFolder.ObjectId;
                        if (selectedFolderIdChanged)
                        {
                            nextSelectFolder = SelectedFolder;
                        }
                        else
                        {
                            nextSelectFolder = paramSelectFolder;
                        }
                    }

                    using (ToggleHelper.FalseToTrue(IsEnableControlFolderOperation))
                    {
                        await ReloadTree(reloadInfo.reloadObjectIds, cts, nextSelectFolder);
                        // The requested list reload type is kept only when the selection did not
                        // change. A Search reload becomes a plain Reload when no search result is
                        // on screen.
                        var lostReloadType = reloadInfo.listReloadType;
                        if (selectedFolderIdChanged)
                        {
                            lostReloadType = ReloadParam.ListReloadType.Reload;
                        }
                        else if (lostReloadType == ReloadParam.ListReloadType.Search && !IsSearchResultDisplayed.Value)
                        {
                            lostReloadType = ReloadParam.ListReloadType.Reload;
                        }

                        // The list reload runs after the tree reload, so it sees the refreshed
                        // nodes. The folder then goes into history, and MoveToFolderEvent is
                        // published only when the list is not showing search results.
                        await ReloadList(nextSelectFolder, lostReloadType, cts, OrderBy, SortBy, SearchedKeyword);
                        HistorieModel.Enqueue(nextSelectFolder);

                        if (!IsSearchResultDisplayed.Value)
                        {
                            EventAggregator.GetEvent<MoveToFolderEvent>().Publish(nextSelectFolder);
                        }
                    }

                }
            }
            catch (OperationCanceledException)
            {
                // Cancellation is rethrown for ReloadAction to swallow. Any other exception is
                // only logged, leaving the tree and list as far as they got.
                throw;
            }
            catch (Exception ex)
            {
                LogSingleton.Instance.Error(ex);
            }

        }

        /// <summary>
        /// Clears FullResult on every cached node, then refreshes each requested ID in order.
        /// Finally it reselects the chosen folder with preventReload true, so the selection
        /// callbacks do not start another load.
        /// </summary>
        private async Task ReloadTree(List<string> reloadObjectTreeIds, CancellationTokenSource cts, FolderTreeItemViewModel nextSelectFolder = null)
        {
            try
            {
                // The tree acquisition flag is toggled around the whole tree refresh.
                using (ToggleHelper.TrueToFalse(this.InTreeAcquisition))    // 金庫で取得中のらだけは、ツリー操作禁止
                {
                    ResetNodeStatus();
                    foreach (var objectId in reloadObjectTreeIds)
                    {
                        await ReloadFolderTree(objectId, cts.Token);
                    }
                    if (nextSelectFolder != null)
                    {
                        SelectedFolder = nextSelectFolder;
                        SelectTreeItem(SelectedFolder, preventReload: true);
                    }
                }
            }
            catch (OperationCanceledException)
            {
                throw;
            }
            catch (Exception ex)
            {
                LogSingleton.Instance.Error(ex);
            }
        }

        private async Task ReloadList(FolderTreeItemViewModel reloadFolder, ReloadParam.ListReloadType lostReloadType, CancellationTokenSource cts, ThreeStateOrderBy orderBy, SortByType sortBy, string seachKeyword)
        {
            try
            {
                // Holds the list-acquisition counter for the whole reload, including any nested
                // list loads.
                using var _ = new ScopedRefCount(InListAcquisitionSettter);

                // A null folder leaves the list as it is.
                if (reloadFolder == null)
                {
                    return;
                }
                switch (lostReloadType)
                {
                    case ReloadParam.ListReloadType.Reload:
                        {
                            // The folder takes the current source so later work on it shares this
                            // reload's cancellation.
                            reloadFolder.cts = cts;// cts が更新されています
                            await GetFolderItemListActionAsync(reloadFolder, orderBy, sortBy);
                            break;
                        }
                    case ReloadParam.ListReloadType.Search:
                        {
                            using (ScopedRefCountBool toggle = new(IsSearchProcessing))
                            {
                                // The search kind is chosen from the selected folder, not from
                                // reloadFolder: a sync folder uses the member-folder search,
                                // anything else the normal search.
                                if (selectedFolder != null && selectedFolder.Type == FolderType.SyncFolder)
                                {
                                    // 同期フォルダ下の直下以外の検索処理
                                    await SearchSyncFolderItemListActionAsync(seachKeyword, cts.Token);
                                }
                                else
                                {
                                    // 通常の検索処理
                                    await SearchFolderItemListActionAsync(seachKeyword, cts.Token);
                                }
                            }
                            break;
                        }
                    case ReloadParam.ListReloadType.None:
                    default:
                        break;
                }

            }
            catch (OperationCanceledException)
            {
                throw;
            }
            catch (Exception ex)
            {
                LogSingleton.Instance.Error(ex);
            }
        }

        /// <summary>
        ///  検索確定実行
        /// </summary>
        public async Task SearchFolderItemListAction(bool isDispMessage)
        {
            // Runs the search for SearchedKeyword exclusively, with the list disabled. The finally
            // block releases the semaphore only if acquired and always re-enables the list, even
            // after cancellation.
            using var toggle = new ScopedRefCount(InListAcquisitionSettter);
            bool isLocked = false;
            try
            {
                Cts = Cancel(Cts);
                await Semaphore.WaitAsync(Cts.Token);
                isLocked = true;
                ThrowIfCancel(Cts.Token);
                IsEnableControlFolderList.Value = false;
                using (ScopedRefCountBool _ = new ScopedRefCountBool(IsSearchProcessing))
                {
                    if (selectedFolder != null && selectedFolder.Type == FolderType.SyncFolder)
                    {
                        // 同期フォルダ下の直下以外の検索処理
                        await SearchSyncFolderItemListActionAsync(SearchedKeyword, Cts.Token, isDispMessage);
                    }
                    else
                    {
                        // 通常の検索処理
                        await SearchFolderItemListActionAsync(SearchedKeyword, Cts.Token, isDispMessage);
                    }
                }
            }
            catch (OperationCanceledException)
            {
            }
            finally
            {
                if (isLocked)
                    Semaphore.Release();
                IsEnableControlFolderList.Value = true;

            }
        }

        /// <summary>
        /// Loads a selected tree node's children, makes it the selected folder and tells
        /// subscribers, all under the semaphore. An empty ObjectId only updates the selection.
        /// Cancellation or a disposed token marks the node NoResult so it is fetched again next
        /// time. Any other failure is logged and shows the tree-fetch error dialog.
        /// </summary>
        public async Task SelectFolderTreeAction(FolderTreeItemViewModel target)
        {

            using var toggle = new ScopedRefCount(InListAcquisitionSettter);
            using var toggle2 = new ScopedRefCountBool(IsTreeListLoading);
            bool isLocked = false;

            try
            {
                //開いていたToken削除・キャンセルする。
                var cts = Cts = Cancel(Cts);
                await Semaphore.WaitAsync(cts.Token);
                isLocked = true;
                ThrowIfCancel(cts.Token);

                // Selecting a folder removes its update badge entry.
                SyncFolderUpdateBadgeModel syncFolderUpdateBadgeModel = new SyncFolderUpdateBadgeModel(InjectionModel);
                syncFolderUpdateBadgeModel.Remove(target.ObjectId);

                // Assigning through the property resets paging when the folder ID changes.
                SelectedFolder = target;

                if (!string.IsNullOrEmpty(target.ObjectId))
                {
                    // Real folders are fetched from the API. The two virtual backup roots by ID
                    // are handled in the else branch.
                    if (!(target.ObjectId == VirtualAutoBackupRootFolderID
                    || target.ObjectId == VirtualManualBackupRootFolderID))
                    {
                        int pageNo = 1;
                        int resultCheckCnt = 0;
                        int totalfolderCnt = 0;
                        // Pages are requested 100 folders at a time, because useLimit is true,
                        // until the folders received reach the total reported on page 1. An empty
                        // page, a failed request or a FullResult cache hit (null) also ends the
                        // loop.
                        int folderCnt = 0;
                        //対象のフォルダ情報を取得
                        target.InAcquisition = true;
                        FetchObjectInfoResponseModelNew response;
                        do
                        {
                            ThrowIfCancel(cts.Token);
                            response = await GetTreeObjectInfo(target.ObjectId, target.StrageType, pageNo, cts.Token, useLimit: true);
                            // An empty or null first page leaves resultCheckCnt at 0.
                            if (response == null || response.FolderObjects.Count == 0)
                            {
                                break;
                            }

                            if (pageNo == 1)
                            {
                                totalfolderCnt = resultCheckCnt = response.ResultAllCount;
                            }

                            folderCnt += response.FolderObjects.Count;

                            //フォルダ情報を作成し、フォルダツリーに追加
                            foreach (FetchFolderObjectInfoInnerModel item in response.FolderObjects)
                            {
                                ThrowIfCancel(cts.Token);
                                // Needs target.Parent to be set. Skipped items lower the expected
                                // child count. Example: 120 folders with 1 excluded gives 119
                                // expected, and after two pages 119 children mark the node
                                // FullResult.
                                if (target.Parent.VirtualFolderType == VirtualFolderType.ManualBackupUserRootFolder && item.FolderName == ReserveManualBackupFolderName)
                                {
                                    resultCheckCnt--;
                                    continue;
                                }
                                if (await FolderModelAppMode.IsExcludeFolder(item, target.StrageType))
                                {
                                    resultCheckCnt--;
                                    continue;
                                }

                                FolderTreeItemViewModel addModel = new FolderTreeItemViewModel(InjectionModel, item.FolderName, item.FolderPath, item.SaveTimeStr, item.FolderId, item.FolderIdPath, item.AccountId, item.LoginId, item.FolderType, item.ParentFolderType, EnumObjectType.Folder, VirtualFolderType.Other,target.StrageType, item.StorageFolder.ToString(), item.StorageSubFolder.ToString(), item.ThumbUrl, (item.ShareStatus == 0 ? false : true), false,
                                    item.IsEnableAutoDelete, item.IsViewOnly, false, item.IsSyncFolderCreator, item.AutoDeleteDate, item.AutoDeleteState, item.CanDownload, target);
                                // Added in name order. Children that already exist are left as
                                // they are by AddViewModel.
                                AddViewModel(target, addModel, true);                            
                            }
                            pageNo++;
                        }
                        while (totalfolderCnt > folderCnt);

                        // A null last response means a failed or skipped fetch, so the node is not
                        // marked complete.
                        if (resultCheckCnt == target.Children.Count && response != null)
                        {
                            target.FolderNodeStatus = FolderNodeStatus.FullResult;
                        }
                        target.InAcquisition = false;

                        ThrowIfCancel(cts.Token);
                        // The node takes this source after its children are loaded, so later work
                        // on it shares this operation's cancellation.
                        target.cts = cts;
                    }

                    /*仮想フォルダ*/
                    else
                    {
                        // The auto-backup root by ID gets no children here. The manual-backup
                        // roots load their folders once and then rely on the FullResult check.
                        if (target.VirtualFolderType == VirtualFolderType.ManualBackupUserRootFolder || target.VirtualFolderType == VirtualFolderType.ManualBackupRootFolder)
                        {
                            ThrowIfCancel(cts.Token);
                            target.cts = cts;
                            if (!(ObjectIdTreeItems.ContainsKey(target.ObjectId) && ObjectIdTreeItems[target.ObjectId].FolderNodeStatus == FolderNodeStatus.FullResult))
                            {
                                target.InAcquisition = true;

                                // Page 1 with Kind.Folder makes GetManualBackupRootFolderList
                                // return every backup folder (page 0). This call also updates
                                // TotalPage and the paging buttons as a side effect.
                                List<FolderListItemViewModel> resultList = await GetFolderItemListAsync(target, ThreeStateOrderBy.Ascending, SortByType.Name, 1, Kind.Folder);

                                foreach (var item in resultList)
                                {
                                    ThrowIfCancel(cts.Token);
                                    AddViewModel(target, item.ToFolderTreeItemViewModel(false));
                                }
                                target.InAcquisition = false;
                                // Only the user root is marked complete here, so the manual-backup
                                // root is rebuilt on every selection.
                                if (target.VirtualFolderType == VirtualFolderType.ManualBackupUserRootFolder)
                                {
                                    target.FolderNodeStatus = FolderNodeStatus.FullResult;
                                }
                            }
                        }
                    }
                    // Subscribers may set updateListFunc. It is awaited here while the semaphore
                    // is still held, so that list update cannot overlap another operation.
                    SelectedFolderChangedParam eventParam = new SelectedFolderChangedParam(target);
                    EventAggregator.GetEvent<SelectedFolderChangedEvent>().Publish(eventParam);
                    if (eventParam.updateListFunc != null)
                    {
                        await eventParam.updateListFunc();
                    }
                    // ツリー選択完了後にキャッシュを更新する
                    ObjectIdTreeItems[target.ObjectId] = target;
                }
            }
            catch (OperationCanceledException)
            {
                target.FolderNodeStatus = FolderNodeStatus.NoResult;
            }
            catch (ObjectDisposedException) //変更が発生し、対象が消失した場合のcts.Tokenへのアクセス
            {
                target.FolderNodeStatus = FolderNodeStatus.NoResult;
            }
            catch (Exception ex)
            {

                LogSingleton.Instance.Error(ex);
                MessageDialogController controller = new MessageDialogController(InjectionModel);
                controller.ShowDialogAndWriteLog(DialogService, MessagesForUsers.E_PROC0020_100001__フォルダツリー取得__フォルダ取得結果なし, null);
            }
            finally
            {
                // Runs on every exit path, including the early break and exception paths.
                target.InAcquisition = false;

                if (isLocked)
                    Semaphore.Release();
            }
        }


        /// <summary>ルートフォルダアイテム情報取得処理</summary>
        public async Task<Boolean> GetRootFolderItemListActionAsync(CancellationToken? token = null, bool isReload = false)
        {
            // Loads the online roots and then the security roots. Both run even if the first
            // fails, and the result is true only when both succeed. Any non-cancel exception shows
            // the tree-fetch error dialog and returns false. The token's value is not used beyond
            // the null check.
            bool isLocked = false;
            try
            {
                // A caller passing a token already holds the semaphore. Only a call without one
                // cancels and acquires it here, and only then does the finally block release it.
                if (token == null)
                {
                    Cts = Cancel(Cts);
                    await Semaphore.WaitAsync(Cts.Token);
                    isLocked = true;
                    ThrowIfCancel(Cts.Token);
                }


                Boolean t_online = await FolderModelAppMode.GetOnlineRootFolderItemListActionAsync(isReload);
                Boolean t_security = await FolderModelAppMode.GetSecurityRootFolderItemListActionAsync(isReload);

                return t_online && t_security;

            }
            catch (OperationCanceledException)
            {
                throw;
            }
            catch (Exception)
            {
                MessageDialogController controller = new MessageDialogController(InjectionModel);
                controller.ShowDialogAndWriteLog(DialogService, MessagesForUsers.E_PROC0020_100001__フォルダツリー取得__フォルダ取得結果なし, null);
                return false;
            }
            finally
            {
                if (isLocked)
                    Semaphore.Release();
            }
        }

        /// <summary>
        /// Returns a new linked source that the caller must dispose, together with the executor.
        /// The source is linked to Cts as it is at this moment, so a later Cancel(Cts) stops the
        /// actions, and also to the dispatcher's own cancellation token.
        /// </summary>
        private CancellationTokenSource GetLWActionExecuter(out DefaultParallelActionExecuter executer)
        {
            var dispatcher = ParallelActionDispatcherSingleton.GetInst(DispatchType.ForLightWeightTask);
            // The executor is reused while the singleton dispatcher instance stays the same.
            if (lightWeightActionExecuter == null || lightWeightActionExecuter.IsSameDispatcher(dispatcher) == false)
            {
                lightWeightActionExecuter = new DefaultParallelActionExecuter(dispatcher);
            }
            executer = lightWeightActionExecuter;
            return CancellationTokenSource.CreateLinkedTokenSource(Cts.Token, executer.GetDispatcherCancellationToken());
        }


        #region 管理者情報取得関連 処理

        /// <summary>
        /// フォルダツリー選択時の、選択フォルダ配下取得処理（フォルダの取得のみ）
        /// </summary>
        /// <param name="target">ルートフォルダ</param>
        /// <param name="orderBy">昇順、降順、ソートなし</param>
        /// <param name="sortBy">ファイル名、保存日時</param>
        /// <returns></returns>
        public async Task<ReactiveCollection<FolderListItemViewModel>> GetFolderItemListActionAsync(IObjectItemModel target, ThreeStateOrderBy orderBy, SortByType sortBy)
        {
            // Loads the page CurrentPage of the target's contents into ListItems. A null target
            // returns null. Cancellation is swallowed and the previous rows stay.
            if (target == null)
            {
                return null;
            }
            try
            {
                using (ScopedRefCountBool _ = new ScopedRefCountBool(IsTreeListLoading))
                {
                    List<FolderListItemViewModel> result = await GetFolderItemListAsync(target, orderBy, sortBy, CurrentPage.Value, Kind.All);
                    // Old rows are disposed only after the new page has been fetched, so a failure
                    // in between keeps the old list.
                    ListItemsDispose();
                    foreach (var item in result) ListItems.Add(item);
                }
            }
            catch (OperationCanceledException)
            {

            }
            return ListItems;

        }


        #endregion


        /// <summary>
        /// Returns null when there is no online root or it has no children. Otherwise the first
        /// child is selected through the online callback with reload allowed.
        /// </summary>
        public FolderTreeItemViewModel SelectOnlineRootFolder()
        {
            if (OnlineTreeItems?.Count <= 0 || OnlineTreeItems[0].Children.Count <= 0)
            {
                return null;
            }
            var selectFolder = OnlineTreeItems[0].Children[0];
            SelectTreeItem(selectFolder, preventReload: false);
            return selectFolder;
        }


        /// <summary>
        /// 要求ページの取得
        /// </summary>
        /// <param name="target"></param>
        /// <param name="orderBy"></param>
        /// <param name="sortBy"></param>
        /// <param name="pageNo"></param>
        /// <returns></returns>
        public async Task<List<FolderListItemViewModel>> GetFolderItemListAsync(IObjectItemModel target, ThreeStateOrderBy orderBy, SortByType sortBy, int pageNo, Kind kind)
        {
            // Builds list rows for one page of a folder, and sets TotalPage and the paging buttons
            // as it goes. The manual-backup root is listed as per-user backup folders. Any other
            // folder is listed from the API with files, reserved and excluded folders filtered
            // out. Thumbnails are requested for the rows before returning.
            List<FolderListItemViewModel> resultList = new();
            using var toggle = new ScopedRefCount(InListAcquisitionSettter);
            try
            {
                if (target == null)
                {
                    return null;
                }
                ThrowIfCancel(Cts.Token);
                String targetId = target.ObjectId;
                // && binds tighter than ||, so the root ID "" is used for any
                // ManualBackupRootFolder, and for a ManualBackupUserRootFolder only in security
                // storage.
                if (target.VirtualFolderType == VirtualFolderType.ManualBackupRootFolder || target.VirtualFolderType == VirtualFolderType.ManualBackupUserRootFolder && target.StrageType == StrageType.Security)
                {
                    targetId = "";
                }
                FetchObjectInfoResponseModelNew response;
                if (target.VirtualFolderType == VirtualFolderType.ManualBackupRootFolder)
                {
                    response = await GetObjectInfo(targetId, pageNo, orderBy, sortBy, target.StrageType, Cts.Token, Kind.Folder);
                    if (response != null)
                    {
                        ThrowIfCancel(Cts.Token);
                        // Kind.Folder asks for all backup folders (page 0). Any other kind asks
                        // for the page pageNo.
                        var result = await GetManualBackupRootFolderList(response, kind == Kind.Folder ? 0 : pageNo);
                        List<FolderTreeItemViewModel> rootList = result.Item1;
                        TotalPage.Value = result.Item2;
                        RefreshPageButton();
                        if (InjectionModel.IsAdmin)
                        {
                            List<FolderTreeItemViewModel> addList = await Task.Run(() => GetManualBackupFolderList(rootList));
                            foreach (FolderTreeItemViewModel itm in addList)
                            {
                                resultList.Add(itm.ToFolderListItemViewModel(IsFolderListIconMode.Value));
                                ThrowIfCancel(Cts.Token);
                            }
                        }
                        else
                        {
                            foreach (FolderTreeItemViewModel item in rootList)
                            {
                                resultList.Add(item.ToFolderListItemViewModel(IsFolderListIconMode.Value));
                                ThrowIfCancel(Cts.Token);
                            }
                        }
                        ThrowIfCancel(Cts.Token);
                    }
                }
                else
                {
                    // useLimit false means Kind.All sends limit 100, while a folder-only call
                    // sends Limit 0 with offset 0.
                    response = await GetObjectInfo(targetId, pageNo, orderBy, sortBy, target.StrageType, Cts.Token, kind, false);
                    if (response != null)
                    {
                        // ceil(ResultAllCount / 100) with a minimum of 1: 101 entries give 2 pages
                        // and 0 entries give 1.
                        TotalPage.Value = Convert.ToInt32(Math.Ceiling(((double)response.ResultAllCount / 100))) == 0 ? 1 : Convert.ToInt32(Math.Ceiling(((double)response.ResultAllCount / 100)));

                        RefreshPageButton();
                        ThrowIfCancel(Cts.Token);
                        SyncFolderUpdateBadgeModel syncFolderUpdateBadgeModel = new SyncFolderUpdateBadgeModel(InjectionModel);
                        syncFolderUpdateBadgeModel.Load();
                        foreach (FetchFolderObjectInfoInnerModel item in response.FolderObjects)
                        {
                            ThrowIfCancel(Cts.Token);
                            // Hides the reserved manual-backup folder for an admin on the
                            // manual-backup root, and for a non-admin on the user root.
                            if (item.FolderName == ReserveManualBackupFolderName && ((InjectionModel.IsAdmin == true && target.VirtualFolderType == VirtualFolderType.ManualBackupRootFolder) 
                                || (InjectionModel.IsAdmin == false && target.VirtualFolderType == VirtualFolderType.ManualBackupUserRootFolder))
                                )
                            {
                                continue;
                            }
                            if (await FolderModelAppMode.IsExcludeFolder(item, target.StrageType))
                            {
                                continue;
                            }
                            // The rows name target as their parent tree node, so a non-null target
                            // here must be a FolderTreeItemViewModel or this cast throws.
                            resultList.Add(new ObjectItemModel(InjectionModel, item.FolderName, item.FolderPath, 0, "", item.SaveTimeStr, item.FolderId, item.FolderIdPath, item.AccountId, item.LoginId, item.FolderType,
                                item.ParentFolderType, EnumObjectType.Folder, VirtualFolderType.Other, target.StrageType,item.StorageFolder.ToString(), item.StorageSubFolder.ToString(), item.ThumbUrl, (item.ShareStatus == 0 ? false : true), false,
                                item.IsEnableAutoDelete, item.IsViewOnly, syncFolderUpdateBadgeModel.IsUpdate(item.FolderId), IsFolderListIconMode.Value, item.IsSyncFolderCreator, item.AutoDeleteDate, item.AutoDeleteState, item.CanDownload, (FolderTreeItemViewModel)target).ToFolderListItemViewModel(IsFolderListIconMode.Value));
                            ThrowIfCancel(Cts.Token);
                        }

                        foreach (FetchFileObjectInfoInnerModel item in response.FileObjects)
                        {
                            ThrowIfCancel(Cts.Token);
                            // File rows carry an empty LoginId, unlike folder rows.
                            resultList.Add(new ObjectItemModel(InjectionModel, item.FileName, item.FilePath, item.FileSize, item.ModifiedTimeStr, item.SaveTimeStr, item.FileId, item.FileIdPath, item.AccountId, "", item.FileType,
                                item.ParentFileType, EnumObjectType.File, VirtualFolderType.Other, target.StrageType,item.StorageFolder.ToString(), item.StorageSubFolder.ToString(), item.ThumbUrl, (item.ShareStatus == 0 ? false : true), item.IsAttachment,
                                item.IsEnableAutoDelete, item.IsViewOnly, false, IsFolderListIconMode.Value, item.IsSyncFolderCreator, item.AutoDeleteDate, item.AutoDeleteState, item.CanDownload, (FolderTreeItemViewModel)target).ToFolderListItemViewModel(IsFolderListIconMode.Value));
                            ThrowIfCancel(Cts.Token);
                        }
                    }
                }
                GetFolderItemImageAsync(Cts.Token, resultList);
                ThrowIfCancel(Cts.Token);
            }
            catch (OperationCanceledException)
            {
                throw;
            }
            return resultList;
        }

        /// <summary>
        /// Removes a node and all its descendants from the cache, depth first, and tells the
        /// history. It does not remove the node from its parent's Children.
        /// </summary>
        public static void DeleteTreeItem(string targetId)
        {
            if (ObjectIdTreeItems.ContainsKey(targetId))
            {
                FolderTreeItemViewModel target = ObjectIdTreeItems[targetId];
                if (target.Children.Count > 0)
                {
                    for (int i = 0; i < target.Children.Count; i++)
                    {
                        FolderTreeItemViewModel item = target.Children[i];
                        DeleteTreeItem(item.ObjectId);
                    }
                }
                RemoveObjectIdTreeItem(targetId);
            }
        }

        /// <summary>
        /// Removes one direct child from the visible children and its own cache entry. The child's
        /// descendants stay in the cache.
        /// </summary>
        public void DeleteViewModel(FolderTreeItemViewModel target, string targetId)
        {
            if (target.Children.Select(x => x.ObjectId).ToList().Contains(targetId))
            {
                FolderTreeItemViewModel targetItem = target.Children.Where(x => x.ObjectId == targetId).First();
                if (targetItem != null)
                {
                    target.Children.Remove(targetItem);
                }
                RemoveObjectIdTreeItem(targetId);
            }
        }

        /// <summary>
        /// Cache removal and the history notice always go together. An unknown ID changes neither.
        /// </summary>
        public static void RemoveObjectIdTreeItem(string targetId)
        {
            if (ObjectIdTreeItems.ContainsKey(targetId))
            {
                ObjectIdTreeItems.Remove(targetId);
                historieModel.ItemDeleted(targetId);
            }
        }




        /// <summary>
        /// Adds a child once per ObjectId. A duplicate is ignored, and the cache is then not
        /// rewritten either. With isInsert, the new node goes before the first non-system child
        /// whose text is ordinal-greater or equal. System children are counted but never compared,
        /// so they keep their place.
        /// </summary>
        public void AddViewModel(FolderTreeItemViewModel parent, FolderTreeItemViewModel targetItem, bool isInsert = false)
        {
            if (parent.Children.Any(x => x.ObjectId == targetItem.ObjectId) == false)
            {
                if (isInsert)
                {
                    int cnt = 0;
                    bool match = false;
                    // 専用フォルダのIsSystemFolderプロパティはtrue
                    bool flag = true;
                    // Example: children [System, "B", "D"], new "C". The System child only raises
                    // cnt to 1, "B" raises it to 2, and "D" compares greater, so "C" is inserted
                    // at 2. With no greater child the node is appended. Ordinal comparison puts
                    // uppercase before lowercase letters.
                    foreach (var temp in parent.Children)
                    {
                        if (temp.IsSystemFolder == false)
                        {
                            var checkFlag = string.Compare(temp.Text.Value, targetItem.Text.Value, StringComparison.Ordinal);
                            if (flag)
                            {
                                if (checkFlag >= 0)
                                {
                                    cnt = 0;
                                    match = true;
                                    break;
                                }
                            }
                            else
                            {
                                if (checkFlag >= 0)
                                {
                                    match = true;
                                    break;
                                }
                            }
                        }
                        cnt++;
                        flag = false;
                        continue;
                    }
                    if (match)
                    {
                        parent.Children.Insert(cnt, targetItem);
                    }
                    else
                    {
                        parent.Children.Add(targetItem);
                    }
                }
                else
                {
                    parent.Children.Add(targetItem);
                }
                // Both entries are written so later lookups by either ID find these node objects.
                ObjectIdTreeItems[targetItem.ObjectId] = targetItem;
                ObjectIdTreeItems[parent.ObjectId] = parent;
            }
        }

        /// <summary>
        /// Cancels and disposes the given source and returns a fresh one linked to the
        /// never-cancelled CancelToken. Callers assign the result back (Cts = Cancel(Cts)). Reading
        /// Token from the old, disposed source afterwards throws ObjectDisposedException, which
        /// SelectFolderTreeAction catches.
        /// </summary>
        public CancellationTokenSource Cancel(CancellationTokenSource cts)
        {
            cts.Cancel();
            cts.Dispose();
            cts = CancellationTokenSource.CreateLinkedTokenSource(CancelToken);
            return cts;
        }
        /// <summary>
        /// Cancels whatever operation holds the current source, without taking the semaphore.
        /// </summary>
        public void Cancel()
        {
            Cts = Cancel(Cts);
        }


        /// <summary>
        /// Every row must implement IDisposable, or the foreach cast throws. The collection is
        /// cleared after all rows are disposed.
        /// </summary>
        public void ListItemsDispose()
        {
            foreach (IDisposable item in ListItems)
            {
                item.Dispose();
            }
            ListItems.Clear();
        }
        /// <summary>
        /// Same dispose-then-clear rule for the breadcrumb items.
        /// </summary>
        public void TopicPathItemsDispose()
        {
            foreach (IDisposable item in TopicPathItemViewModelList)
            {
                item.Dispose();
            }
            TopicPathItemViewModelList.Clear();
        }
        /// <summary>
        /// Disposes and empties the static tree cache. The nodes are still reachable from the root
        /// collections, and FullResult shortcuts are lost with them.
        /// </summary>
        public void ObjectIdTreeItemsDispose()
        {
            foreach (var item in ObjectIdTreeItems)
            {
                item.Value.Dispose();
            }
            ObjectIdTreeItems.Clear();
        }

        /// <summary>
        /// A null token means "not cancellable" and does nothing.
        /// </summary>
        public void ThrowIfCancel(CancellationToken? cts)
        {
            if (cts == null)
                return;
            ((CancellationToken)cts).ThrowIfCancellationRequested();
        }

        /// <summary>
        /// Renames the matching list row and the cached tree node, if present. The new ObjectPath
        /// keeps everything before the old name. Example: "/a/old" renamed from "old" to "newer"
        /// becomes "/a/newer". The path must end with the old name; a name longer than the path
        /// makes Substring throw.
        /// </summary>
        public void ChangeObjectName(string objectId, string newName)
        {
            var applyChange = new Action<ObjectItemModel, string>((objectItem, name) =>
            {
                string prevName = objectItem.Text.Value;
                objectItem.Text.Value = name;
                objectItem.ObjectPath = objectItem.ObjectPath.Substring(0, objectItem.ObjectPath.Length - prevName.Length) + name;
            });

            var element = ListItems.FirstOrDefault(item => item.ObjectId == objectId);
            if (element != null)
            {
                applyChange.Invoke(element, newName);
            }
            if (ObjectIdTreeItems.TryGetValue(objectId, out FolderTreeItemViewModel treeItem))
            {
                applyChange.Invoke(treeItem, newName);
            }
        }

        #region IDisposable Support
        /// <summary>
        /// Only Cts is disposed. The timer subscription and the static caches are left as they are,
        /// and the singleton field keeps this instance.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    Cts.Dispose();
                }
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }

    /// <summary>
    /// Signature of OnServiceFunctionComplete, which receives the service state whose work
    /// finished.
    /// </summary>
    public delegate void OnServiceFunctionComplete(Core.Commanders.ExecutingServiceState status);
}
