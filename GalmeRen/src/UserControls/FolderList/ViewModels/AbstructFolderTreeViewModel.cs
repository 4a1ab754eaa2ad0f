/*
 * Abstract base view model for a cloud-storage folder tree. Subclasses supply the storage type,
 * the root folder id, the root virtual-folder type and the collection behind TreeItems. The
 * constructor gets a FolderModel from FolderModel.GetInstance, then builds the drop handler, the
 * context-menu view model and the nested FolderSelectionManager around it, and calls Subscribe
 * last. View events arrive as ReactiveCommands: mouse and selection events go to
 * FolderSelectionManager, while Ctrl+C/X/V first re-check menu state through OperationCheckModel
 * and then run the matching OperationActionModel action. The tree collection and every
 * subscription are added to one CompositeDisposable, which Dispose releases.
 */
using StgV8 = GalmeRen.Core.Commanders;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using System;
using System.Reactive.Disposables;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Unity;

using Prism.Mvvm;
using Prism.Regions;
using Prism.Events;
using Prism.Services.Dialogs;
using GalmeRen.UserControls.FolderList.Models;
using System.Runtime.CompilerServices;
using System.Windows.Controls;
using System.Collections.Generic;
using GongSolutions.Wpf.DragDrop;
using System.Threading.Tasks;
using GalmeRen.API.Models;
using GalmeRen.Core.Const;

namespace GalmeRen.UserControls.FolderList.ViewModels
{
    /// <summary>
    /// クラウドストレージフォルダツリー表示ViewModelクラス
    /// </summary>
    public abstract class AbstructFolderTreeViewModel : BindableBase, IDisposable, INavigationAware
    {
        /// <summary>
        /// Unity fills these through property injection because of the Dependency attribute; the
        /// null! initializer only satisfies nullable analysis.
        /// </summary>
        [Unity.Dependency]
        public IRegionManager RegionManager { get; set; } = null!;

        [Unity.Dependency]
        public IDialogService DialogService { get; set; } = null!;

        [Unity.Dependency]
        public CommonInjectionModel InjectionModel { get; set; } = null!;

        /// <summary>
        /// Assigned once in the constructor and passed on to CustomDropHandler and
        /// FolderSelectionManager, so all three work on the same model.
        /// </summary>
        protected FolderModel folderModel = null!;
        /// <summary>
        /// Captured from whichever thread runs the constructor.
        /// </summary>
        protected Dispatcher dispatcher;
        /// <summary>
        /// Kept for use by subclasses; this class only passes it on during construction.
        /// </summary>
        protected IEventAggregator eventAggregator;

        /// <summary>
        /// ストレージ種別を取得する
        /// </summary>
        protected abstract StgV8.StrageType GetStorageType();

        /// <summary>
        /// ルートフォルダの仮想フォルダ種別を取得する
        /// </summary>
        protected abstract VirtualFolderType GetRootVirtualFolderType();

        /// <summary>
        /// ルートフォルダのIDを取得する
        /// </summary>
        protected abstract string GetRootFolderId();

        /// <summary>
        /// 対象のツリー要素を取得する
        /// </summary>
        protected abstract ReactiveCollection<FolderTreeItemViewModel> GetTargetTreeItems();

        /// <summary>
        /// 対象のツリー要素を設定する
        /// </summary>
        protected abstract void SetTargetTreeItems(ReactiveCollection<FolderTreeItemViewModel> target);

        #region プロパティ 
        /// <summary>
        /// [プロパティ] フォルダツリー部分が操作可能な状態かどうかのフラグ
        /// </summary>
        public ReactivePropertySlim<bool> IsEnableControl
        {
            // The bindable flag lives in folderModel, so this property only exposes the model's
            // ReactivePropertySlim instance.
            get => folderModel.IsEnableControlFolderTree;
            set
            {
                // Compares the property objects by reference, not their bool values, so
                // PropertyChanged is raised only when a different ReactivePropertySlim is
                // assigned.
                if (folderModel.IsEnableControlFolderTree == value) return;
                folderModel.IsEnableControlFolderTree = value;
                RaisePropertyChanged();
            }
        }
        /// <summary>
        /// [プロパティ] フォルダツリー コンテキストメニュー ViewModel
        /// </summary>
        public FolderTreeContextMenuViewModel ContextMenuViewModel { get; set; }

        /// <summary>
        /// [プロパティ] D&D時の処理ハンドラ
        /// </summary>
        public CustomDropHandler CustomDropHandler { get; set; } = null!;

