/*
 * Drives the folder list's right-click menu: opening it decides whether the menu gets any width
 * and recomputes which entries apply, and each menu command hands a target to the folder model's
 * operation handler. The constructor takes the shared injection model from the main window's view
 * model, fetches the FolderModel with it, seeds MenuState and only then wires every command to its
 * action method. Nearly every action first calls SetTarget with a new list copied from the live
 * selection, then invokes the matching operation, so the target reflects the selection at click
 * time. Paste falls back to the selected folder when nothing is selected, and folder creation
 * always targets that folder. Command subscriptions and MenuState share one CompositeDisposable
 * that Dispose releases.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Disposables;
using GalmeRen.API.Models;
using GalmeRen.UserControls.FolderList.InterFace;
using GalmeRen.UserControls.FolderList.Models;
using GalmeRen.ViewModels;
using Prism.Events;
using Prism.Mvvm;
using Prism.Services.Dialogs;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using Unity;

namespace GalmeRen.UserControls.FolderList.ViewModels {
    /// <summary>
    /// フォルダ一覧のコンテキストメニューViewModel
    /// </summary>
    public class FolderListContextMenuViewModel : BindableBase, IDisposable {
        #region プロパティ

        /// <summary>
        /// 購読解除用コレクション
        /// </summary>
        private CompositeDisposable disposables = [];

        #region コマンドパラメータ

        /// <summary>
        /// コンテキストメニュー表示で使うパラメータモデル
        /// </summary>
        public ReactivePropertySlim<FolderListContextMenuStateModel> MenuState { get; set; }
            = new ReactivePropertySlim<FolderListContextMenuStateModel>(null);
         
        /// <summary>
        /// プロパティ表示Window管理リスト
        /// IObjectItemModel.ObjectIdで管理する
        /// </summary>
        public Dictionary<string, System.Windows.Window> PropertyWindowList { get; set; } = new Dictionary<string, System.Windows.Window>();

        /// <summary>
        /// プレビュー表示Window管理リスト
        /// IObjectItemModel.ObjectIdで管理する
        /// </summary>
        public Dictionary<string, System.Windows.Window> PreviewWindowList { get; set; } = new Dictionary<string, System.Windows.Window>(10);

        #endregion コマンドパラメータ

        #region コマンド

        /// <summary>
        /// コンテキストメニューのCommand要素
        /// </summary>
        public ReactiveCommand OpenContextMenuCommand { get; } = new();
        /// <summary>
        /// Like OpenContextMenuCommand, each of these commands is wired in Subscribe to the Action
        /// method of the same stem, and the command parameter is ignored.
        /// </summary>
        public ReactiveCommand ShowPreviewCommand { get; } = new();
        public ReactiveCommand DeleteCommand { get; } = new();
        public ReactiveCommand RestoreCommand { get; } = new();
        public ReactiveCommand ShowPropertyCommand { get; private set; } = new();
        public ReactiveCommand CopyCommand { get; } = new();
        public ReactiveCommand CreateFolderCommand { get; } = new();
        public ReactiveCommand CutCommand { get; } = new();
        public ReactiveCommand DownloadCommand { get; } = new();
        public ReactiveCommand GenerationDownloadCommand { get; } = new();
        public ReactiveCommand ChangeNameCommand { get; } = new();
        public ReactiveCommand PasteCommand { get; } = new();
        public ReactiveCommand SyncFolderDeleteCommand { get; } = new();
        public ReactiveCommand SyncFolderNewCreateCommand { get; } = new();
        public ReactiveCommand SyncFolderSettingChangeCommand { get; } = new();
        public ReactiveCommand SyncFolderShowDetailCommand { get; } = new();
        #endregion コマンド

        #region バインド用プロパティ

        /// <summary>
        /// コンテキストメニュー表示メニューWidth反映用
        /// </summary>
        public ReactivePropertySlim<int> Width { get; set; } = new(0);

        #endregion バインド用プロパティ

        #region 他クラスプロパティ

        /// <summary>
        /// Source of all state the menu reads (selection, selected folder, search flags) and of the
        /// OperationActionModel and OperationCheckModel that every action and the menu refresh go
        /// through.
        /// </summary>
        private FolderModel folderModel;
        /// <summary>
        /// Used only in the constructor, to hand to FolderModel.GetInstance.
        /// </summary>
        private IEventAggregator eventAggregator;

        /// <summary>
        /// 共通インジェクションモデル
        /// </summary>
        [Dependency]
        public CommonInjectionModel InjectionModel { get; set; }

        #endregion 他クラスプロパティ

        #endregion プロパティ

        #region private変数

        /// <summary>
        /// Disposeを呼ばれたか判定
        /// </summary>
        private bool disposedValue = false;

        #endregion private変数

        #region メソッド

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public FolderListContextMenuViewModel(IEventAggregator eventAggregator, IDialogService dialogService) {
            this.eventAggregator = eventAggregator;
            // Requires the application's main window to exist with a MainWindowViewModel as its
            // DataContext before this view model is built; otherwise the `as` cast yields null and
            // the next line throws a NullReferenceException.
            var mainWindowVM = System.Windows.Application.Current.MainWindow.DataContext as MainWindowViewModel;
            InjectionModel = mainWindowVM.InjectionModel;
            // Every command action depends on this model, so it has to be set before Subscribe
            // runs.
            this.folderModel = Models.FolderModel.GetInstance(this.eventAggregator, InjectionModel, dialogService);
            // Replaces the null-valued initial property with one holding a fresh state model,
            // registered for disposal with the subscriptions.
            this.MenuState = new ReactivePropertySlim<FolderListContextMenuStateModel>(new FolderListContextMenuStateModel()).AddTo(disposables);
            this.Subscribe();
        }

        #region 購読

        private void Subscribe() {
            // Each subscription goes into disposables, so a single Dispose call detaches all
            // sixteen handlers.
            this.OpenContextMenuCommand.Subscribe(e => this.OpenContextMenuAction()).AddTo(this.disposables);
            this.ChangeNameCommand.Subscribe(_ => this.ChangeNameAction()).AddTo(this.disposables);
            this.PasteCommand.Subscribe(_ => this.PasteAction()).AddTo(this.disposables);
            this.RestoreCommand.Subscribe(_ => this.RestoreAction()).AddTo(this.disposables);
            this.ShowPreviewCommand.Subscribe(_ => this.ShowPreviewAction()).AddTo(this.disposables);
            this.ShowPropertyCommand.Subscribe(_ => this.ShowPropertyAction()).AddTo(this.disposables);
            this.SyncFolderDeleteCommand.Subscribe(_ => this.SyncFolderDeleteAction()).AddTo(this.disposables);
            this.SyncFolderNewCreateCommand.Subscribe(_ => this.SyncFolderNewCreateAction()).AddTo(this.disposables);
            this.SyncFolderSettingChangeCommand.Subscribe(_ => this.SyncFolderSettingChangeAction()).AddTo(this.disposables);
            this.SyncFolderShowDetailCommand.Subscribe(_ => this.SyncFolderShowDetailAction()).AddTo(this.disposables);
            this.CopyCommand.Subscribe(_ => this.CopyAction()).AddTo(this.disposables);
            this.CreateFolderCommand.Subscribe(_ => this.CreateFolderAction()).AddTo(this.disposables);
            this.CutCommand.Subscribe(_ => this.CutAction()).AddTo(this.disposables);
            this.DeleteCommand.Subscribe(_ => this.DeleteAction()).AddTo(this.disposables);
            this.DownloadCommand.Subscribe(_ => this.DownloadAction()).AddTo(this.disposables);
            this.GenerationDownloadCommand.Subscribe(_ => this.GenerationDownloadAction()).AddTo(this.disposables);
        }

        #endregion 購読

        #region コマンドアクション

        /// <summary>
        /// コンテキストメニューオープン
        /// </summary>
        private void OpenContextMenuAction() {
            // The menu is suppressed only while a sync-folder search, a search result or a running
            // search is active and nothing is selected; for example, search results shown with 0
            // items selected gives width 0, while the same state with 2 items selected, or no
            // search with 0 selected, falls through to width 200.
            if ((this.folderModel.IsSearchingSyncFolder.Value || this.folderModel.IsSearchResultDisplayed.Value || this.folderModel.IsSearchProcessing.Value) && !(this.folderModel.FolderListSelectedItems.Count > 0)) {
                Width.Value = 0;
                // Returning here skips SetTarget and RefreshMenuItem, so MenuState keeps whatever
                // it held from the previous opening.
                return;
            } else {
                this.Width.Value = 200;
                // The target set here is overwritten by each command action below, which calls
                // SetTarget again before acting.
                this.folderModel.OperationActionModel.SetTarget(this.folderModel.FolderListSelectedItems.ToList<IObjectItemModel>());
                // Must run after SetTarget so the enabled-state check sees the current selection
                // and clipboard.
                this.RefreshMenuItem();
            }
        }

        /// <summary>
        /// プロパティ表示
        /// </summary>
        private void ShowPropertyAction() {
            // ToList copies the selection into a new list, so later selection changes in the list
            // do not alter the target handed over here.
            this.folderModel.OperationActionModel.SetTarget(this.folderModel.FolderListSelectedItems.ToList<IObjectItemModel>());
            this.folderModel.OperationActionModel.ShowPropertyAction();
        }

        /// <summary>
        /// プレビュー表示
        /// </summary>
        private void ShowPreviewAction() {
            this.folderModel.OperationActionModel.SetTarget(this.folderModel.FolderListSelectedItems.ToList<IObjectItemModel>());
            this.folderModel.OperationActionModel.ShowPreviewAction();
        }

        /// <summary>
        /// 削除
        /// </summary>
        private void DeleteAction() {
            this.folderModel.OperationActionModel.SetTarget(this.folderModel.FolderListSelectedItems.ToList<IObjectItemModel>());
            this.folderModel.OperationActionModel.DeleteAction();
        }

        /// <summary>
        /// 復旧
        /// </summary>
        private void RestoreAction() {
            this.folderModel.OperationActionModel.SetTarget(this.folderModel.FolderListSelectedItems.ToList<IObjectItemModel>());
            this.folderModel.OperationActionModel.RestoreAction();
        }

        /// <summary>
        /// 名称変更
        /// </summary>
        private void ChangeNameAction() {
            this.folderModel.OperationActionModel.SetTarget(this.folderModel.FolderListSelectedItems.ToList<IObjectItemModel>());
            this.folderModel.OperationActionModel.ChangeNameAction();
        }

        /// <summary>
        /// 貼り付け
        /// </summary>
        private void PasteAction() {
            // Count() is the LINQ extension; a count of 0 takes the folder branch.
            if (this.folderModel.FolderListSelectedItems.Count() > 0) {
                // フォルダ一覧でオブジェクトを一つでも選択中なら選択オブジェクトに貼り付け
                this.folderModel.OperationActionModel.SetTarget(this.folderModel.FolderListSelectedItems.ToList<IObjectItemModel>());
            } else {
                // フォルダ一覧でオブジェクトを選択していないときはフォルダ一覧対象にする
                this.folderModel.OperationActionModel.SetTarget(this.folderModel.SelectedFolder);
            }
            // Called after either branch, so the paste target is always either the selection or
            // the open folder, never empty by choice of this method.
            this.folderModel.OperationActionModel.PasteAction();
        }

        /// <summary>
        /// 同期フォルダ削除
        /// </summary>
        private void SyncFolderDeleteAction() {
            this.folderModel.OperationActionModel.SetTarget(this.folderModel.FolderListSelectedItems.ToList<IObjectItemModel>());
            this.folderModel.OperationActionModel.SyncFolderDeleteAction();
        }

        /// <summary>
        /// 同期フォルダ新規
        /// </summary>
        private void SyncFolderNewCreateAction() {
            this.folderModel.OperationActionModel.SetTarget(this.folderModel.FolderListSelectedItems.ToList<IObjectItemModel>());
            this.folderModel.OperationActionModel.SyncFolderNewCreateAction();
        }

        /// <summary>
        /// 同期フォルダ設定変更
        /// </summary>
        private void SyncFolderSettingChangeAction() {
            this.folderModel.OperationActionModel.SetTarget(this.folderModel.FolderListSelectedItems.ToList<IObjectItemModel>());
            this.folderModel.OperationActionModel.SyncFolderSettingChangeAction();
        }

        /// <summary>
        /// 同期フォルダ詳細
        /// </summary>
        private void SyncFolderShowDetailAction() {
            this.folderModel.OperationActionModel.SetTarget(this.folderModel.FolderListSelectedItems.ToList<IObjectItemModel>());
            this.folderModel.OperationActionModel.SyncFolderShowDetailAction();
        }

        /// <summary>
        /// コピー
        /// </summary>
        private void CopyAction() {
            this.folderModel.OperationActionModel.SetTarget(this.folderModel.FolderListSelectedItems.ToList<IObjectItemModel>());
            this.folderModel.OperationActionModel.CopyAction();
        }

        /// <summary>
        /// 切り取り
        /// </summary>
        private void CutAction() {
            this.folderModel.OperationActionModel.SetTarget(this.folderModel.FolderListSelectedItems.ToList<IObjectItemModel>());
            this.folderModel.OperationActionModel.CutAction();
        }

        /// <summary>
        /// フォルダ作成
        /// </summary>
        private void CreateFolderAction() {
            // Unlike the other actions, the selection is ignored: a new folder is always created
            // against the currently selected folder.
            this.folderModel.OperationActionModel.SetTarget(this.folderModel.SelectedFolder);
            this.folderModel.OperationActionModel.CreateFolderAction();
        }

        /// <summary>
        /// ダウンロード
        /// </summary>
        private void DownloadAction() {
            this.folderModel.OperationActionModel.SetTarget(this.folderModel.FolderListSelectedItems.ToList<IObjectItemModel>());
            this.folderModel.OperationActionModel.DownloadAction();
        }

        /// <summary>
        /// 世代ダウンロード
        /// </summary>
        private void GenerationDownloadAction() {
            this.folderModel.OperationActionModel.SetTarget(this.folderModel.FolderListSelectedItems.ToList<IObjectItemModel>());
            this.folderModel.OperationActionModel.GenerationDownloadAction();
        }

        #endregion コマンドアクション

        /// <summary>
        /// Public so callers outside the menu-open path can re-evaluate the menu after selection,
        /// paste source or clipboard changes.
        /// </summary>
        public void RefreshMenuItem() {
            // Combines four inputs (the selected folder, a snapshot of the selected items,
            // PasteModel.SourceObjects and the system clipboard converted by
            // OperationCheckModel.ConvClipboradParam) into a new state model; assigning Value
            // notifies the bound menu items. Reading the WPF clipboard needs an STA thread, so
            // this runs on the UI thread.
            this.MenuState.Value = this.folderModel.OperationCheckModel.CheckStateFolderListMenu(this.folderModel.SelectedFolder, this.folderModel.FolderListSelectedItems.ToList<IObjectItemModel>(), PasteModel.SourceObjects, OperationCheckModel.ConvClipboradParam(System.Windows.Clipboard.GetDataObject()));
        }

        protected virtual void Dispose(bool disposing) {
            // The disposedValue flag makes repeated Dispose calls no-ops, so disposables is
            // disposed at most once.
            if (!this.disposedValue) {
                if (disposing) {
                    this.disposables.Dispose();
                }
                // Set even when disposing is false, so a later Dispose(true) will not release the
                // subscriptions.
                this.disposedValue = true;
            }
        }

        /// <summary>
        /// 借りた物、イベントの開放
        /// </summary>
        public void Dispose() {
            // このコードを変更しないでください。クリーンアップ コードを 'Dispose(bool disposing)' メソッドに記述します
            this.Dispose(disposing: true);
            // Follows the standard dispose pattern, telling the garbage collector not to run a
            // finalizer for this object.
            GC.SuppressFinalize(this);
        }

        #endregion メソッド
    }
}
