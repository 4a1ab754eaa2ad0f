/*
 * Backs the folder list pane: it turns header clicks, double-clicks, Ctrl+C/X/V keys and Prism
 * events into calls on a FolderModel, whose collections and flags it exposes directly for binding.
 * The constructor gets the model from FolderModel.GetInstance, sets the initial order and calls
 * Subscribe. Subscribe wires every command and aggregator event into one CompositeDisposable,
 * which Dispose releases. The sort key and order are kept both here and in the model, and changing
 * either rebuilds the two column titles. Most refetches first null SelectedFolder.cts, then take
 * the search path when IsSearchResultDisplayed is set, or call GetFolderItemListActionAsync with
 * the current order and sort.
 */
using System;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using GalmeRen.API.Models;
using GalmeRen.Core;
using GalmeRen.Core.Commanders;
using GalmeRen.Core.Const;
using GalmeRen.Core.Utils;
using GalmeRen.UserControls.FolderList.Events;
using GalmeRen.UserControls.FolderList.InterFace;
using GalmeRen.UserControls.FolderList.Models;
using GalmeRen.UserControls.FolderList.Views;
using GalmeRen.Utils.Behaviors;
using GalmeRen.Utils.Helpers;
using Prism.Events;
using Prism.Mvvm;
using Prism.Regions;
using Prism.Services.Dialogs;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using Unity;
using Unity.Resolution;

namespace GalmeRen.UserControls.FolderList.ViewModels;

public class FolderListViewModel : BindableBase, IDisposable, INavigationAware
{
    #region Property

    [Dependency] public IRegionManager RegionManager { get; set; }
    [Dependency] public IDialogService DialogService { get; set; }

    [Dependency] public CommonInjectionModel InjectionModel { get; set; }
    public CustomDropHandler CustomDropHandler { get; set; }

    /// <summary>
    /// Holds the list items, selection, paging, search flags and operation models that this view
    /// model reads and writes; nearly all state below lives here rather than in this class.
    /// </summary>
    private readonly FolderModel folderModel;
    /// <summary>
    /// Only one of these two flags is true once a folder is shown; the constructor sets both to
    /// true, and the handlers below set them to opposite values.
    /// </summary>
    public ReactivePropertySlim<bool> IsVisibleListMode { get; set; } = new(false);
    public ReactivePropertySlim<bool> IsVisibleIconMode { get; set; } = new(false);
    public ReactivePropertySlim<string> TextTitle { get; set; } = new();
    public ReactivePropertySlim<string> SaveTimeTitle { get; set; } = new();
    private Dispatcher dispatcher;
    private IEventAggregator eventAggregator;

    public const string FolderListDetailViewName = nameof(FolderListView.FolderListDetailView);
    public const string FolderListIconViewName = nameof(FolderListView.FolderListIconView);

    public FolderListContextMenuViewModel ContextMenuViewModel { get; set; }
    private SortByType sortBy;
    /// <summary>
    /// The setter writes the value into both this field and folderModel.SortBy, then recomputes
    /// both header titles, so a title always reflects whichever of SortBy and OrderBy was set last.
    /// </summary>
    public SortByType SortBy
    {
        get { return sortBy; }
        set
        {
            sortBy = value;
            folderModel.SortBy = value;
            TextTitle.Value = MakeTextTilte();
            SaveTimeTitle.Value = MakeSaveTimeTitle();
        }
    }

    private ThreeStateOrderBy orderBy;
    public ThreeStateOrderBy OrderBy
    {
        get { return orderBy; }
        set
        {
            orderBy = value;
            folderModel.OrderBy = value;
            TextTitle.Value = MakeTextTilte();
            SaveTimeTitle.Value = MakeSaveTimeTitle();
        }
    }

