/*
 * Shows the account's automatic backup history as a grid paged at 100 entries and opens a detail
 * modal for a chosen row. After the first Loaded event has run a full load behind a progress view,
 * a one-second timer polls the backup service over gRPC. When the running backup's id or status
 * changes, it reloads the history file, flattens its groups, sorts entries newest first and
 * refills HistoryObserverCollection with the current page. HistoryList turns each of those entries
 * into a row with a display group number and an in-group index. Navigation parameters can open one
 * backup's detail directly.
 */
using Grpc.Core;
using LiveCharts.Wpf;
using MessagePack;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using GalmeRen.API.Models;
using GalmeRen.Controllers.Grpc;
using GalmeRen.Controllers.MessageDialog;
using GalmeRen.Core.Commanders;
using GalmeRen.Core.Const;
using GalmeRen.Core.Models;
using GalmeRen.Core.Repositories;
using GalmeRen.Core.Utils;
using GalmeRen.Exceptions;
using GalmeRen.Models;
using GalmeRen.UserControls.History.Models;
using GalmeRen.Utils.Delegates;
using Google.Protobuf.WellKnownTypes;
using Prism.Mvvm;
using Prism.Regions;
using Prism.Services.Dialogs;
using ReactiveProperty = Reactive.Bindings.ReactiveProperty;
using Reactive.Bindings;
using Unity;

namespace GalmeRen.UserControls.History.ViewModels
{
    /// <summary>
    /// バックアップ状況一覧ビューのViewModel
    /// </summary>
    public class BackupHistoryViewModel : BindableBase, IDisposable, INavigationAware
    {
        #region Dependency Injection(依存性注入)
        /// <summary>
        /// Regionコントロール
        /// </summary>
        [Dependency]
        public IRegionManager RegionManager
        {
            // Unity fills these [Dependency] properties after the constructor has run, so the
            // constructor only registers callbacks that read RegionManager, DialogService,
            // InjectionModel and ModalDelegateModel later, when they fire.
            get;
            set;
        }

        /// <summary>
        /// ダイアログ
        /// </summary>
        [Dependency]
        public IDialogService DialogService
        {
            get;
            set;
        }

        /// <summary>
        /// 依存性注入モデル
        /// </summary>
        [Dependency]
        public CommonInjectionModel InjectionModel
        {
            get;
            set;
        }

        /// <summary>
        /// モーダルコントロールの制御の為のデリゲート
        /// </summary>
        [Dependency]
        public ModalDelegateModel ModalDelegateModel
        {
            get;
            set;
        } = null!;
        #endregion

