/*
 * Holds the state for the folder tree view, which shows an online tree and, depending on the app
 * mode, a security tree. Construction gets the FolderModel from FolderModel.GetInstance and gives
 * it two new, empty item collections that this view model owns. It then reads the security-tree
 * visibility and the row span from FolderModelAppMode once, so later changes to the mode are not
 * picked up. IsEnableControl forwards to the model in the same way as the status view model's
 * properties.
 */
using GalmeRen.API.Models;
using GalmeRen.Core.Const;
using GalmeRen.UserControls.FolderList.Models;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using System;
using System.Reactive.Disposables;
using System.Windows.Threading;
using Prism.Events;
using Prism.Mvvm;
using Prism.Regions;
using Prism.Services.Dialogs;
using Unity;

namespace GalmeRen.UserControls.FolderList.ViewModels
{
    public class FolderTreeViewModel : BindableBase, IDisposable ,INavigationAware
    {
        #region フィールド
        private FolderModel folderModel;
        private Dispatcher dispatcher;
        private IEventAggregator eventAggregator;

        #endregion

        #region プロパティ
        [Dependency]
        public IRegionManager RegionManager { get; set; }
        [Dependency]
        public IDialogService DialogService { get; set; }
        [Dependency]
        public CommonInjectionModel InjectionModel { get; set; }

        //IsEnableControl
        public ReactivePropertySlim<bool> IsEnableControl
        {
            get
            {
                return folderModel.IsEnableControlFolderTree;
            }
            set
            {
                // Compares and swaps the ReactivePropertySlim object itself, so a change of its
                // Value does not pass through this setter.
                if (folderModel.IsEnableControlFolderTree == value)
                    return;
                folderModel.IsEnableControlFolderTree = value;
                RaisePropertyChanged(nameof(IsEnableControl));
            }
        }

        /// <summary>
        /// オンラインストレージアクセス時のテーブルの表示切替
        /// </summary>
        public ReactivePropertySlim<bool> IsVisibleOnlineTree { get; set; } = new ReactivePropertySlim<bool>();

        /// <summary>
        /// セキュリティストレージアクセス時のテーブルの表示切替
        /// </summary>
        public ReactivePropertySlim<bool> IsVisibleSecurityTree { get; set; } = new ReactivePropertySlim<bool>();
        #endregion
        private CompositeDisposable disposables = new CompositeDisposable();
        public ReactivePropertySlim<int> TreeRowSpan { get; set; } = new ReactivePropertySlim<int>();

        #region メソッド
        #region コンストラクタ
        public FolderTreeViewModel(IEventAggregator eventAggregator, IDialogService dialogService)
        {
            this.eventAggregator = eventAggregator;
            this.dispatcher = Dispatcher.CurrentDispatcher;

            folderModel = FolderModel.GetInstance(this.eventAggregator, this.InjectionModel, dialogService);
            // Both collections are registered with this view model's disposables, so disposing it
            // disposes collections the model still refers to. Constructing another
            // FolderTreeViewModel replaces them on the model.
            folderModel.SecurityTreeItems = new ReactiveCollection<FolderTreeItemViewModel>().AddTo(disposables);
            folderModel.OnlineTreeItems = new ReactiveCollection<FolderTreeItemViewModel>().AddTo(this.disposables);

            // The online tree is always shown; only the security tree depends on the app mode.
            IsVisibleOnlineTree.Value = true;
            IsVisibleSecurityTree.Value = this.folderModel.FolderModelAppMode.IsVisibleSecurityTree;
            TreeRowSpan.Value = this.folderModel.FolderModelAppMode.TreeRowSpan;
        }
        #endregion

        #region IDisposable サポート
        private bool disposedValue = false;

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    // Releases the two tree collections created in the constructor.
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

        #region INavigationAware
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
        }

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            // Returning true lets Prism reuse this instance when navigating to its view instead of
            // creating a new one.
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }
        #endregion

        #endregion
    }
}