    public ReactiveCollection<FolderListItemViewModel> ListItems { get { return folderModel.ListItems; } }
    private Scroll _kickScroll;
    /// <summary>
    /// Raises PropertyChanged on every set with no equality check, so assigning Scroll.ToTop again
    /// while it already holds that value still notifies the view.
    /// </summary>
    public Scroll KickScroll
    {
        get { return _kickScroll; }
        set
        {
            _kickScroll = value;
            RaisePropertyChanged();
        }
    }

    public bool IsVisibleBadge { get { return folderModel.FolderModelAppMode.IsVisibleBadge; } }


    /// <summary>
    /// Replacing the collection only notifies when the reference changes; the subscription made in
    /// Subscribe stays attached to the collection that existed at that time.
    /// </summary>
    public ReactiveCollection<FolderListItemViewModel> SelectedItems
    {
        get { return folderModel.FolderListSelectedItems; }
        set
        {
            if (folderModel.FolderListSelectedItems == value) return;
            folderModel.FolderListSelectedItems = value;
            RaisePropertyChanged();
        }
    }

    /// <summary>
    /// The setter swaps the whole ReactivePropertySlim object held by the model; handlers below
    /// only change its Value to true after a fetch finishes.
    /// </summary>
    public ReactivePropertySlim<bool> IsEnableControl
    {
        get { return folderModel.IsEnableControlFolderList; }
        set
        {
            if (folderModel.IsEnableControlFolderList == value) return;
            folderModel.IsEnableControlFolderList = value;
            RaisePropertyChanged();
        }
    }
    #endregion

    #region コマンド関数

    /// <summary>
    /// Handles a DataGrid column-header click. Each click flips the order, even when the clicked
    /// column differs from the current sort key. Example: Ascending by Name, then a click on the
    /// SaveTimeStr column gives SortBy SaveTime and OrderBy Descending, so the titles read ファイル and
    /// 最終保存日時▽.
    /// </summary>
    private async void ClickHeaderSortAction(object args)
    {
        var dataGridSortingEventArgs = (DataGridSortingEventArgs)args;
        // フォルダ未選択時は再取得する対象がないため何もしない
        if (folderModel.SelectedFolder == null) return;
        // For an Unknown folder type the click ignores the column and forces Name/Ascending.
        if (folderModel.SelectedFolder.Type == FolderType.Unknown)
        {
            SortBy = SortByType.Name;
            OrderBy = ThreeStateOrderBy.Ascending;
        }
        else
        {
            if (dataGridSortingEventArgs.Column.SortMemberPath == "SaveTimeStr")
            {
                SortBy = SortByType.SaveTime;
            }
            else
            {
                SortBy = SortByType.Name;
            }
            OrderBy = OrderBy == ThreeStateOrderBy.Ascending ? ThreeStateOrderBy.Descending : ThreeStateOrderBy.Ascending;
        }
        // Re-derives the visibility pair from the model's icon-mode flag, so the view matches that
        // flag before the refetch.
        IsVisibleListMode.Value = folderModel.IsFolderListIconMode.Value ? false : true;
        IsVisibleIconMode.Value = folderModel.IsFolderListIconMode.Value ? true : false;
        // Nulls the cancel token before the refetch, as the icon-mode handler does before its
        // reload.
        folderModel.SelectedFolder.cts = null;
        if (folderModel.IsSearchResultDisplayed.Value)
        {
            await folderModel.SearchFolderItemListAction(true);
        }
        else
        {
            await folderModel.GetFolderItemListActionAsync(folderModel.SelectedFolder, OrderBy, SortBy);
        }
        IsEnableControl.Value = true;
    }