        #region Constructor
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BackupHistoryViewModel()
        {
            // Every new SelectedItem value, including the fresh model written back after a detail
            // is opened, is passed to _OnSelectItemAction, which decides for itself whether to
            // open anything.
            SelectedItem.Subscribe(x => _OnSelectItemAction(x));

            // These two mirror the bound values into _model; CurrentPage instead goes through
            // _ModifyCurrentPage, which checks the range before accepting it.
            DisplayNumOfEvents.Subscribe(x => _model.DisplayNumOfEvents = x);
            TotalPage.Subscribe(x => _model.TotalPage = x);
            CurrentPage.Subscribe(x => _ModifyCurrentPage(x));

            // CombineLatest emits the latest values as a list in the order given, so First is the
            // current page and Last is the total; the command can execute only while more pages
            // follow: page 2 of 3 enables it, page 3 of 3 does not.
            OnClickNextButtonCommand = new[] { CurrentPage, TotalPage }
                .CombineLatest(x => (CurrentPage: x.First(), TotalPage: x.Last()))
                .Select(x => x.CurrentPage < x.TotalPage)
                .ToReactiveCommand()
                .WithSubscribe(_OnClickNextButtonAction);

            // Previous can execute from page 2 on; page 1 and the out-of-range 0 disable it.
            OnClickPreviousButtonCommand = CurrentPage.Select(x => x > 1).ToReactiveCommand().WithSubscribe(_OnClickPreviousButtonAction);

            OnClickBackupSourceCommand.Subscribe(_OnClickBackupSourceAction);

            // Captures the dispatcher of the creating thread so the update routine, which also
            // runs from timer ticks, can show dialogs on it.
            this._dispatcher = Dispatcher.CurrentDispatcher;

            // Each entry added to HistoryObserverCollection is turned into a grid row here. The
            // lambda reads the collection as it stands at that moment, and _RefreshDataGrid adds
            // entries in display order, so a row's group rank and in-group index depend only on
            // the rows already present.
            this.HistoryList =
                HistoryObserverCollection.ToReadOnlyReactiveCollection<AutoBackupIndividualHistoryModel, DataGridHistoryModel>(x =>
                {
                    // GroupBy keeps groups in order of their first appearance, so the position j
                    // of the entry's GroupId is its group's rank on this page.
                    var individualModelGroupList = HistoryObserverCollection.GroupBy(s => s.GroupId);
                    int groupNumber = 0;
                    for (int j = 0; j < individualModelGroupList.Count(); j++)
                    {
                        if (x.GroupId == individualModelGroupList.ElementAt(j).Key)
                        {
                            // The rank is shifted by 100 for each earlier page: the third group on
                            // page 2 gives 3 + 1 * 100 = 103.
                            groupNumber = j + 1 + (CurrentPage.Value - 1) * this._MAX_ITEM_COUNT;
                            break;
                        }
                    }

                    var individualModelGroupByIdList = HistoryObserverCollection.Where(c => c.GroupId == x.GroupId);
                    int indexInGroup = 0;
                    // indexInGroup is the zero-based position of the entry among rows with the
                    // same GroupId, matched by ClientAutoBackupId; it stays 0 if none match.
                    for (int j = 0; j < individualModelGroupByIdList.Count(); j++)
                    {
                        if (x.ClientAutoBackupId == individualModelGroupByIdList.ElementAt(j).ClientAutoBackupId)
                        {
                            indexInGroup = j;
                            break;
                        }
                    }

                    var result = new DataGridHistoryModel(x);
                    // Both shown fields are overwritten with display text: 103 becomes "0001\n03"
                    // through _GetNumberBeforeHyphen, and the in-group index becomes its decimal
                    // string.
                    result.GroupId = this._GetNumberBeforeHyphen(groupNumber);
                    result.ClientAutoBackupId = indexInGroup.ToString();
                    return result;
                });

            this.LoadedCommand
                .Subscribe(
                    () =>
                    {
                        // The progress view is left with Journal.GoBack, which loads this view
                        // again; the flag makes that second Loaded event only reset itself instead
                        // of starting another loading round.
                        if (this._isNavigatedFromProgress)
                        {
                            this._isNavigatedFromProgress = false;
                        }
                        else
                        {
                            this._isNavigatedFromProgress = true;
                            this.RegionManager.RequestNavigate(
                                "ContentRegion",
                                "ProgressRingView",
                                async result =>
                                {
                                    // 0 is below the valid range, so _ModifyCurrentPage writes
                                    // back the page stored in _model; the full load below then
                                    // sets page 1.
                                    CurrentPage.Value = 0;
                                    IsEnableControl.Value = true;
                                    await _UpdateHistoriesAction(true);
                                    // The timer is started only after the first full load has
                                    // finished, so polling begins once the list and page count
                                    // exist.
                                    _autoUpdateHistoriesTimer.Start();
                                    result.Context.NavigationService.Journal.GoBack();
                                },
                            new() { { "Message", "取得中" } });
                        }
                    }
                );

            // Ticks every second; each tick asks the service whether the running backup has
            // changed.
            _autoUpdateHistoriesTimer = new ReactiveTimer(TimeSpan.FromSeconds(1));
            // Each tick runs the update asynchronously. An exception that is not handled inside it
            // is logged here, and the next tick tries again.
            _autoUpdateHistoriesTimer.Subscribe(async _ =>
            {
                try
                {
                    await _UpdateHistoriesAction(false);
                }
                catch (Exception e)
                {
                    LogSingleton.Instance.Error(e);
                }
            });

            // \D matches any non-digit character, so typing "a" sets Handled and drops the input
            // while "7" passes; the range check happens later in _ModifyCurrentPage.
            CurrentPagePreviewTextInputAction = e => e.Handled = Regex.IsMatch(e.Text, @"\D");
        }
        #endregion