        /// <summary>
        /// Created in the constructor. Besides tracking selection, it is a DefaultDragHandler, so
        /// drag callbacks from the tree also reach it.
        /// </summary>
        public FolderSelectionManager NodeSelectionManager { get; private set; }

        /// <summary>
        /// [プロパティ] フォルダ選択変更時のReactiveCommand
        /// </summary>
        public ReactiveCommand<RoutedPropertyChangedEventArgs<object>> SelectedFolderChangedCommand { get; }
                            = new ReactiveCommand<RoutedPropertyChangedEventArgs<object>>();
        /// <summary>
        /// [プロパティ] マウス左ボタンアップ時のReactiveCommand
        /// </summary>
        public ReactiveCommand<MouseButtonEventArgs> OnMouseLeftButtonUpCommand { get; }
                            = new ReactiveCommand<MouseButtonEventArgs>();
        /// <summary>
        /// [プロパティ] マウス左ボタンダウン時のReactiveCommand
        /// </summary>
        public ReactiveCommand<MouseButtonEventArgs> OnMouseLeftButtonDownCommand { get; }
                            = new ReactiveCommand<MouseButtonEventArgs>();
        /// <summary>
        /// [プロパティ] ダブルクリック時のReactiveCommand
        /// </summary>
        public ReactiveCommand<MouseButtonEventArgs> DoubleClickCommand { get; }
                            = new ReactiveCommand<MouseButtonEventArgs>();
        /// <summary>
        /// [プロパティ] 右クリック時のReactiveCommand
        /// </summary>
        public ReactiveCommand<MouseButtonEventArgs> RightButtonClickCommand { get; }
                            = new ReactiveCommand<MouseButtonEventArgs>();
        /// <summary>
        /// [プロパティ] Ctrl + Cキー押下時のReactiveCommand
        /// </summary>
        public ReactiveCommand OnCtrlCKeyDownCommand { get; }
                            = new ReactiveCommand();
        /// <summary>
        /// [プロパティ] Ctrl + Xキー押下時のReactiveCommand
        /// </summary>
        public ReactiveCommand OnCtrlXKeyDownCommand { get; }
                            = new ReactiveCommand();
        /// <summary>
        /// [プロパティ] Ctrl + Vキー押下時のReactiveCommand
        /// </summary>
        public ReactiveCommand OnCtrlVKeyDownCommand { get; }
                            = new ReactiveCommand();
        #endregion

        #region コマンドハンドラ定義

        /// <summary>
        /// Takes the folder from the DataContext of the clicked element. A click outside a tree
        /// item yields null, and that null is still stored as the next context-menu target.
        /// </summary>
        private void OnRightButtonClickAction(MouseButtonEventArgs e)
        {
            // 右クリックイベントからフォルダを取得
            var folder = (e?.Source as FrameworkElement)?.DataContext as FolderTreeItemViewModel;

            // コンテキストメニュー制御用ViewModelに対象フォルダ情報をセットする
            this.ContextMenuViewModel.NextContextMenuTarget = folder;
        }

        /// <summary>
        /// Computes context-menu availability from the parent, the selected node,
        /// PasteModel.SourceObjects and the current clipboard, so the shortcut follows the same
        /// enablement as the menu's Copy item.
        /// </summary>
        private void OnCtrlCKeyDownAction()
        {
            // SelectedFolder is set only by UpdateFolderTreeNode for non-root folders, so before
            // such a selection the shortcut does nothing.
            var selectedFolderViewModel = NodeSelectionManager.SelectedFolder;
            if (selectedFolderViewModel == null) return;

            var folderContextMenuModel = this.folderModel.OperationCheckModel.CheckStateFolderTreeMenu(
                                            selectedFolderViewModel.Parent, 
                                            selectedFolderViewModel, 
                                            PasteModel.SourceObjects, 
                                            OperationCheckModel.ConvClipboradParam(Clipboard.GetDataObject()));

            if (folderContextMenuModel.Copy.IsEnabled.Value)
            {
                // SetTarget has to run before CopyAction, which acts on the targets set here; the
                // target is a one-element list holding the selected node.
                this.folderModel.OperationActionModel.SetTarget(
                    new List<InterFace.IObjectItemModel>() {
                        selectedFolderViewModel
                    });
                this.folderModel.OperationActionModel.CopyAction();
            }
        }

