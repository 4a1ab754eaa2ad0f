/*
 * Polls a background gRPC service once a second for auto-backup, restore and delete progress,
 * picks one activity to show, and fills bound reactive properties, most of which are also mirrored
 * into a TaskTrayBalloonModel. After each poll it switches to the captured dispatcher and reads
 * the main window's view model for the title, login state and admin flag. It also checks whether
 * the account's backup settings list any source. Menu commands show the main window, open a
 * service or admin URL through the shell, show an indicator toast, archive logs, or exit after a
 * status-dependent confirmation that stops background work first. Activation resolves the
 * application name, which in OEM mode refreshes company settings over the network first. Dispose
 * stops the timer and then releases every subscription registered in the constructor.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using GalmeRen.Core.Commanders;
using GalmeRen.Core.Const;
using GalmeRen.Core.Models;
using GalmeRen.Core.Utils;
using GalmeRen.Utils.Balloons.Models;
using GalmeRen.Views;
using Prism.Mvvm;
using Prism.Services.Dialogs;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using Prism.Unity;
using GalmeRen.Exceptions;
using GalmeRen.ViewModels;
using GalmeRen.Controllers.MessageDialog;
using GalmeRen.API.Const;
using GalmeRen.API.Utils;
using System.Reflection;

#pragma warning disable CA1816 // Dispose メソッドは、SuppressFinalize を呼び出す必要があります

namespace GalmeRen.Utils.Balloons.ViewModels
{
    /// <summary>
    /// タスクトレイクリック時のバルーンビューモデル.
    /// </summary>
    public class TaskTrayBalloonViewModel : BindableBase, IDisposable
    {
        /// <summary>バックアップ状態を表す列挙型.</summary>
        private enum EnumBackUpStatus
        {
            /// <summary>未設定.</summary>
            None = 0,

            /// <summary>バックアップ.</summary>
            BackUp = 1,

            /// <summary>リストア.</summary>
            Restore = 2,

            /// <summary>更新.</summary>
            Delete = 3,
        }

        /// <summary>UIタイトル.</summary>
        private string _title;

        /// <summary>
        /// Plain property kept in step with Title by the constructor's subscription; SetProperty
        /// raises PropertyChanged through BindableBase only when the new value differs from the
        /// stored one.
        /// </summary>
        public string _Title
        {
            get => this._title;
            set => SetProperty(ref this._title, value);
        }

        /// <summary>バージョン.</summary>
        public string Version { get => Assembly.GetExecutingAssembly().GetName().Version.ToString(); }

        /// <summary>アプリケーション名.</summary>
        public ReactiveProperty<string> Title { get; } = new ReactiveProperty<string>();

        /// <summary>
        /// Filled by OnActivatedCommand with the result of _GetAppNameAsync; it holds null until
        /// the first activation's lookup completes.
        /// </summary>
        public ReactiveProperty<string> AppName { get; } = new ReactiveProperty<string>();

        /// <summary>ツールチップテキスト.</summary>
        public string ToolTipText { get => GalmeRen.Core.Const.CoreConstFactory.Const.APPLICATION_NAME; }

        /// <summary>アイコンソース.</summary>
        public ImageSource IconSource { get => new BitmapImage(new Uri("pack://application:,,," + Const.UiConstFactory.Const.ICON_PATH)); }

        public ReactiveProperty<string> UserName { get; } = new ReactiveProperty<string>();

        /// <summary>
        /// Receives copies of most progress, status and visibility values through the constructor's
        /// subscriptions; the restore properties, Title and AppName are not copied into it.
        /// </summary>
        private TaskTrayBalloonModel _model = new TaskTrayBalloonModel();

        /// <summary>小型インジケータの状態コード.</summary>
        public ReactivePropertySlim<Core.Commanders.EachAutoBackupStatusCode> StatusCode { get; } = new ReactivePropertySlim<Core.Commanders.EachAutoBackupStatusCode>();

        /// <summary>バックアップ実行名.</summary>
        public ReactivePropertySlim<string> BackupExecutingName { get; } = new ReactivePropertySlim<string>();

        /// <summary>進捗率.</summary>
        public ReactivePropertySlim<int> ProgressPercent { get; } = new ReactivePropertySlim<int>();

        /// <summary>バックアップしなければならないコピー対象のオブジェクト数.</summary>
        public ReactivePropertySlim<long> ShouldBackupObjectCount { get; } = new ReactivePropertySlim<long>();

        /// <summary>バックアップしなければならない再度コピー対象のオブジェクト数.</summary>
        public ReactivePropertySlim<long> ShouldRetryObjectCount { get; } = new ReactivePropertySlim<long>();

        /// <summary>バックアップを実行したバックアップ対象の数.</summary>
        public ReactivePropertySlim<long> CurrentExecutedBackupCount { get; } = new ReactivePropertySlim<long>();

        /// <summary>バックアップすべきバックアップ対象の数.</summary>
        public ReactivePropertySlim<long> MaxBackupTargetCount { get; } = new ReactivePropertySlim<long>();

        /// <summary>更新状態コード.</summary>
        public ReactivePropertySlim<Core.Commanders.CurrentDeleteResult.Types.EnumDeleteStatusCode> DeleteStatusCode { get; } = new ReactivePropertySlim<Core.Commanders.CurrentDeleteResult.Types.EnumDeleteStatusCode>();

        /// <summary>更新実行名.</summary>
        public ReactivePropertySlim<string> DeleteExecutingName { get; } = new ReactivePropertySlim<string>();

        /// <summary>更新失敗数.</summary>
        public ReactivePropertySlim<long> CurrentDeletedFailureCount { get; } = new ReactivePropertySlim<long>();

        /// <summary>更新したフォルダ数.</summary>
        public ReactivePropertySlim<long> CurrentDeletedSuccessCount { get; } = new ReactivePropertySlim<long>();

        /// <summary>更新を実行したバックアップ対象の数.</summary>
        public ReactivePropertySlim<long> CurrentExecutedDeleteCount { get; } = new ReactivePropertySlim<long>();

        /// <summary>更新すべきバックアップ対象の数.</summary>
        public ReactivePropertySlim<long> MaxDeletedTargetCount { get; } = new ReactivePropertySlim<long>();

        /// <summary>バックアップ対象が存在しない場合に表示するか否か.</summary>
        public ReactivePropertySlim<bool> IsVisibleNotExistBackupSource { get; } = new ReactivePropertySlim<bool>();

        /// <summary>バックアップを解除することができるか否か.</summary>
        public ReactivePropertySlim<bool> IsVisibleStopAutoBackup { get; } = new ReactivePropertySlim<bool>();

        /// <summary>バックアップ中か否か.</summary>
        public ReactivePropertySlim<bool> IsVisibleAutoBackupState { get; } = new ReactivePropertySlim<bool>();

        /// <summary>更新中か否か.</summary>
        public ReactivePropertySlim<bool> IsVisibleDeleteState { get; } = new ReactivePropertySlim<bool>();

        /// <summary>リストア中か否か.</summary>
        public ReactivePropertySlim<bool> IsVisibleRestoreState { get; } = new ReactivePropertySlim<bool>();

        /// <summary>
        /// Status of the running restore as reported by FetchCurrentRestoreAsync; written only on
        /// ticks where restore is the activity chosen for display.
        /// </summary>
        public ReactivePropertySlim<Core.Commanders.CurrentRestoreResult.Types.EnumRestoreStatusCode> RestoreStatusCode { get; } = new ReactivePropertySlim<Core.Commanders.CurrentRestoreResult.Types.EnumRestoreStatusCode>();

        /// <summary>リストア先フォルダ名.</summary>
        public ReactivePropertySlim<string> RestoreSrcFolderName { get; } = new ReactivePropertySlim<string>();

        /// <summary>リストア残りファイル数.</summary>
        public ReactivePropertySlim<long> CurrentRestoredRemainCount { get; } = new ReactivePropertySlim<long>();

        /// <summary>リストアに失敗した件数.</summary>
        public ReactivePropertySlim<long> CurrentRestoredFailedCount { get; } = new ReactivePropertySlim<long>();

        /// <summary>リストアに成功のみした件数.</summary>
        public ReactivePropertySlim<long> CurrentRestoredSuccessCount { get; } = new ReactivePropertySlim<long>();

        /// <summary>リストアに成功_失敗を含む現在のプログレス率.</summary>
        public ReactivePropertySlim<long> CurrentRestoredProgressPerc { get; } = new ReactivePropertySlim<long>();

        /// <summary>
        /// True when the main window view model has a non-blank account ID; refreshed on the
        /// dispatcher at the end of every tick.
        /// </summary>
        public ReactivePropertySlim<bool> IsLoggedIn { get; } = new ReactivePropertySlim<bool>();

        /// <summary>
        /// Copied from InjectionModel.IsAdmin each tick; false when there is no main window view
        /// model or when the flag is null.
        /// </summary>
        public ReactivePropertySlim<bool> IsAdmin { get; } = new ReactivePropertySlim<bool>();

        /// <summary>ウィンドウを表示コマンド.</summary>
        public ReactiveCommand ShowWindowCommand { get; } = new ReactiveCommand();

        /// <summary>使い方へのリンク.</summary>
        public ReactiveCommand ShowServiceIntroductionCommand { get; } = new ReactiveCommand();

        /// <summary>サーバー管理設定コマンド.</summary>
        public ReactiveCommand ShowAdminPreferenceCommand { get; } = new ReactiveCommand();

        /// <summary>アプリケーション仕様コマンド.</summary>
        public ReactiveCommand ShowIndicatorCommand { get; } = new ReactiveCommand();

        /// <summary>ログ・設定圧縮コマンド.</summary>
        public ReactiveCommand OutputLogAndPreferenceCommand { get; } = new ReactiveCommand();

        /// <summary>アプリケーション終了コマンド.</summary>
        public ReactiveCommand ExitApplicationCommand { get; } = new ReactiveCommand();

        /// <summary>
        /// Holds every subscription and reactive property registered in the constructor; Dispose
        /// disposes it after the timer has been stopped.
        /// </summary>
        private CompositeDisposable _disposables = new CompositeDisposable();

        /// <summary>
        /// One-second timer that drives the polling loop; it is started at the end of the
        /// constructor and stopped and disposed in Dispose.
        /// </summary>
        private ReactiveTimer _timer = new ReactiveTimer(TimeSpan.FromSeconds(1));

        /// <summary>
        /// Each execution starts a fresh application-name lookup, and AppName is overwritten when
        /// that lookup finishes.
        /// </summary>
        public ReactiveCommand OnActivatedCommand { get; } = new ReactiveCommand();

        /// <summary>
        /// Dispatcher of the thread that ran the constructor; every tick sends its main-window
        /// reads and the not-found check through Invoke on it.
        /// </summary>
        private Dispatcher _dispatcher;

        /// <summary>
        /// コンストラクタ.
        /// </summary>
        public TaskTrayBalloonViewModel()
        {
            // Forwards every Title change to _Title so that property raises PropertyChanged as
            // well.
            this.Title.Subscribe(x => this._Title = x).AddTo(this._disposables);

            // AppName has no subscriber here; it is added only so Dispose releases it with the
            // rest.
            this.AppName.AddTo(this._disposables);

            // モデルの更新
            this.BackupExecutingName
                .Subscribe(x => this._model.BackupExecutingName = x)
                .AddTo(this._disposables);
            // Like the line above, each subscription in this block copies the property's new value
            // into the field of the same name on _model.
            this.DeleteExecutingName
                .Subscribe(x => this._model.DeleteExecutingName = x)
                .AddTo(this._disposables);
            // Progress and count values are mirrored in the same way, so _model always holds the
            // last numbers shown.
            this.ProgressPercent
                .Subscribe(x => this._model.ProgressPercent = x)
                .AddTo(this._disposables);
            this.ShouldBackupObjectCount
                .Subscribe(x => this._model.ShouldBackupObjectCount = x)
                .AddTo(this._disposables);
            this.ShouldRetryObjectCount
                .Subscribe(x => this._model.ShouldRetryObjectCount = x)
                .AddTo(this._disposables);
            this.CurrentDeletedFailureCount
                .Subscribe(x => this._model.CurrentDeletedFailureCount = x)
                .AddTo(this._disposables);
            this.CurrentDeletedSuccessCount
                .Subscribe(x => this._model.CurrentDeletedSuccessCount = x)
                .AddTo(this._disposables);
            this.CurrentExecutedBackupCount
                .Subscribe(x => this._model.CurrentExecutedBackupCount = x)
                .AddTo(this._disposables);
            this.MaxBackupTargetCount
                .Subscribe(x => this._model.MaxBackupTargetCount = x)
                .AddTo(this._disposables);
            this.CurrentExecutedDeleteCount
                .Subscribe(x => this._model.CurrentExecutedDeleteCount = x)
                .AddTo(this._disposables);
            this.MaxDeletedTargetCount
                .Subscribe(x => this._model.MaxDeletedTargetCount = x)
                .AddTo(this._disposables);
            // Both status codes are mirrored, so _model knows which backup or delete phase is
            // displayed.
            this.StatusCode
                .Subscribe(x => this._model.StatusCode = x)
                .AddTo(this._disposables);
            this.DeleteStatusCode
                .Subscribe(x => this._model.DeleteStatusCode = x)
                .AddTo(this._disposables);

            // The visibility flags are mirrored too, including the writes made by
            // _InitializeAutoBackupItems and the dispatcher block.
            this.IsVisibleNotExistBackupSource
                .Subscribe(x => this._model.IsVisibleNotExistBackupSource = x)
                .AddTo(this._disposables);
            this.IsVisibleStopAutoBackup
                .Subscribe(x => this._model.IsVisibleStopAutoBackup = x)
                .AddTo(this._disposables);
            this.IsVisibleAutoBackupState
                .Subscribe(x => this._model.IsVisibleAutoBackupState = x)
                .AddTo(this._disposables);
            this.IsVisibleDeleteState
                .Subscribe(x => this._model.IsVisibleDeleteState = x)
                .AddTo(this._disposables);

            // Login and admin state reach _model on every tick in which the dispatcher block sets
            // them.
            this.IsLoggedIn
                .Subscribe(x => this._model.IsLoggedIn = x)
                .AddTo(this._disposables);
            this.IsAdmin
                .Subscribe(x => this._model.IsAdmin = x)
                .AddTo(this._disposables);

            // The restore properties are not mirrored into _model; they are registered only so
            // Dispose releases them.
            this.IsVisibleRestoreState
                .AddTo(this._disposables);
            this.RestoreStatusCode
                .AddTo(this._disposables);
            this.RestoreSrcFolderName
                .AddTo(this._disposables);
            this.CurrentRestoredRemainCount
                .AddTo(this._disposables);
            this.CurrentRestoredFailedCount
                .AddTo(this._disposables);
            this.CurrentRestoredSuccessCount
                .AddTo(this._disposables);
            this.CurrentRestoredProgressPerc
                .AddTo(this._disposables);

            // メニュー項目選択時の処理.
            this.ShowWindowCommand.Subscribe(() => _ShowWindowAction()).AddTo(this._disposables);
            // Each menu command is routed to a private action; an exception thrown by an action
            // surfaces from the command's execution.
            this.ShowServiceIntroductionCommand.Subscribe(() => _ShowServiceIntroductionAction()).AddTo(this._disposables);
            this.ShowAdminPreferenceCommand.Subscribe(() => _ShowAdminPreferenceAction()).AddTo(this._disposables);
            this.ShowIndicatorCommand.Subscribe(() => _ShowIndicatorAction()).AddTo(this._disposables);
            this.OutputLogAndPreferenceCommand.Subscribe(() => _OutputLogAndPreferenceAction()).AddTo(this._disposables);
            // Exit is asynchronous inside the action, so the command returns before the
            // confirmation and shutdown steps run.
            this.ExitApplicationCommand.Subscribe(() => _ExitApplicationAction()).AddTo(this._disposables);

            // Runs as an async handler, so AppName is set only after the lookup, including any OEM
            // network calls, completes; executing again before then starts a second lookup.
            this.OnActivatedCommand.Subscribe(async () => this.AppName.Value = await _GetAppNameAsync()).AddTo(this._disposables);

            // Captures the dispatcher of the constructing thread; the tick handler relies on it to
            // reach Application.Current and the main window safely.
            _dispatcher = Dispatcher.CurrentDispatcher;

            // Each tick makes three gRPC fetches in sequence, chooses one activity, and updates
            // its properties; any failure resets the backup display. Because the handler is
            // asynchronous, a slow tick can still be running when the next one fires.
            this._timer.Subscribe(async x =>
            {
                try
                {
                    // The shared client is obtained inside the try, so a failure to get it is
                    // logged and resets the display like any other error.
                    var client = Controllers.Grpc.GrpcClientSingleton.Instance.Client;
                    // The three fetches run one after another; an RpcException from any of them
                    // skips every update below for this tick.
                    var result = await client.FetchCurrentAutoBackupDetailAsync(new Google.Protobuf.WellKnownTypes.Empty());

                    var deleteResult = await client.FetchCurrentDeleteAsync(new Google.Protobuf.WellKnownTypes.Empty());

                    var restoreResult = await client.FetchCurrentRestoreAsync(new Google.Protobuf.WellKnownTypes.Empty());

                    // Chooses a single activity with backup ahead of restore ahead of delete, so
                    // at most one panel is shown per tick.
                    EnumBackUpStatus backGround = checkBackGround(result.Status, restoreResult.Status, deleteResult.Status);

                    // All four panel flags are cleared first, so only the chosen case turns its
                    // own flag back on; the default case shows the stop option again through
                    // _InitializeAutoBackupItems.
                    this.IsVisibleStopAutoBackup.Value = false;
                    this.IsVisibleAutoBackupState.Value = false;
                    this.IsVisibleDeleteState.Value = false;
                    this.IsVisibleRestoreState.Value = false;

                    switch (backGround)
                    {
                        case EnumBackUpStatus.BackUp:
                            var converter = new Utils.Converters.EachAutoBackupStatusCodeToNameConverter();
                            this.StatusCode.Value = result.Status;
                            // This case is reached only when result.Status is not None, so these
                            // two lines leave the stop option hidden and the backup state panel
                            // shown.
                            this.IsVisibleStopAutoBackup.Value = result.Status == Core.Commanders.EachAutoBackupStatusCode.None;
                            this.IsVisibleAutoBackupState.Value = result.Status != Core.Commanders.EachAutoBackupStatusCode.None;
                            this.BackupExecutingName.Value = result.CurrentExecutingName;

                            // A zero maximum would divide by zero, so progress is forced to 0
                            // instead.
                            if (result.MaxObjectCount != 0)
                            {
                                // Retried objects count half. Example: Current 60, Retry 20, Max
                                // 100 gives (60 − 20 + 20 × 0.5) / 100 = 0.5. The 0.5 factor makes
                                // the expression a double.
                                var percent = ((result.CurrentObjectCount - result.RetryObjectCount) + (result.RetryObjectCount * 0.5)) / result.MaxObjectCount;
                                // The cast truncates toward zero, so 0.499 becomes 49 and a ratio
                                // of 1.0 becomes 100.
                                this.ProgressPercent.Value = (int)(percent * 100);
                            }
                            else
                            {
                                this.ProgressPercent.Value = 0;
                            }

                            // Remaining objects are the maximum minus the current count, for
                            // example 100 − 60 = 40; retries are reported separately on the next
                            // line.
                            this.ShouldBackupObjectCount.Value = result.MaxObjectCount - result.CurrentObjectCount;
                            this.ShouldRetryObjectCount.Value = result.RetryObjectCount;
                            this.CurrentExecutedBackupCount.Value = result.CurrentExecutedBackupTargetCount;
                            this.MaxBackupTargetCount.Value = result.MaxBackupTargetCount;
                            break;
                        // Restore is shown only when no auto-backup is running, as decided by
                        // checkBackGround.
                        case EnumBackUpStatus.Restore:
                            this.IsVisibleRestoreState.Value = true;
                            this.RestoreStatusCode.Value = restoreResult.Status;
                            this.RestoreSrcFolderName.Value = restoreResult.CurrentDstFolderName;
                            // Remaining equals total minus successes minus failures, for example
                            // 200 − 120 − 30 = 50.
                            this.CurrentRestoredRemainCount.Value = restoreResult.TotalRestoreFileCount - restoreResult.CurrentRestoredSuccessCount - restoreResult.CurrentRestoredFailureCount;
                            this.CurrentRestoredFailedCount.Value = restoreResult.CurrentRestoredFailureCount;

                            this.CurrentRestoredSuccessCount.Value = restoreResult.CurrentRestoredSuccessCount;
                            // A total of zero would divide by zero, so progress shows 0.
                            if (restoreResult.TotalRestoreFileCount == 0)
                            {
                                this.CurrentRestoredProgressPerc.Value = 0L;
                            }
                            else
                            {
                                // Scaled by 99, so progress never reaches 100: 150 of 200 handled
                                // gives 150 × 99 / 200 = 74.25, which becomes 74, and 200 of 200
                                // gives 99.
                                int perc = (int)(((restoreResult.CurrentRestoredFailureCount + restoreResult.CurrentRestoredSuccessCount) * 99.0) / restoreResult.TotalRestoreFileCount);
                                this.CurrentRestoredProgressPerc.Value = perc;
                            }

                            break;

                        case EnumBackUpStatus.Delete:
                            // Delete values are copied straight from the service result, with no
                            // derived percentage.
                            this.IsVisibleDeleteState.Value = true;
                            this.DeleteStatusCode.Value = deleteResult.Status;
                            this.DeleteExecutingName.Value = deleteResult.CurrentExecutingName;
                            this.CurrentDeletedFailureCount.Value = deleteResult.CurrentDeletedFailureCount;
                            this.CurrentDeletedSuccessCount.Value = deleteResult.CurrentDeletedSuccessCount;
                            this.CurrentExecutedDeleteCount.Value = deleteResult.CurrentExecutedDeleteCount;
                            this.MaxDeletedTargetCount.Value = deleteResult.MaxDeletedTargetCount;
                            break;
                        default:
                            // None of the three activities is running, so the backup fields reset
                            // and the stop option shows.
                            _InitializeAutoBackupItems();
                            break;
                    }
                }
                catch (Grpc.Core.RpcException ex)
                {
                    // A gRPC failure, such as the service being unreachable, is logged at debug
                    // level only, while other exceptions are logged as errors. Both reset only the
                    // backup fields and flags; the restore and delete counters keep their last
                    // values.
                    LogSingleton.Instance.Debug(ex);
                    _InitializeAutoBackupItems();
                }
                catch (Exception ex)
                {
                    LogSingleton.Instance.Error(ex);
                    _InitializeAutoBackupItems();
                }

                // This stage runs even when the fetch failed, so title, login, admin and
                // backup-source state refresh on every tick.
                try
                {
                    // Invoke blocks the tick until the UI-thread work finishes; the
                    // TaskCanceledException it raises when the dispatcher stops is caught and
                    // ignored below.
                    _dispatcher.Invoke(() =>
                    {
                        try
                        {
                            // Application.Current can be null during shutdown. Null propagation
                            // then gives a null title, logged out, not admin, and a not-found flag
                            // of true, because a null account ID returns true.
                            var mainWindow = Application.Current?.MainWindow;
                            // Any other DataContext type also yields null here, with the same
                            // outcome as a missing window.
                            var viewModel = mainWindow?.DataContext as MainWindowViewModel;

                            // タイトル
                            this.Title.Value = viewModel?.Title;

                            // アカウントID取得->ログイン状態か否か
                            this.IsLoggedIn.Value = !String.IsNullOrWhiteSpace(viewModel?.InjectionModel?.AccountId);

                            // 管理者か否か
                            this.IsAdmin.Value = viewModel != null && viewModel.InjectionModel.IsAdmin != null ? (bool)viewModel.InjectionModel.IsAdmin : false;

                            // バックアップ対象が見つかりません.
                            if (!this.IsVisibleRestoreState.Value && !this.IsVisibleDeleteState.Value)
                            {
                                // 1秒に一回チェックし、存在しなければ表示、存在すれば非表示
                                this.IsVisibleNotExistBackupSource.Value = _IsNotExistsBackupSource(viewModel?.InjectionModel.AccountId);

                                // A missing backup source overrides the backup panels: all four
                                // flags are cleared so only the not-found message remains. Restore
                                // and delete are already false in this branch.
                                if (this.IsVisibleNotExistBackupSource.Value)
                                {
                                    this.IsVisibleStopAutoBackup.Value = false;
                                    this.IsVisibleAutoBackupState.Value = false;
                                    this.IsVisibleRestoreState.Value = false;
                                    this.IsVisibleDeleteState.Value = false;
                                }
                            }
                            else
                            {
                                // While restore or delete is shown, the not-found message stays
                                // hidden and the backup settings file is not read.
                                this.IsVisibleNotExistBackupSource.Value = false;
                            }
                        }
                        catch (InvalidOperationException ex)
                        {
                            // The rest of this tick's UI refresh is skipped; the next tick
                            // retries.
                            LogSingleton.Instance.Error(ex);
                        }
                    });
                }
                catch (System.Threading.Tasks.TaskCanceledException)
                {
                }
            }).AddTo(this._disposables);

            // Started only after the handler is subscribed, so every tick reaches it.
            this._timer.Start();
        }

        /// <summary>
        /// Priority is backup, then restore, then delete. Example: backup None, restore running and
        /// delete running gives Restore; all three None gives None.
        /// </summary>
        private static EnumBackUpStatus checkBackGround(Core.Commanders.EachAutoBackupStatusCode eachAutoBackupStatusCode, Core.Commanders.CurrentRestoreResult.Types.EnumRestoreStatusCode restoreStatusCode, Core.Commanders.CurrentDeleteResult.Types.EnumDeleteStatusCode deleteStatusCode)
        {
            var result = EnumBackUpStatus.None;

            if (eachAutoBackupStatusCode != Core.Commanders.EachAutoBackupStatusCode.None)
            {
                result = EnumBackUpStatus.BackUp;
            }
            else if (restoreStatusCode != Core.Commanders.CurrentRestoreResult.Types.EnumRestoreStatusCode.None)
            {
                result = EnumBackUpStatus.Restore;
            }
            else if (deleteStatusCode != Core.Commanders.CurrentDeleteResult.Types.EnumDeleteStatusCode.None)
            {
                result = EnumBackUpStatus.Delete;
            }

            return result;
        }

        /// <summary>
        /// 各オートバックアップ項目を初期化.
        /// </summary>
        private void _InitializeAutoBackupItems()
        {
            // Resets only the backup fields and all four panel flags; restore and delete counters
            // keep their last values but stay hidden.
            this.StatusCode.Value = Core.Commanders.EachAutoBackupStatusCode.None;
            // Shows the stop option, the state used for both idle and error.
            this.IsVisibleStopAutoBackup.Value = true;
            this.IsVisibleAutoBackupState.Value = false;
            this.IsVisibleRestoreState.Value = false;
            this.IsVisibleDeleteState.Value = false;

            this.ProgressPercent.Value = 0;
            this.ShouldBackupObjectCount.Value = 0;
            this.ShouldRetryObjectCount.Value = 0;
            this.CurrentExecutedBackupCount.Value = 0;
            this.MaxBackupTargetCount.Value = 0;
        }

        /// <summary>
        /// Dispose.
        /// </summary>
        public void Dispose()
        {
            // The timer is stopped before the subscriptions are disposed, so no new tick starts
            // during teardown; the timer itself is disposed last.
            this._timer.Stop();
            this._disposables.Dispose();
            this._timer.Dispose();
        }

        /// <summary>
        /// バックアップ対象が存在しない場合に表示するか否か.
        /// </summary>
        /// <param name="accountId">ログインしたアカウントID.</param>
        /// <returns>アカウントIDがNullOrEmptyの場合はtrue、バックアップ対象が存在しない場合はtrue、存在する場合はfalseを返却する.</returns>
        private bool _IsNotExistsBackupSource(string accountId)
        {
            // An empty account ID counts as no source, so a logged-out user sees the not-found
            // message unless restore or delete is shown.
            if (String.IsNullOrEmpty(accountId))
            {
                return true;
            }
            else
            {
                // The account's default backup settings are loaded on each call, so this runs once
                // a second while restore and delete are idle.
                var model = new BackupSettingModel();
                var repository = Core.Repositories.SettingFileRepositoryFactory.CreateBackupSettingModelRepository();

                try
                {
                    model.Copy(repository.LoadDefault(accountId));
                }
                catch (Exception ex)
                {
                    // Any load failure, including a missing file, is treated as having no source.
                    LogSingleton.Instance.Debug(ex);
                    return true;
                }

                // An empty source list gives true; one or more entries gives false.
                return model.BackupSourceList.Count == 0 ? true : false;
            }
        }

        /// <summary>
        /// ウィンドウを表示.
        /// </summary>
        private void _ShowWindowAction()
        {
            // Shows, activates, then sets Normal, so a hidden or minimized window comes back in
            // front.
            Application.Current.MainWindow.Show();
            Application.Current.MainWindow.Activate();
            Application.Current.MainWindow.WindowState = WindowState.Normal;
        }

        /// <summary>
        /// サービスURLの表示.
        /// </summary>
        private void _ShowServiceIntroductionAction()
        {
            // The URL stays empty when the settings file is missing or unreadable, which leads to
            // the exception thrown by the check below.
            var url = string.Empty;
            var companySettingRepository = Core.Repositories.SettingFileRepositoryFactory.CreateCompanySettingModelRepository();
            var companySetting = new CompanySettingModel();
            try
            {
                try
                {
                    // A company-specific link is used when present; otherwise the built-in service
                    // URL constant is used.
                    companySetting.Copy(companySettingRepository.LoadDefault());
                    if (!String.IsNullOrEmpty(companySetting.ServiceIntroLink))
                    {
                        url = companySetting.ServiceIntroLink;
                    }
                    else
                    {
                        url = Const.UiConstFactory.Const.SERVICE_INTRODUCTION_URL;
                    }
                }
                catch (FileNotExistException ex)
                {
                    LogSingleton.Instance.Error(ex);
                    // A missing or unreadable file is replaced with default settings, and the URL
                    // is left empty for this call.
                    companySettingRepository.SaveDefault(new CompanySettingModel());
                }
                catch (MessagePack.MessagePackSerializationException ex)
                {
                    LogSingleton.Instance.Error(ex);
                    companySettingRepository.SaveDefault(new CompanySettingModel());
                }
            }
            catch (Exception ex)
            {
                // Other failures, including one from SaveDefault inside the handlers, are logged
                // and rethrown to the command.
                LogSingleton.Instance.Error(ex);
                throw;
            }

            // URLチェック.
            if (string.IsNullOrWhiteSpace(url))
            {
                LogSingleton.Instance.Debug("URLの取得に失敗");
                // Reached only when the settings load failed or the chosen link is blank.
                throw new GalmeRenAppException("URL is Null or Empty or WhiteSpace");
            }

            // UseShellExecute hands the URL to the shell, which opens it with the default handler
            // instead of treating it as an executable path.
            ProcessStartInfo p = new ProcessStartInfo(url);
            p.UseShellExecute = true;
            Process.Start(p);
        }

        /// <summary>
        /// 管理者設定.
        /// </summary>
        private void _ShowAdminPreferenceAction()
        {
            // The null-conditional accesses below handle a main window whose DataContext is not
            // this view model type.
            var viewModel = Application.Current.MainWindow.DataContext as MainWindowViewModel;
            string url;
            // In OEM mode the admin URL comes from the company settings file; in other modes it is
            // built from constants.
            if (CoreConstFactory.Const.APP_MODE == AppMode.OEM)
            {
                var companySettingRepository = Core.Repositories.SettingFileRepositoryFactory.CreateCompanySettingModelRepository();
                var companySetting = new CompanySettingModel();
                try
                {
                    try
                    {
                        // On a missing or unreadable file, a default file is written and
                        // companySetting stays default, so the URL may be empty and fail the
                        // check.
                        companySetting.Copy(companySettingRepository.LoadDefault());
                    }
                    catch (FileNotExistException ex)
                    {
                        LogSingleton.Instance.Error(ex);
                        companySettingRepository.SaveDefault(new CompanySettingModel());
                    }
                    catch (MessagePack.MessagePackSerializationException ex)
                    {
                        LogSingleton.Instance.Error(ex);
                        companySettingRepository.SaveDefault(new CompanySettingModel());
                    }
                }
                catch (Exception ex)
                {
                    LogSingleton.Instance.Error(ex);
                    throw;
                }

                // IPv6 selects the IPv6 URL; IPv4, any other protocol, or a missing view model
                // (null) falls to the IPv4 URL.
                url = viewModel?.InjectionModel?.InternetProtocol switch
                {
                    InternetProtocolType.IPv4 => companySetting.AdminUrlIpv4,
                    InternetProtocolType.IPv6 => companySetting.AdminUrlIpv6,
                    _ => companySetting.AdminUrlIpv4,
                };
            }
            else
            {
                // Base URL for the protocol, or IPv4 when unknown, followed by a path; AiO_Network
                // gets its own path constant.
                url = UrlUtil.GetBaseUrl(viewModel?.InjectionModel?.InternetProtocol ?? InternetProtocolType.IPv4) +
                    (viewModel?.InjectionModel?.InternetProtocol == InternetProtocolType.AiO_Network ? Const.UiConstFactory.Const.ADMIN_SETTING_URL_PATH_AiO_Network : Const.UiConstFactory.Const.ADMIN_SETTING_URL_PATH);
            }
            // URLチェック.
            if (string.IsNullOrWhiteSpace(url))
            {
                LogSingleton.Instance.Debug("URLの取得に失敗");
                throw new GalmeRenAppException("URL is Null or Empty or WhiteSpace");
            }

            ProcessStartInfo p = new ProcessStartInfo(url);
            p.UseShellExecute = true;
            Process.Start(p);
        }

        /// <summary>
        /// アプリケーション仕様.
        /// </summary>
        private void _ShowIndicatorAction()
        {
            var viewModel = Application.Current.MainWindow.DataContext as MainWindowViewModel;
            // Does nothing when no account is logged in.
            if (String.IsNullOrEmpty(viewModel.InjectionModel.AccountId))
            {
                return;
            }

            // Load
            var connectSettingRepository = Core.Repositories.SettingFileRepositoryFactory.CreateCipheredConnectSettingModelRepository();
            // Assigned on every path through the inner try and its handlers, so it is set before
            // the protocol check below.
            CipheredAccountConnectSettingModel accountConnectSettingModel;
            var connectSetting = new CipheredConnectSettingModel();
            try
            {
                try
                {
                    connectSetting.Copy(connectSettingRepository.LoadDefault());
                    // Picks this account's entry from the loaded connect settings.
                    accountConnectSettingModel = connectSetting.FindByAccountId(viewModel.InjectionModel.AccountId);
                }
                catch (FileNotExistException ex)
                {
                    LogSingleton.Instance.Error(ex);
                    // A missing or unreadable file is rebuilt with a new entry for this account,
                    // storing its ID in ciphered form, and saved at once.
                    accountConnectSettingModel = new CipheredAccountConnectSettingModel();
                    accountConnectSettingModel.SetLoggedInAccountIdWithCipher(viewModel.InjectionModel.AccountId);
                    connectSetting.Models.Add(accountConnectSettingModel);

                    connectSettingRepository.SaveDefault(connectSetting);
                }
                catch (MessagePack.MessagePackSerializationException ex)
                {
                    LogSingleton.Instance.Error(ex);
                    accountConnectSettingModel = new CipheredAccountConnectSettingModel();
                    accountConnectSettingModel.SetLoggedInAccountIdWithCipher(viewModel.InjectionModel.AccountId);
                    connectSetting.Models.Add(accountConnectSettingModel);

                    connectSettingRepository.SaveDefault(connectSetting);
                }
            }
            catch (Exception ex)
            {
                LogSingleton.Instance.Error(ex);
                // Other failures, including a failing SaveDefault, are logged and rethrown to the
                // command.
                throw;
            }

            // APのみ、swaggerのみは設定から開けない.
            if ((viewModel.InjectionModel.InternetProtocol == InternetProtocolType.IPv4
                || viewModel.InjectionModel.InternetProtocol == InternetProtocolType.Swagger)
                && (String.IsNullOrWhiteSpace(accountConnectSettingModel.UncipheredLoggedInAccountId)))
            {
                // For IPv4 or Swagger with a blank deciphered account ID nothing is shown; other
                // protocols always continue.
                return;
            }

            var toast = new GalmeRen.Controllers.Toast.ToastController();
            // Passes the whole connect settings object loaded or rebuilt above, not just this
            // account's entry.
            toast.ShowIndicator(viewModel.InjectionModel, connectSetting, true, true);
        }

        /// <summary>
        /// ログ・設定圧縮実行.
        /// </summary>
        private void _OutputLogAndPreferenceAction()
        {
            var viewModel = Application.Current.MainWindow.DataContext as MainWindowViewModel;
            // Does nothing when no account is logged in.
            if (String.IsNullOrEmpty(viewModel.InjectionModel.AccountId))
            {
                return;
            }

            var controller = new Controllers.ArchiveLogFiles.ArchiveLogFilesController();

            // Archiving and any dialogs are left to the controller, which receives the main menu
            // view model, dialog service and injection model.
            controller.OutputLogAndSetteing(viewModel.MainMenuViewModel, viewModel.DialogService, viewModel.InjectionModel);
        }

        /// <summary>
        /// アプリケーションを終了.
        /// </summary>
        private async void _ExitApplicationAction()
        {
            // Asks the service what is running, chooses a confirmation message, and shuts down
            // only on OK or Yes.
            var viewModel = Application.Current.MainWindow.DataContext as MainWindowViewModel;
            var dialogController = new Controllers.MessageDialog.MessageDialogController(viewModel.InjectionModel);
            ButtonResult result = ButtonResult.None;

            // アプリケーションの状態によって終了時に表示するメッセージが異なる
            var client = Controllers.Grpc.GrpcClientSingleton.Instance.Client;
            // Fetched before any dialog, so the message matches the service's state at this
            // moment.
            var executingService = new Core.Commanders.ExecutingServiceResultWrapper(await client.FetchExecutingServiceAsync(new Google.Protobuf.WellKnownTypes.Empty()));

            MessagesForUsers? msgId;

            var status = executingService.Status;
            // Status is a flag set, and each case matches an exact combination; for example,
            // backup plus auth gives Q004. Any unlisted combination goes to Q999 and the branch
            // below.
            switch (executingService.Status)
            {
                // Nothing running means no dialog, and exit proceeds.
                case Core.Commanders.ExecutingServiceState.NotExecuting:
                    msgId = null;
                    break;
                case Core.Commanders.ExecutingServiceState.NowRunngingBackup:
                    msgId = MessagesForUsers.Q003;
                    break;
                case Core.Commanders.ExecutingServiceState.Auth:
                    msgId = MessagesForUsers.Q000;
                    break;
                case Core.Commanders.ExecutingServiceState.NowRunngingBackup | Core.Commanders.ExecutingServiceState.Auth:
                    msgId = MessagesForUsers.Q004;
                    break;
                case Core.Commanders.ExecutingServiceState.NowRestoringItems:
                    msgId = MessagesForUsers.Q005;
                    break;
                case Core.Commanders.ExecutingServiceState.NowRestoringItems | Core.Commanders.ExecutingServiceState.Auth:
                    msgId = MessagesForUsers.W_COMMON_110015__復元と複数実行中__複数実行中中断確認;
                    break;
                case Core.Commanders.ExecutingServiceState.NowRestoringItems | Core.Commanders.ExecutingServiceState.NowRunngingBackup:
                    msgId = MessagesForUsers.Q006;
                    break;
                case Core.Commanders.ExecutingServiceState.NowRestoringItems | Core.Commanders.ExecutingServiceState.NowRunngingBackup | Core.Commanders.ExecutingServiceState.Auth:
                    msgId = MessagesForUsers.Q007;
                    break;
                case Core.Commanders.ExecutingServiceState.FetchBackupHistory:
                    msgId = MessagesForUsers.Q300;
                    break;
                case Core.Commanders.ExecutingServiceState.FetchBackupHistory | Core.Commanders.ExecutingServiceState.Auth:
                    msgId = MessagesForUsers.Q301;
                    break;
                case Core.Commanders.ExecutingServiceState.NowDeletingItems:
                    msgId = MessagesForUsers.W_COMMON_100002__削除__削除処理中断確認;
                    break;
                // Delete with or without auth uses the same message.
                case Core.Commanders.ExecutingServiceState.NowDeletingItems | Core.Commanders.ExecutingServiceState.Auth:
                    msgId = MessagesForUsers.W_COMMON_100002__削除__削除処理中断確認;
                    break;
                default:
                    msgId = MessagesForUsers.Q999;
                    break;
            }

            if (!msgId.HasValue)
            {
                // Exit is confirmed without asking.
                result = ButtonResult.OK;
            }
            else if (msgId == MessagesForUsers.Q999)
            {
                // With BlockShutdown set, each matching flag shows its own dialog in turn and only
                // the last answer is kept; if no listed flag matches, result stays None and the
                // app keeps running.
                if (executingService.Status.Includes(Core.Commanders.ExecutingServiceState.BlockShutdown))
                {
                    if (executingService.Status.Includes(Core.Commanders.ExecutingServiceState.NowRunngingBackup))
                    {
                        result = dialogController.ShowDialogAndWriteLog(viewModel.DialogService, MessagesForUsers.Q003);
                    }

                    if (executingService.Status.Includes(Core.Commanders.ExecutingServiceState.Auth))
                    {
                        result = dialogController.ShowDialogAndWriteLog(viewModel.DialogService, MessagesForUsers.Q004);
                    }

                    if (executingService.Status.Includes(Core.Commanders.ExecutingServiceState.FetchBackupHistory))
                    {
                        result = dialogController.ShowDialogAndWriteLog(viewModel.DialogService, MessagesForUsers.Q005);
                    }

                    if (executingService.Status.Includes(Core.Commanders.ExecutingServiceState.NowRestoringItems))
                    {
                        result = dialogController.ShowDialogAndWriteLog(viewModel.DialogService, MessagesForUsers.Q006);
                    }

                    if (executingService.Status.Includes(Core.Commanders.ExecutingServiceState.UpdateCompanySetting))
                    {
                        result = dialogController.ShowDialogAndWriteLog(viewModel.DialogService, MessagesForUsers.Q007);
                    }

                    if (executingService.Status.Includes(Core.Commanders.ExecutingServiceState.PreferenceSetting))
                    {
                        result = dialogController.ShowDialogAndWriteLog(viewModel.DialogService, MessagesForUsers.Q008);
                    }
                }
                else if (executingService.Status.Includes(Core.Commanders.ExecutingServiceState.Auth))
                {
                    // Without BlockShutdown, any unlisted state that includes auth gets this
                    // prompt.
                    result = dialogController.ShowDialogAndWriteLog(viewModel.DialogService, MessagesForUsers.Q002);
                }
                else if (System.Numerics.BitOperations.PopCount((ulong)executingService.Status) > 1)
                {
                    result = dialogController.ShowDialogAndWriteLog(viewModel.DialogService, MessagesForUsers.Q999);
                }
                else
                {
                    // A single unlisted flag exits without asking.
                    result = ButtonResult.OK;
                }
            }
            else
            {
                // Listed states show their own message and use its answer.
                result = dialogController.ShowDialogAndWriteLog(viewModel.DialogService, msgId.Value);
            }

            // OK and Yes both confirm; Cancel, No and None leave the app running.
            if (result == ButtonResult.OK || result == ButtonResult.Yes)
            {
                // Restore and delete are stopped in the service first, then local parallel and
                // exclusive work is cancelled before HTTP resources are released.
                await client.StopRestoringFileItemsAsync(new Google.Protobuf.WellKnownTypes.Empty());
                await client.StopDeletingFileFolderAsync(new Google.Protobuf.WellKnownTypes.Empty());

                // リソース解放. HttpはUnity終了時に行う.
                Controllers.ExclusiveFunction.ParallelActionDispatcherSingleton.Cancel();
                // Awaited with exitingApp true, so cancellation completes before the HTTP client
                // manager is disposed.
                await Controllers.ExclusiveFunction.ExclusiveFuncController.Instance.Cancel(exitingApp: true);
                API.Repositories.HttpClientManager.Dispose();

                // Shutdown runs last, after every stop and cancel step has returned.
                Application.Current.Shutdown();
            }
        }

        /// <summary>
        /// IsLoggedInが前提.
        /// </summary>
        /// <returns>アプリケーション名.</returns>
        private async Task<string> _GetAppNameAsync()
        {
            // The constant name is returned unless the app is in OEM mode and the main window's
            // view model is available.
            var appName = Const.UiConstFactory.Const.APPLICATION_NAME;

            // Requires the main window to be MainWindow with this view model type; otherwise the
            // constant name is used.
            var dataContext = (Application.Current.MainWindow as MainWindow)?.DataContext as MainWindowViewModel;
            if (dataContext == null)
            {
                return appName;
            }

            // Outside OEM mode no settings are read and no network calls are made.
            if (GalmeRen.Core.Const.CoreConstFactory.Const.APP_MODE != Core.Const.AppMode.OEM)
            {
                return appName;
            }

            var injectionModel = dataContext.InjectionModel;
            try
            {
                var connectSettingRepository = Core.Repositories.SettingFileRepositoryFactory.CreateCipheredConnectSettingModelRepository();
                var accountConnectSettingModel = new CipheredAccountConnectSettingModel();
                var connectSetting = new CipheredConnectSettingModel();

                try
                {
                    // On a missing or unreadable file, connect settings are rebuilt with an entry
                    // for the current account and saved before the OEM calls that take them.
                    connectSetting.Copy(connectSettingRepository.LoadDefault());
                }
                catch (FileNotExistException ex)
                {
                    LogSingleton.Instance.Error(ex);
                    accountConnectSettingModel = new CipheredAccountConnectSettingModel();
                    accountConnectSettingModel.SetLoggedInAccountIdWithCipher(injectionModel.AccountId);
                    connectSetting.Models.Add(accountConnectSettingModel);

                    connectSettingRepository.SaveDefault(connectSetting);
                }
                catch (MessagePack.MessagePackSerializationException ex)
                {
                    LogSingleton.Instance.Error(ex);
                    accountConnectSettingModel = new CipheredAccountConnectSettingModel();
                    accountConnectSettingModel.SetLoggedInAccountIdWithCipher(injectionModel.AccountId);
                    connectSetting.Models.Add(accountConnectSettingModel);

                    connectSettingRepository.SaveDefault(connectSetting);
                }
                // The company code and service ID come from the OEM singleton and identify which
                // company settings to fetch.
                var companyModel = new OEMCompanyModel()
                {
                    OemCompanyCode = OEMCompanySingleton.Instance.LoadCompanyCode(),
                    ServiceId = OEMCompanySingleton.Instance.GetServiceId(),
                };
                var externalInformationController = new Core.Controllers.ExternalInformation.OEMExternalInformationController();
                // Fetches and saves company settings, then updates the storage plan status; a
                // failure in either is logged and the name is still read in finally.
                await externalInformationController.FetchAndSaveCompanySetting(companyModel, injectionModel, connectSetting);
                await externalInformationController.UpdateStragePlanStatus(injectionModel, connectSetting);
            }
            catch (Exception ex)
            {
                LogSingleton.Instance.Error(ex);
            }
            finally
            {
                // Runs even after failures above, so the name comes from whatever company settings
                // file is on disk; if that load fails, the constant name is kept.
                try
                {
                    var companySettingModelRepository = Core.Repositories.SettingFileRepositoryFactory.CreateCompanySettingModelRepository();
                    var companySetting = companySettingModelRepository.LoadDefault();

                    // The OEM service name followed by a full-width space and a fixed suffix; a
                    // null service name leaves only the suffix.
                    appName = $"{companySetting.OemServiceName}　大容量バックアップ専用ツール";
                }
                catch (Exception ex)

                {
                    LogSingleton.Instance.Error(ex);
                }
            }

            return appName;
        }
    }
}