    /// <summary>
    /// A folder double-click navigates through the tree rather than the list. It makes sure the
    /// folder has a fully loaded tree node, then selects that node, collapsed and marked
    /// IsAddHistory. A file double-click previews the current selection.
    /// </summary>
    private async void DoubleClickAction(FolderListItemViewModel target)
    {
        if (target == null) return;
        if (target.ObjectType == EnumObjectType.Folder)
        {
            //検索結果表示の解除
            folderModel.IsSearchResultDisplayed.Value = false;
            //同期ファイル表示の解除
            folderModel.IsSearchingSyncFolder.Value = false;
            //未取得だったら取得する
            if (!FolderModel.ObjectIdTreeItems.ContainsKey(target.ObjectId) ||
                FolderModel.ObjectIdTreeItems[target.ObjectId].FolderNodeStatus != FolderNodeStatus.FullResult
                )
            {
                await folderModel.AddTreeFolder(target);
            }
            //ツリーの表示状態を閉じる
            if (FolderModel.ObjectIdTreeItems.ContainsKey(target.ObjectId))
            {
                var treeTarget = FolderModel.ObjectIdTreeItems[target.ObjectId];
                treeTarget.IsExpanded.Value = false;
                treeTarget.IsAddHistory = true;
                treeTarget.cts = null;
                FolderModel.SelectTreeItem(treeTarget);
            }
        }
        else
        {
            //フォルダが選択されている場合は処理しない
            if (SelectedItems.Any(c => c.ObjectType == EnumObjectType.Folder))
            {
                return;
            }
            // Marks the double-clicked file as selected before the targets are read, so the
            // preview includes it even if it was not in SelectedItems yet.
            target.IsSelected.Value = true;
            folderModel.OperationActionModel.SetTarget(SelectedItems.ToList<IObjectItemModel>());
            folderModel.OperationActionModel.ShowPreviewAction();
        }
    }

    /// <summary>
    /// Runs the same state check the context menu uses, on the selected folder, the selection,
    /// PasteModel.SourceObjects and the clipboard, and copies only when the Copy entry would be
    /// enabled.
    /// </summary>
    private void OnCtrlCKeyDownAction()
    {
        FolderListContextMenuStateModel folderListContextMenuStateModel =
        folderModel.OperationCheckModel.CheckStateFolderListMenu(
            folderModel.SelectedFolder,
            folderModel.FolderListSelectedItems.ToList<IObjectItemModel>(),
            PasteModel.SourceObjects,
            OperationCheckModel.ConvClipboradParam(Clipboard.GetDataObject()));
        if (folderListContextMenuStateModel.Copy.IsEnabled.Value)
        {
            folderModel.OperationActionModel.SetTarget(folderModel.FolderListSelectedItems.ToList<IObjectItemModel>());
            folderModel.OperationActionModel.CopyAction();
        }
    }

    /// <summary>
    /// Same check as Ctrl+C, but gated on the Cut entry and ending in CutAction.
    /// </summary>
    private void OnCtrlXKeyDownAction()
    {
        FolderListContextMenuStateModel folderListContextMenuStateModel =
        folderModel.OperationCheckModel.CheckStateFolderListMenu(
            folderModel.SelectedFolder,
            folderModel.FolderListSelectedItems.ToList<IObjectItemModel>(),
            PasteModel.SourceObjects,
            OperationCheckModel.ConvClipboradParam(Clipboard.GetDataObject()));
        if (folderListContextMenuStateModel.Cut.IsEnabled.Value)
        {
            folderModel.OperationActionModel.SetTarget(folderModel.FolderListSelectedItems.ToList<IObjectItemModel>());
            folderModel.OperationActionModel.CutAction();
        }
    }

    private void OnCtrlVKeyDownAction()
    {
        FolderListContextMenuStateModel folderListContextMenuStateModel =
            folderModel.OperationCheckModel.CheckStateFolderListMenu(
                folderModel.SelectedFolder,
                folderModel.FolderListSelectedItems.ToList<IObjectItemModel>(),
                PasteModel.SourceObjects,
                OperationCheckModel.ConvClipboradParam(Clipboard.GetDataObject()));
        // When the Paste entry is enabled, the paste target is the selected items if any exist;
        // with an empty selection it pastes into the current folder.
        if (folderListContextMenuStateModel.Paste.IsEnabled.Value)
        {
            if (folderModel.FolderListSelectedItems.Count > 0)
            {
                folderModel.OperationActionModel.SetTarget(folderModel.FolderListSelectedItems.ToList<IObjectItemModel>());
            }
            else
            {
                folderModel.OperationActionModel.SetTarget(folderModel.SelectedFolder);
            }
            folderModel.OperationActionModel.PasteAction();
        }
    }