        /// <summary>
        /// Same flow as the Ctrl+C handler, but it uses the Cut menu state and calls CutAction.
        /// </summary>
        private void OnCtrlXKeyDownAction()
        {
            var selectedFolderViewModel = NodeSelectionManager.SelectedFolder;
            if (selectedFolderViewModel == null) return;

            var folderContextMenuModel = this.folderModel.OperationCheckModel.CheckStateFolderTreeMenu(
                                            selectedFolderViewModel.Parent,
                                            selectedFolderViewModel,
                                            PasteModel.SourceObjects,
                                            OperationCheckModel.ConvClipboradParam(Clipboard.GetDataObject()));

            if (folderContextMenuModel.Cut.IsEnabled.Value)
            {
                this.folderModel.OperationActionModel.SetTarget(
                    new List<InterFace.IObjectItemModel>() {
                        selectedFolderViewModel
                    });
                this.folderModel.OperationActionModel.CutAction();
            }
        }
        /// <summary>
        /// Enablement is checked against the node held by the selection manager, but the paste
        /// destination passed to SetTarget is folderModel.SelectedFolder.
        /// </summary>
        private void OnCtrlVKeyDownAction()
        {
            var selectedFolderViewModel = NodeSelectionManager.SelectedFolder;
            if (selectedFolderViewModel == null) return;

            var folderContextMenuModel = this.folderModel.OperationCheckModel.CheckStateFolderTreeMenu(
                                            selectedFolderViewModel.Parent,
                                            selectedFolderViewModel,
                                            PasteModel.SourceObjects,
                                            OperationCheckModel.ConvClipboradParam(Clipboard.GetDataObject()));

            if (folderContextMenuModel.Paste.IsEnabled.Value)
            {
                // クリップボードに格納されているフォルダをペースト処理
                this.folderModel.OperationActionModel.SetTarget(folderModel.SelectedFolder);
                this.folderModel.OperationActionModel.PasteAction();
            }
        }
        #endregion
        
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="eventAggregator"></param>
        /// <param name="dialogService"></param>
        protected AbstructFolderTreeViewModel(IEventAggregator eventAggregator, IDialogService dialogService)
        {
            this.eventAggregator = eventAggregator;
            // Dispatcher.CurrentDispatcher returns the dispatcher of the thread running this
            // constructor, creating one if needed.
            this.dispatcher = Dispatcher.CurrentDispatcher;

            //フォルダ追加や移動、検索などのモデルを生成する。
            #region folderModelは他多数のモデルで使用している。これのインスタンスを生成したタイミングで他モデルも生成する
            folderModel = FolderModel.GetInstance(eventAggregator, InjectionModel, dialogService);
            #endregion

            // folderModel must exist before this point because the drop handler and selection
            // manager are built on it. The disposables field initializer has already run, so the
            // AddTo calls below are valid, and Subscribe comes after NodeSelectionManager is
            // assigned.
            CustomDropHandler = new CustomDropHandler(folderModel);

            // ViewModel用プロパティの初期化
            SetTargetTreeItems(new ReactiveCollection<FolderTreeItemViewModel>().AddTo(disposables));

            // コンテキストメニュー制御用ViewModelを生成（コンテキストメニュー初期化時に一緒に初期化する）
            ContextMenuViewModel = new FolderTreeContextMenuViewModel(eventAggregator, dialogService, GetStorageType());

            // フォルダ選択状態管理用ViewModelを生成
            NodeSelectionManager = new FolderSelectionManager(this, folderModel, disposables);

            // イベントハンドラの設定
            Subscribe();
        }

