/*
 * Drives the status bar and paging controls of the folder list. Every bindable property reads and
 * writes through a FolderModel obtained from FolderModel.GetInstance, the same call the tree and
 * context-menu view models make, so paging, status text and processing flags live on that model.
 * The constructor seeds CurrentPageBefore and then calls Subscribe. Subscribe builds the four page
 * commands and sends every CurrentPage change through InputCurrentPage. InputCurrentPage is the
 * single place where a requested page is range-checked against TotalPage and, when it is valid and
 * no search is running, published as OnClickFolderListPageButtonEvent.
 */
using GalmeRen.API.Models;
using GalmeRen.UserControls.FolderList.Events;
using GalmeRen.UserControls.FolderList.Models;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using System;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Text.RegularExpressions;
using System.Windows.Input;
using Prism.Events;
using Prism.Mvvm;
using Prism.Regions;
using Prism.Services.Dialogs;
using Unity;

namespace GalmeRen.UserControls.FolderList.ViewModels
{
    public class FolderStatusViewModel : BindableBase, IDisposable, INavigationAware
    {
        #region フィールド
        /// <summary>
        /// Source of every value this view model exposes; assigned once in the constructor and
        /// never replaced.
        /// </summary>
        private FolderModel folderModel;

        private IEventAggregator eventAggregator;
        /// <summary>
        /// Last page accepted by InputCurrentPage. It is used both to undo an out-of-range entry
        /// and to skip re-publishing a page that was already requested.
        /// </summary>
        private int CurrentPageBefore;
        #endregion

        #region プロパティ

        [Dependency]
        public IRegionManager RegionManager { get; set; }
        [Dependency]
        public CommonInjectionModel InjectionModel { get; set; }

        //IsEnableControl
        public ReactivePropertySlim<bool> IsEnableControl
        {
            get
            {
                return folderModel.IsEnableControlFolderStatus;
            }
            set
            {
                // Like every setter below, this compares and swaps the whole ReactivePropertySlim
                // object held by the model, not its Value. A change of Value does not pass through
                // the setter, and the notification fires only when a different property object is
                // assigned.
                if (folderModel.IsEnableControlFolderStatus == value)
                    return;
                folderModel.IsEnableControlFolderStatus = value;
                RaisePropertyChanged(nameof(IsEnableControl));
            }
        }

        //IsSearchingSyncFolder
        public ReactivePropertySlim<bool> IsSearchingSyncFolder
        {
            get
            {
                return folderModel.IsSearchingSyncFolder;
            }
            set
            {
                if (folderModel.IsSearchingSyncFolder == value)
                    return;
                folderModel.IsSearchingSyncFolder = value;
                RaisePropertyChanged(nameof(IsSearchingSyncFolder));
            }
        }
        #endregion

        #region コマンド
        /// <summary>
        /// These initial commands are replaced in Subscribe during construction, so the instances
        /// left in place are the ones gated by InListAcquisition.
        /// </summary>
        public ReactiveCommand OnClickFolderListTopPageButtonCommand { get; set; } = new ReactiveCommand();
        public ReactiveCommand OnClickFolderListPrevPageButtonCommand { get; set; } = new ReactiveCommand();
        public ReactiveCommand OnClickFolderListNextPageButtonCommand { get; set; } = new ReactiveCommand();
        public ReactiveCommand OnClickFolderListLastPageButtonCommand { get; set; } = new ReactiveCommand();
        #endregion

        #region イベント
        #endregion

        #region メソッド

        #region プロパティ