    #endregion

    #region IEvent

    /// <summary>
    /// Switching view mode always resets scroll and sort to Name/Ascending, even with no folder
    /// selected. The list itself is refetched only when a folder is selected. OrderBy is set before
    /// SortBy, so the titles settle on ファイル△.
    /// </summary>
    private async void HandleOnClickFolderListHeaderIconModeButtonEvent(bool isIconMode)
    {
        IsVisibleIconMode.Value = isIconMode;
        IsVisibleListMode.Value = !isIconMode;
        //先頭にスクロール
        KickScroll = Scroll.ToTop;
        //ソートをリセット
        OrderBy = ThreeStateOrderBy.Ascending;
        SortBy = SortByType.Name;
        if (folderModel.SelectedFolder == null) return;
        //リロードにするためにキャンセルトークンを破棄
        folderModel.SelectedFolder.cts = null;
        //取得済みのフォルダアイテムをクリアしておく
        SelectedItems.Clear();
        if (folderModel.IsSearchResultDisplayed.Value)
        {
            // IsSearchProcessing is held for the search call and released when the using block
            // ends, after the await completes.
            using (new ScopedRefCountBool(folderModel.IsSearchProcessing))
            {
                folderModel.CurrentPage.Value = 1;
                await folderModel.SearchFolderItemListAction(true);
            }
        }
        else
        {
            await folderModel.GetFolderItemListActionAsync(folderModel.SelectedFolder,
            OrderBy, SortBy);
        }
    }

    /// <summary>
    /// Returns a Task instead of being async void, so the caller of the stored updateListFunc can
    /// await it. When the page is not 1, it only resets CurrentPage to 1 and does not call
    /// GetFolderItemListActionAsync itself.
    /// </summary>
    private async Task HandleSelectedFolderChangedEvent(IObjectItemModel target)
    {
        IsVisibleListMode.Value = folderModel.IsFolderListIconMode.Value ? false : true;
        IsVisibleIconMode.Value = folderModel.IsFolderListIconMode.Value ? true : false;
        //先頭にスクロール
        KickScroll = Scroll.ToTop;
        SelectedItems.Clear();
        if (folderModel.CurrentPage.Value != 1)
        {
            folderModel.CurrentPage.Value = 1;
        }
        else
        {
            await folderModel.GetFolderItemListActionAsync(target, OrderBy, SortBy);
        }
        // Re-enables the list controls after either branch, including the branch that only changes
        // the page.
        IsEnableControl.Value = true;
    }

    /// <summary>
    /// Sets the search-mode flag before the fetch, so the paging and sort handlers take the search
    /// path afterwards.
    /// </summary>
    private async void HandleSearchTextInputEvent(SearchTextInputEventModel searchTextInputEventModel)
    {
        folderModel.IsSearchResultDisplayed.Value = true;
        // The using declaration releases this IsSearchProcessing hold only when the method
        // returns, after the awaited search.
        using var _ = new ScopedRefCountBool(folderModel.IsSearchProcessing);

        folderModel.SearchedKeyword = searchTextInputEventModel.SearchedKeyword;
        folderModel.CurrentPage.Value = 1;
        KickScroll = Scroll.ToTop;
        await folderModel.SearchFolderItemListAction(searchTextInputEventModel.isDispMessage);
    }

    private async void HandleOnClickFolderListHeaderReloadButtonEvent(ReloadParam reloadInfo)
    {
        //先頭にスクロール
        KickScroll = Scroll.ToTop;
        await folderModel.ReloadAction(reloadInfo);
    }

    #endregion

    #region Action

