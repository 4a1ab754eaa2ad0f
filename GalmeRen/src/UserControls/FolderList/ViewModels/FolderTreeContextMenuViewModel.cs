/*
 * Backs the right-click menu of the folder tree. NextContextMenuTarget is assigned from outside
 * before the menu opens. OpenContextMenuCommand promotes it to curContextMenuTarget, flags the
 * item as right-clicked, hands it to the FolderModel's OperationActionModel, and recomputes which
 * menu items are active from the target, PasteModel.SourceObjects and the clipboard.
 * ClosingContextMenuCommand clears the flag and the target. The copy, cut and paste commands
 * forward to OperationActionModel, setting the target again first while one is held.
 */
using GalmeRen.API.Models;
using GalmeRen.Core.Commanders;
using GalmeRen.Core.Const;
using GalmeRen.UserControls.FolderList.Models;
using GalmeRen.UserControls.FolderList.Views;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using System;
using System.Collections.Generic;
using System.Reactive.Disposables;
using System.Windows;
using System.Windows.Threading;
using GongSolutions.Wpf.DragDrop;
using Prism.Events;
using Prism.Services.Dialogs;
using Prism.Mvvm;
using GalmeRen.ViewModels;

namespace GalmeRen.UserControls.FolderList.ViewModels
{
    public class FolderTreeContextMenuViewModel : BindableBase, IDisposable
    {
        #region フィールド
        private FolderModel folderModel;

        private IEventAggregator eventAggregator;

        private readonly List<string> DOC_EXTENSION = new List<string> { ".doc", ".docx", ".ppt", ".pptx", ".xls", ".xlsx", ".pdf", ".txt" };

        private Dispatcher dispatcher;

        /// <summary>
        /// Item the open menu belongs to. It is null when no menu is open, or when the menu was
        /// opened with NextContextMenuTarget null.
        /// </summary>
        private FolderTreeItemViewModel curContextMenuTarget = null;
        #endregion

        #region プロパティ

        [Unity.Dependency]
        public CommonInjectionModel InjectionModel { get; set; }

        /// <summary>
        /// ストレージの種類
        /// </summary>
        public StrageType StrageType { get; set; }

        /// <summary>
        /// メニューアイテムのプロパティ
        /// </summary>
        public ReactivePropertySlim<FolderListContextMenuStateModel> MenuState { get; set; } = new ReactivePropertySlim<FolderListContextMenuStateModel>();
        #endregion

        #region コマンド
        public ReactiveCommand CopyCommand { get; } = new ReactiveCommand();
        public ReactiveCommand CutCommand { get; } = new ReactiveCommand();
        public ReactiveCommand PasteCommand { get; } = new ReactiveCommand();
        public ReactiveCommand OpenContextMenuCommand { get; } = new ReactiveCommand();
        public ReactiveCommand ClosingContextMenuCommand { get; } = new ReactiveCommand();

        #endregion

        #region イベント
        #endregion

        #region メソッド

        #region プロパティ
        /// <summary>
        /// 次に右クリックされたら対象となるアイテム
        /// </summary>
        public FolderTreeItemViewModel NextContextMenuTarget { get; set; } = null;
        #endregion

        #region コマンド関連
        /// <summary>
        /// Every command subscription is added here, so Dispose stops all of them from reaching
        /// FolderModel.
        /// </summary>
        private  CompositeDisposable disposables = new CompositeDisposable();

        /// <summary>
        /// 「コピー」ボタンの処理
        /// </summary>
        private void CopyAction()
        {
            // The target is set again only while curContextMenuTarget is held, because
            // ClosingContextMenuAction clears it and the menu may close before the command runs;
            // otherwise the target set on open is kept.
            if (curContextMenuTarget != null) folderModel.OperationActionModel.SetTarget(curContextMenuTarget);
            folderModel.OperationActionModel.CopyAction();
        }

        /// <summary>
        /// 「切り取り」ボタンの処理
        /// </summary>
        private void CutAction()
        {
            // Same target handling as CopyAction.
            if (this.curContextMenuTarget != null) this.folderModel.OperationActionModel.SetTarget(this.curContextMenuTarget);
            this.folderModel.OperationActionModel.CutAction();
        }

        /// <summary>
        /// 「貼り付け」ボタンの処理
        /// </summary>
        private void PasteAction()
        {
            // Same target handling as CopyAction, applied before pasting into the held item.
            if (this.curContextMenuTarget != null) this.folderModel.OperationActionModel.SetTarget(this.curContextMenuTarget);
            this.folderModel.OperationActionModel.PasteAction();
        }
        #endregion