        #region Properties
        /// <summary>
        /// モデル
        /// </summary>
        private BackupHistoryModel _model = new BackupHistoryModel();
        #endregion

        #region Constants
        /// <summary>
        /// 最大一覧アイテム数
        /// </summary>
        private readonly int _MAX_ITEM_COUNT = 100;
        #endregion
        #region Binding Properties
        /// <summary>
        /// タブタイトル
        /// </summary>
        public string TabTitle => "バックアップ状況一覧";

        /// <summary>
        /// 自動更新履歴一覧
        /// </summary>
        public ObservableCollection<AutoBackupIndividualHistoryModel> HistoryObserverCollection { get; set; } = new ObservableCollection<AutoBackupIndividualHistoryModel>();

        /// <summary>
        /// データグリッド項目一覧
        /// </summary>
        public ReadOnlyReactiveCollection<DataGridHistoryModel> HistoryList { get; set; }

        /// <summary>
        /// 表示件数
        /// </summary>
        public ReactiveProperty<string> DisplayNumOfEvents { get; set; } = new ReactiveProperty<string>();

        /// <summary>
        /// ページ（現在）
        /// </summary>
        public ReactiveProperty<int> CurrentPage { get; set; } = new ReactiveProperty<int>();

        /// <summary>
        /// ページ(総数)
        /// </summary>
        public ReactiveProperty<int> TotalPage { get; set; } = new ReactiveProperty<int>();

        /// <summary>
        /// コントロールの制御の可否
        /// </summary>
        public ReactiveProperty<bool> IsEnableControl { get; set; } = new ReactiveProperty<bool>();

        /// <summary>
        /// NextButtonの制御の可否
        /// </summary>
        public ReactiveProperty<bool> IsEnabledNextButton { get; set; } = new ReactiveProperty<bool>();

        /// <summary>
        /// PreviousButtonの制御の可否
        /// </summary>
        public ReactiveProperty<bool> IsEnabledPreviousButton { get; set; } = new ReactiveProperty<bool>();
        #endregion
        #region Commands
        /// <summary>
        /// 画面ロードコマンド
        /// </summary>
        public ReactiveCommand LoadedCommand { get; } = new ReactiveCommand();

        /// <summary>
        /// NextButtonの押下コマンド
        /// </summary>
        public ReactiveCommand OnClickNextButtonCommand { get; }

        /// <summary>
        /// PreviousButtonの押下コマンド
        /// </summary>
        public ReactiveCommand OnClickPreviousButtonCommand { get; }

        /// <summary>
        /// バックアップ元のボタンの押下コマンド
        /// </summary>
        public ReactiveCommand<DataGridHistoryModel> OnClickBackupSourceCommand { get; } = new ReactiveCommand<DataGridHistoryModel>();
        #endregion

        #region 追加要素
        /// <summary>
        /// 選択アイテム
        /// </summary>
        public ReactiveProperty<DataGridHistoryModel> SelectedItem { get; set; } = new ReactiveProperty<DataGridHistoryModel>(new DataGridHistoryModel());

        /// <summary>
        /// 現在のページのテキストボックスのプレビュー入力の処理
        /// </summary>
        public Action<TextCompositionEventArgs> CurrentPagePreviewTextInputAction { get; }
        #endregion

        /// <summary>
        /// Serializes reads and default resets of the history file between the polling update and
        /// _ShowDetailFromParam.
        /// </summary>
        private object _initializeHistoryLocker = new object();