    /// <summary>
    /// Builds the status bar text from the selection. Size -1 marks a selection that contains a
    /// folder, and in that case no size is shown. Example: two files of 100 and 250 give 2項目を選択
    /// サイズ: followed by GetSizeTextWithUnit(350); adding a folder gives 3項目を選択.
    /// </summary>
    private void HandleSelectedItemChangedAction()
    {
        if (SelectedItems.Count == 0)
        {
            folderModel.StatusText.Value = string.Empty;
        }
        else
        {
            long size = 0;
            string statusText;
            foreach (FolderListItemViewModel folderItem in SelectedItems)
            {
                if (folderItem.ObjectType == EnumObjectType.Folder)
                {
                    size = -1;
                    break;
                }
                size += folderItem.Size;
            }
            if (size == -1)
            {
                statusText = SelectedItems.Count.ToString() + "項目を選択";
            }
            else
            {
                statusText = SelectedItems.Count.ToString() + "項目を選択 " + "サイズ:" + SizeUnitUtil.GetSizeTextWithUnit(size);
            }
            folderModel.StatusText.Value = statusText;
        }
    }

    #endregion

    #region IEventHandle

    /// <summary>
    /// Sets the requested page, drops the token and calls folderModel.Cancel() before refetching.
    /// The fetch runs even when SelectedFolder is null; only the token reset is guarded.
    /// </summary>
    public async void HandleOnClickFolderListTopPageButtonEvent(int page)
    {
        folderModel.CurrentPage.Value = page;
        //先頭にスクロール
        KickScroll = Scroll.ToTop;
        if (folderModel.SelectedFolder != null)
        {
            folderModel.SelectedFolder.cts = null;
        }
        folderModel.Cancel();
        //現在のサーチワードを保持している場合、そのワードを使用して再検索する
        if (folderModel.IsSearchResultDisplayed.Value)
        {
            await folderModel.SearchFolderItemListAction(true);
        }
        else
        {
            await folderModel.GetFolderItemListActionAsync(folderModel.SelectedFolder, OrderBy, SortBy);
        }
    }

    #endregion

    #region Method
    public FolderListViewModel(IEventAggregator eventAggregator, IDialogService dialogService)
    {
        dispatcher = Dispatcher.CurrentDispatcher;
        this.eventAggregator = eventAggregator;
        // Field initializers such as disposables and the commands run before this body, so AddTo
        // and Subscribe here have live objects to use.
        folderModel = FolderModel.GetInstance(this.eventAggregator, InjectionModel, dialogService);
        CustomDropHandler = new(folderModel);
        IsVisibleListMode.Value = true;
        IsVisibleIconMode.Value = true;
        //初期設定で昇順
        OrderBy = ThreeStateOrderBy.Ascending;
        // The context menu view model is added to disposables, so Dispose releases it along with
        // the subscriptions.
        ContextMenuViewModel = new FolderListContextMenuViewModel(this.eventAggregator, dialogService).AddTo(disposables);
        Subscribe();
    }

    #endregion

    #region Subscribe