        /// <summary>
        /// ページ数
        /// </summary>
        public ReactivePropertySlim<int> CurrentPage
        {
            get { return folderModel.CurrentPage; }
            set
            {
                if (folderModel.CurrentPage == value) return;
                folderModel.CurrentPage = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 総ページ数
        /// </summary>
        public ReactivePropertySlim<int> TotalPage
        {
            get { return folderModel.TotalPage; }
            set
            {
                if (folderModel.TotalPage == value) return;
                folderModel.TotalPage = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// フォルダ一覧の先頭ページへのボタンの有効・無効
        /// </summary>
        public ReactivePropertySlim<bool> IsEnabledFolderListTopPageButton
        {
            get { return folderModel.PagingStateTop; }
            set
            {
                if (folderModel.PagingStateTop == value) return;
                folderModel.PagingStateTop = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// フォルダ一覧の前のページへのボタンの有効・無効
        /// </summary>
        public ReactivePropertySlim<bool> IsEnabledFolderListPrevPageButton
        {
            get { return folderModel.PagingStatePrev; }
            set
            {
                if (folderModel.PagingStatePrev == value) return;
                folderModel.PagingStatePrev = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// フォルダ一覧の次のページへのボタンの有効・無効
        /// </summary>
        public ReactivePropertySlim<bool> IsEnabledFolderListNextPageButton
        {
            get { return folderModel.PagingStateNext; }
            set
            {
                if (folderModel.PagingStateNext == value) return;
                folderModel.PagingStateNext = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// フォルダ一覧の最後のページへのボタンの有効・無効
        /// </summary>
        public ReactivePropertySlim<bool> IsEnabledFolderListLastPageButton
        {
            get { return folderModel.PagingStateLast; }
            set
            {
                if (folderModel.PagingStateLast == value) return;
                folderModel.PagingStateLast = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// ステータスバーのフォルダ一覧の検索件数の表示
        /// </summary>
        public ReactivePropertySlim<string> StatusText
        {
            get { return folderModel.StatusText; }
            set
            {
                if (folderModel.StatusText == value) return;
                folderModel.StatusText = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// ステータスバーのプロセス状態を表示
        /// </summary>
        public ReactivePropertySlim<string> ProcessStatusText
        {
            get { return folderModel.ProcessStatusText; }
            set
            {
                if (folderModel.ProcessStatusText == value) return;
                folderModel.ProcessStatusText = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// ステータスバーのプロセス状態を表示
        /// </summary>
        public ReactivePropertySlim<bool> IsProcessing
        {
            get { return folderModel.IsProcessing; }
            set
            {
                if (folderModel.IsProcessing == value) return;
                folderModel.IsProcessing = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 該当ページ数をテキストボックスから入力した時の挙動
        /// </summary>
        public Action<TextCompositionEventArgs> CurrentPagePreviewTextInputAction { get; } = x => x.Handled = Regex.IsMatch(x.Text, @"\D");

        #endregion

        #region コマンド関連

        /// <summary>
        /// Holds the four page commands and the CurrentPage subscription created in Subscribe, so
        /// Dispose releases all of them together.
        /// </summary>
        private CompositeDisposable disposables = new CompositeDisposable();

        /// <summary>
        /// 先頭ページに移動ボタンの処理
        /// </summary>
        private void OnClickFolderListTopPageButtonAction()
        {
            // Page 1 is in range whenever TotalPage is at least 1. With TotalPage 0 the range
            // check fails and the displayed page is reset to CurrentPageBefore instead.
            InputCurrentPage(1);
        }

        /// <summary>
        /// 前のページに移動ボタンの処理
        /// </summary>
        private void OnClickFolderListPrevPageButtonAction()
        {
            // On page 1 this asks for page 0, which InputCurrentPage rejects, so no event is
            // published.
            InputCurrentPage(this.CurrentPage.Value - 1);
        }

        /// <summary>
        /// 次のページに移動ボタンの処理
        /// </summary>
        private void OnClickFolderListNextPageButtonAction()
        {
            // On the last page this asks for TotalPage + 1, which is rejected in the same way.
            InputCurrentPage(this.CurrentPage.Value + 1);
        }

        /// <summary>
        /// 最後のページに移動ボタンの処理
        /// </summary>
        private void OnClickFolderListLastPageButtonAction()
        {
            InputCurrentPage(TotalPage.Value);
        }
        #endregion

        #region コンストラクタ
        public FolderStatusViewModel(IEventAggregator eventAggregator, IDialogService dialogService)
        {
            this.eventAggregator = eventAggregator;
            folderModel = FolderModel.GetInstance(eventAggregator, InjectionModel, dialogService);

            this.CurrentPage.Value = this.folderModel.CurrentPage.Value;
            // Seeding CurrentPageBefore matters because ReactivePropertySlim pushes its current
            // value to a new subscriber. When Subscribe attaches InputCurrentPage, that first call
            // hits the equality check and returns instead of publishing a page request during
            // construction.
            this.CurrentPageBefore = this.CurrentPage.Value;
            this.TotalPage.Value = this.folderModel.TotalPage.Value;

            // Must run after CurrentPageBefore is set, for the reason given above.
            Subscribe();
        }
        #endregion

        /// <summary>
        /// ページを入力したか（ページをめくった）
        /// </summary>
        /// <param name="value">現在のページ</param>
        private void InputCurrentPage(int value)
        {
            // Valid pages are 1 through TotalPage. Example with TotalPage 5 and CurrentPageBefore
            // 3: typing 9 sets CurrentPage back to 3. That re-enters this method through the
            // subscription with value 3 and stops at the equality check below.
            if (value > this.TotalPage.Value || value < 1)
            {
                //総ページを超える場合は元の値に戻す
                this.CurrentPage.Value = this.CurrentPageBefore;
            }
            else
            {
                // Skips a page that was already accepted. This also covers the re-entry that
                // happens when CurrentPage is later set to the page just published, so the event
                // is not sent twice.
                if (this.CurrentPageBefore == value)
                {
                    return;
                }

                // Updated before the search check. A page chosen while a search is running is
                // therefore recorded without being published, and choosing that same page again
                // afterwards stops at the check above.
                this.CurrentPageBefore = value;

                if (folderModel.IsSearchProcessing.Value)
                {
                    return;
                }

                // This is the only line that requests a page change; button presses do not set
                // CurrentPage here.
                eventAggregator.GetEvent<OnClickFolderListPageButtonEvent>().Publish(value);
            }
        }

        #region Subscribe/UnSubscribe

        /// <summary>
        /// Each page command can execute only while InListAcquisition is false, so paging is
        /// disabled during list retrieval. The four commands share one source but each has its own
        /// subscription.
        /// </summary>
        private void Subscribe()
        {
            //先頭ページに戻るボタン
            this.OnClickFolderListTopPageButtonCommand = this.folderModel.InListAcquisition
                .Select(x => !x)
                .ToReactiveCommand()
                .WithSubscribe(this.OnClickFolderListTopPageButtonAction)
                .AddTo(this.disposables);

            //ひとつ前のページに戻るボタン
            this.OnClickFolderListPrevPageButtonCommand = this.folderModel.InListAcquisition
                .Select(x => !x)
                .ToReactiveCommand()
                .WithSubscribe(this.OnClickFolderListPrevPageButtonAction)
                .AddTo(this.disposables);

            //次のページに行くボタン
            this.OnClickFolderListNextPageButtonCommand = this.folderModel.InListAcquisition
                .Select(x => !x)
                .ToReactiveCommand()
                .WithSubscribe(this.OnClickFolderListNextPageButtonAction)
                .AddTo(this.disposables);

            //最終ページに行くボタン
            this.OnClickFolderListLastPageButtonCommand = this.folderModel.InListAcquisition
                .Select(x => !x)
                .ToReactiveCommand()
                .WithSubscribe(this.OnClickFolderListLastPageButtonAction)
                .AddTo(this.disposables);

            // Typed page numbers and any other assignment to CurrentPage.Value go through the same
            // range check and publication as the buttons.
            this.CurrentPage
                .Subscribe(x => this.InputCurrentPage(x))
                .AddTo(this.disposables);
        }

        #endregion

        #region IDisposable サポート
        private bool disposedValue = false;

        protected virtual void Dispose(bool disposing)
        {
            // After the first call, disposedValue makes further Dispose calls do nothing.
            if (!disposedValue)
            {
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