        /// <summary>
        /// With isLoading true, the change check is skipped, an unavailable service still lets the
        /// history file be read, and the page is reset to 1. With false, it returns early when the
        /// service reports the same running backup as last time.
        /// </summary>
        private async Task _UpdateHistoriesAction(
            bool isLoading
            )
        {
            try
            {
                var grpcClient = GrpcClientSingleton.Instance.Client;

                var currentAutoBackupDetail =
                    await grpcClient.FetchCurrentAutoBackupDetailAsync(new Empty());

                // Early exit for polling: nothing is reloaded when no backup is running now and
                // none was last time, or when the running id and its status both equal the cached
                // ones.
                if (!isLoading &&
                    ((string.IsNullOrWhiteSpace(currentAutoBackupDetail.CurrentExecutingClientAutoBackupId) &&
                      currentAutoBackupDetail.CurrentExecutingClientAutoBackupId == this._currentClientAutoBackupId) ||
                     (currentAutoBackupDetail.CurrentExecutingClientAutoBackupId == this._currentClientAutoBackupId &&
                      currentAutoBackupDetail.Status == this._currentBackupStatus)))
                {
                    return;
                }

                // The cached pair is updated only after a change is seen, so the next tick
                // compares against this reply.
                this._currentClientAutoBackupId = currentAutoBackupDetail?.CurrentExecutingClientAutoBackupId ?? string.Empty;
                this._currentBackupStatus = currentAutoBackupDetail?.Status ?? (EachAutoBackupStatusCode)0;
            }
            catch (RpcException e)
            {
                LogSingleton.Instance.Debug(e);
                // Unavailable during polling is ignored until a later tick; during the initial
                // load it falls through, and the list is still read from the file.
                if (e.StatusCode == StatusCode.Unavailable)
                {
                    if (!isLoading)
                    {
                        // バックアップサービスの起動中は何もできない
                        return;
                    }
                }
                else
                {
                    // Any other gRPC failure shows a system error dialog, waiting for it through
                    // Invoke on the UI dispatcher, and skips the file read.
                    var dialogController = new MessageDialogController(this.InjectionModel);
                    this._dispatcher.Invoke((Action)(() =>
                    {
                        // 通信エラーが発生しました。ソフトウェアを再起動してください。
                        dialogController
                            .ShowDialogAndWriteLog(
                                this.DialogService,
                                MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生);
                    }));
                    return;
                }
            }

            var repository = SettingFileRepositoryFactory.CreateAutoBackupHistoryListModelRepository();

            var models = new AutoBackupHistoryListModel();
            MessageDialogController controller = new MessageDialogController(this.InjectionModel);
            try
            {
                // Missing or undeserializable history is replaced by an empty default file and the
                // dialog is queued without waiting. The update then goes on with the empty models;
                // any other exception leaves through the outer catch.
                lock (_initializeHistoryLocker)
                {
                    try
                    {
                        models.Copy(repository.LoadFromCarbonCopy(this.InjectionModel.AccountId));
                    }
                    catch (FileNotExistException e)
                    {
                        LogSingleton.Instance.Error(e);
                        repository.SaveDefault(new AutoBackupHistoryListModel(), this.InjectionModel.AccountId);
                        _dispatcher.BeginInvoke(() =>
                            {
                                controller
                                    .ShowDialogAndWriteLog(
                                        DialogService,
                                        MessagesForUsers.E_COMMON_090002__ファイル操作エラー__ファイルのオープンに失敗);
                            });
                    }
                    catch (MessagePackSerializationException e)
                    {
                        LogSingleton.Instance.Error(e);
                        repository.SaveDefault(new AutoBackupHistoryListModel(), this.InjectionModel.AccountId);
                        _dispatcher.BeginInvoke(() =>
                            {
                                controller
                                    .ShowDialogAndWriteLog(
                                        DialogService,
                                        MessagesForUsers.E_COMMON_090002__ファイル操作エラー__ファイルのオープンに失敗);
                            });
                    }
                    catch (Exception)
                    {
                        throw;
                    }
                }


                // 自動バックアップ設定グラフ用
                var backupSettingRepository = SettingFileRepositoryFactory.CreateBackupSettingModelRepository();

                var backupSettingModel = new BackupSettingModel();

                try
                {
                    // Same fallback for the backup settings, but without a dialog.
                    backupSettingModel.Copy(backupSettingRepository.LoadDefault(this.InjectionModel.AccountId));
                }
                catch (FileNotExistException e)
                {
                    LogSingleton.Instance.Error(e);
                    backupSettingRepository.SaveDefault(new BackupSettingModel(), this.InjectionModel.AccountId);
                }
                catch (MessagePackSerializationException e)
                {
                    LogSingleton.Instance.Error(e);
                    backupSettingRepository.SaveDefault(new BackupSettingModel(), this.InjectionModel.AccountId);
                }
                catch (Exception)
                {
                    throw;
                }


                // The page count comes from the number of individual entries across all groups,
                // e.g. 250 entries give 3 pages.
                this._InitToatalPage(
                    models
                        .Models
                        .Sum(x => x.Models.Count)
                    );

                if (isLoading)
                {
                    CurrentPage.Value = 1;
                }

                // The buttons are recalculated here because TotalPage may have changed while
                // CurrentPage did not.
                IsEnabledNextButton.Value = CurrentPage.Value < TotalPage.Value;
                IsEnabledPreviousButton.Value = CurrentPage.Value > 1;

                var individualList = new List<AutoBackupIndividualHistoryModel>();
                foreach (var parentModel in models.Models)
                {
                    foreach (var individualModel in parentModel.Models)
                    {
                        individualList.Add(individualModel);
                    }
                }
                // OrderByDescending is deferred and holds the freshly built list, so each time
                // _RefreshDataGrid pages through it, it is sorted again with the newest BeginTime
                // first.
                this._individualListBySortBeginTime =
                    individualList
                        .OrderByDescending(x => x.BeginTime);
                this._RefreshDataGrid();
            }
            catch (Exception e)
            {
                // The exception is logged and rethrown; timer ticks log it again and carry on,
                // while on the loading path it stops the callback before the timer is started.
                LogSingleton.Instance.Error(e);
                throw;
            }
        }