    /// <summary>
    /// データにバインディングしたイベントを購読
    /// </summary>
    private void Subscribe()
    {
        // Only double-clicks whose source element's DataContext is a FolderListItemViewModel get
        // through; those are marked Handled so the event stops bubbling.
        DoubleClickCommand
            .Select(e => new
            {
                EventArgs = e,
                ViewModel = (e?.Source as FrameworkElement)?.DataContext as FolderListItemViewModel
            })
            .Where(e => e.ViewModel != null)
            .Do(e => e.EventArgs.Handled = true)
            .Select(e => e.ViewModel)
            .Subscribe(e => DoubleClickAction(e))
            .AddTo(disposables);

        ClickHeaderSortCommand.Subscribe(e => ClickHeaderSortAction(e)).AddTo(disposables);

        // Keeps the status text in step with every change to the selected-items collection.
        SelectedItems.ToCollectionChanged().Subscribe(_ => HandleSelectedItemChangedAction()).AddTo(disposables);

        OnCtrlCKeyDownCommand.Subscribe(_ => OnCtrlCKeyDownAction()).AddTo(disposables);
        OnCtrlXKeyDownCommand.Subscribe(_ => OnCtrlXKeyDownAction()).AddTo(disposables);
        OnCtrlVKeyDownCommand.Subscribe(_ => OnCtrlVKeyDownAction()).AddTo(disposables);
        //アイコンモードボタンを押したとき
        eventAggregator.GetEvent<OnClickFolderListHeaderIconModeButtonEvent>().Subscribe(e => HandleOnClickFolderListHeaderIconModeButtonEvent(e)).AddTo(disposables);
        //検索バーから検索したとき
        eventAggregator.GetEvent<SearchTextInputEvent>().Subscribe(x => HandleSearchTextInputEvent(x)).AddTo(disposables);
        //選択ツリーが変更になった場合
        eventAggregator.GetEvent<SelectedFolderChangedEvent>().Subscribe(x => { x.updateListFunc = async () => { await HandleSelectedFolderChangedEvent(x.selectedFolder); }; }).AddTo(disposables);
        //リロードボタンを押下
        eventAggregator.GetEvent<OnClickFolderListHeaderReloadButtonEvent>().Subscribe(x => HandleOnClickFolderListHeaderReloadButtonEvent(x)).AddTo(disposables);

        //ページボタンを押下
        eventAggregator.GetEvent<OnClickFolderListPageButtonEvent>().Subscribe(x => HandleOnClickFolderListTopPageButtonEvent(x)).AddTo(disposables);
    }

    #endregion

    #region utils

    /// <summary>
    /// The arrow shows only on the column that is the active sort key; △ means Ascending, and any
    /// other OrderBy value shows ▽.
    /// </summary>
    private string MakeTextTilte()
    {
        if (SortBy == SortByType.Name)
        {
            return "ファイル" + (OrderBy == ThreeStateOrderBy.Ascending ? "△" : "▽");
        }
        else
        {
            return "ファイル";
        }
    }

    /// <summary>
    /// Mirror of MakeTextTilte for the save-time column, keyed on SortByType.SaveTime.
    /// </summary>
    private string MakeSaveTimeTitle()
    {
        if (SortBy == SortByType.SaveTime)
        {
            return "最終保存日時" + (OrderBy == ThreeStateOrderBy.Ascending ? "△" : "▽");
        }
        else
        {
            return "最終保存日時";
        }
    }

    #endregion

    #region Dispose
    /// <summary>
    /// Subscribeで登録したデータ購読を格納するコレクション
    /// </summary>
    private CompositeDisposable disposables = new CompositeDisposable();

    public ReactiveCommand ClickHeaderSortCommand { get; } = new ReactiveCommand();
    public ReactiveCommand OnCtrlCKeyDownCommand { get; } = new ReactiveCommand();
    public ReactiveCommand OnCtrlXKeyDownCommand { get; } = new ReactiveCommand();
    public ReactiveCommand OnCtrlVKeyDownCommand { get; } = new ReactiveCommand();
    public ReactiveCommand OnLoadedCommand { get; } = new ReactiveCommand();
    public ReactiveProperty<MouseButtonEventArgs> DoubleClickCommand { get; } = new ReactiveProperty<MouseButtonEventArgs>();
    private bool disposedValue = false;

    /// <summary>
    /// disposedValue makes repeated Dispose calls no-ops, and the managed subscriptions are
    /// released only when disposing is true.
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

    public void Dispose()
    {
        Dispose(disposing: true);
        GC.SuppressFinalize(this);
    }
    #endregion

    public void OnNavigatedTo(NavigationContext navigationContext)
    {
    }

    /// <summary>
    /// Returning true makes Prism reuse this existing instance for any navigation to its view
    /// instead of creating a new one.
    /// </summary>
    public bool IsNavigationTarget(NavigationContext navigationContext)
    {
        return true;
    }

    public void OnNavigatedFrom(NavigationContext navigationContext)
    {
    }
}