        #region コンストラクタ
        public FolderTreeContextMenuViewModel(IEventAggregator eventAggregator, IDialogService dialogService,StrageType strageType )
        {
            this.dispatcher = Dispatcher.CurrentDispatcher;
            this.eventAggregator = eventAggregator;

            //InjectionModelの初期化処理
            var mainViewModel = Application.Current.MainWindow.DataContext as MainWindowViewModel;
            // Requires the main window's DataContext to be a MainWindowViewModel; otherwise
            // mainViewModel is null and this line throws.
            this.InjectionModel = mainViewModel.InjectionModel;

            // InjectionModel is assigned above before this call, so the factory receives it.
            this.folderModel = FolderModel.GetInstance(this.eventAggregator, this.InjectionModel, dialogService);
            //メニューアイテムのプロパティの初期化処理
            this.MenuState = new ReactivePropertySlim<FolderListContextMenuStateModel>(new FolderListContextMenuStateModel()).AddTo(this.disposables);
            this.StrageType = strageType;
            this.Subscribe();
        }
        #endregion

        #region Subscribe/UnSubscribe
        private void Subscribe()
        {
            this.OpenContextMenuCommand
                .Subscribe(e => this.OpenContextMenuAction())
                .AddTo(this.disposables);

            this.ClosingContextMenuCommand
                .Subscribe(e => this.ClosingContextMenuAction())
                .AddTo(this.disposables);

            //クリップボードアクション
            this.CopyCommand
                .Subscribe(_ => this.CopyAction())
                .AddTo(this.disposables);

            this.CutCommand
                .Subscribe(_ => this.CutAction())
                .AddTo(this.disposables);

            this.PasteCommand
                .Subscribe(_ => this.PasteAction())
                .AddTo(this.disposables);
        }


        #endregion

        /// <summary>
        /// メニューを開く処理のみの動作
        /// </summary>
        private void OpenContextMenuAction()
        {
            // 前回右クリックしたアイテムがいるなら右クリックフラグをリセット
            this.ResetRightClickedState();

            // 今回の右クリック対象アイテムをセット
            this.curContextMenuTarget = this.NextContextMenuTarget;
            // A null target still reaches SetTarget below, so later operations see no target
            // rather than the previous one.
            if (curContextMenuTarget != null)
            {
                this.curContextMenuTarget.RightClicked.Value = true;
            }

            this.folderModel.OperationActionModel.SetTarget(this.curContextMenuTarget);

            this.RefreshMenuItem();
        }

        /// <summary>
        /// 右クリック状態のリセット
        /// </summary>
        private void ResetRightClickedState()
        {
            // Does nothing when no item is held, so repeated closes leave the state unchanged.
            if (curContextMenuTarget != null)
            {
                this.curContextMenuTarget.RightClicked.Value = false;
                this.curContextMenuTarget = null;
            }
        }

        /// <summary>
        /// コンテキストメニュー閉じるときに動作
        /// </summary>
        private void ClosingContextMenuAction()
        {
            // 前回右クリックしたアイテムがいるなら右クリックフラグをリセット
            this.ResetRightClickedState();
        }

        /// <summary>
        /// メニューアイテムのactiveフラグを更新
        /// </summary>
        public void RefreshMenuItem()
        {
            // With no target, SetAllOff is called on the existing state object rather than
            // assigning a new one to MenuState.Value.
            if (curContextMenuTarget is null)
            {
                MenuState.Value.SetAllOff();
                return;
            }

            //クリップボードからペーストできるかの判定
            var pasteEnabled = this.folderModel.OperationCheckModel.CheckStateFolderTreeMenu(
                curContextMenuTarget.Parent,
                curContextMenuTarget,
                PasteModel.SourceObjects,
                OperationCheckModel.ConvClipboradParam(Clipboard.GetDataObject()));

            // The whole state object is replaced, so each refresh reflects the clipboard and
            // PasteModel.SourceObjects at the moment of the call.
            MenuState.Value = pasteEnabled;
        }

        #region IDisposable サポート
        private bool disposedValue = false; //重複する呼び出しを検出するには

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                // Disposing releases MenuState and every command subscription through the
                // CompositeDisposable.
                if (disposing)
                {
                    this.disposables.Dispose();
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

        #endregion
    }
}