        /// <summary>
        /// Dispatcher of the thread that built the view model; dialogs are sent through it.
        /// </summary>
        Dispatcher _dispatcher;

        /// <summary>
        /// Running backup id from the last change the service reported; empty when the reply had
        /// none, null before any reply.
        /// </summary>
        private string _currentClientAutoBackupId;

        private EachAutoBackupStatusCode _currentBackupStatus;

        /// <summary>
        /// Newest-first view over the last loaded entries; it is null until the first load
        /// completes, which makes _RefreshDataGrid do nothing.
        /// </summary>
        private IOrderedEnumerable<AutoBackupIndividualHistoryModel> _individualListBySortBeginTime;

        /// <summary>
        ///  アクティビティログから通知などでの起動でリクエストパラメータがある場合の動作
        /// </summary>
        private void _ShowDetailFromParam()
        {
            // The flag is cleared at once, so the detail opens only for the navigation that
            // carried it.
            if (this._isFromBackupErrorMessage)
            {
                this._isFromBackupErrorMessage = false;

                // 詳細情報の表示
                var repository = SettingFileRepositoryFactory.CreateAutoBackupHistoryListModelRepository();
                var models = new AutoBackupHistoryListModel();
                // Same fallback as the polling update, but without a dialog.
                lock (_initializeHistoryLocker)
                {
                    try
                    {
                        models.Copy(repository.LoadFromCarbonCopy(this.InjectionModel.AccountId));
                    }
                    catch (FileNotExistException e)
                    {
                        LogSingleton.Instance.Error(e);
                        repository.SaveDefault(new AutoBackupHistoryListModel(), this.InjectionModel.AccountId);
                    }
                    catch (MessagePackSerializationException e)
                    {
                        LogSingleton.Instance.Error(e);
                        repository.SaveDefault(new AutoBackupHistoryListModel(), this.InjectionModel.AccountId);
                    }
                    catch (Exception e)
                    {
                        LogSingleton.Instance.Error(e);
                        throw;
                    }
                }

                var individualList = new List<AutoBackupIndividualHistoryModel>();
                foreach (var parentModel in models.Models)
                {
                    foreach (var individualModel in parentModel.Models)
                    {
                        individualList.Add(individualModel);
                    }
                }
                var individualListOrderByDescending = individualList.OrderByDescending(x => x.BeginTime);
                // The backup is looked up by the AutoBackupId from the navigation parameters; when
                // none matches, nothing is shown.
                var item = individualList.Where(x => x.AutoBackupId == this._autoBackupId).FirstOrDefault();
                DataGridHistoryModel? wk = null;
                if (item != null)
                {
                    wk = new DataGridHistoryModel(item);
                    int groupId = 0;
                    Guid tmp = new Guid();
                    int skippedCount = 0;
                    // The group number here counts runs of equal GroupId over the whole
                    // newest-first list, not just one page. A repeat of the previous entry's group
                    // that is not the target adds to skippedCount, so for GroupIds A, A, B, C with
                    // target C the loop stops at index 3 with 3 + 1 - 1 = 3.
                    for (int i = 0; i < individualListOrderByDescending.Count(); i++)
                    {
                        if (individualListOrderByDescending.ElementAt(i).GroupId == tmp)
                        {
                            if (item.GroupId != individualListOrderByDescending.ElementAt(i).GroupId)
                            {
                                skippedCount++;
                            }
                        }

                        tmp = individualListOrderByDescending.ElementAt(i).GroupId;
                        if (item.GroupId == individualListOrderByDescending.ElementAt(i).GroupId)
                        {
                            groupId = i + 1 - skippedCount;
                            break;
                        }
                    }
                    // The in-group index is worked out as in HistoryList, counting only entries of
                    // the target group.
                    var individualModelGroupByIdList = individualListOrderByDescending.Where(c => c.GroupId == item.GroupId);
                    int indexInGroup = 0;
                    for (int i = 0; i < individualModelGroupByIdList.Count(); i++)
                    {
                        if (item.ClientAutoBackupId == individualModelGroupByIdList.ElementAt(i).ClientAutoBackupId)
                        {
                            indexInGroup = i;
                            break;
                        }
                    }

                    wk.GroupId = this._GetNumberBeforeHyphen(groupId);
                    wk.ClientAutoBackupId = indexInGroup.ToString();
                    var parameters = new NavigationParameters()
                        {
                            {
                                "HistoryDetail",
                                wk
                            }
                        };
                    // Opens the modal host, registers the close callback that re-enables the list,
                    // then navigates the modal region with the row as "HistoryDetail".
                    this.ModalDelegateModel.ModalDelegate.Invoke(true);
                    this.ModalDelegateModel.CloseModalDelegate = this._OnCloseDetailAction;
                    // BackupHistoryView自体の画面操作を不可にする
                    IsEnableControl.Value = false;
                    this.RegionManager.RequestNavigate("ModalRegion", "BackupHistoryDetailView", parameters);
                }
            }
        }