        /// <summary>
        /// イベントハンドラの設定
        /// </summary>
        protected virtual void Subscribe()
        {
            // The four mouse and selection commands only forward to NodeSelectionManager. Each
            // subscription joins disposables so Dispose detaches it. Because Subscribe is virtual
            // and called from the base constructor, an override runs before the derived
            // constructor's body.
            this.OnMouseLeftButtonUpCommand.WithSubscribe(e => NodeSelectionManager.OnMouseLeftButtonUpAction(e))
                .AddTo(this.disposables);

            this.OnMouseLeftButtonDownCommand.WithSubscribe(e => NodeSelectionManager.OnMouseLeftButtonDownAction(e))
                .AddTo(this.disposables);

            this.SelectedFolderChangedCommand.WithSubscribe(e => NodeSelectionManager.OnSelectedFolderChangedAction(e))
                .AddTo(this.disposables);

            this.DoubleClickCommand.WithSubscribe(e => NodeSelectionManager.OnDoubleClickAction(e))
                .AddTo(this.disposables);

            //フォルダツリー右クリック時は、各種制御用フォルダの取得処理を実行
            this.RightButtonClickCommand.WithSubscribe(e => OnRightButtonClickAction(e))
                .AddTo(this.disposables);

            // Parameterless commands; the emitted value is ignored, and each press re-reads the
            // current selection and clipboard.
            OnCtrlCKeyDownCommand.Subscribe(_ => OnCtrlCKeyDownAction())
                .AddTo(this.disposables);

            OnCtrlXKeyDownCommand.Subscribe(_ => OnCtrlXKeyDownAction())
                .AddTo(this.disposables);

            OnCtrlVKeyDownCommand.Subscribe(_ => OnCtrlVKeyDownAction())
                .AddTo(this.disposables);
        }

