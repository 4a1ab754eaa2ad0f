/*
 * Runs a paged restore-history list. Once the view has loaded, a one-second timer reads the latest
 * record; when it differs from the last one seen, the current page of up to 100 rows is rebuilt
 * after each entry's status is reconciled with the restore the backend reports as active. Page
 * changes go through CurrentPage, whose subscription checks the value against TotalPage before
 * redrawing. Choosing a finished row opens a detail view in a modal region and disables controls
 * until its close callback runs. _model is guarded by lock, and _isLoaded with _restoreIdToShow
 * defers a navigation-requested detail until the first load.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Input;
using GalmeRen.API.Models;
using GalmeRen.Controllers.Grpc;
using GalmeRen.Core.Commanders;
using GalmeRen.Core.Models;
using GalmeRen.Core.Utils;
using GalmeRen.Models;
using GalmeRen.UserControls.History.Models;
using GalmeRen.Utils.Delegates;
using Google.Protobuf.WellKnownTypes;
using Prism.Mvvm;
using Prism.Regions;
using Prism.Services.Dialogs;
using Reactive.Bindings;
using Unity;

namespace GalmeRen.UserControls.History.ViewModels
{
    /// <summary>
    /// 復元ビューのモデル
    /// </summary>
    public class RestoreHistoryViewModel : BindableBase, IDisposable, INavigationAware
    {
        /// <summary>
        /// 1ページにおける最大表示アイテム数
        /// </summary>
        private const int _MAX_ITEM_COUNT = 100;

        /// <summary>
        /// 履歴更新用のタイマー
        /// </summary>
        private ReactiveTimer _updateTimer = null;

        /// <summary>
        /// 初期表示対象となる作業ID
        /// </summary>
        private string _restoreIdToShow = null;

        /// <summary>
        /// リージョンマネージャー
        /// </summary>
        [Dependency]
        public IRegionManager RegionManager { get; set; }

        /// <summary>
        /// ダイアログサービス
        /// </summary>
        [Dependency]
        public IDialogService DialogService { get; set; }

        /// <summary>
        /// 親ウィンドウから渡されるモデル
        /// </summary>
        [Dependency]
        public CommonInjectionModel InjectionModel { get; set; }

        /// <summary>
        /// モーダルウィンドウ起動用デリゲートのモデル
        /// </summary>
        [Dependency]
        public ModalDelegateModel ModalDelegateModel { get; set; }
        #region Properties

        /// <summary>
        /// タブタイトル
        /// </summary>
        public string TabTitle
        {
            get => "復元状況一覧";
        }
        /// <summary>
        /// 次ページボタンコマンド
        /// </summary>
        /// <value></value>
        public ReactiveCommand OnClickNextButtonCommand { get; }

        /// <summary>
        /// 前ページボタンコマンド
        /// </summary>
        /// <value></value>
        public ReactiveCommand OnClickPreviousButtonCommand { get; }
        /// <summary>
        /// 一覧アイテム
        /// </summary>
        /// <value></value>
        public ReadOnlyReactiveCollection<DataGridRestoreHistoryModel> HistoryList { get; set; }
        /// <summary>
        /// ページテキストボックスの入力時アクション
        /// </summary>
        public Action<TextCompositionEventArgs> CurrentPagePreviewTextInputAction { get; }
        /// <summary>
        /// 表示件数
        /// </summary>
        /// <value></value>
        public ReactiveProperty<string> DisplayNumOfEvents { get; set; } = new ReactiveProperty<string>();
        /// <summary>
        /// 現在ページ位置
        /// </summary>
        /// <value></value>
        public ReactiveProperty<int> CurrentPage { get; set; } = new ReactiveProperty<int>();

        /// <summary>
        /// 総ページ数
        /// </summary>
        /// <value></value>
        public ReactiveProperty<int> TotalPage { get; set; } = new ReactiveProperty<int>();
        /// <summary>
        /// コントロール有効/無効フラグ
        /// </summary>
        /// <value></value>
        public ReactiveProperty<bool> IsEnableControl { get; set; } = new ReactiveProperty<bool>();

        /// <summary>
        /// 次ページボタンの有効/無効フラグ
        /// </summary>
        /// <value></value>
        public ReactiveProperty<bool> IsEnabledNextButton { get; set; } = new ReactiveProperty<bool>();

        /// <summary>
        /// 前ページボタンの有効/無効フラグ
        /// </summary>
        /// <value></value>
        public ReactiveProperty<bool> IsEnabledPreviousButton { get; set; } = new ReactiveProperty<bool>();

        /// <summary>
        /// 読込終了時に起動するコマンド
        /// </summary>
        public ReactiveCommand LoadedCommand { get; } = new ReactiveCommand();

        /// <summary>
        /// 一覧要素
        /// </summary>
        /// <value></value>
        public ObservableCollection<DataGridRestoreHistoryModel> HistoryObserverCollection { get; set; } =
            new ObservableCollection<DataGridRestoreHistoryModel>();
        /// <summary>
        /// 選択中の一覧要素
        /// </summary>
        /// <value></value>
        public ReactiveProperty<DataGridRestoreHistoryModel> SelectedItem { get; set; } =
            new ReactiveProperty<DataGridRestoreHistoryModel>(new DataGridRestoreHistoryModel());

        #endregion
        #region private fields
        /// <summary>
        /// ページモデルのインスタンス
        /// </summary>
        private RestoreHistoryModel _model = new RestoreHistoryModel();

        /// <summary>
        /// 読込完了フラグ
        /// </summary>
        private bool _isLoaded = false;
        /// <summary>
        /// 最終履歴
        /// </summary>
        private RestoreIndivisualHistoryModel _lastHistory = null;

        /// <summary>
        /// 詳細ダイアログ表示中フラグ
        /// </summary>
        private bool _isDetailOpen = false;
        #endregion

        #region constructor
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public RestoreHistoryViewModel()
        {
            // 一覧クリック時に詳細を表示
            _ = SelectedItem.Subscribe(x => _ShowHistoryDetail(x));
            // ページモデルの初期化
            _ = CurrentPage.Subscribe(x => _ModifyCurrentPage(x));
            // 次ページボタンのイベントハンドラ
            OnClickNextButtonCommand = new[] { CurrentPage, TotalPage }.CombineLatest(x => (Current: x.First(), Total: x.Last()))
                .Select(x => x.Current < x.Total)
                .ToReactiveCommand()
                .WithSubscribe(_OnClickNextButtonAction);
            // 前ページボタンのイベントハンドラ
            OnClickPreviousButtonCommand = CurrentPage.Select(x => x > 1)
                .ToReactiveCommand()
                .WithSubscribe(_OnClickPreviousButtonAction);
            // This is a read-only mirror of HistoryObserverCollection for the view to bind. Rows
            // change only through the observable collection.
            HistoryList = HistoryObserverCollection.ToReadOnlyReactiveCollection();
            // Runs on every Loaded. The page and the model are reset each time, but the first
            // display, the deferred detail and the timer start happen only on the first run.
            LoadedCommand.Subscribe(async () =>
           {
               // Setting CurrentPage goes through _ModifyCurrentPage. Before any page count is
               // known TotalPage is 0, so 1 counts as out of range and the value is replaced by
               // _model.CurrentPageNo.
               CurrentPage.Value = 1;
               // The model is reinitialized with the company code and account ID before the
               // first-load check, so this also repeats on later Loaded events.
               _model.Initialize(OEMCompanySingleton.Instance.LoadCompanyCode(), InjectionModel.AccountId);

               if (_isLoaded) return;
               _isLoaded = true;

               // 処理をロックしているフラグを解除する
               IsEnableControl.Value = true;
               // 初期ページ情報を読み込む
               await _ShowCurrentPage();

               // A restore ID that arrived through OnNavigatedTo before loading finished is shown
               // now, after the first page is loaded. It is then cleared, so it opens only once.
               if (_restoreIdToShow != null)
               {
                   // もし更新中リストからの遷移であれば、指定バックアップIDの結果を初期画面とする
                   _ShowItemDetailAction(_restoreIdToShow);

                   // 初期表示指定は一回限り
                   _restoreIdToShow = null;
               }
               // The timer is created further down in the constructor, which finishes before any
               // Loaded can run this handler, so it is not null here.
               _updateTimer.Start();
           });
            _updateTimer = new ReactiveTimer(TimeSpan.FromSeconds(1));
            // Each tick refreshes off the UI thread through _ShowCurrentPage, which logs and
            // rethrows. The catch here keeps a failed refresh from escaping the async tick
            // handler, and the next tick tries again.
            _ = _updateTimer.Subscribe(async (_) =>
            {
                try
                {
                    await _ShowCurrentPage();
                }
                catch (Exception)
                {
                    // 例外は _ShowCurrentPage 内で記録済み
                }
            });

            // Marks the input as handled, which blocks it, when the typed text contains any
            // non-digit: "7" passes, while "a" or "-" is rejected.
            CurrentPagePreviewTextInputAction = (e) =>
            {
                // 半角数字のチェック
                e.Handled = Regex.IsMatch(e.Text, "\\D");
            };

            _restoreIdToShow = null;
        }
        #endregion

        #region private methods
        /// <summary>
        /// 現在ページを表示する
        /// </summary>
        /// <returns></returns>
        private async Task _ShowCurrentPage()
        {
            // 別タスクにて実行させる
            await Task.Run(() =>
            {
                // This runs inside Task.Run, so the comparison and any page rebuild happen on a
                // pool thread.
                try
                {
                    // Each refresh re-enables controls unless a detail view is open.
                    if (!_isDetailOpen)
                    {
                        IsEnableControl.Value = true;
                    }

                    RestoreIndivisualHistoryModel model = null;
                    // 処理中のモデルを守る
                    lock (_model)
                    {
                        // Only the fetch of the latest record is under the lock; the comparison
                        // below uses the returned reference outside it.
                        model = _model.GetLastHistory();
                    }
                    // 一覧の更新が必要かどうか
                    if (model != null)
                    {
                        // Six fields are compared: ID, begin and end time, both folders and result
                        // status. A change only in file counts does not trigger a redraw.
                        if (_lastHistory != null)
                        {
                            // 変更されていなければ何もしない
                            if (_lastHistory.RestoreId.Equals(model.RestoreId)
                                && _lastHistory.BeginTime.Equals(model.BeginTime)
                                && _lastHistory.EndTime.Equals(model.EndTime)
                                && _lastHistory.SrcFolder.Equals(model.SrcFolder)
                                && _lastHistory.DstFolder.Equals(model.DstFolder)
                                && _lastHistory.ResultStatus.Equals(model.ResultStatus))
                            {
                                // Returning leaves the Task.Run body, so an unchanged history
                                // skips the page fetch and its backend call on this tick.
                                return;
                            }
                        }
                    }

                    // A null record resets _lastHistory to null, so with no history the page is
                    // redrawn on every tick.
                    _lastHistory = model;

                    _ = _ShowPage(CurrentPage.Value);
                }
                catch (Exception e)
                {
                    LogSingleton.Instance.Error(e);
                    // Rethrows after logging so the awaiting caller sees the failure; the timer
                    // handler swallows it.
                    throw;
                }
            });
        }

        /// <summary>
        /// 一覧の情報を指定ページから表示する
        /// </summary>
        /// <param name="dispPage"></param>
        /// <returns>修正後のページ位置情報</returns>
        private int _ShowPage(int dispPage)
        {
            // ページ位置情報を修正する
            int startPage = dispPage - 1;
            // Converts the 1-based page to a 0-based index and clamps values below zero, so page 0
            // or -2 both load the first page.
            if (startPage < 0)
            {
                // 0未満ならば0に修正(1ページ目に戻る)
                startPage = 0;
            }

            // 処理中のモデルを守る
            lock (_model)
            {
                // This is the offset of the page's first entry: page 3 gives 2 × 100 = 200.
                int startIndex = startPage * _MAX_ITEM_COUNT;
                // ページ情報を取得する
                _model.GetHistories(startIndex, _MAX_ITEM_COUNT,
                (totalCount, histories) =>
                {
                    // 現在復元中バックアップIDを取得
                    var res = GrpcClientSingleton.Instance.Client.FetchCurrentRestore(new Empty());

                    // 総ページ数を保存する
                    _SetToatalPage(totalCount);
                    // Counts only the entries on this page, not the total: a last page holding 37
                    // of 237 entries shows 37.
                    DisplayNumOfEvents.Value = $"表示件数：{histories.Count()}件";

                    // Row numbers continue across pages: on page 2 the first row is 101, formatted
                    // below as "000101".
                    int no = startIndex + 1;
                    HistoryObserverCollection.Clear();
                    foreach (var history in histories)
                    {
                        // 実行状態を再チェック（復帰対応のため）
                        if (res.Status != CurrentRestoreResult.Types.EnumRestoreStatusCode.None &&
                        history.RestoreId.ToString().Equals(res.CurrentRestoredId))
                        {
                            // The backend reports this entry as the active restore, so a stored
                            // status other than Running or Preparing is overwritten with Running.
                            // Preparing is kept as it is.
                            if (history.ResultStatus != Core.Const.RestoreResultStatus.Running
                            && history.ResultStatus != Core.Const.RestoreResultStatus.Preparing)
                            {
                                history.ResultStatus = Core.Const.RestoreResultStatus.Running;
                            }
                        }
                        else
                        {
                            // This entry is not the active restore, so one still recorded as
                            // Running or Preparing is marked Canceled. Finished states pass
                            // through unchanged.
                            if (history.ResultStatus == Core.Const.RestoreResultStatus.Running ||
                            history.ResultStatus == Core.Const.RestoreResultStatus.Preparing)
                            {
                                history.ResultStatus = Core.Const.RestoreResultStatus.Canceled;
                            }
                        }

                        // The status is changed on the history object before it is wrapped, so the
                        // row's status text and IsLinkable reflect the reconciled state.
                        HistoryObserverCollection.Add(new DataGridRestoreHistoryModel(history, string.Format("{0:D6}", no++)));
                    }

                    // 次/前ページボタンの有効チェック
                    IsEnabledNextButton.Value = CurrentPage.Value < TotalPage.Value;
                    // Both flags compare against the TotalPage that _SetToatalPage has just set
                    // for this fetch.
                    IsEnabledPreviousButton.Value = CurrentPage.Value > 1;
                });
            }
            return startPage;
        }

        /// <summary>
        /// 履歴の詳細を表示する
        /// </summary>
        /// <param name="model"></param>
        private void _ShowHistoryDetail(DataGridRestoreHistoryModel model)
        {
            // Ignores null, rows without an Id, and rows still running or preparing. The empty
            // placeholder assigned at the end of this method has no Id, so resetting the selection
            // re-enters here and stops at this guard.
            if (model == null || string.IsNullOrWhiteSpace(model.Id)
                || model.Status == Core.Const.RestoreResultStatus.Running
                || model.Status == Core.Const.RestoreResultStatus.Preparing)
            {
                return;
            }

            // RestoreHistoryDetailView に表示するバックアップ履歴IDを設定
            NavigationParameters param = new NavigationParameters();
            // The whole row model is passed to the detail view under the key "HistoryDetail".
            param.Add("HistoryDetail", model);

            ModalDelegateModel.ModalDelegate(true);
            // The close callback is registered before navigating, so closing the detail re-enables
            // the list through _OnCloseHistoryDetail.
            ModalDelegateModel.CloseModalDelegate = new CloseModalDelegate(_OnCloseHistoryDetail);

            // Setting this before navigation stops timer refreshes from re-enabling controls while
            // the detail is open.
            _isDetailOpen = true;
            IsEnableControl.Value = false;

            // Navigates the region named "ModalRegion" to the view registered as
            // "RestoreHistoryDetailView".
            RegionManager.RequestNavigate("ModalRegion", "RestoreHistoryDetailView", param);

            // もし前回何らかの情報が選択されていたら解除する（再度詳細を開けるようにするため）
            SelectedItem.Value = new DataGridRestoreHistoryModel();
        }

        /// <summary>
        /// 詳細ダイアログを閉じた際のアクション
        /// </summary>
        private void _OnCloseHistoryDetail()
        {
            _isDetailOpen = false;
            IsEnableControl.Value = true;
        }

        /// <summary>
        /// 総ページ数を計算して保存する
        /// </summary>
        /// <param name="size"></param>
        private void _SetToatalPage(int size)
        {
            // The page count is a ceiling division with a minimum of one: 0 or 99 entries give 1
            // page, 200 give 2, and 250 give 3.
            if (size < _MAX_ITEM_COUNT)
            {
                TotalPage.Value = 1;
            }
            else
            {
                if (size % _MAX_ITEM_COUNT != 0)
                {
                    TotalPage.Value = size / _MAX_ITEM_COUNT + 1;
                }
                else
                {
                    TotalPage.Value = size / _MAX_ITEM_COUNT;
                }
            }
        }

        /// <summary>
        /// 現在ページ位置を更新する
        /// </summary>
        /// <param name="value"></param>
        private void _ModifyCurrentPage(int value)
        {
            // An out-of-range value, such as 7 or 0 when TotalPage is 3, is undone by assigning
            // the model's stored page, which runs this method again with that value.
            if (value > TotalPage.Value || value < 1)
            {
                // 入力値がページ数を超えている場合は修正する
                // 入力値は無効としてモデルのページを戻す
                CurrentPage.Value = _model.CurrentPageNo;
            }
            else
            {
                // A valid page is stored in the model first, so a later invalid entry can fall
                // back to it.
                _model.CurrentPageNo = value;
                _ = _ShowPage(CurrentPage.Value);
            }
        }

        /// <summary>
        /// 次ページボタン押下時のアクション
        /// </summary>
        private void _OnClickNextButtonAction()
        {
            // Guards against running at the last page, matching the CanExecute condition built in
            // the constructor.
            if (CurrentPage.Value >= TotalPage.Value)
            {
                return;
            }

            // 現在ページ数を更新
            CurrentPage.Value += 1;

            // 現在ページの画面情報を更新
            _ = _ShowPage(CurrentPage.Value);
        }

        /// <summary>
        /// 前ページボタン押下時のアクション
        /// </summary>
        private void _OnClickPreviousButtonAction()
        {
            // Page 1 has no previous page; the command's CanExecute also requires the page to be
            // above 1.
            if (CurrentPage.Value == 1)
            {
                return;
            }

            // 現在ページ数を更新
            CurrentPage.Value -= 1;

            // 現在ページの画面情報を更新
            _ = _ShowPage(CurrentPage.Value);
        }

        #endregion
        #region INavigationAware Implementation
        /// <summary>
        /// ナビゲーション先に遷移したときのイベントハンドラ
        /// </summary>
        /// <param name="navigationContext">ナビゲーションコンテキスト</param>
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            // 更新中リストからの遷移ならば指定バックアップIDの情報が表示される
            string restoreId = navigationContext.Parameters["RestoreId"] as string;

            // 処理をロックしているフラグを解除する
            IsEnableControl.Value = true;

            // Before the first Loaded run, the page and model are not ready, so the ID is stored
            // for the Loaded handler to show after the first page.
            if (!_isLoaded)
            {
                // 未だ読込中であれば開始アクションに任せる
                _restoreIdToShow = restoreId;
                return;
            }

            // 読込後ならば、直接指定IDを表示する
            _ShowItemDetailAction(restoreId);
        }

        /// <summary>
        /// 指定ID情報を表示する
        /// </summary>
        /// <param name="restoreId"></param>
        private void _ShowItemDetailAction(string restoreId)
        {
            DataGridRestoreHistoryModel model = null;
            // 処理中のモデルを守る
            lock (_model)
            {
                try
                {
                    // 表示中IDと一致するまで先頭から回す（No）
                    int no = 1;
                    // The matcher counts every rejected record. When Search tests histories in
                    // order from the first, no ends as the 1-based position of the match.
                    var matcher = new Func<RestoreIndivisualHistoryModel, bool>(history =>
                    {
                        // Compares the string form of the record's ID with the requested ID; a
                        // null restoreId never matches.
                        var result = history.RestoreId.ToString().Equals(restoreId);
                        if (!result)
                        {
                            no++;
                        }
                        return result;
                    });

                    // 初回ページから検索
                    var res = _model.Search(matcher);
                    if (res != null)
                    {
                        // The position becomes the six-digit row Id, the same numbering _ShowPage
                        // uses: the third record gives "000003".
                        model = new DataGridRestoreHistoryModel(res, string.Format("{0:D6}", no));
                    }
                }
                catch (Exception e)
                {
                    // Errors are logged and not rethrown, so model stays null and no detail opens.
                    LogSingleton.Instance.Error(e);
                }
            }

            // The detail opens outside the lock; a running or preparing record is still rejected
            // by _ShowHistoryDetail.
            if (model != null)
            {
                // 同状態であれば、該当するモデルがそのまま渡される
                _ShowHistoryDetail(model);
            }
        }

        /// <summary>
        /// ナビゲーションが可能かどうかを判定
        /// </summary>
        /// <param name="navigationContext">ナビゲーションコンテキスト</param>
        /// <returns>可能かどうか</returns>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            // Always returns true, so Prism reuses this instance when the view is navigated to
            // again, and OnNavigatedTo receives the new parameters.
            return true;
        }

        /// <summary>
        /// ナビゲーション元から離れるときのイベントハンドラ
        /// </summary>
        /// <param name="navigationContext">ナビゲーションコンテキスト</param>
        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }

        #endregion
        #region IDisposable Implementation
        /// <summary>
        /// リソースを破棄する
        /// </summary>
        public void Dispose()
        {
            // Disposes the reactive properties and commands, which ends their subscriptions; the
            // timer is disposed last, which stops the refresh ticks.
            SelectedItem.Dispose();
            TotalPage.Dispose();
            CurrentPage.Dispose();
            IsEnableControl.Dispose();
            IsEnabledNextButton.Dispose();
            IsEnabledPreviousButton.Dispose();
            OnClickNextButtonCommand.Dispose();
            OnClickPreviousButtonCommand.Dispose();
            LoadedCommand.Dispose();
            _updateTimer.Dispose();
        }
        #endregion
    }

}