        /// <summary>
        /// 詳細画面が閉じられる時の動作
        /// </summary>
        private void _OnCloseDetailAction()
        {
            // 一覧に戻ってきたら画面操作を可能にする
            IsEnableControl.Value = true;
        }

        /// <summary>
        /// Set from the navigation parameters in OnNavigatedTo and consumed once by
        /// _ShowDetailFromParam.
        /// </summary>
        private bool _isFromBackupErrorMessage;

        /// <summary>
        /// AutoBackupId of the entry to open; null when the parameter is absent or not a string.
        /// </summary>
        private string _autoBackupId;

        /// <summary>
        /// 現在ページを変更後の動作
        /// </summary>
        /// <param name="value"></param>
        private void _ModifyCurrentPage(int value)
        {
            // Out-of-range input is rejected by writing back the last accepted page from _model;
            // with TotalPage 3, typing 5 restores the previous page.
            if (value > TotalPage.Value || value < 1)
            {
                CurrentPage.Value = this._model.CurrentPage;
            }
            else
            {
                // _model keeps the last accepted page so that the branch above has something to
                // restore.
                this._model.CurrentPage = value;

                IsEnabledNextButton.Value = CurrentPage.Value < TotalPage.Value;
                IsEnabledPreviousButton.Value = CurrentPage.Value > 1;

                this._RefreshDataGrid();
            }
        }

        /// <summary>
        /// Polling timer; created in the constructor, started after the first load and disposed in
        /// Dispose.
        /// </summary>
        private ReactiveTimer _autoUpdateHistoriesTimer;

