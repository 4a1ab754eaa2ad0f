/*
 * Declares the instance state of a worker built on BackgroundService, one part of a partial class
 * whose members here are fields only. It holds login and account-connection setting models,
 * in-memory lists of notifications and backup errors, two cancellation token sources, a Grpc.Core
 * Server with a service object, and controllers for auto backup, restore and deletion. Many fields
 * are delegates typed by request and result models. Two timers, two semaphores and sleep-tracking
 * fields complete the shared state. Apart from the mail error counter, nothing is initialized
 * here.
 */
using GalmeRen.API.Models;
using GalmeRen.Core.Commanders;
using GalmeRen.Core.Models;
using GalmeRen.Core.Utils;
using GalmeRen.Exceptions;
using GalmeRen.Service.Controllers;
using GalmeRen.Service.Controllers.Delete;
using GalmeRen.Service.Controllers.Restore;
using GalmeRen.Service.Properties;
using GalmeRen.Service.Utils;
using Grpc.Core;
using Microsoft.Extensions.Hosting;
using Microsoft.Win32;
using System.Diagnostics.CodeAnalysis;

namespace GalmeRen.Service
{
    public partial class Worker : BackgroundService
    {
        #region メンバ変数

        /// <summary>
        /// Being readonly, this interval can only be assigned in a field initializer or a
        /// constructor of Worker, so it stays fixed for the worker's lifetime.
        /// </summary>
        readonly int DELAY_INTERVAL;
        private CipheredLoginSettingModel _loginSetting;
        private CipheredAccountConnectSettingModel _accountConnectSetting;
        /// <summary>
        /// Nullable, so null stands for the state where no previous history-deletion date is
        /// recorded.
        /// </summary>
        private DateTime? _prevDeleteHistoryDate;
        private IList<NotifyResult> _notifyList;
        private IList<BackupErrorResult> _backupErrorList;
        private int _correctionCount;
        private CancellationTokenSource _cancellationTokenSource;
        /// <summary>
        /// Unlike _cancellationTokenSource, this source is nullable, so code reading it must allow
        /// for no source existing.
        /// </summary>
        private CancellationTokenSource? _ctsForServiceFunctions;
        private readonly IHostApplicationLifetime _hostApplicationLifetime;
        /// <summary>
        /// Starts at zero explicitly, while _correctionCount relies on the default of zero for int
        /// fields.
        /// </summary>
        private int _mailErrCount = 0;
        private AutoBackupCommanderService _grpcService;
        /// <summary>
        /// A Grpc.Core Server only accepts calls after Start is called, and it needs shutting down
        /// to release the ports it binds.
        /// </summary>
        private Server _grpcServer;
        private AutoBackupController _autoBackupController;
        private RestoreController _restoreController;
        private DeleteFileFolderListController _execDeleteFileFolderListController;

        private ParallelActionDispatcher _actionDispatcher;
        /// <summary>
        /// Each delegate below maps a request model to the result model it produces, or takes no
        /// argument; those returning Task complete asynchronously, the rest return their result
        /// directly.
        /// </summary>
        private Func<ManualRequest, Task<AutoBackupCommanderResult>> _execAutoBackupManuallyAction;
        private Func<ManualRequest, AutoBackupCommanderResult> _stopAutoBackupManuallyAction;
        private Func<ManualRequest, AutoBackupCommanderResult> _resumeAutoBackupManuallyAction;
        private Func<ManualRequest, EachAutoBackupStatusResult> _fetchAutoBackupStatusAction;
        private Func<CurrentAutoBackupDetailResult> _fetchCurrentAutoBackupDetailAction;
        private Func<NotifyListResult> _fetchNotifyFromService;
        private Func<BackupErrorListResult> _fetchBackupErrorFromService;
        private Func<CorrectionResult> _fetchCorrectionResult;
        private Func<ManualRequest, Task<AutoBackupCommanderResult>> _execDiffCompareAction;
        private Func<ImageAuthRequest, IsSuccessResult> _execLoginManuallyAction;
        private Func<Task<LogoutResult>> _execLogoutManuallyAction;
        private Func<Task<CheckBackupOnSleepingResult>> _checkBackupOnSleepingAction;
        private Func<NetworkDriveRequest, Task<IsSuccessResult>> _checkNetworkDrveMountable;
        private Func<NetworkDriveRequest, Task<IsSuccessResult>> _checkIsMountedNetworkDrve;
        private Func<Task<IsSuccessResult>> _checkIPv6Connection;
        private Func<CheckAutoBackupHistoryCorrectionResult> _checkAutoBackupHistoryCorrection;
        private Func<Task<IsSuccessResult>> _execUpdateHostsSetting;
        private Func<CurrentDeleteResult> _fetchDeleteAction;
        private Func<DeleteFileFolderListRequest, Task<ProcessFileItemsResult>> _execDeleteFileFolderAction;
        private Func<Task<Google.Protobuf.WellKnownTypes.Empty>> _stopDeletingFileFolderAction;
        private Func<RestoreInfo, Task<ProcessFileItemsResult>> _execRestoreFileAction;
        private Func<UserRetryRestoreInfo, Task<ProcessFileItemsResult>> _execUserRetryRestoreFileAction;
        private Func<Task<Google.Protobuf.WellKnownTypes.Empty>> _stopRestoringFileAction;
        private Func<Task<CurrentRestoreResult>> _fetchCurrentRestoreAction;
        private Func<ExecutingServiceResult> _fetchExecutingServiceAction;
        /// <summary>
        /// These two delegates are public, unlike the other delegate fields, so code outside Worker
        /// can read or replace them; both take an ExecuteFuncType.
        /// </summary>
        public Func<ExecuteFuncType, Task<TryExecuteResult>> _tryGetFuncExecutingRightsAction;
        public Func<ExecuteFuncType, Task<Google.Protobuf.WellKnownTypes.Empty>> _releaseFuncExecutingRightsAction;
        private Func<ExecutingServiceResult> _fetchExecutingServiceDelItemAction;

        private Func<MailErrorResult> _fetchMailErrorResult;

        // ログインセッション期限チェック用タイマー
        private System.Threading.Timer _loginSessionTimer;

        // 進捗情報更新用タイマー
        private System.Threading.Timer _updateTimer;
        private CommonInjectionModel _injectionModel;
        /// <summary>
        /// Kept separate from the heartbeat and power-resume semaphore declared below, so holding
        /// one does not block work guarded by the other.
        /// </summary>
        private SemaphoreSlim _dataCorrectionSemaphore;

        // スリープ前の最終日時
        private DateTime? _lastSleepingTime;
        // スリープ中に↓オプションが設定された自動バックアップを
        // 取りこぼしたかどうかのフラグ
        // ・スリープ解除時に自動バックアップを実行する
        // ・毎日～曜日自動バックアップの取りこぼし時刻を見つけた時点で
        //   スリープ解除時に自動バックアップを実行する
        private bool _hasNotExecutedDuringSleep;

        private bool _isRunnningAutoBackupHistoryCorrection;

        // ハートビートと電源モード再開時に同時に実行しないようにするためのセマフォ
        private SemaphoreSlim _HeartbeatAndPowerModeResumeSemaphore;
        /// <summary>
        /// Stored as a field, so the detector stays referenced by the worker instead of living only
        /// in a local variable.
        /// </summary>
        private WindowsEventDetector _detector;
        #endregion
    }
}