        /// <summary>
        /// Storage is delegated to the subclass through GetTargetTreeItems and SetTargetTreeItems.
        /// The setter raises PropertyChanged only when a different collection reference is
        /// assigned.
        /// </summary>
        public ReactiveCollection<FolderTreeItemViewModel> TreeItems
        {
            get
            {
                return GetTargetTreeItems();
            }
            set
            {
                if (GetTargetTreeItems() == value) return;
                SetTargetTreeItems(value);
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Returns the ObjectId of the first child of the first top-level item, or null when the
        /// tree is empty or that item has no children. For example, TreeItems
        /// [Root{Children:[A,B]}] gives A's ObjectId.
        /// </summary>
        protected string? GetFocusFolderId()
        {
            // The null-conditional Count makes a null collection compare false, so it falls
            // through to return null.
            if (GetTargetTreeItems()?.Count > 0 && GetTargetTreeItems()[0].Children.Count > 0)
            {
                return GetTargetTreeItems()[0].Children[0].ObjectId;
            }
            return null;
        }

        #region IDisposable Support
        /// <summary>
        /// Owns the tree collection, every command subscription, and FolderSelectionManager's
        /// FolderToShowAndSelect and its subscription.
        /// </summary>
        protected readonly CompositeDisposable disposables = new CompositeDisposable();

        private bool disposedValue = false;

        /// <summary>
        /// disposedValue makes repeated calls no-ops. Only the disposing path releases the
        /// CompositeDisposable.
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
            // このコードを変更しないでください。クリーンアップ コードを上の Dispose(bool disposing) に記述します。
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion

        #region INavigationAware
        public void OnNavigatedTo(NavigationContext navigationContext)
        {

        }
        /// <summary>
        /// Returning true lets Prism reuse this instance for every navigation request to the
        /// region; both navigation callbacks are empty.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }
        public void OnNavigatedFrom(NavigationContext navigationContext)
        {

        }
        #endregion

        /// <summary>
        /// フォルダ選択管理クラス
        /// </summary>
        /// <remarks>
        /// View上のフォルダ選択や展開処理についてはこのクラスに記述する
        /// </remarks>
        public class FolderSelectionManager : DefaultDragHandler
        {
            /// <summary>
            /// Set only in UpdateFolderTreeNode for non-root targets; the Ctrl+C/X/V handlers read
            /// it.
            /// </summary>
            public FolderTreeItemViewModel? SelectedFolder { get; private set; }
            /// <summary>
            /// A one-shot request to reveal and select a folder; assigning a folder triggers the
            /// subscription below.
            /// </summary>
            public ReactivePropertySlim<FolderTreeItemViewModel> FolderToShowAndSelect { get; set; }

            /// <summary>
            /// The folder under the last left-button press, read again on button release.
            /// </summary>
            private FolderTreeItemViewModel? clickedtFolder;
            /// <summary>
            /// Init is idle, LButtonDown is a press on a tree item, and Dropped marks a drag that
            /// ended in a drop. This state decides whether a selection change loads the folder.
            /// </summary>
            private enum MouseState
            {
                Init = 0,
                LButtonDown = 1,
                Dropped = 2
            }
            private MouseState mouseState;

            private readonly AbstructFolderTreeViewModel viewModel;
            private readonly FolderModel folderModel;

            public FolderSelectionManager(AbstructFolderTreeViewModel viewModel, FolderModel folderModel, CompositeDisposable disposables)
            {
                this.viewModel = viewModel;
                this.folderModel = folderModel;
                SelectedFolder = null;
                clickedtFolder = null;
                // With RaiseLatestValueOnSubscribe, the initial null reaches the subscriber at
                // once and the null check ignores it. DistinctUntilChanged is why the value must
                // be cleared after each request.
                FolderToShowAndSelect = new ReactivePropertySlim<FolderTreeItemViewModel>(null, ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe).AddTo(disposables);
                // 表示・選択の要求を受けて親を展開し、対象を選択状態にする（TreeView の SelectedItemChanged がビューモデルへ届く）。
                // 要求は一度で消費する（同じフォルダーへの次の要求も届くように）
                FolderToShowAndSelect.Subscribe(folder =>
                {
                    if (folder == null) return;
                    // Walks up the Parent chain expanding every ancestor. For folder C under B
                    // under A, B and A are expanded before C is selected.
                    for (var parent = folder.Parent; parent != null; parent = parent.Parent) parent.IsExpanded.Value = true;
                    folder.IsSelected.Value = true;
                    // This assignment re-enters the subscriber with null, which returns
                    // immediately.
                    FolderToShowAndSelect.Value = null;
                }).AddTo(disposables);
                _ = ChangeMouseState(MouseState.Init);
            }

            /// <summary>
            /// Swaps in the new state and returns the previous one, so callers can test and reset
            /// in one step.
            /// </summary>
            private MouseState ChangeMouseState(MouseState nextState)
            {
                MouseState currentState = mouseState;
                mouseState = nextState;

                return currentState;
            }

            /// <summary>
            /// Enters LButtonDown only when the pressed element's DataContext is a tree item;
            /// otherwise it returns to Init.
            /// </summary>
            public void OnMouseLeftButtonDownAction(MouseButtonEventArgs e)
            {
                clickedtFolder = ((FrameworkElement)e.Source).DataContext as FolderTreeItemViewModel;
                var nextState = MouseState.LButtonDown;
                if (clickedtFolder == null)
                {
                    nextState = MouseState.Init;
                }
                _ = ChangeMouseState(nextState);
            }

            /// <summary>
            /// async void handler for the tree's selection change. It loads a folder only when the
            /// mouse is idle, for example keyboard or programmatic selection; clicks are loaded on
            /// button release instead.
            /// </summary>
            public async void OnSelectedFolderChangedAction(RoutedPropertyChangedEventArgs<object> e)
            {
                // 選択中の要素が無かったらクリア
                var target = (FolderTreeItemViewModel)e.NewValue;
                if (target == null) return;

                // セキュリティ対象のフォルダに特例で追加したルートフォルダの場合は
                // ルートフォルダ用の処理を走らせない
                if (target.ObjectId == "SecurityRootFolderID")
                {
                    return;
                }

                // 状態更新しない場合は処理完了しているためフラグをOffにして処理終了
                bool preventReload = target.PreventReload;
                // The flag is cleared before it is tested, so it suppresses exactly one selection
                // change.
                target.PreventReload = false;
                if (preventReload)
                {
                    return;
                }

                // 左ボタン押下とドラッグ移動以外のアクションの場合はそのまま終了
                // 新規フォルダ追加時にSelectedを変更した場合は早期リターンする
                if (mouseState != MouseState.Init)
                {
                    // While the button is held or just after a drop, loading is left to
                    // OnMouseLeftButtonUpAction or DragDropOperationFinished, which reset the
                    // state to Init.
                    return;
                }

                // 選択状態が変わっていなければスキップ
                if (target == e.OldValue)
                {
                    // Compares references, so reselecting the same item does not reload it.
                    return;
                }

                // フォルダツリーへの各種フォルダ表示処理
                await UpdateFolderTreeNode(target);
            }

            /// <summary>
            /// Resets to Init and loads only if the previous state was LButtonDown. Pressing on
            /// folder A then releasing loads A with a history entry; pressing on empty space leaves
            /// Init, so release does nothing.
            /// </summary>
            public async void OnMouseLeftButtonUpAction(MouseButtonEventArgs e)
            {
                var target = clickedtFolder;
                var lastState = ChangeMouseState(MouseState.Init);
                if (lastState == MouseState.LButtonDown)
                {
                    target.IsAddHistory = true;
                    // フォルダツリーへの各種フォルダ表示処理
                    await UpdateFolderTreeNode(target);
                }
            }

            /// <summary>
            /// フォルドロップ時の処理
            /// </summary>
            /// <param name="dropInfo"></param>
            public override void Dropped(IDropInfo dropInfo)
            {
                // Marks the drop so DragDropOperationFinished skips loading the dragged folder.
                _ = ChangeMouseState(MouseState.Dropped);

                base.Dropped(dropInfo);
            }

            /// <summary>
            /// フォルダ移動後の処理
            /// </summary>
            /// <param name="operationResult"></param>
            /// <param name="dragInfo"></param>
            public override async void DragDropOperationFinished(DragDropEffects operationResult, IDragInfo dragInfo)
            {
                // When a drag ends without a drop, the state is not Dropped and the dragged folder
                // is loaded as if clicked. The base call sits in finally so the library's drag
                // completion runs even if loading throws.
                var target = dragInfo.Data as FolderTreeItemViewModel;
                var last = ChangeMouseState(MouseState.Init);
                try
                {
                    if (last != MouseState.Dropped)
                    {
                        target.IsAddHistory = true;
                        // フォルダツリーへの各種フォルダ表示処理
                        await UpdateFolderTreeNode(target);
                    }
                }
                finally
                {
                    base.DragDropOperationFinished(operationResult, dragInfo);
                }
            }

            /// <summary>
            /// A target of the root virtual-folder type is not loaded. Selection goes back to
            /// SelectedFolder, or, if there is none, to the GetFocusFolderId folder when
            /// FolderModel.ObjectIdTreeItems holds it. Any other target becomes SelectedFolder and
            /// is loaded.
            /// </summary>
            private async Task UpdateFolderTreeNode(FolderTreeItemViewModel target)
            {
                if (target == null)
                {
                    return;
                }

                // ストレージによって異なって差があるのでストレージアクセス用に記述
                if (target.VirtualFolderType == viewModel.GetRootVirtualFolderType())
                {
                    var backToFolder = SelectedFolder;
                    if (backToFolder == null && viewModel.GetFocusFolderId() != null && FolderModel.ObjectIdTreeItems.ContainsKey(viewModel.GetFocusFolderId()))
                    {
                        backToFolder = FolderModel.ObjectIdTreeItems[viewModel.GetFocusFolderId()];
                    }
                    if (backToFolder != null)
                    {
                        // With IsAddHistory false, if the reselection reaches
                        // SelectionChangeFolderTree it adds no history entry; that method then
                        // sets the flag back to true.
                        backToFolder.IsAddHistory = false;
                        FolderModel.SelectTreeItem(backToFolder, false);
                    }
                    return;
                }

                // Set before the await, so the Ctrl shortcuts already act on this folder while its
                // contents load.
                SelectedFolder = target;

                await SelectionChangeFolderTree(target);
            }

            /// <summary>
            /// SelectedChangeフォルダツリー側表示履歴並びに、選択のイベント等をその他のビジネスロジック
            /// に通知する。
            /// </summary>
            /// <param name="target">選択されたフォルダのビューモデル</param>
            private async Task SelectionChangeFolderTree(FolderTreeItemViewModel target)
            {

                // Clears both search flags so the folder view leaves any search-result display.
                folderModel.IsSearchResultDisplayed.Value = false;
                folderModel.IsSearchingSyncFolder.Value = false;

                #region 画面遷移

                // History is recorded only when IsAddHistory is true. The flag is then reset to
                // true, so a caller that sets it false skips history for just one selection.
                if (target.IsAddHistory) { folderModel.HistorieModel.Enqueue(target); }
                target.IsAddHistory = true;

                #endregion

                // Shows the loading icon and expands the node while SelectFolderTreeAction fetches
                // the folder's contents.
                target.SetIconImage(ObjectImageManager.Instance.LoadingBitmp, folderModel.IsFolderListIconMode.Value);
                target.IsExpanded.Value = true;

                // フォルダ要素を取得
                await folderModel.SelectFolderTreeAction(target);
            }

            /// <summary>
            /// Double-click only expands a folder whose InAcquisition is true; any other
            /// double-click does nothing here.
            /// </summary>
            public void OnDoubleClickAction(MouseButtonEventArgs e)
            {
                // ダブルクリックイベントからフォルダを取得
                var folder = (e?.Source as FrameworkElement)?.DataContext as FolderTreeItemViewModel;
                if (folder != null && folder.InAcquisition)
                {
                    folder.IsExpanded.Value = true;
                }
            }
        }
    }
}