        /// <summary>
        /// アイテム選択時の動作
        /// </summary>
        private void _OnSelectItemAction(DataGridHistoryModel model)
        {
            // Only rows with a nonblank Id whose status is not NotExecute open the detail, so
            // entries that never ran open nothing.
            if (model != null
                && !String.IsNullOrWhiteSpace(model.Id)
                && model.Status != BackupHistoryStatus.NotExecute
                && model.Status != BackupHistoryStatus.NotExecute
                && model.Status != BackupHistoryStatus.NotExecute
                && model.Status != BackupHistoryStatus.NotExecute
                && model.Status != BackupHistoryStatus.NotExecute
                )
            {
                this._model.SelectedItem = model;
                var parameters = new NavigationParameters()
                {
                    {
                        "HistoryDetail",
                        this._model.SelectedItem
                    },
                };

                // Same modal sequence as in _ShowDetailFromParam. Resetting SelectedItem
                // afterwards comes back through the subscription, which opens nothing unless the
                // new model passes the checks above.
                this.ModalDelegateModel.ModalDelegate.Invoke(true);
                this.ModalDelegateModel.CloseModalDelegate = this._OnCloseDetailAction;
                // BackupHistoryView自体の画面操作を不可にする
                IsEnableControl.Value = false;
                this.RegionManager.RequestNavigate("ModalRegion", "BackupHistoryDetailView", parameters);

                // 選択状態の解除
                SelectedItem.Value = new DataGridHistoryModel();
            }

        }

        /// <summary>
        /// 数値を4桁に揃えて、5桁以上ないの数値の前にハイフンを入れる処理
        /// </summary>
        /// <param name="value">数値</param>
        /// <returns>AAAA\n-B</returns>
        private string _GetNumberBeforeHyphen(int value)
        {
            // Pads to six digits and breaks the line after the fourth: 7 gives "0000\n07", 103
            // gives "0001\n03", 12345 gives "0123\n45". From 100000 up no padding is added, so
            // 1234567 gives "1234\n567".
            switch (value)
            {
                case < 10:
                    return $"00000{value}".Insert(4, "\n");
                case < 100:
                    // 4桁
                    return $"0000{value}".Insert(4, "\n");
                case < 1000:
                    // 3桁
                    return $"000{value}".Insert(4, "\n");
                case < 10000:
                    // 2桁
                    return $"00{value}".Insert(4, "\n");
                case < 100000:
                    // 1桁
                    return $"0{value}".Insert(4, "\n");
                default:
                    // 5桁以上
                    return value.ToString().Insert(4, "\n");
            }
        }

        /// <summary>
        /// CurrentPageのTotalPageの処理
        /// </summary>
        /// <param name="size"></param>
        private void _InitToatalPage(int size)
        {
            //　MAX_ITEM_COUNTが100なので、100以下の場合は最大ページ数を1ページにしている
            if(size < this._MAX_ITEM_COUNT)
            {
                // Sizes 0 through 99 give one page, so an empty history still shows page 1 of 1.
                TotalPage.Value = 1;
            }
            else
            {
                //　MAX_ITEM_COUNTが100なので、
                //　100以上の場合
                //　100で割ったあまりが0の場合は最大ページ数を100で割った数にしている
                //　その他の場合は、100で割った数に1をプラスする
                if(size % this._MAX_ITEM_COUNT != 0)
                {
                    // This is a ceiling division: 250 / 100 = 2 with remainder 50, giving 3, while
                    // 200 gives exactly 2.
                    TotalPage.Value = (size / this._MAX_ITEM_COUNT) + 1;
                }
                else
                {
                    TotalPage.Value = (size / this._MAX_ITEM_COUNT);
                }
            }

        }

        /// <summary>
        /// NextButtonの押下時の処理
        /// </summary>
        private void _OnClickNextButtonAction()
        {
            // Repeats the command's own executability test, so the method stays within range when
            // called directly.
            if(!(CurrentPage.Value < TotalPage.Value))
            {
                return;
            }

            // The assignment first runs _ModifyCurrentPage through the constructor's subscription,
            // which also updates the buttons and refreshes the grid before the lines below run.
            CurrentPage.Value += 1;
            IsEnabledNextButton.Value = CurrentPage.Value < TotalPage.Value;
            IsEnabledPreviousButton.Value = CurrentPage.Value > 1;
            this._RefreshDataGrid();
        }

        /// <summary>
        ///  PreviousButtonの押下時の処理
        /// </summary>
        private void _OnClickPreviousButtonAction()
        {
            // Page 1 is the lowest page; the command is disabled there as well.
            if(CurrentPage.Value == 1)
            {
                return;
            }

            CurrentPage.Value -= 1;
            IsEnabledNextButton.Value = CurrentPage.Value < TotalPage.Value;
            IsEnabledPreviousButton.Value = CurrentPage.Value > 1;
            this._RefreshDataGrid();
        }

        /// <summary>
        /// バックアップ元ボタンの押下時の処理
        /// </summary>
        /// <param name="model"></param>
        private void _OnClickBackupSourceAction(DataGridHistoryModel model)
        {
            // Opens Explorer at the row's FullPath, quoted so that a path with spaces stays one
            // argument; the using block only releases the Process handle and does not wait for
            // Explorer.
            ProcessStartInfo pi = new ProcessStartInfo("explorer", "/e, " + $"\"{model.FullPath}\"");
            using (Process.Start(pi)) { }
        }

        /// <summary>
        ///  DataGridの更新
        /// </summary>
        private void _RefreshDataGrid()
        {
            // Nothing is shown before the first successful load has set the sorted list.
            if(this.InjectionModel == null || this._individualListBySortBeginTime is null)
            {
                return;
            }

            // コレクション変更の通知をロックする
            lock (this.HistoryObserverCollection)
            {
                // データをクリアする
                this.HistoryObserverCollection.Clear();

                // データを作成してcolletionに追加する
                var displayModels =
                    this._individualListBySortBeginTime
                           .Skip((CurrentPage.Value - 1) * this._MAX_ITEM_COUNT)
                           .Take(this._MAX_ITEM_COUNT);
                // Slices one page: page 3 skips 200 entries and takes up to 100. The count text
                // reflects the slice, e.g. 50 on the last page of 250 entries.
                DisplayNumOfEvents.Value = $"表示件数：{displayModels.Count()}件";
                foreach (var model in displayModels)
                {
                    // Each Add runs the HistoryList projection for that entry.
                    this.HistoryObserverCollection.Add(model);
                }
            }
        }

        /// <summary>
        /// Toggled by LoadedCommand so that only every other Loaded event starts the progress view
        /// and a full load.
        /// </summary>
        private bool _isNavigatedFromProgress = false;

        #region IDispose Support
        /// <summary>
        /// 破棄処理
        /// </summary>
        public void Dispose()
        {
            // Disposing the timer stops further polling ticks; the reactive properties and
            // commands release their subscriptions.
            this.SelectedItem.Dispose();
            this.TotalPage.Dispose();
            this.CurrentPage.Dispose();
            this.IsEnableControl.Dispose();
            this.IsEnabledNextButton.Dispose();
            this.IsEnabledPreviousButton.Dispose();
            this.OnClickNextButtonCommand.Dispose();
            this.OnClickPreviousButtonCommand.Dispose();
            this.LoadedCommand.Dispose();
            this._autoUpdateHistoriesTimer.Dispose();
        }
        #endregion

        /// <summary>
        ///  移動先に移動したタイミングで呼ばれるメソッド
        /// </summary>
        /// <param name="navigationContext">RequestNavigate()で渡されたParameters</param>
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            // The flag is true only when the parameter is a boxed bool true; any other value, or
            // its absence, gives false.
            this._isFromBackupErrorMessage = navigationContext.Parameters["IsFromBackupErrorMessage"] is bool b && b;
            this._autoBackupId = navigationContext.Parameters["AutoBackupId"] as string;
            // Re-enables the list on each arrival; _ShowDetailFromParam may disable it again when
            // it opens a detail.
            IsEnableControl.Value = true;
            this._ShowDetailFromParam();
        }

        /// <summary>
        /// 移動先に移動出来るかの判別の仕様変更 必須
        /// </summary>
        /// <param name="navigationContext">RequestNavigate()で渡されたParameters</param>
        /// <returns>true:移動先に遷移 / false：移動しない</returns>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            // Returning true makes Prism reuse this existing instance when navigating to the view,
            // so its state and running timer carry over.
            return true;
        }

        /// <summary>
        ///  移動元から離れたときに呼ばれるメソッド
        /// </summary>
        /// <param name="navigationContext">RequestNavigate()で渡されたParameters</param>
        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            // 何もしないがOnNavigatedToを制御する為に必要
        }
    }
}
