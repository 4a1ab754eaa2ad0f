/*
 * Runs backups of local source folders to a server, either for every configured source on a
 * schedule or for one chosen source on request, and can also rebuild the server comparison table
 * for one source on its own. For each source the run opens one SQLite file that holds the previous
 * and current statuses, the source records and the comparison table. It then checks the account's
 * folder authority, clears the stored state when the destination path changed, can list the server
 * tree into the comparison table through recursive paged calls, and hands everything to
 * ExecEachBackupAsync. Outcomes go to a history file grouped by one Guid per run, and mail is sent
 * from finally blocks when a result carries an error. Progress lives in fields that callers read
 * (ExecStatus, AutoBackupTargetStatuses and the counters), and pausing shares
 * _eachBackupAutoResetEvent and _isResumed with ResumeEachBackup.
 */
using GalmeRen.API.Const;
using GalmeRen.API.Models;
using GalmeRen.API.Models.Authentication;
using GalmeRen.API.Models.FileSystemObject;
using GalmeRen.API.Models.Upload;
using GalmeRen.API.Models.User;
using GalmeRen.API.Repositories.Authentication;
using GalmeRen.API.Repositories.FileSystemObject;
using GalmeRen.API.Repositories.Upload;
using GalmeRen.API.Repositories.User;
using GalmeRen.Core.Commanders;
using GalmeRen.Core.Const;
using GalmeRen.Core.Controllers;
using GalmeRen.Core.Controllers.Notify;
using GalmeRen.Core.Extensions;
using GalmeRen.Core.Models;
using GalmeRen.Core.Repositories;
using GalmeRen.Core.Utils;
using GalmeRen.Exceptions;
using GalmeRen.Service.Repositories;
using log4net;
using System;
using System.Net;
using System.Net.Http;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using GalmeRen.Service.Container;
using SQLitePCL;
using System.Data.SQLite;
using System.Data;
using GalmeRen.Service.Utils;
using System.Data.Common;
using GalmeRen.API.Models.UnApi;
using GalmeRen.API.Repositories.UnApi;
using MessagePack;

namespace GalmeRen.Service.Controllers
{
    public partial class AutoBackupController
    {
        /// <summary>
        /// 自動バックアップの排他処理のためのオブジェクト
        /// </summary>
        private Object _locker = new Object();

        /// <summary>
        /// サーバ側で作成した親フォルダが取得できるまでの最大実行回数
        /// </summary>
        private int _maxParentCheckTryCount = 0;
        /// <summary>
        /// 最大リトライ処理回数
        /// </summary>
        private const int MAX_TRY_COUNT = 2;
        /// <summary>
        /// 一部内部処理の最大リトライ処理回数
        /// </summary>
        private const int MAX_INNER_TRY_COUNT = 3;
        /// <summary>
        /// オブジェクト（フォルダ・ファイル）の最大並列アップロード件数
        /// </summary>
        internal int _parallelProcessesCount = 3;

        /// <summary>
        /// 自動バックアップ処理 開始API
        /// </summary>
        internal AutoBackupStartRepository _autoBackupStartRepository = new AutoBackupStartRepository();
        /// <summary>
        /// 自動バックアップ処理 終了API
        /// </summary>
        internal AutoBackupEndRepository _autoBackupEndRepository = new AutoBackupEndRepository();
        /// <summary>
        /// フォルダアップロードAPI
        /// </summary>
        internal CreateFolderToServerRepository _createFolderToServerRepository = new CreateFolderToServerRepository();
        /// <summary>
        /// 自動バックアップファイルアップロードAPI
        /// </summary>
        internal AutoBackupFileUploadRepository _autoBackupFileUploadRepository = new AutoBackupFileUploadRepository();

        /// <summary>
        /// 現在実行中の自動バックアップ処理のオブジェクト数
        /// </summary>
        internal long _currentExecutingAutoBackupObjectCount = 0;

        /// <summary>
        /// 現在実行中の自動バックアップ処理のオブジェクト再試行数
        /// </summary>
        internal long _currentExecutingAutoBackupRetryObjectCount = 0;

        /// <summary>
        /// 前回判定時のチェック時刻
        /// </summary>
        private DateTime? _previousBackupCheckTime = null;

        /// <summary>
        /// 最新のチェック時刻
        /// </summary>
        private DateTime? _currentBackupCheckTime = null;

        /// <summary>
        /// 現在実行中の自動バックアップ処理のバックアップ元フォルダの件数
        /// </summary>
        internal long _currentBackupedTargetCount = 0;

        /// <summary>
        /// クライアント業務端末、各フォルダ（=端末内バックアップ元フォルダ）の現在の実行ステータスの辞書
        /// </summary>
        public IDictionary<string, AutoBackupExecStatus> AutoBackupTargetStatuses { get; set; } = new Dictionary<string, AutoBackupExecStatus>();

        /// <summary>
        /// 現在実行中の自動バックアップ処理のバックアップ元フォルダ（=端末内バックアップ元フォルダ）の一時停止が有効になったオブジェクト数
        /// </summary>
        internal int _pauseTargetItemCount = 0;

        /// <summary>
        /// 各バックアップの一時停止・再開用イベント
        /// </summary>
        private AutoResetEvent _eachBackupAutoResetEvent;

        /// <summary>
        /// 一時停止から再開されたかどうか
        /// </summary>
        private bool _isResumed;

        /// <summary>
        /// 通知結果の一覧
        /// </summary>
        internal IList<NotifyResult> _notifyList;

        /// <summary>
        /// バックアップエラー結果の一覧
        /// </summary>
        internal IList<BackupErrorResult> _backupErrorList;

        /// <summary>
        /// 自動バックアップ実行中かどうか
        /// </summary>
        public bool IsRunngingAutoBackup
        {
            // During a scheduled run this is true from its start to its normal end, even between
            // sources, because IsRunningAutoBackupAll is set then. A manual run never sets that
            // flag, so there it depends only on ExecStatus, which SetBackupStatusPreparing sets to
            // Preparing and each run sets back to None at its end.
            get
            {
                // 実行中(設定順)の場合
                return ExecStatus != AutoBackupExecStatus.None || IsRunningAutoBackupAll;
            }
        }

        /// <summary>
        /// 最大の自動バックアップのオブジェクト数
        /// </summary>
        public long MaxExecutingAutoBackupObjectCount { get; internal set; }

        /// <summary>
        /// 現在実行中の自動バックアップ処理のオブジェクト数
        /// </summary>
        public long CurrentExecutingAutoBackupObjectCount
        {
            get
            {
                // Plain read of the field. The scheduled run sets the field to 0 before each
                // source, so during such a run the value covers only the source in work.
                return _currentExecutingAutoBackupObjectCount;
            }
        }

        /// <summary>
        /// 現在実行中の自動バックアップ処理のオブジェクト再試行数
        /// </summary>
        public long CurrentExecutingAutoBackupRetryObjectCount
        {
            get
            {
                // Read of the retry counter. The scheduled run resets it to 0 before each source,
                // together with the object counter.
                return _currentExecutingAutoBackupRetryObjectCount;
            }
        }

        /// <summary>
        /// 最大のバックアップ済みの件数
        /// </summary>
        public long MaxBackupedTargetCount { get; internal set; }

        /// <summary>
        /// 現在実行中の自動バックアップ処理のバックアップ元フォルダの件数
        /// </summary>
        public long CurrentBackupedTargetCount
        {
            get
            {
                // Together with MaxBackupedTargetCount this gives progress over sources. Each run
                // starts it at 0, and the finally block of every started source adds one. With
                // three sources it reads 2 of 3 once the second source has ended, whether that
                // source succeeded, failed or was cancelled.
                return _currentBackupedTargetCount;
            }
        }

        /// <summary>
        /// 現在処理中のクライアント業務端末、各フォルダのID（=端末内バックアップ元フォルダ）
        /// </summary>
        public string CurrentClientAutoBackupId { get; internal set; }

        /// <summary>
        /// 現在処理中のフォルダ名
        /// </summary>
        public string CurrentExecutingName { get; internal set; }
        /// <summary>
        /// 現在の自動バックアップ(全体)の実行ステータス（通常）
        /// </summary>
        public AutoBackupExecStatus ExecStatus { get; set; }
        /// <summary>
        /// 自動バックアップ(全体) 実行中
        /// </summary>
        internal bool IsRunningAutoBackupAll { get; set; }

        /// <summary>
        /// 自動バックアップ通知メール送信直後のエラー種別
        /// </summary>
        public SendStatus MailSendError { get; set; }

        /// <summary>
        /// アップロード処理の同時実行数
        /// </summary>
        private int _uploadProcessCount = 0;

        /// <summary>
        /// 自動バックアップ ディレクトリ１件の履歴情報 リポジトリー
        /// </summary>
        internal AutoBackupHistoryListModelRepository _AutoBackupHistoryListModelRepository { get; set; } = SettingFileRepositoryFactory.CreateAutoBackupHistoryListModelRepository();

        /// <summary>
        /// Static, so it touches no instance state. The model passed in is both the target of the
        /// aggregation and the object whose path-length count is checked afterwards.
        /// </summary>
        internal static void _SetAutoBackupEndHistory(IAutoBackupStatusesRepository repository, AutoBackupIndividualHistoryModel backupIndividualHistoryModel)
        {
            // The counts are aggregated first, because the path length warning below reads the
            // aggregated count.
            var correction = new AutoBackupHistoryCorrectionController();
            // The correction controller is created for this one call and reads the statuses
            // through the repository that is passed in.
            correction.Aggregate(repository, backupIndividualHistoryModel);

            if (backupIndividualHistoryModel.PathLengthTooLongStatusCount > 0)
            {
                // One log line per call, however many paths were too long: a count of 5 still
                // writes the message once.
                _WriteLog(MessagesForUsers.E_SVC_090023__自動バックアップ失敗__ファイルパス長が260文字を超過);
            }
        }

        /// <summary>
        /// クライアント端末からの自動バックアップの実行
        /// </summary>
        /// <param name="injectionModel"></param>
        /// <param name="connectSetting"></param>
        /// <param name="backupSetting"></param>
        /// <param name="toolSetting"></param>
        /// <param name="notifySetting"></param>
        /// <param name="notifyList"></param>
        /// <returns></returns>
        public async Task ExecAutoBackupAsync(
          CommonInjectionModel injectionModel,
          CipheredConnectSettingModel connectSetting,
          BackupSettingModel backupSetting,
          ToolSettingModel toolSetting,
          CipheredNotifySettingModel notifySetting,
          IList<NotifyResult> notifyList,
          IList<BackupErrorResult> backupErrorList,
          SemaphoreSlim dataCorrectionSemaphore,
          CancellationToken cancellationToken)
        {
            // Scheduled entry point. It handles the sources in list order inside one history
            // group. A cancel raised while a source is running is caught inside the loop, so after
            // a cancel the method still sends the bulk mail, resets the state and returns
            // normally.
            LogSingleton.Instance.Info("自動バックアップ(全体) 開始");

            // Set before the session check and the semaphore wait, so IsRunngingAutoBackup already
            // reports true while these are still pending. It is cleared near the end of the try
            // block.
            IsRunningAutoBackupAll = true;
            // Reset so the value after this run reflects only this run's mails. It stays None when
            // no mail was attempted or every send returned false; otherwise it holds the outcome
            // of the last attempt.
            MailSendError = SendStatus.None;
            // The two lists are kept in fields for the rest of the run, and each run replaces
            // them. The caller owns the lists.
            _notifyList = notifyList;
            _backupErrorList = backupErrorList;

            // Stamps the active-time file with the current time at the start of the run. A load
            // failure inside it propagates and ends the run before anything else happens.
            _UpdateActiveTime();

            // Each source's authority check below assigns this variable on every path, so a status
            // set by the session check does not reach the sources.
            BackupHistoryErrorStatus hasBackupError = BackupHistoryErrorStatus.None;
            {
                // The session is checked first, and the refreshed SessionId is stored in
                // injectionModel so that every later call uses it.
                using (var loginSessionCheckClient = new LoginSessionCheckRepository().GetClient(connectSetting.InternetProtocol))
                {
                    // _AccessToApiWithRetryAsync takes the current status and the call to make,
                    // and returns the status to keep, so its result replaces hasBackupError.
                    hasBackupError = await _AccessToApiWithRetryAsync(hasBackupError, async () =>
                    {
                        var response = await loginSessionCheckClient.GetAsync(injectionModel);
                        // The check's client lives only inside this using block, so each run opens
                        // and disposes its own.
                        injectionModel.SessionId = response.SessionId;
                    });
                }
            }

            // Every source starts as Waiting. The dictionary is emptied again when the run ends.
            AutoBackupTargetStatuses.Clear();
            foreach (var backupSource in backupSetting.BackupSourceList)
            {
                // Dictionary.Add throws ArgumentException when two sources share a
                // ClientAutoBackupId. That ends the run here, before the semaphore is taken and
                // before any history group exists.
                AutoBackupTargetStatuses.Add(backupSource.ClientAutoBackupId, AutoBackupExecStatus.Waiting);
            }

            // Count of configured sources. With an empty list the loop below does nothing, no
            // per-source mail is sent, and progress ends at 0 of 0.
            MaxBackupedTargetCount = backupSetting.BackupSourceList.Count();
            _currentBackupedTargetCount = 0;
            // The wait is taken before the history group is created, and it is held until the end
            // of the run.
            if (dataCorrectionSemaphore != null)
            {
                // If the token is cancelled during the wait, WaitAsync throws
                // OperationCanceledException before the try is entered. The releasing finally is
                // then never reached, so no count is given back that was not taken.
                await dataCorrectionSemaphore.WaitAsync(cancellationToken);
            }
            try
            {

            // One repository instance serves every history load and save of this run, including
            // the cancel handling and the mail steps.
            var autoBackupHistoryRepository = SettingFileRepositoryFactory.CreateAutoBackupHistoryListModelRepository();
            // One history group per run holds one entry for every source, all starting as
            // Requesting.
            Guid groupId = autoBackupHistoryRepository.AddAutoBackupHistory(backupSetting.BackupSourceList, injectionModel.AccountId, AutoBackupExecMode.Timer, BackupHistoryStatus.Waiting);
            // Cleared at the start of every run, so a resume in an earlier run does not block
            // pauses in this one.
            _isResumed = false;

            // Sources run one after another. Each gets its own database file, its own
            // repositories, its own pause event and its own finally block with mail and progress
            // counting.
            foreach (var backupSource in backupSetting.BackupSourceList)
            {
                try
                {
                    try
                    {
                        // Opens a performance record for this source. The finally block of the
                        // same iteration closes it with EndRecord.
                        RamPerformanceMonitorSingleton.Instance.BeginRecord(injectionModel.AccountId, backupSource.ClientAutoBackupId);

                        // Set before any pause can occur, because ResumeEachBackup only acts when
                        // the id it receives matches this property.
                        CurrentClientAutoBackupId = backupSource.ClientAutoBackupId;
                        // Writes Preparing to ExecStatus, to this source's dictionary entry and to
                        // its history, together with the begin time. A later cancel checks for
                        // this Preparationing state to decide how to close the entry.
                        SetBackupStatusPreparing(backupSource, injectionModel.AccountId, groupId);

                        // The SQLitePCL provider is set before any connection to the file is
                        // opened, and it is set again for every source.
                        raw.SetProvider(new SQLite3Provider_sqlite3());
                        // 念のためsqlite3 configを呼び出しておく
                        raw.sqlite3_config(2);

                        // One database file per account and source holds the previous and current
                        // statuses, the source records and the comparison table. The parent folder
                        // is created on first use.
                        string dbPath = System.IO.Path.Combine(CoreConstFactory.Const.LOCAL_FILE_BASE_DIR_PATH, OEMCompanySingleton.Instance.LoadCompanyCode(), injectionModel.AccountId, backupSource.ClientAutoBackupId, "AutoBackupStatuses.sqlite");
                        // Directory.CreateDirectory also creates any missing folders above the
                        // parent, so the first run for a new account or source needs no folders
                        // prepared beforehand.
                        var dbParentPath = Path.GetDirectoryName(dbPath);
                        if (!Directory.Exists(dbParentPath))
                        {
                            Directory.CreateDirectory(dbParentPath);
                        }
                        // WAL journaling lets readers keep reading while one connection writes to
                        // the shared file.
                        var builder = new SQLiteConnectionStringBuilder
                        {
                            DataSource = dbPath,
                            // データベースファイルを開くための追加オプション
                            JournalMode = SQLiteJournalModeEnum.Wal, // WALモード 
                            DefaultIsolationLevel = System.Data.IsolationLevel.ReadCommitted, // 完了済みの他のトランザクションによってコミットされたデータを読み込めるモード
                        };
                        // Both containers point at the same file and differ only in
                        // RepositoryType.
                        var previousAutoBackupContainer = new AutoBackupStatusesForSQLiteContainer
                        {
                            ConnectionString = builder.ConnectionString,
                            AccountId = injectionModel.AccountId,
                            ClientAutoBackupId = backupSource.ClientAutoBackupId,
                            BackupSourceFolderFullPath = backupSource.BackupSourceFolderFullPath,
                            RepositoryType = AutoBackupStatusesRepositoryType.Previous
                        };
                        // The Current container differs from the Previous one only in
                        // RepositoryType, so both repositories work on the same file, account and
                        // source.
                        var currentAutoBackupContainer = new AutoBackupStatusesForSQLiteContainer
                        {
                            ConnectionString = builder.ConnectionString,
                            AccountId = injectionModel.AccountId,
                            ClientAutoBackupId = backupSource.ClientAutoBackupId,
                            BackupSourceFolderFullPath = backupSource.BackupSourceFolderFullPath,
                            RepositoryType = AutoBackupStatusesRepositoryType.Current
                        };
                        // The two status repositories and the comparison repository are disposed
                        // when the source ends, also when an exception leaves the block. Nothing
                        // opened for one source is carried into the next.
                        using (IAutoBackupStatusesRepository previousStatusesRepository = AutoBackupStatusesBySQLiteRepository.Create(previousAutoBackupContainer),
                            currentStatusesRepository = AutoBackupStatusesBySQLiteRepository.Create(currentAutoBackupContainer))
                        using (var diffCompareRepository = DiffCompareRepository.Create(builder.ConnectionString, backupSetting.IsEnableDiffCompareUpload, backupSetting.IsEnableDiffCompareDelete))
                        {
                            // The source repository is given both status repositories, so it
                            // reaches the previous and current statuses through them instead of
                            // opening its own.
                            var backupSourceContainer = new BackupSourceForSQLiteContainer
                            {
                                ConnectionString = builder.ConnectionString,
                                AccountId = injectionModel.AccountId,
                                PreviousStatusesRepository = previousStatusesRepository,
                                CurrentStatusesRepository = currentStatusesRepository,
                                RootDirectoryFullPath = backupSource.BackupSourceFolderFullPath,
                            };
                            // Disposed before the status and comparison repositories, because this
                            // using block is nested inside theirs.
                            using (var backupSourceRepository = BackupSourceBySQLiteRepository.Create(backupSourceContainer))
                            {
                                // The object counters are reset for each source, so progress
                                // always refers to the folder in work.
                                MaxExecutingAutoBackupObjectCount = 0;
                                _currentExecutingAutoBackupObjectCount = 0;
                                _currentExecutingAutoBackupRetryObjectCount = 0;

                                // Shown as the folder in work until the next source replaces it.
                                // It is not cleared when the run ends.
                                CurrentExecutingName = backupSource.BackupSourceFolderName;
                                try
                                {
                                    RamPerformanceMonitorSingleton.Instance.BeginRecord(injectionModel.AccountId, backupSource.ClientAutoBackupId);

                                    try
                                    {
                                        // User information is fetched again for each source, so a
                                        // change of access between two sources is seen by the
                                        // later one.
                                        var userinfo = await new UserInformationRepository().GetClient(connectSetting.InternetProtocol).GetAsync(injectionModel);

                                        // SecurityFolderAccess of 0 means the account has no
                                        // access, and the source is marked NoAuthority. The backup
                                        // is not stopped here; the status is passed down to
                                        // ExecEachBackupAsync.
                                        if (CommonUtil.IsNeedSecurityFolderAuthorityCheck(injectionModel.InternetProtocol) && userinfo.SecurityFolderAccess == 0)
                                        {
                                            hasBackupError = BackupHistoryErrorStatus.NoAuthority;
                                            LogSingleton.Instance.Debug("セキュリティフォルダへのアクセス権限がない");
                                            // The message id depends only on the app mode: OEM
                                            // builds log one security-folder message and the other
                                            // modes log the other.
                                            MessagesForUsers messageId = CoreConstFactory.Const.APP_MODE == AppMode.OEM ? MessagesForUsers.E_SVC_090013__バックアップ中断__セキュリティフォルダへのアクセス制限 : MessagesForUsers.E_SVC_090012__バックアップ中断__セキュリティフォルダへのアクセス制限;
                                            _WriteLog(messageId);
                                        }
                                        else
                                        {
                                            // This explicit None clears any status left over from
                                            // the session check or from the previous source, so
                                            // each source starts from its own check.
                                            hasBackupError = BackupHistoryErrorStatus.None;
                                        }
                                    }
                                    catch (ApiErrorException)
                                    {
                                        // An API error while reading user information counts as a
                                        // communication failure. Any other exception falls to the
                                        // next catch and counts as missing authority.
                                        hasBackupError = BackupHistoryErrorStatus.CommunicationError;
                                    }
                                    catch (Exception)
                                    {
                                        hasBackupError = BackupHistoryErrorStatus.NoAuthority;
                                    }

                                    // 送信先バックアップオブジェクトパスの変更の判定
                                    if (_IsChangeDestBackupObjectPath(
                                        injectionModel.AccountId,
                                        backupSetting.BackupDestObjectPath,
                                        backupSource.ClientAutoBackupId))
                                    {
                                        // _IsChangeDestBackupObjectPath also returns true when no
                                        // finished history holds this source. The first run of a
                                        // new source therefore starts with all three stores
                                        // cleared as well.
                                        previousStatusesRepository.ClearAll();
                                        currentStatusesRepository.ClearAll();
                                        // The source records are cleared last, after both status
                                        // stores, so that all three are empty before the server
                                        // list is fetched.
                                        backupSourceRepository.ClearAll();
                                    }

                                    // Failures while fetching the server list are recorded on this
                                    // per-source copy only. The source still goes on to
                                    // ExecEachBackupAsync with the copy's status.
                                    var hasErrorForBackupSource = hasBackupError;
                                    //日次サーバ情報取得
                                    if (backupSetting.IsEnableDiffCompareUpload ||
                                        (backupSetting.IsEnableDiffCompareDelete &&
                                            (backupSetting.DiffDeleteTiming == DiffDeleteTimingMode.AutoBackup ||
                                             (backupSetting.DiffDeleteTiming == DiffDeleteTimingMode.Monthly && DiffCompareDeleteController.IsNotThisMonthLastDiffCompareDeleteDate(backupSource))
                                            )
                                        )
                                    )
                                    {
                                        // Without a server root id there is nothing on the server
                                        // to list yet, so the fetch is skipped. The comparison
                                        // table is then not rebuilt for this run.
                                        if (!string.IsNullOrWhiteSpace(backupSource.ServerRootObjectId))
                                        {
                                            try
                                            {
                                                // When the authority check already failed, the
                                                // server is not listed, and the earlier error status
                                                // is passed on as it is.
                                                if (hasErrorForBackupSource == BackupHistoryErrorStatus.None)
                                                {
                                                    LogSingleton.Instance.Debug("差分比較用リスト構築の実施");
                                                    RamPerformanceMonitorSingleton.Instance.RecordPerformance("差分比較用リスト構築の実施");
                                                    // Empties the comparison table and refills it from
                                                    // the server tree under the source's root id. A 404
                                                    // on the root leaves the table empty and returns
                                                    // without an error.
                                                    await _FetchServerUploadedList(cancellationToken, diffCompareRepository, connectSetting, injectionModel, backupSource.ServerRootObjectId);
                                                }
                                            }
                                            catch (ApiErrorException)
                                            {
                                                // An API error in the fetch sets only this source's
                                                // copy to CommunicationError, and any other error
                                                // sets it to NoAuthority. The next source starts
                                                // again from its own authority check.
                                                hasErrorForBackupSource = BackupHistoryErrorStatus.CommunicationError;
                                            }
                                            catch (Exception)
                                            {
                                                hasErrorForBackupSource = BackupHistoryErrorStatus.NoAuthority;
                                            }
                                        }

                                        // The recursive listing stops its loops quietly on a
                                        // cancel, so this check is where a cancel during the fetch
                                        // becomes an exception. It sits inside the fetch condition
                                        // and does not run when no fetch was due.
                                        if (cancellationToken.IsCancellationRequested) // 一時停止中にキャンセルされた場合はここでキャンセル
                                        {
                                            LogSingleton.Instance.Info("サーバ情報取得中に中断されました。");
                                            cancellationToken.ThrowIfCancellationRequested();
                                        }
                                    }

                                    // A new event is made for each source and disposed when it
                                    // ends. ResumeEachBackup can only wake the pause of the source
                                    // that is running now.
                                    using (_eachBackupAutoResetEvent = new AutoResetEvent(false))
                                    {
                                        // Receives the per-source error status, so a source whose
                                        // checks failed still goes through with that status. It
                                        // also receives the group id for its history writes and
                                        // the three repositories opened above.
                                        await ExecEachBackupAsync(
                                            injectionModel,
                                            connectSetting,
                                            toolSetting,
                                            backupSetting,
                                            backupSource,
                                            previousStatusesRepository,
                                            currentStatusesRepository,
                                            backupSourceRepository,
                                            diffCompareRepository,
                                            backupSetting.CanBackupHideFileSystemObject,
                                            backupSetting.BackupDestObjectId,
                                            groupId,
                                            backupSetting.IsEnableDiffCompareDelete,
                                            hasErrorForBackupSource,
                                            cancellationToken);
                                    }

                                    // Raises a cancel that ExecEachBackupAsync saw but returned
                                    // from normally, so that it reaches the cancel handling below.
                                    cancellationToken.ThrowIfCancellationRequested();
                                }

                                catch (OperationCanceledException ex)
                                {
                                    //一定時間後にリトライするため自動バックアップの終了APIは呼ばない
                                    LogSingleton.Instance.Debug(ex);

                                    // Marks the interruption in the performance record before the
                                    // history is updated.
                                    RamPerformanceMonitorSingleton.Instance.RecordPerformance("処理中断");

                                    // Read to see whether the source never left the Preparationing
                                    // state that SetBackupStatusPreparing wrote.
                                    var backupIndividualHistoryModel = autoBackupHistoryRepository.LoadAutoBackupIndividualHistory(injectionModel.AccountId, groupId, backupSource.ClientAutoBackupId);
                                    // A cancel while still preparing leaves the current store
                                    // partly filled. The store is emptied, and the history records
                                    // one cancelled failure with every other count set to zero.
                                    if (backupIndividualHistoryModel.Status == BackupHistoryStatus.Preparationing)
                                    {
                                        LogSingleton.Instance.Info("準備中処理が中断されました。");
                                        currentStatusesRepository.ClearAll();
                                        // SetBackupStatusPreparingCancel saves the entry as
                                        // Incompleted with one cancelled item before the whole
                                        // file is loaded below. The loop there then sees this
                                        // entry as finished and leaves it alone, so it is not
                                        // counted twice.
                                        SetBackupStatusPreparingCancel(backupSource, injectionModel.AccountId, groupId);
                                    }

                                    // Stays empty when the load below fails with one of the two
                                    // handled exceptions.
                                    AutoBackupHistoryListModel histories = new AutoBackupHistoryListModel();
                                    try
                                    {
                                        // A missing or unreadable history file is replaced with an
                                        // empty one. Any other load error propagates.
                                        histories.Copy(autoBackupHistoryRepository.LoadDefault(injectionModel.AccountId));
                                    }
                                    catch (FileNotExistException e)
                                    {
                                        LogSingleton.Instance.Error(e);
                                        // The error is logged and an empty history list is saved
                                        // over the unreadable or missing file, so later loads
                                        // start from an empty list.
                                        autoBackupHistoryRepository.SaveDefault(new AutoBackupHistoryListModel(), injectionModel.AccountId);
                                    }
                                    catch (MessagePackSerializationException e)
                                    {
                                        LogSingleton.Instance.Error(e);
                                        autoBackupHistoryRepository.SaveDefault(new AutoBackupHistoryListModel(), injectionModel.AccountId);
                                    }
                                    catch (Exception)
                                    {
                                        throw;
                                    }

                                    // Picks this run's group by the Guid that AddAutoBackupHistory
                                    // returned.
                                    var group = histories.Models.Where(x => x.GroupId == groupId).FirstOrDefault();

                                    // Sources that never started, still in the Requesting state,
                                    // are closed as Skip, with both times set to the latest
                                    // EndTime in the group. Any other source that is not finished
                                    // is counted as a cancelled failure.
                                    var canceledAt = group.Models.Max(x => x.EndTime);
                                    // Completed and Incompleted entries keep their values. Waiting
                                    // entries become NotExecute, with both times set to the
                                    // group's largest EndTime: if the ended entries have EndTimes
                                    // of 10:05 and 10:12, each waiting entry gets 10:12 for both.
                                    // Every other unfinished entry, such as Running or Paused,
                                    // becomes Incompleted and gains one cancelled item.
                                    foreach (var m in group.Models)
                                    {
                                        if (m.Status != BackupHistoryStatus.Completed && m.Status != BackupHistoryStatus.Incompleted)
                                        {
                                            if (m.Status == BackupHistoryStatus.Waiting)
                                            {
                                                m.BeginTime = m.EndTime = canceledAt;
                                                m.Status = BackupHistoryStatus.NotExecute;
                                            }
                                            else
                                            {
                                                m.Status = BackupHistoryStatus.Incompleted;
                                                if (m.Status != BackupHistoryStatus.Waiting)
                                                {
                                                    m.CancelledStatusCount++;
                                                }
                                            }
                                        }
                                    }

                                    try
                                    {
                                        // Writes the whole list back, with the changes to every
                                        // entry of the group. A save error leaves this handler
                                        // without reaching the break. The outer catch then marks
                                        // the source as an unexpected failure, and the loop goes
                                        // on.
                                        autoBackupHistoryRepository.SaveDefault(histories, injectionModel.AccountId);
                                    }
                                    catch (Exception)
                                    {
                                        throw;
                                    }
                                    // A cancel ends the whole run. Sources not yet reached keep
                                    // the Skip state written above, and the finally block still
                                    // sends mail and counts this source.
                                    break;
                                }
                                catch (System.Exception ex)
                                {
                                    // Any other error is logged and rethrown. Leaving the using
                                    // blocks disposes the repositories first, and then the outer
                                    // catch marks the source as failed.
                                    LogSingleton.Instance.Error(ex);
                                    throw;
                                }
                            }
                        }
                        // Goes straight to the next source. The finally block below still runs for
                        // this one.
                        continue;
                    }
                    catch (Exception ex)
                    {
                        // Also reached for errors raised before the database is opened, such as in
                        // SetBackupStatusPreparing or while the folder is created. An error
                        // rethrown from the inner catch is logged a second time here.
                        LogSingleton.Instance.Error(ex);

                        // An unexpected error fails only this source. The loop goes on to the next
                        // one.
                        SetBackupStatusUnexpected(
                            backupSource,
                            injectionModel.AccountId,
                            groupId);
                    }
                }
                finally
                {
                    // プロセスごとに終了設定時はここでメール送信
                    if (notifySetting.IsEnableMailNotify && notifySetting.MailNotifyType == MailNotifyType.EachBackup)
                    {
                        // Mail for each source is sent only when notification is on and set to
                        // EachBackup. Because this is the finally block, it runs after success,
                        // failure and cancel alike.
                        var mailNotifyController = new MailNotifyController();

                        // Loaded after the outcome of this source was saved, so the error status
                        // read here is the final one for the source.
                        var individualHistory = autoBackupHistoryRepository.LoadAutoBackupIndividualHistory(injectionModel.AccountId, groupId, backupSource.ClientAutoBackupId);
                        // Mail is sent only when this source ended with an error. Mail failures
                        // are logged and recorded in MailSendError but never propagate, so the
                        // counting below always runs.
                        if (individualHistory.ErrorStatus != BackupHistoryErrorStatus.None)
                        {
                            try
                            {
                                // When SendEachBackupMail returns false, nothing is logged and
                                // MailSendError keeps its previous value.
                                if (await mailNotifyController.SendEachBackupMail(notifySetting, connectSetting, injectionModel.AccountId, individualHistory))
                                {
                                    _WriteLog(MessagesForUsers.I_SVC_090003__メール送信完了__正常にメール送信が完了);
                                    MailSendError = SendStatus.Success;
                                }
                            }
                            catch (HttpRequestException ex)
                            {
                                LogSingleton.Instance.Error(ex);
                                // A socket error inside the HTTP error marks a connection failure,
                                // which gets its own message. Every other mail failure shares the
                                // generic one.
                                if (ex.InnerException != null && ex.InnerException.GetType() == typeof(System.Net.Sockets.SocketException))
                                {
                                    _WriteLog(MessagesForUsers.E_COMMON_090045__メール送信失敗__メール送信中に送信完了前に通信が切断);
                                    MailSendError = SendStatus.Failed;
                                }
                                else
                                {
                                    _WriteLog(MessagesForUsers.E_COMMON_090044__メール送信失敗__メール送信時の例外を検知);
                                    MailSendError = SendStatus.Failed;
                                }
                            }
                            catch (Exception ex)
                            {
                                // Any mail failure that is not an HttpRequestException gets the
                                // generic failure message.
                                LogSingleton.Instance.Error(ex);
                                _WriteLog(MessagesForUsers.E_COMMON_090044__メール送信失敗__メール送信時の例外を検知);
                                MailSendError = SendStatus.Failed;
                            }
                        }
                    }

                    // Runs once for every source that was started, whatever its outcome.
                    _currentBackupedTargetCount = Interlocked.Increment(ref _currentBackupedTargetCount);

                    // Closes the performance record opened at the start of this iteration. Being
                    // in finally, it is reached on every path, including the break after a cancel.
                    RamPerformanceMonitorSingleton.Instance.RecordPerformance("計測終了");
                    RamPerformanceMonitorSingleton.Instance.EndRecord();
                }
            }

            // 全体終了時にここでメール送信
            if (notifySetting.IsEnableMailNotify && notifySetting.MailNotifyType == MailNotifyType.AllBackupFinished)
            {
                // One mail for the whole group. It is sent only when notification is on, the type
                // is AllBackupFinished and the group's error status is not None.
                var mailNotifyController = new MailNotifyController();

                // Group-level history of this run. It is loaded after every source has been
                // handled, or after a cancel has left the loop.
                var groupHistory = autoBackupHistoryRepository.LoadAutoBackupHistory(injectionModel.AccountId, groupId);
                if (groupHistory.ErrorStatus != BackupHistoryErrorStatus.None)
                {
                    try
                    {
                        // As for each source, a false return leaves MailSendError unchanged.
                        if (await mailNotifyController.SendBulkBackupMail(notifySetting, connectSetting, injectionModel.AccountId, groupHistory))
                        {
                            _WriteLog(MessagesForUsers.I_SVC_090003__メール送信完了__正常にメール送信が完了);
                            MailSendError = SendStatus.Success;
                        }
                    }
                    catch (HttpRequestException ex)
                    {
                        LogSingleton.Instance.Error(ex);
                        if (ex.InnerException != null && ex.InnerException.GetType() == typeof(System.Net.Sockets.SocketException))
                        {
                            _WriteLog(MessagesForUsers.E_COMMON_090045__メール送信失敗__メール送信中に送信完了前に通信が切断);
                            MailSendError = SendStatus.Failed;
                        }
                        else
                        {
                            _WriteLog(MessagesForUsers.E_COMMON_090044__メール送信失敗__メール送信時の例外を検知);
                            MailSendError = SendStatus.Failed;
                        }
                    }
                    catch (Exception ex)
                    {
                        LogSingleton.Instance.Error(ex);
                        _WriteLog(MessagesForUsers.E_COMMON_090044__メール送信失敗__メール送信時の例外を検知);
                        MailSendError = SendStatus.Failed;
                    }
                }
            }

            // Reached once the loop ends, either normally or through the break after a cancel.
            // ExecStatus and the dictionary are reset so that IsRunngingAutoBackup turns false.
            IsRunningAutoBackupAll = false;
            ExecStatus = AutoBackupExecStatus.None;
            AutoBackupTargetStatuses.Clear();

            }
            finally
            {
            // The semaphore is released only when one was passed in, matching the wait taken
            // before the history was created.
            dataCorrectionSemaphore?.Release();
            }

            // Logged after the semaphore has been released.
            LogSingleton.Instance.Info("自動バックアップ(全体) 終了");
        }

        /// <summary>
        /// 端末内の自動バックアップのIDを指定して自動バックアップを実行する
        /// クライアントの手動バックアップ処理では使用しない
        /// </summary>
        /// <param name="connectSetting"></param>
        /// <param name="injectionModel"></param>
        /// <param name="backupSetting"></param>
        /// <param name="clientAutoBackupId">端末内の自動バックアップのID</param>
        /// <param name="toolSetting"></param>
        /// <param name="notifySetting"></param>
        /// <param name="notifyList"></param>
        /// <returns></returns>
        public async Task ExecManuallyBackupAsync(
            CipheredConnectSettingModel connectSetting,
            CommonInjectionModel injectionModel,
            BackupSettingModel backupSetting,
            string clientAutoBackupId,
            ToolSettingModel toolSetting,
            CipheredNotifySettingModel notifySetting,
            IList<NotifyResult> notifyList,
            IList<BackupErrorResult> backupErrorList,
            SemaphoreSlim dataCorrectionSemaphore,
            CancellationToken cancellationToken
            )
        {
            // Runs one chosen source as a manual run, following the scheduled path with these
            // differences. There is no session check, IsRunningAutoBackupAll is never touched, the
            // progress maximum is 1, the object counters are not reset, and the server list is
            // fetched without the monthly check. Errors inside the source's work, apart from a
            // cancel, are recorded and not rethrown, and mail is sent whenever notification is on.
            LogSingleton.Instance.Info("自動バックアップ(手動) 開始");
            MailSendError = SendStatus.None;

            // The lists replace those of any earlier run, just as in the scheduled run.
            _notifyList = notifyList;
            _backupErrorList = backupErrorList;

            // Stamps the active-time file before anything else. A load failure propagates here,
            // before the semaphore is taken.
            _UpdateActiveTime();

            // clientAutoBackupId must match an entry in BackupSourceList, because that entry is
            // used below without a check.
            var backupSources = backupSetting.BackupSourceList.Where(x => x.ClientAutoBackupId == clientAutoBackupId);
            var backupSource = backupSources.FirstOrDefault();

            AutoBackupTargetStatuses.Clear();
            // Only this source is listed, so every status left over from an earlier run is gone.
            AutoBackupTargetStatuses.Add(backupSource.ClientAutoBackupId, AutoBackupExecStatus.Waiting);

            // バックアップ処理開始
            MaxBackupedTargetCount = 1;
            // Progress for a manual run goes from 0 of 1 to 1 of 1.
            _currentBackupedTargetCount = 0;
            if (dataCorrectionSemaphore != null)
            {
                // Unlike the scheduled run, this wait takes no token, so it cannot be cancelled
                // and ends only when the semaphore is released by its other holder.
                await dataCorrectionSemaphore.WaitAsync();
            }
            try
            {

            var autoBackupHistoryRepository = SettingFileRepositoryFactory.CreateAutoBackupHistoryListModelRepository();
            // The group is built from the filtered sequence, so it holds only the entries whose id
            // matches, normally just this one source. The mode is recorded as Manual.
            Guid groupId = autoBackupHistoryRepository.AddAutoBackupHistory(backupSources, injectionModel.AccountId, AutoBackupExecMode.Manual, BackupHistoryStatus.Waiting);
            _isResumed = false;
            CurrentClientAutoBackupId = backupSource.ClientAutoBackupId;
            // This call sits outside the try that records unexpected errors. An error here
            // propagates to the caller after the semaphore has been released.
            SetBackupStatusPreparing(backupSource, injectionModel.AccountId, groupId);
            {
                raw.SetProvider(new SQLite3Provider_sqlite3());
                raw.sqlite3_config(2);

                // Same per-account, per-source database path as the scheduled run, so both kinds
                // of run share the stored statuses of a source.
                string dbPath = System.IO.Path.Combine(CoreConstFactory.Const.LOCAL_FILE_BASE_DIR_PATH, OEMCompanySingleton.Instance.LoadCompanyCode(), injectionModel.AccountId, backupSource.ClientAutoBackupId, "AutoBackupStatuses.sqlite");
                var dbParentPath = Path.GetDirectoryName(dbPath);
                if (!Directory.Exists(dbParentPath))
                {
                    Directory.CreateDirectory(dbParentPath);
                }
                var builder = new SQLiteConnectionStringBuilder
                {
                    DataSource = dbPath,
                    // データベースファイルを開くための追加オプション
                    JournalMode = SQLiteJournalModeEnum.Wal, // WALモード 
                    DefaultIsolationLevel = System.Data.IsolationLevel.ReadCommitted, // 完了済みの他のトランザクションによってコミットされたデータを読み込めるモード
                };
                var previousAutoBackupContainer = new AutoBackupStatusesForSQLiteContainer
                {
                    ConnectionString = builder.ConnectionString,
                    AccountId = injectionModel.AccountId,
                    ClientAutoBackupId = backupSource.ClientAutoBackupId,
                    BackupSourceFolderFullPath = backupSource.BackupSourceFolderFullPath,
                    RepositoryType = AutoBackupStatusesRepositoryType.Previous
                };
                var currentAutoBackupContainer = new AutoBackupStatusesForSQLiteContainer
                {
                    ConnectionString = builder.ConnectionString,
                    AccountId = injectionModel.AccountId,
                    ClientAutoBackupId = backupSource.ClientAutoBackupId,
                    BackupSourceFolderFullPath = backupSource.BackupSourceFolderFullPath,
                    RepositoryType = AutoBackupStatusesRepositoryType.Current
                };
                // Same repository setup as the scheduled run. Everything is disposed when the
                // source ends.
                using (IAutoBackupStatusesRepository previousStatusesRepository = AutoBackupStatusesBySQLiteRepository.Create(previousAutoBackupContainer),
                    currentStatusesRepository = AutoBackupStatusesBySQLiteRepository.Create(currentAutoBackupContainer))
                using (var diffCompareRepository = DiffCompareRepository.Create(builder.ConnectionString, backupSetting.IsEnableDiffCompareUpload, backupSetting.IsEnableDiffCompareDelete))
                {
                    var backupSourceContainer = new BackupSourceForSQLiteContainer
                    {
                        ConnectionString = builder.ConnectionString,
                        AccountId = injectionModel.AccountId,
                        PreviousStatusesRepository = previousStatusesRepository,
                        CurrentStatusesRepository = currentStatusesRepository,
                        RootDirectoryFullPath = backupSource.BackupSourceFolderFullPath,
                    };
                    using (var backupSourceRepository = BackupSourceBySQLiteRepository.Create(backupSourceContainer))
                    {
                        try
                        {
                            // The performance record opened here is closed in the finally block of
                            // this same try.
                            RamPerformanceMonitorSingleton.Instance.BeginRecord(injectionModel.AccountId, backupSource.ClientAutoBackupId);

                            // The manual run has no session check, so the status starts at None
                            // and only the authority check and the server fetch below can change
                            // it.
                            var hasBackupError = BackupHistoryErrorStatus.None;
                            try
                            {
                                var userinfo = await new UserInformationRepository().GetClient(connectSetting.InternetProtocol).GetAsync(injectionModel);

                                if (CommonUtil.IsNeedSecurityFolderAuthorityCheck(injectionModel.InternetProtocol) && userinfo.SecurityFolderAccess == 0)
                                {
                                    hasBackupError = BackupHistoryErrorStatus.NoAuthority;
                                    LogSingleton.Instance.Debug("セキュリティフォルダへのアクセス権限がない");
                                    MessagesForUsers messageId = CoreConstFactory.Const.APP_MODE == AppMode.OEM ? MessagesForUsers.E_SVC_090013__バックアップ中断__セキュリティフォルダへのアクセス制限 : MessagesForUsers.E_SVC_090012__バックアップ中断__セキュリティフォルダへのアクセス制限;
                                    _WriteLog(messageId);
                                }
                            }
                            catch (ApiErrorException)
                            {
                                hasBackupError = BackupHistoryErrorStatus.CommunicationError;
                            }
                            catch (Exception)
                            {
                                // Any error while reading user information other than an API error
                                // counts as missing authority, as in the scheduled run.
                                hasBackupError = BackupHistoryErrorStatus.NoAuthority;
                            }

                            // 送信先バックアップオブジェクトパスの変更の判定
                            if (_IsChangeDestBackupObjectPath(
                                injectionModel.AccountId,
                                backupSetting.BackupDestObjectPath,
                                backupSource.ClientAutoBackupId))
                            {
                                // The manual run also records this clearing in the performance log
                                // before the three stores are emptied.
                                RamPerformanceMonitorSingleton.Instance.RecordPerformance("前回情報のクリア");
                                previousStatusesRepository.ClearAll();
                                currentStatusesRepository.ClearAll();
                                backupSourceRepository.ClearAll();
                            }
                            CurrentExecutingName = backupSource.BackupSourceFolderName;

                            // The manual run fetches the server list whenever either comparison is
                            // on, without the monthly timing check that the scheduled run applies.
                            if (backupSetting.IsEnableDiffCompareUpload ||
                                backupSetting.IsEnableDiffCompareDelete)
                            {
                                //日次サーバ情報取得
                                if (!string.IsNullOrWhiteSpace(backupSource.ServerRootObjectId))
                                {
                                    try
                                    {
                                        // The fetch is skipped when the authority check failed, so
                                        // that failure is the status the run goes on with.
                                        if (hasBackupError == BackupHistoryErrorStatus.None)
                                        {
                                            LogSingleton.Instance.Debug("差分比較用リスト構築の実施");
                                            RamPerformanceMonitorSingleton.Instance.RecordPerformance("差分比較用リスト構築の実施");
                                            await _FetchServerUploadedList(cancellationToken, diffCompareRepository, connectSetting, injectionModel, backupSource.ServerRootObjectId);
                                        }
                                    }
                                    catch (ApiErrorException)
                                    {
                                        // In the manual run a fetch error overwrites the same
                                        // variable, so this is the status that ExecEachBackupAsync
                                        // receives.
                                        hasBackupError = BackupHistoryErrorStatus.CommunicationError;
                                    }
                                    catch (Exception)
                                    {
                                        hasBackupError = BackupHistoryErrorStatus.NoAuthority;
                                    }

                                    if (cancellationToken.IsCancellationRequested) // 一時停止中にキャンセルされた場合はここでキャンセル
                                    {
                                        LogSingleton.Instance.Info("サーバ情報取得中に中断されました。");
                                        // Turns a cancel that the listing stopped on quietly into
                                        // an exception, as in the scheduled run.
                                        cancellationToken.ThrowIfCancellationRequested();
                                    }
                                }
                            }
                            // A fresh pause event for this run. It is disposed when
                            // ExecEachBackupAsync returns.
                            using (_eachBackupAutoResetEvent = new AutoResetEvent(false))
                            {
                                await ExecEachBackupAsync(
                                    injectionModel,
                                    connectSetting,
                                    toolSetting,
                                    backupSetting,
                                    backupSource,
                                    previousStatusesRepository,
                                    currentStatusesRepository,
                                    backupSourceRepository,
                                    diffCompareRepository,
                                    backupSetting.CanBackupHideFileSystemObject,
                                    backupSetting.BackupDestObjectId,
                                    groupId,
                                    backupSetting.IsEnableDiffCompareDelete,
                                    hasBackupError,
                                    cancellationToken);
                            }

                            cancellationToken.ThrowIfCancellationRequested();
                        }
                        catch (OperationCanceledException ex)
                        {
                            LogSingleton.Instance.Debug(ex);

                            RamPerformanceMonitorSingleton.Instance.RecordPerformance("処理中断");

                            // Same cancel handling as in the scheduled run for this source's
                            // entry.
                            var backupIndividualHistoryModel = autoBackupHistoryRepository.LoadAutoBackupIndividualHistory(injectionModel.AccountId, groupId, backupSource.ClientAutoBackupId);
                            if (backupIndividualHistoryModel.Status == BackupHistoryStatus.Preparationing)
                            {
                                LogSingleton.Instance.Info("準備中処理が中断されました。");
                                currentStatusesRepository.ClearAll();
                                // Saves the entry as Incompleted with one cancelled item before
                                // the file is loaded below, so the loop there leaves it alone.
                                SetBackupStatusPreparingCancel(backupSource, injectionModel.AccountId, groupId);
                            }
                            AutoBackupHistoryListModel histories = new AutoBackupHistoryListModel();
                            try
                            {
                                // A missing or unreadable history file is replaced with an empty
                                // one, as in the scheduled run.
                                histories.Copy(autoBackupHistoryRepository.LoadDefault(injectionModel.AccountId));
                            }
                            catch (FileNotExistException e)
                            {
                                LogSingleton.Instance.Error(e);
                                autoBackupHistoryRepository.SaveDefault(new AutoBackupHistoryListModel(), injectionModel.AccountId);
                            }
                            catch (MessagePackSerializationException e)
                            {
                                LogSingleton.Instance.Error(e);
                                autoBackupHistoryRepository.SaveDefault(new AutoBackupHistoryListModel(), injectionModel.AccountId);
                            }
                            catch (Exception)
                            {
                                throw;
                            }
                            var group = histories.Models.Where(x => x.GroupId == groupId).FirstOrDefault();
                            // In the manual run every unfinished entry becomes a cancelled
                            // failure. There is no Skip step, because the group holds only this
                            // source.
                            foreach (var m in group.Models)
                            {
                                // Every entry of the group that is not Completed or Incompleted
                                // becomes Incompleted with one more cancelled item. There is no
                                // NotExecute step here.
                                if (m.Status != BackupHistoryStatus.Completed && m.Status != BackupHistoryStatus.Incompleted)
                                {
                                    m.Status = BackupHistoryStatus.Incompleted;
                                    if (m.Status != BackupHistoryStatus.Waiting)
                                    {
                                        m.CancelledStatusCount++;
                                    }
                                }
                            }
                            try
                            {
                                // A save error propagates out of this handler, past the sibling
                                // catch below, and out of the method after the finally block has
                                // run.
                                autoBackupHistoryRepository.SaveDefault(histories, injectionModel.AccountId);
                            }
                            catch (Exception)
                            {
                                throw;
                            }
                        }
                        catch (System.Exception ex)
                        {
                            // An error other than a cancel is logged, and the source is saved as
                            // one unexpected error. The method then goes on to finally and to its
                            // normal end, without rethrowing.
                            LogSingleton.Instance.Error(ex);

                            SetBackupStatusUnexpected(
                                backupSource,
                                injectionModel.AccountId,
                                groupId);
                        }
                        finally
                        {
                            // 手動で個別のみバックアップした場合でもここでメール送信
                            if (notifySetting.IsEnableMailNotify)
                            {
                                // In the manual run, mail is sent whenever notification is on,
                                // whatever MailNotifyType says, but still only for a result with
                                // an error.
                                var mailNotifyController = new MailNotifyController();

                                // Loaded after the outcome was saved, so the mail carries the
                                // final counts of this source.
                                var individualHistory = autoBackupHistoryRepository.LoadAutoBackupIndividualHistory(injectionModel.AccountId, groupId, backupSource.ClientAutoBackupId);
                                if (individualHistory.ErrorStatus != BackupHistoryErrorStatus.None)
                                {
                                    try
                                    {
                                        if (await mailNotifyController.SendEachBackupMail(notifySetting, connectSetting, injectionModel.AccountId, individualHistory))
                                        {
                                            _WriteLog(MessagesForUsers.I_SVC_090003__メール送信完了__正常にメール送信が完了);
                                            MailSendError = SendStatus.Success;
                                        }
                                    }
                                    catch (HttpRequestException ex)
                                    {
                                        LogSingleton.Instance.Error(ex);
                                        if (ex.InnerException != null && ex.InnerException.GetType() == typeof(System.Net.Sockets.SocketException))
                                        {
                                            _WriteLog(MessagesForUsers.E_COMMON_090045__メール送信失敗__メール送信中に送信完了前に通信が切断);
                                            MailSendError = SendStatus.Failed;
                                        }
                                        else
                                        {
                                            _WriteLog(MessagesForUsers.E_COMMON_090044__メール送信失敗__メール送信時の例外を検知);
                                            MailSendError = SendStatus.Failed;
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        LogSingleton.Instance.Error(ex);
                                        _WriteLog(MessagesForUsers.E_COMMON_090044__メール送信失敗__メール送信時の例外を検知);
                                        MailSendError = SendStatus.Failed;
                                    }
                                }
                            }

                            // Moves progress to 1 of 1 on every path through this try.
                            _currentBackupedTargetCount = Interlocked.Increment(ref _currentBackupedTargetCount);

                            RamPerformanceMonitorSingleton.Instance.RecordPerformance("計測終了");
                            // Closes the performance record opened at the start of this try.
                            RamPerformanceMonitorSingleton.Instance.EndRecord();
                        }
                    }
                }
            }
            // The manual run never sets IsRunningAutoBackupAll, so the running state shown depends
            // only on ExecStatus.
            ExecStatus = AutoBackupExecStatus.None;
            // Resets the state that IsRunngingAutoBackup reads and empties the per-source
            // statuses.
            AutoBackupTargetStatuses.Clear();

            }
            finally
            {
            // Released only when a semaphore was passed in, which matches the wait taken before
            // the history group was created.
            dataCorrectionSemaphore?.Release();
            }

            LogSingleton.Instance.Info("自動バックアップ(手動) 終了");
        }

        /// <summary>
        /// Called from outside the run while a source waits in _PauseWithTimer. It changes no
        /// status itself; the paused code sets the statuses back to Running after its wait ends.
        /// </summary>
        public void ResumeEachBackup(string clientAutoBackupId)
        {
            // Resuming works only for the source that is running now and only while it is paused,
            // which shows as Retry.
            if (CurrentClientAutoBackupId == clientAutoBackupId && AutoBackupTargetStatuses[clientAutoBackupId] == AutoBackupExecStatus.Paused)
            {
                LogSingleton.Instance.Info("自動バックアップ処理 再開");
                // Wakes the timed wait in _PauseWithTimer early. _isResumed then blocks any
                // further pause until the next run.
                _eachBackupAutoResetEvent.Set();
                _isResumed = true;
            }
        }

        /// <summary>
        /// 差分比較の実行
        /// </summary>
        /// <param name="connectSetting"></param>
        /// <param name="injectionModel"></param>
        /// <param name="backupSetting"></param>
        /// <param name="clientAutoBackupId"></param>
        /// <returns></returns>
        public async Task ExecDiffCompareAsync(
          CipheredConnectSettingModel connectSetting,
          CommonInjectionModel injectionModel,
          BackupSettingModel backupSetting,
          string clientAutoBackupId)
        {

            // Rebuilds the comparison data for one source outside a backup run. It creates or
            // reuses the source's root folder on the server, saves that folder id in the settings,
            // lists the server tree into the comparison table and matches the local folder against
            // it. No history, run statuses or semaphore are involved, and errors are logged with
            // forced output and rethrown.
            LogSingleton.Instance.Info("差分比較 開始");
            // The id must be in the list, because the result is used without a check in the path
            // built below.
            var backupSource = backupSetting.BackupSourceList.Where(x => x.ClientAutoBackupId == clientAutoBackupId).FirstOrDefault();

            raw.SetProvider(new SQLite3Provider_sqlite3());
            raw.sqlite3_config(2);

            // The same database file that the backup runs open for this source, so the comparison
            // table written here lies in that file.
            string dbPath = System.IO.Path.Combine(CoreConstFactory.Const.LOCAL_FILE_BASE_DIR_PATH, OEMCompanySingleton.Instance.LoadCompanyCode(), injectionModel.AccountId, backupSource.ClientAutoBackupId, "AutoBackupStatuses.sqlite");
            var dbParentPath = Path.GetDirectoryName(dbPath);
            if (!Directory.Exists(dbParentPath))
            {
                Directory.CreateDirectory(dbParentPath);
            }
            var builder = new SQLiteConnectionStringBuilder
            {
                DataSource = dbPath,
                // データベースファイルを開くための追加オプション
                JournalMode = SQLiteJournalModeEnum.Wal, // WALモード 
                DefaultIsolationLevel = System.Data.IsolationLevel.ReadCommitted, // 完了済みの他のトランザクションによってコミットされたデータを読み込めるモード
            };
            // Only the comparison repository is opened here. The status and source repositories of
            // a backup run are not created.
            using (var diffCompareRepository = DiffCompareRepository.Create(builder.ConnectionString, backupSetting.IsEnableDiffCompareUpload, backupSetting.IsEnableDiffCompareDelete))
            {
                // The folder client is created before the try and disposed in its finally, after
                // every use below.
                var client = _createFolderToServerRepository.GetClient(injectionModel.InternetProtocol);
                DirectoryInfo dirInfo;

                try
                {
                    // DirectoryInfo does not check that the folder exists. Its hidden flag and
                    // last write time are read inside the API call below.
                    dirInfo = new DirectoryInfo(backupSource.BackupSourceFolderFullPath);

                    try
                    {
                        var result = new CreateFolderToServerResponseModel();
                        // The root folder is created, or the existing one is reused, under the
                        // backup destination, with ExistsFlg set to 1. Its hidden flag and last
                        // write time come from the local folder.
                        await CommonUtil.ExecuteApiWithRetryAsync(
                            async () =>
                            {
                                // BackupDestObjectId is the parent folder on the server. The local
                                // folder's last write time is sent as Unix seconds in UTC.
                                result = await client.PostAsync(injectionModel, backupSetting.BackupDestObjectId, new CreateFolderToServerRequestModel
                                {
                                    ExistsFlg = 1,
                                    FolderName = HttpUtility.UrlEncode(backupSource.BackupSourceFolderName),
                                    HiddenFlg = dirInfo.IsHidden() ? 1 : 0,
                                    Tags = "",
                                    LastUpdateUnixTime = new DateTimeOffset(dirInfo.LastWriteTimeUtc).ToUnixTimeSeconds(),
                                });
                            }, 3, 5, null);

                        // The returned folder id is saved as this source's server root before
                        // anything else. The fetch below reads backupSource.ServerRootObjectId,
                        // which comes from the same list that the save updates.
                        lock (_locker)
                        {
                            // _locker keeps this settings save from overlapping with other code
                            // that takes the same lock, such as the network drive step below.
                            _SaveServerUploadRootObjectId(backupSetting, injectionModel.AccountId, backupSource.ClientAutoBackupId, result.FolderId);
                        }
                        // This fetch cannot be cancelled and always writes its errors to the log.
                        await _FetchServerUploadedList(CancellationToken.None, diffCompareRepository, connectSetting, injectionModel, backupSource.ServerRootObjectId, true);
                        //ネットワークドライブへの接続
                        if (!string.IsNullOrEmpty(backupSource.NetworkDrivePhysicalPath))
                        {
                            // The lock keeps the network drive connected while local entries are
                            // matched against the server list, and the drive is disconnected
                            // afterwards.
                            lock (_locker)
                            {
                                if (!string.IsNullOrEmpty(backupSource.NetworkDrivePhysicalPath))
                                {
                                    _ConnectNetworkDrive(backupSource, true);
                                }

                                // Matches the local tree under dirInfo against the server rows,
                                // starting from the root folder id returned above.
                                diffCompareRepository.ServerUploadedObjectsToAutoBackupStatuses(dirInfo, result.FolderId);

                                _DisconnectNetworkDrive(backupSource, true);
                            }
                        }
                        else
                        {
                            // Without a network drive path the match runs straight away, outside
                            // the lock and without connecting or disconnecting a drive.
                            diffCompareRepository.ServerUploadedObjectsToAutoBackupStatuses(dirInfo, result.FolderId);
                        }

                    }
                    catch (Exception ex)
                    {
                        LogSingleton.Instance.Debug("差分比較 エラー,backupSource.BackupSourceFolderFullPath:" + backupSource.BackupSourceFolderFullPath, isForcedOutputLog: true);
                        LogSingleton.Instance.Debug(ex, isForcedOutputLog: true);
                        // The error is logged with forced output and rethrown, after which the
                        // finally block disposes the folder client.
                        throw;
                    }
                }
                finally
                {
                    client?.Dispose();
                }
            }
            LogSingleton.Instance.Info("差分比較 終了");

        }

        #region helper methods

        /// <summary>
        /// 一時停止時間帯であれば、終了時刻まで（または再開されるまで）一時停止する
        /// </summary>
        /// <param name="clientAutoBackupId"></param>
        /// <param name="accountId"></param>
        /// <param name="groupId"></param>
        /// <param name="isEnableBackupPause"></param>
        /// <param name="pauseTimingStart"></param>
        /// <param name="pauseTimingEnd"></param>
        /// <param name="pauseLocker"></param>
        /// <param name="nowTimeSpan"></param>
        /// <param name="cancellationToken"></param>
        private void _PauseWithTimer(
            string clientAutoBackupId,
            string accountId,
            Guid groupId,
            bool isEnableBackupPause,
            TimeSpan pauseTimingStart,
            TimeSpan pauseTimingEnd,
            object pauseLocker,
            TimeSpan nowTimeSpan,
            CancellationToken cancellationToken)
        {
            // A pause happens only when pausing is enabled and the current time of day lies
            // strictly between start and end. Once ResumeEachBackup has set _isResumed, no further
            // pause happens in this run. _isResumed is cleared again at the start of each run.
            if (isEnableBackupPause && pauseTimingStart < nowTimeSpan && nowTimeSpan < pauseTimingEnd && !_isResumed)
            {
                // The comparison is strict and uses only the time of day. A window that crosses
                // midnight, such as 22:00 to 06:00, therefore never pauses, and neither does a
                // check made exactly at the start or the end time.
                var autoBackupHistoryRepository = SettingFileRepositoryFactory.CreateAutoBackupHistoryListModelRepository();
                // The status changes and the history write are made under the shared pauseLocker.
                // A failed history write is only logged, so the pause still takes place.
                lock (pauseLocker)
                {
                    // Counts every pause that takes effect. This method never resets the counter.
                    _pauseTargetItemCount = Interlocked.Increment(ref _pauseTargetItemCount);
                    // Both the overall status and the per-source status show Paused, which is the
                    // state ResumeEachBackup needs before it wakes the wait.
                    ExecStatus = AutoBackupExecStatus.Paused;
                    AutoBackupTargetStatuses[clientAutoBackupId] = AutoBackupExecStatus.Paused;
                    try
                    {
                        var individualHistory = autoBackupHistoryRepository.LoadAutoBackupIndividualHistory(accountId, groupId, clientAutoBackupId);
                        individualHistory.Status = BackupHistoryStatus.Paused;
                        autoBackupHistoryRepository.SaveAutobackupIndividualHistory(individualHistory, accountId, groupId, clientAutoBackupId);
                    }
                    catch (Exception ex)
                    {
                        // A failed history write is logged, and the pause goes ahead with the
                        // in-memory statuses already set.
                        LogSingleton.Instance.Error(ex);
                    }
                }

                // Logs the planned wait in milliseconds, the same value that is passed to WaitOne.
                LogSingleton.Instance.Debug($"一時停止開始,停止時間(ミリ秒):{(int)(pauseTimingEnd - nowTimeSpan).TotalMilliseconds}");
                // The wait lasts until the end of the window, or until ResumeEachBackup sets the
                // event. For example, a window of 12:00 to 13:00 checked at 12:30 waits 1,800,000
                // ms. A full day, 86,400,000 ms, still fits in an int.
                _eachBackupAutoResetEvent.WaitOne((int)(pauseTimingEnd - nowTimeSpan).TotalMilliseconds);
                // WaitOne blocks this thread for the whole pause. After it returns, the statuses
                // are set back to Running outside the lock, while the history write is made under
                // it.
                LogSingleton.Instance.Debug("一時停止終了");

                ExecStatus = AutoBackupExecStatus.Running;
                AutoBackupTargetStatuses[clientAutoBackupId] = AutoBackupExecStatus.Running;

                lock (pauseLocker)
                {
                    try
                    {
                        var individualHistory = autoBackupHistoryRepository.LoadAutoBackupIndividualHistory(accountId, groupId, clientAutoBackupId);
                        individualHistory.Status = BackupHistoryStatus.Running;
                        autoBackupHistoryRepository.SaveAutobackupIndividualHistory(individualHistory, accountId, groupId, clientAutoBackupId);
                    }
                    catch (Exception ex)
                    {
                        // As when the pause began, a failed history write is only logged, and the
                        // method goes on to the cancel check.
                        LogSingleton.Instance.Error(ex);
                    }
                }

                // A cancel that arrives during the pause is raised only after the statuses have
                // been set back to Executing.
                cancellationToken.ThrowIfCancellationRequested();
            }
        }

        /// <summary>
        /// ユーザー向けメッセージをログに出力する
        /// </summary>
        /// <param name="messageId"></param>
        /// <param name="callerFilePath"></param>
        /// <param name="callerMemberName"></param>
        /// <param name="callerLineNumber"></param>
        private static void _WriteLog(
            MessagesForUsers messageId,
            [CallerFilePath] string callerFilePath = "",
            [CallerMemberName] string callerMemberName = "",
            [CallerLineNumber] int callerLineNumber = 0)
        {
            // Messages that ShouldWriteToLog rejects are dropped. The log level comes from the
            // text of MessageId() before its first underscore: text starting with E_ goes to
            // Error, W_ to Warn and I_ to Info, and any other prefix writes nothing.
            if (messageId.ShouldWriteToLog())
            {
                string level = messageId.MessageId().Split("_", StringSplitOptions.None)[0];
                switch (level)
                {
                    case "E":
                        // The caller attributes pass the calling site to the log, not this helper.
                        LogSingleton.Instance.Error(messageId.GenerateMessage(null, null), callerFilePath, callerMemberName, callerLineNumber, false);
                        break;
                    case "W":
                        // Warning-level ids pass the same caller details as errors.
                        LogSingleton.Instance.Warn(messageId.GenerateMessage(null, null), callerFilePath, callerMemberName, callerLineNumber, false);
                        break;
                    case "I":
                        LogSingleton.Instance.Info(messageId.GenerateMessage(null, null), callerFilePath, callerMemberName, callerLineNumber, false);
                        break;
                }
            }
        }

        /// <summary>
        /// 通知結果を作成する
        /// </summary>
        /// <param name="uploadSource"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        private static NotifyResult _GenerateNotifyResult(BackupFileSystemObjectModel uploadSource, MessagesForUsers message)
        {
            // A null source still gives every key. Path is then null, and the other values are
            // empty strings.
            var result = new NotifyResult { EnumMessageId = (long)message };
            result.ExternalData.Add("Path", uploadSource?.ObjectFullPath);
            result.ExternalData.Add("IsHidden", uploadSource?.IsHidden.ToString() ?? string.Empty);
            result.ExternalData.Add("IsFolder", uploadSource?.IsFolder.ToString() ?? string.Empty);
            result.ExternalData.Add("IsNoAuthority", uploadSource?.IsNoAuthority.ToString() ?? string.Empty);
            result.ExternalData.Add("ObjectId", uploadSource?.ObjectId?.ToString() ?? string.Empty);
            // Every value except Path goes through ToString, so the result holds text, never the
            // typed values.
            result.ExternalData.Add("RecordId", uploadSource?.RecordId.ToString() ?? string.Empty);
            return result;
        }

        /// <summary>
        /// APIエラーからユーザー向けメッセージを決定する
        /// </summary>
        /// <param name="ex"></param>
        /// <returns></returns>
        private static MessagesForUsers _GenerateErrorMessage(ApiErrorException ex)
        {
            // Maps HTTP status and server error code to the message for the user, with IF4005017_W
            // as the fallback. Some messages depend on the app mode.
            switch (ex.StatusCode)
            {
                // A 400 response always maps to the generic communication error.
                case System.Net.HttpStatusCode.BadRequest:
                    return MessagesForUsers.E_COMMON_090000__通信失敗エラー__通信エラーが発生;
                case System.Net.HttpStatusCode.Unauthorized:
                    // For a 401 response only error code 10 gets its own message, the
                    // security-folder one, chosen by app mode. Every other code, listed or not,
                    // gives the communication error.
                    return ex.XFBSErrorCode switch
                    {
                        XFBSErrorCode._27_Uninputted => MessagesForUsers.E_COMMON_090000__通信失敗エラー__通信エラーが発生,
                        XFBSErrorCode._3_InvalidUserACL => MessagesForUsers.E_COMMON_090000__通信失敗エラー__通信エラーが発生,
                        XFBSErrorCode._66_WrongTerminalKey => MessagesForUsers.E_COMMON_090000__通信失敗エラー__通信エラーが発生,
                        XFBSErrorCode._42_NonTerminalKey => MessagesForUsers.E_COMMON_090000__通信失敗エラー__通信エラーが発生,
                        XFBSErrorCode._10_Inaccessible => CoreConstFactory.Const.APP_MODE == AppMode.OEM ? MessagesForUsers.E_SVC_090013__バックアップ中断__セキュリティフォルダへのアクセス制限 : MessagesForUsers.E_SVC_090012__バックアップ中断__セキュリティフォルダへのアクセス制限,
                        XFBSErrorCode._7_NotRegistration => MessagesForUsers.E_COMMON_090000__通信失敗エラー__通信エラーが発生,
                        _ => MessagesForUsers.E_COMMON_090000__通信失敗エラー__通信エラーが発生,
                    };
                case System.Net.HttpStatusCode.NotFound:
                    // A 404 response is read as a destination folder that is invalid or has been
                    // deleted.
                    return MessagesForUsers.E_SVC_090008__自動バックアップ失敗__バックアップ先のフォルダの指定が不正または削除済;
                case System.Net.HttpStatusCode.MethodNotAllowed:
                    return MessagesForUsers.E_COMMON_090000__通信失敗エラー__通信エラーが発生;
                case System.Net.HttpStatusCode.Conflict:
                    // For a 409 response, codes 5 and 18 give the two editing messages. Both
                    // branches of each app-mode choice give the same message, so the mode does not
                    // change the result. Codes 19 and 72 give the missing-object message, and
                    // every other code gives the communication error.
                    return ex.XFBSErrorCode switch
                    {
                        XFBSErrorCode._21_ResourceExist => MessagesForUsers.E_COMMON_090000__通信失敗エラー__通信エラーが発生,
                        XFBSErrorCode._5_ConflictState => CoreConstFactory.Const.APP_MODE == AppMode.OEM ? MessagesForUsers.E_PROJ0000_110027__アップロード__MSO複数編集中 : MessagesForUsers.E_PROJ0000_110027__アップロード__MSO複数編集中,
                        XFBSErrorCode._19_ExistenceIsimpossible => MessagesForUsers.E_COMMON_090007__ファイル操作エラー__存在しないフォルダおよびファイルが指定,
                        XFBSErrorCode._72_Absence => MessagesForUsers.E_COMMON_090007__ファイル操作エラー__存在しないフォルダおよびファイルが指定,
                        XFBSErrorCode._18_ChangeIsimpossible => CoreConstFactory.Const.APP_MODE == AppMode.OEM ? MessagesForUsers.E_PROJ0000_110025__アップロード__MSO編集中 : MessagesForUsers.E_PROJ0000_110025__アップロード__MSO編集中,
                        _ => MessagesForUsers.E_COMMON_090000__通信失敗エラー__通信エラーが発生,
                    };
                case System.Net.HttpStatusCode.ServiceUnavailable:
                    // A 503 response is reported as maintenance.
                    return MessagesForUsers.E_COMMON_090015__システムエラー__メンテナンス中;
                case System.Net.HttpStatusCode.PaymentRequired:
                case System.Net.HttpStatusCode.Forbidden:
                // A 402 or 403 response, and every status not listed above, gives the
                // communication error.
                default:
                    return MessagesForUsers.E_COMMON_090000__通信失敗エラー__通信エラーが発生;
            }
        }

        /// <summary>
        /// サーバにフォルダを作成する
        /// </summary>
        /// <param name="injectionModel"></param>
        /// <param name="connectSetting"></param>
        /// <param name="fileSystemObject"></param>
        /// <param name="parentFolderId">親フォルダのID</param>
        /// <returns></returns>

        protected internal async virtual Task<BackupFileSystemObjectModel> _ExecCreateDirectoryToServer(
            CommonInjectionModel injectionModel,
            CipheredConnectSettingModel connectSetting,
            BackupFileSystemObjectModel fileSystemObject,
            string parentFolderId)
        {
            // The object is marked Executing before the call. If the API fails, it stays that way
            // and the exception propagates after logging.
            fileSystemObject.Status = BackupDetailStatus.Uploading;
            fileSystemObject.ErrorStatus = BackupDetailErrorStatus.None;

            try
            {
                // A new client for each folder, disposed as soon as the call ends.
                using (var client = _createFolderToServerRepository.GetClient(injectionModel.InternetProtocol))
                {
                    var result = new CreateFolderToServerResponseModel();
                    await CommonUtil.ExecuteApiWithRetryAsync(
                        async () =>
                        {
                            // The folder name is URL-encoded, and ExistsFlg 1 is sent just as for
                            // the root folder.
                            result = await client.PostAsync(
                                injectionModel,
                                parentFolderId,
                                new CreateFolderToServerRequestModel
                                {
                                    ExistsFlg = 1,
                                    FolderName = HttpUtility.UrlEncode(fileSystemObject.FileName),
                                    HiddenFlg = fileSystemObject.HiddenFlg,
                                    Tags = "",
                                    LastUpdateUnixTime = fileSystemObject.LastUpdatedUnixTime,
                                });
                        }, 3, 5, null);

                    // The same object is changed in place and returned, now holding the server
                    // folder id.
                    fileSystemObject.ObjectId = result.FolderId;
                    fileSystemObject.Status = BackupDetailStatus.Complete;
                    fileSystemObject.ErrorStatus = BackupDetailErrorStatus.None;
                }
            }
            catch (ApiErrorException ex)
            {
                // Only ApiErrorException is logged here; other exceptions leave without a log
                // line. In both cases the object keeps the Uploading status set above.
                LogSingleton.Instance.Error(ex);
                throw;
            }

            return fileSystemObject;
        }

        /// <summary>
        /// ファイルをアップロードする
        /// </summary>
        /// <param name="injectionModel"></param>
        /// <param name="connectSetting"></param>
        /// <param name="fileSystemObject"></param>
        /// <param name="autoBackupId"></param>
        /// <param name="rootFolderFullPath"></param>
        /// <param name="parentFolderId">親フォルダのID</param>
        /// <param name="isLast"></param>
        /// <param name="cancellationToken"></param>
        /// <param name="bufferSize"></param>
        /// <returns></returns>

        protected internal async virtual Task<BackupFileSystemObjectModel> _ExecFileUpload(
            CommonInjectionModel injectionModel
            , CipheredConnectSettingModel connectSetting
            , BackupFileSystemObjectModel fileSystemObject
            , string autoBackupId
            , string rootFolderFullPath
            , string parentFolderId
            , bool isLast
            , CancellationToken cancellationToken
            , AutoBackupBufferSize bufferSize)
        {
            // The status is reset at the start, so a retried object does not carry an old error.
            fileSystemObject.Status = BackupDetailStatus.Uploading;
            fileSystemObject.ErrorStatus = BackupDetailErrorStatus.None;

            // FileInfo.Length throws FileNotFoundException when the file is gone, before any
            // request is made.
            var fileInfo = new FileInfo(fileSystemObject.ObjectFullPath);

            // The limit is 30 × 1,073,741,824 = 32,212,254,720 bytes. A file of exactly that size
            // is still uploaded, and one byte more is rejected before the file is opened.
            if (fileInfo.Length > 32212254720)
            {
                // ファイルサイズ上限超過エラー（30ギガバイト超える場合）
                throw new GalmeRenAppException("Upload File Size Over30GB");
            }

            // Position of the next chunk in the file. It grows by the size of each chunk sent.
            long offset = 0;
            bool lastUplaod = false;
            AutoBackupFileUploadResponseModel responceModel = new AutoBackupFileUploadResponseModel();
            // This constructor opens the file with FileShare.Read. A file that another process
            // holds open for writing therefore cannot be opened, and the upload fails here.
            using (FileStream fs = new FileStream(fileInfo.FullName, FileMode.Open, FileAccess.Read))
            {
                using (BinaryReader br = new BinaryReader(fs))
                {
                    do
                    {
                        // Each chunk refreshes the check time that IsBackupKeepAlive compares, so
                        // a long upload still counts as alive.
                        _currentBackupCheckTime = DateTime.Now;
                        // Runs before each chunk is read, so memory is checked once per chunk.
                        CommonUtil.MemoryCheckAndGcCollect();
                        // A cancel between chunks ends the upload after the chunks already sent,
                        // and the object keeps the Uploading status set above.
                        cancellationToken.ThrowIfCancellationRequested();
                        // Read again for every chunk, so each request uses whatever size GetSize
                        // returns at that moment.
                        long uploadSize = bufferSize.GetSize();
                        // The last chunk is cut to what remains and marks the end of the file. For
                        // example, a 10 MB file with a 4 MB chunk size is sent at offsets 0, 4 MB
                        // and 8 MB, and the last 2 MB goes with the longer timeout. An empty file
                        // still makes one request, with an empty buffer and lastUplaod set.
                        if (offset + uploadSize >= fileInfo.Length)
                        {
                            // When the file size is an exact multiple of the chunk size, the last
                            // chunk is a full one. An 8 MB file with 4 MB chunks is sent at
                            // offsets 0 and 4 MB, and the second chunk is marked as the last.
                            uploadSize = fileInfo.Length - offset;
                            lastUplaod = true;
                        }

                        // The chunk size must fit in an int, because ReadBytes takes an int count.
                        byte[] buffer = br.ReadBytes((int)uploadSize);
                        int timeout = 120;
                        // Every chunk except the last gets 120 as its timeout; the final chunk
                        // gets 1800.
                        if (lastUplaod)
                        {
                            timeout = 1800;
                        }

                        // IsHidden is sent as false for every file, and the path is sent relative
                        // to the source root through GetRelativePath. The same request values go
                        // with every chunk; only the buffer, offset and timeout change.
                        AutoBackupFileUploadRequestModel requestModel = new AutoBackupFileUploadRequestModel
                        {
                            AutoBackupId = autoBackupId,
                            ParentFolderId = parentFolderId,
                            FilePath = fileSystemObject.ObjectFullPath,
                            RelativeFilePath = fileSystemObject.GetRelativePath(rootFolderFullPath),
                            IsHidden = false,
                            LastUpdateUnixTime = fileSystemObject.LastUpdatedUnixTime
                        };
                        // A new client is created and disposed for every chunk.
                        using (AutoBackupFileUploadClient client = _autoBackupFileUploadRepository.GetClient(injectionModel.InternetProtocol))
                        {
                            // Each response replaces the previous one, so only the reply to the
                            // last chunk decides the result below.
                            responceModel = await client.PostAsync(injectionModel, requestModel, fileInfo, buffer, offset, timeout);
                        }

                        offset += uploadSize;
                    } while (!lastUplaod);
                }
            }
            // The local size is recorded before the result is checked, so it is also set on Retry
            // and on failure.
            fileSystemObject.FileSize = fileInfo.Length;
            if (string.IsNullOrEmpty(responceModel.FileId))
            {
                LogSingleton.Instance.Debug("自動バックアップファイルアップロードAPI 失敗: " + fileSystemObject.ObjectFullPath);
                if (!isLast)
                {
                    // Not the last attempt: the object is returned as Retry with ErrorStatus None,
                    // and what happens next is up to the caller.
                    fileSystemObject.Status = BackupDetailStatus.Retry;
                    return fileSystemObject;
                }
                else
                {
                    // On the last attempt, an empty file id ends the object as an unexpected
                    // error, and the method returns at once.
                    fileSystemObject.Status = BackupDetailStatus.Incomplete;
                    fileSystemObject.ErrorStatus = BackupDetailErrorStatus.ETC;
                    return fileSystemObject;
                }
            }
            fileSystemObject.ObjectId = responceModel.FileId ?? string.Empty;
            fileSystemObject.Status = BackupDetailStatus.Complete;
            fileSystemObject.ErrorStatus = BackupDetailErrorStatus.None;
            return fileSystemObject;
        }

        /// <summary>
        /// Keep this mapping in step with SetErrorStatusOne. isCapacityShortage is only ever set to
        /// true, so the caller must start it as false.
        /// </summary>
        internal void SetErrorStatus(BackupFileSystemObjectModel uploadSource, ApiErrorException ex, ref bool isCapacityShortage)
        {
            // Every code except 13 maps to ETC, so the separately listed cases all give the same
            // result. For example, code 72 gives ETC, while code 13 gives CapacityShortage and
            // sets the flag.
            switch (ex.XFBSErrorCode)
            {
                case XFBSErrorCode._10_Inaccessible: //エラーコードに合わせた対応
                case XFBSErrorCode._72_Absence:
                case XFBSErrorCode._7_NotRegistration:
                case XFBSErrorCode._6_Mistakenterm:
                    uploadSource.ErrorStatus = BackupDetailErrorStatus.ETC;
                    break;
                case XFBSErrorCode._13_QuotalimitOver:
                    uploadSource.ErrorStatus = BackupDetailErrorStatus.CapacityShortage;
                    isCapacityShortage = true;
                    break;
                case XFBSErrorCode._19_ExistenceIsimpossible:
                    uploadSource.ErrorStatus = BackupDetailErrorStatus.ETC;
                    break;
                default:
                    uploadSource.ErrorStatus = BackupDetailErrorStatus.ETC;
                    break;
            }
        }

        /// <summary>
        /// Same mapping as SetErrorStatus, but it returns the status instead of writing it to an
        /// object.
        /// </summary>
        internal BackupDetailErrorStatus SetErrorStatusOne(ApiErrorException ex, ref bool isCapacityShortage)
        {
            // Code 13 gives CapacityShortage and sets the flag, and every other code gives ETC.
            // Every branch assigns the variable, so the return always has a value.
            BackupDetailErrorStatus errorStatus;
            switch (ex.XFBSErrorCode)
            {
                case XFBSErrorCode._10_Inaccessible:
                case XFBSErrorCode._72_Absence:
                case XFBSErrorCode._7_NotRegistration:
                case XFBSErrorCode._6_Mistakenterm:
                    errorStatus = BackupDetailErrorStatus.ETC;
                    break;
                case XFBSErrorCode._13_QuotalimitOver:
                    errorStatus = BackupDetailErrorStatus.CapacityShortage;
                    isCapacityShortage = true;
                    break;
                case XFBSErrorCode._19_ExistenceIsimpossible:
                    errorStatus = BackupDetailErrorStatus.ETC;
                    break;
                default:
                    errorStatus = BackupDetailErrorStatus.ETC;
                    break;
            }
            return errorStatus;
        }


        /// <summary>
        /// サーバ上のアップロード先フォルダのIDを保存
        /// </summary>
        /// <param name="backupSetting"></param>
        /// <param name="accountId"></param>
        /// <param name="clientAutoBackupId"></param>
        /// <param name="serverUploadRootObjectId"></param>
        protected void _SaveServerUploadRootObjectId(BackupSettingModel backupSetting, string accountId, string clientAutoBackupId, string serverUploadRootObjectId)
        {
            var repository = SettingFileRepositoryFactory.CreateBackupSettingModelRepository();
            var targetBackupSource = backupSetting.BackupSourceList.Where(x => x.ClientAutoBackupId == clientAutoBackupId).FirstOrDefault();
            // The setting passed in is changed in place, and then the whole setting is saved. The
            // source id must exist in the list. Save errors are logged and rethrown.
            targetBackupSource.ServerRootObjectId = serverUploadRootObjectId;
            try
            {
                // The whole BackupSettingModel passed in is saved, so any other unsaved change to
                // it is written as well.
                repository.SaveDefault(backupSetting, accountId);
            }
            catch (Exception ex)
            {
                LogSingleton.Instance.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// サーバにアップロード済みのオブジェクト一覧を差分比較用テーブルに取得する
        /// </summary>
        /// <param name="cancellationToken"></param>
        /// <param name="repository"></param>
        /// <param name="connectSetting"></param>
        /// <param name="injectionModel"></param>
        /// <param name="objectId"></param>
        /// <param name="isForcedOutputLogFlag"></param>
        /// <returns></returns>
        protected async Task _FetchServerUploadedList(
          CancellationToken cancellationToken,
          DiffCompareRepository repository,
          CipheredConnectSettingModel connectSetting,
          CommonInjectionModel injectionModel,
          string objectId,
          bool isForcedOutputLogFlag = false)
        {
            //DIFF_COMPARE用テーブルを削除し登録
            repository.Initialize();
            FetchFileDetailResponseModel rootFolderDetail = new FetchFileDetailResponseModel();
            try
            {
                // A new detail client is created on every attempt of the retry.
                await CommonUtil.ExecuteApiWithRetryAsync(
                    async () =>
                    {
                        var fileDetailClient = new FetchFileDetailRepository().GetClient(connectSetting.InternetProtocol);

                        rootFolderDetail = await fileDetailClient.GetAsync(injectionModel, objectId);
                    }, 3, 5, null);
            }
            catch (ApiErrorException ex)
            {
                // The flag is passed to the logger as isForcedOutputLog. ExecDiffCompareAsync
                // passes true, while the backup runs leave it at false.
                LogSingleton.Instance.Error(ex, isForcedOutputLog: isForcedOutputLogFlag);

                // A root folder that no longer exists on the server is not an error. The table is
                // simply left empty.
                if (ex.StatusCode == HttpStatusCode.NotFound) return;

                // Any other API error logs a user message chosen from the status and error code,
                // then propagates. The backup runs turn it into CommunicationError.
                MessagesForUsers messageId = _GenerateErrorMessage(ex);
                _WriteLog(messageId);
                throw;
            }
            catch (Exception ex)
            {
                // A non-API error propagates without a user message, and the table is left as
                // Initialize made it.
                LogSingleton.Instance.Error(ex, isForcedOutputLog: isForcedOutputLogFlag);
                throw;
            }

            // The row with an empty relative path stands for the backup root itself, and it is
            // marked as present locally.
            repository.Upsert(new ServerUploadedObjectModel
            {
                RecordId = Guid.NewGuid(),
                RelativePath = string.Empty,
                IsExistsOnLocal = true
            });

            // Every path after RaiseFindBegin, successful or not, calls RaiseFindEnd exactly once.
            repository.RaiseFindBegin();

            try
            {
                // One app mode lists folders through the general object API; the others use the
                // security folder API. Both page and map paths the same way.
                if (CoreConstFactory.Const.APP_MODE == AppMode.PC)
                {
                    // rootPathIndex is the position of the last '/' in the root's server path, so
                    // relative paths keep the root folder's own name. For a root at /a/b/Root the
                    // index is 4, and a file at /a/b/Root/x/y.txt becomes Root\x\y.txt after
                    // cutting, swapping the slashes and trimming.
                    await _FetchServerUploadedFolderInfo(
                        cancellationToken,
                        repository,
                        connectSetting,
                        injectionModel,
                        rootFolderDetail.ObjectInfo.FilePath.LastIndexOf('/'),
                        objectId);
                }
                else
                {
                    //サーバ上ファイルのセキュリティフォルダ情報取得
                    await _FetchServerUploadedSecurityFolderInfo(
                        cancellationToken,
                        repository,
                        connectSetting,
                        injectionModel,
                        rootFolderDetail.ObjectInfo.FilePath.LastIndexOf('/'),
                        objectId);
                }

                // Called on success, after the whole tree including every nested folder has been
                // written.
                repository.RaiseFindEnd();
            }
            catch (ApiErrorException ex)
            {
                LogSingleton.Instance.Error(ex, isForcedOutputLog: isForcedOutputLogFlag);
                MessagesForUsers messageId = _GenerateErrorMessage(ex);
                _WriteLog(messageId);
                repository.RaiseFindEnd();
                throw;
            }
            catch (Exception ex)
            {
                LogSingleton.Instance.Error(ex, isForcedOutputLog: false);
                repository.RaiseFindEnd();
                throw;
            }
        }

        /// <summary>
        /// 【セキュリティフォルダ】
        /// サーバにあるオブジェクトのIDと、その相対パスをテンポラリテーブルに書くメソッド（再帰呼び出し）
        /// </summary>
        /// <param name="cancellationToken"></param>
        /// <param name="repository"></param>
        /// <param name="connectSetting"></param>
        /// <param name="injectionModel"></param>
        /// <param name="rootPathIndex"></param>
        /// <param name="folderId"></param>
        /// <returns></returns>
        private async Task _FetchServerUploadedSecurityFolderInfo(
          CancellationToken cancellationToken,
          DiffCompareRepository repository,
          CipheredConnectSettingModel connectSetting,
          CommonInjectionModel injectionModel,
          int rootPathIndex,
          string folderId)
        {
            // One client for each folder level. Nested calls create their own, and this one is
            // disposed only after every subfolder below it has been listed, so as many clients are
            // open at once as the tree is deep.
            var client = new FetchSecurityFolderObjectInfoRepository().GetClient(connectSetting.InternetProtocol);
            try
            {
                // Page counter: each request asks for 300 items at offset 300 times the page
                // number, so pages start at 0, 300, 600 and so on.
                int loopCount = 0;
                while (true)
                {
                    // A cancel seen at the top of a page ends the listing of this folder quietly.
                    // The caller's check raises it later.
                    if (cancellationToken.IsCancellationRequested)
                    {
                        break;
                    }
                    try
                    {
                        FetchObjectInfoResponseModel response = new FetchObjectInfoResponseModel();
                        await CommonUtil.ExecuteApiWithRetryAsync(
                            async () =>
                            {

                                response = await client.GetAsync(
                                    injectionModel,
                                    folderId,
                                    new FetchObjectInfoRequestModel
                                    {
                                        Limit = 300,
                                        Offset = 300 * loopCount,
                                        Kind = Kind.All
                                    });
                            }, 3, 5, null);

                        // フォルダ情報のテンポラリテーブルへのインサート
                        foreach (var folder in response.Folders)
                        {
                            // Cancellation only leaves these loops; nothing is thrown. The caller
                            // checks the token after the fetch returns and throws there.
                            if (cancellationToken.IsCancellationRequested)
                            {
                                break;
                            }

                            // Folders are stored with size 0 and IsFolder set. File rows below do
                            // not set IsFolder.
                            repository.UpsertbyDivisionUnit(new ServerUploadedObjectModel()
                            {
                                RecordId = Guid.NewGuid(),
                                RelativePath = folder.FilePath.Substring(rootPathIndex).Replace("/", "\\").TrimStart('\\'),
                                ObjectId = folder.FileId,
                                FileSize = 0,
                                IsFolder = true
                            });

                            // Each subfolder is walked in full, depth first, before this page's
                            // files are written. Every nested call opens its own client and keeps
                            // its own page counter.
                            await _FetchServerUploadedSecurityFolderInfo(cancellationToken, repository, connectSetting, injectionModel, rootPathIndex, folder.FileId);
                        }

                        // ファイル情報のテンポラリテーブルへのインサート
                        foreach (var file in response.Files)
                        {
                            if (cancellationToken.IsCancellationRequested)
                            {
                                break;
                            }
                            // File rows carry the size reported by the server, and their relative
                            // path is cut the same way as for folders.
                            repository.UpsertbyDivisionUnit(new ServerUploadedObjectModel()
                            {
                                RecordId = Guid.NewGuid(),
                                RelativePath = file.FilePath.Substring(rootPathIndex).Replace("/", "\\").TrimStart('\\'),
                                ObjectId = file.FileId,
                                FileSize = file.FileSize,
                            });
                        }

                        // 取得件数 < 300だった場合に最終ページに到達
                        if (response.Files.Count + response.Folders.Count < 300)
                        {
                            // Files and folders count together. A page of 200 files and 100
                            // folders holds 300 items and leads to another request at the next
                            // offset, so a folder with exactly 300 items costs a second, empty
                            // request before the loop ends.
                            break;
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failure at any depth is logged at every level it passes through on its
                        // way up to _FetchServerUploadedList.
                        LogSingleton.Instance.Error(ex);
                        throw;
                    }
                    loopCount += 1;
                }
            }
            finally
            {
                // Disposed after the loop ends, whether by the last page, a cancel or an error.
                client?.Dispose();
            }
        }

        /// <summary>
        /// サーバにあるオブジェクトのIDと、その相対パスをテンポラリテーブルに書くメソッド（再帰呼び出し）
        /// </summary>
        /// <param name="cancellationToken"></param>
        /// <param name="repository"></param>
        /// <param name="connectSetting"></param>
        /// <param name="injectionModel"></param>
        /// <param name="rootPathIndex"></param>
        /// <param name="folderId"></param>
        /// <returns></returns>
        private async Task _FetchServerUploadedFolderInfo(
          CancellationToken cancellationToken,
          DiffCompareRepository repository,
          CipheredConnectSettingModel connectSetting,
          CommonInjectionModel injectionModel,
          int rootPathIndex,
          string folderId)
        {
            // Same paging and recursion as the security-folder listing, but through the general
            // object listing client. It is used when the app mode is PC.
            var client = new FetchObjectInfoRepository().GetClient(connectSetting.InternetProtocol);
            try
            {
                int loopCount = 0;
                while (true)
                {
                    if (cancellationToken.IsCancellationRequested)
                    {
                        break;
                    }
                    try
                    {
                        FetchObjectInfoResponseModel response = new FetchObjectInfoResponseModel();
                        await CommonUtil.ExecuteApiWithRetryAsync(
                            async () =>
                            {

                                response = await client.GetAsync(
                                    injectionModel,
                                    folderId,
                                    new FetchObjectInfoRequestModel
                                    {
                                        Limit = 300,
                                        Offset = 300 * loopCount,
                                        Kind = Kind.All
                                    });
                            }, 3, 5, null);

                        // フォルダ情報のテンポラリテーブルへのインサート
                        foreach (var folder in response.Folders)
                        {
                            if (cancellationToken.IsCancellationRequested)
                            {
                                break;
                            }

                            repository.UpsertbyDivisionUnit(new ServerUploadedObjectModel()
                            {
                                RecordId = Guid.NewGuid(),
                                RelativePath = folder.FilePath.Substring(rootPathIndex).Replace("/", "\\").TrimStart('\\'),
                                ObjectId = folder.FileId,
                                FileSize = 0,
                                IsFolder = true
                            });

                            // Depth first: the whole subtree of each folder is written before the
                            // next folder of this page and before this page's files.
                            await _FetchServerUploadedFolderInfo(cancellationToken, repository, connectSetting, injectionModel, rootPathIndex, folder.FileId);
                        }

                        // ファイル情報のテンポラリテーブルへのインサート
                        foreach (var file in response.Files)
                        {
                            if (cancellationToken.IsCancellationRequested)
                            {
                                break;
                            }
                            repository.UpsertbyDivisionUnit(new ServerUploadedObjectModel()
                            {
                                RecordId = Guid.NewGuid(),
                                RelativePath = file.FilePath.Substring(rootPathIndex).Replace("/", "\\").TrimStart('\\'),
                                ObjectId = file.FileId,
                                FileSize = file.FileSize,
                            });
                        }

                        // 取得件数 < 300だった場合に最終ページに到達
                        if (response.Files.Count + response.Folders.Count < 300)
                        {
                            break;
                        }
                    }
                    catch (Exception ex)
                    {
                        LogSingleton.Instance.Error(ex);
                        throw;
                    }
                    loopCount += 1;
                }
            }
            finally
            {
                client?.Dispose();
            }
        }



        /// <summary>
        /// ネットワークドライブの接続情報を取得する。
        /// </summary>
        /// <param name="driveLetters"></param>
        /// <param name="userId"></param>
        /// <param name="password"></param>
        private void _GetNetworkDriveInfo(string driveLetters, out string userId, out string password)
        {
            // The out values are cleared first, so a missing file, a missing node or no matching
            // letter all give empty strings.
            userId = string.Empty;
            password = string.Empty;

            try
            {
                var xmlDoc = new System.Xml.XmlDocument();

                // The file lies directly in the base folder, not under a company or account
                // folder.
                xmlDoc.Load(Path.Combine(CoreConstFactory.Const.LOCAL_FILE_BASE_DIR_PATH, "NetworkDriveInfo.xml"));

                // The XPath is relative to the document, so it matches drive elements under a root
                // element named driveInfo.
                System.Xml.XmlNodeList driveList = xmlDoc.SelectNodes("driveInfo/drive");
                foreach (System.Xml.XmlNode item in driveList)
                {
                    // The first drive node whose driveLetter attribute matches wins.
                    if (item.Attributes["driveLetter"].InnerText == driveLetters)
                    {
                        // If the user id is found but the password element is missing, the
                        // exception leaves userId set and password empty.
                        userId = item.SelectSingleNode("userId").InnerText;
                        password = item.SelectSingleNode("password").InnerText;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                // Every failure, including a missing file or a drive node without the attribute,
                // is only logged.
                LogSingleton.Instance.Error(ex);
            }
        }

        /// <summary>
        /// ローカルファイルの最終チェック更新時刻（アクティブ）を更新
        /// </summary>
        public void _UpdateActiveTime()
        {
            // A load failure propagates; only a save failure is logged and ignored.
            var repository = SettingFileRepositoryFactory.CreateActiveTimeModelRepository();
            var model = repository.Load();
            // The current local time is stored as the end of the active period.
            model.EndedAt = DateTime.Now;
            LogSingleton.Instance.Debug($"model.EndedAt:{model.EndedAt.ToLocalTime():yyyy/MM/dd HH:mm:ss.fff}");
            try
            {
                // Saved with an empty account id, not under a specific account.
                repository.SaveDefault(model, "");
            }
            catch (Exception ex)
            {
                LogSingleton.Instance.Error(ex);
            }
        }

        /// <summary>
        /// アプリケーション終了時に実行する処理
        /// </summary>
        /// <returns></returns>
        private async Task _Teardown()
        {
        }

        /// <summary>
        /// Falls back to 3 only on HTTP or timeout errors. Other exceptions propagate.
        /// </summary>
        internal async static Task<int> UploadMultiplicity(UploadMultiplicityClient client, string appMode)
        {
            UploadMultiplicityResponseModel multiplicityResponse;
            try
            {
                // The server value is returned unchanged, with no range check.
                multiplicityResponse = await client.GetAsync(appMode);
                return multiplicityResponse.Multiplicity;
            }
            catch (Exception ex) when (ex is HttpRequestException || ex is System.TimeoutException)
            {
                LogSingleton.Instance.Error(ex);
                return 3;
            }
        }

        /// <summary>
        /// バックアップ元の複製から端末内の自動バックアップのIDを生成し、小文字で返す
        /// </summary>
        /// <param name="from"></param>
        /// <returns></returns>
        internal static string _GenerateLowerClientAutoBackupId(BackupSourceModel from)
        {
            // The id is generated on a copy, so the passed source keeps its own id. The result is
            // lowercased for comparison.
            var backupSource = new BackupSourceModel();
            backupSource.Copy(from);
            backupSource.GenerateClientAutoBackupId();
            // ToLower uses the current culture.
            return backupSource.ClientAutoBackupId.ToLower();
        }

        /// <summary>
        /// バックアップ元の複製から端末内の自動バックアップのIDを生成し、小文字で返す
        /// </summary>
        /// <param name="from"></param>
        /// <returns></returns>
        internal static string _GenerateLowerClientAutoBackupIdOfCopy(BackupSourceModel from)
        {
            // Same as _GenerateLowerClientAutoBackupId: it works on a copy and lowercases the
            // result.
            var backupSource = new BackupSourceModel();
            backupSource.Copy(from);
            backupSource.GenerateClientAutoBackupId();
            return backupSource.ClientAutoBackupId.ToLower();
        }

        /// <summary>
        /// ネットワークドライブに接続します
        /// </summary>
        /// <param name="backupSource"></param>
        private bool _ConnectNetworkDrive(BackupSourceModel backupSource, bool isForcedOutputLogFlag = false)
        {
            // Starts false. Only an empty network path or a net use call that exits with code 0
            // sets it to true.
            var isSucceed = false;
            // A source with no network path needs no connection and counts as a success.
            if (!string.IsNullOrWhiteSpace(backupSource.NetworkDrivePhysicalPath))
            {
                // ドライブレター、ネットワーク パスに接続するドライブのコレクションの取得
                DriveInfo[] driveInfoList = DriveInfo.GetDrives();
                // Nothing is done when a drive with this letter already maps the same physical
                // path.
                bool isResult = driveInfoList.Any(x => NetworkDriveUtil.GetUniversalName(x.Name) == backupSource.NetworkDrivePhysicalPath && x.Name.Substring(0, 1) == backupSource.NetworkDriveDriveLetter);
                // When the mapping already exists, no command runs and the method returns false,
                // because neither success path is taken. The check compares the first character of
                // the drive name, such as Z from Z:\, ordinally with NetworkDriveDriveLetter, so
                // the case must match.
                if (!isResult)
                {
                    // DriveInfo accepts the lower-case letter. Each DriveType read below reflects
                    // the drive at the moment it is read.
                    DriveInfo driveInfo = new DriveInfo(backupSource.NetworkDriveDriveLetter.ToLower());

                    // A letter held by another network mapping is released first, using /delete /y
                    // so no confirmation is asked for.
                    if (driveInfo.DriveType == DriveType.Network)
                    {
                        LogSingleton.Instance.Debug(String.Format("ネットワークドライブ切断 開始：{0}", backupSource.NetworkDriveDriveLetter), isForcedOutputLog: isForcedOutputLogFlag);
                        // net use コマンドでネットワークドライブ切断
                        using (var process = new Process())
                        {
                            process.StartInfo.FileName = "net.exe";
                            process.StartInfo.ArgumentList.Add("use");
                            process.StartInfo.ArgumentList.Add(backupSource.NetworkDriveDriveLetter + ":");
                            process.StartInfo.ArgumentList.Add("/delete");
                            process.StartInfo.ArgumentList.Add("/y");
                            process.StartInfo.CreateNoWindow = true;
                            process.StartInfo.UseShellExecute = false;
                            process.StartInfo.RedirectStandardOutput = true;
                            process.StartInfo.RedirectStandardError = true;
                            process.Start();
                            // net.exe gets at most 3 seconds and is then killed.
                            process.WaitForExit(3000);
                            // Kill runs after at most 3 seconds, whether or not net.exe has ended.
                            process.Kill();
                        }

                        LogSingleton.Instance.Debug(String.Format("ネットワークドライブ切断 完了：{0}", backupSource.NetworkDriveDriveLetter), isForcedOutputLog: isForcedOutputLogFlag);
                    }

                    // DriveType is read again at this point, so a letter released just above goes
                    // on to be connected.
                    if (driveInfo.DriveType == DriveType.NoRootDirectory)
                    {
                        // A trailing backslash is dropped, so \\server\share\ becomes
                        // \\server\share.
                        string uncPath = backupSource.NetworkDrivePhysicalPath.TrimEnd('\\');

                        LogSingleton.Instance.Debug(String.Format("ネットワークドライブ接続 開始：{0}:{1}", backupSource.NetworkDriveDriveLetter, uncPath), isForcedOutputLog: isForcedOutputLogFlag);

                        // net use コマンドでネットワークドライブ接続
                        using (var process = new Process())
                        {
                            // Builds a separate copy of the command for the debug log. Only this
                            // masked copy is logged, never the real argument list.
                            StringBuilder strDebugCommandLine = new StringBuilder();
                            strDebugCommandLine.AppendFormat(@"net use {0}: ""{1}"" /persistent:no", backupSource.NetworkDriveDriveLetter, uncPath);
                            process.StartInfo.ArgumentList.Add("use");
                            process.StartInfo.ArgumentList.Add(backupSource.NetworkDriveDriveLetter + ":");
                            process.StartInfo.ArgumentList.Add(uncPath);
                            // /persistent:no keeps the mapping from being restored at the next
                            // logon.
                            process.StartInfo.ArgumentList.Add("/persistent:no");
                            string userId = backupSource.UncipheredNetworkDriveId;
                            string password = backupSource.UncipheredNetworkDrivePassword;

                            // The user id and the password are each added only when they are not
                            // empty. A password without a user id is still passed as a bare
                            // argument.
                            if (!string.IsNullOrEmpty(userId))
                            {
                                process.StartInfo.ArgumentList.Add("/user:" + userId);
                                // The log shows only asterisks of the same length as the user id
                                // and password.
                                strDebugCommandLine.AppendFormat(" /user:\"{0}\"", new string('*', userId.Length));
                            }

                            if (!string.IsNullOrEmpty(password))
                            {
                                process.StartInfo.ArgumentList.Add(password);
                                strDebugCommandLine.AppendFormat(" \"{0}\"", new string('*', password.Length));
                            }
                            LogSingleton.Instance.Debug(String.Format("ネットワークドライブ接続 コマンド ：{0}", strDebugCommandLine.ToString()), isForcedOutputLog: isForcedOutputLogFlag); // パスワードは出力しない

                            process.StartInfo.FileName = "net.exe";
                            process.StartInfo.CreateNoWindow = true;
                            process.StartInfo.UseShellExecute = false;
                            process.StartInfo.RedirectStandardOutput = true;
                            process.StartInfo.RedirectStandardError = true;
                            process.Start();
                            // net.exe gets up to 3 seconds. A process that is still running then
                            // goes to the failure branch.
                            process.WaitForExit(3000);
                            // If net.exe is still running after 3 seconds, reading ExitCode below
                            // throws. The catch then logs this as a stop while waiting for input.
                            if (!process.HasExited || process.ExitCode != 0)
                            {
                                // 接続エラーの場合は、処理を終了
                                MessagesForUsers messageId = MessagesForUsers.E_COMMON_090055__ネットワークドライブ接続__UNC名は取得できたが再接続に失敗;
                                // The user message is logged before the details, so it appears
                                // even when reading the process output fails.
                                _WriteLog(messageId);
                                try
                                {
                                    LogSingleton.Instance.Debug(String.Format("ネットワークドライブ接続 失敗：{0}:{1}", backupSource.NetworkDriveDriveLetter, uncPath), isForcedOutputLog: isForcedOutputLogFlag);

                                    if (process.ExitCode != -1) // -1 は入力待ちの時にもなるのでログを出さない
                                    {
                                        LogSingleton.Instance.Debug(string.Format("Standard Output {0}", process.StandardOutput.ReadToEnd()), isForcedOutputLog: isForcedOutputLogFlag);
                                        LogSingleton.Instance.Debug(string.Format("Standard Error {0}", process.StandardError.ReadToEnd()), isForcedOutputLog: isForcedOutputLogFlag);
                                    }
                                }
                                catch (Exception ex)
                                {
                                    LogSingleton.Instance.Error(ex);
                                    LogSingleton.Instance.Debug(String.Format("入力待ちで停止"));
                                }
                            }
                            else
                            {
                                isSucceed = true;
                                LogSingleton.Instance.Debug(String.Format("ネットワークドライブ接続 成功：{0}:{1}", backupSource.NetworkDriveDriveLetter, uncPath), isForcedOutputLog: isForcedOutputLogFlag);
                            }

                            // The process is killed on both branches, after its result has been
                            // read.
                            process.Kill();
                        }
                    }
                }
            }
            else
            {
                isSucceed = true;
            }
            return isSucceed;
        }

        /// <summary>
        /// ネットワークドライブを切断します
        /// </summary>
        /// <param name="backupSource"></param>
        private void _DisconnectNetworkDrive(BackupSourceModel backupSource, bool isForcedOutputLogFlag = false)
        {
            // A source without a network path is left alone, and the drive letter is checked only
            // when a path is set.
            if (!string.IsNullOrWhiteSpace(backupSource.NetworkDrivePhysicalPath))
            {
                DriveInfo driveInfo = new DriveInfo(backupSource.NetworkDriveDriveLetter.ToLower());

                // Disconnects only a letter that is a network drive right now. Other drive types
                // are left alone.
                if (driveInfo.DriveType == DriveType.Network)
                {
                    LogSingleton.Instance.Debug(String.Format("ネットワークドライブ切断 開始：{0}", backupSource.NetworkDriveDriveLetter), isForcedOutputLog: isForcedOutputLogFlag);
                    // net use コマンドでネットワークドライブ切断
                    using (var process = new Process())
                    {
                        // Same command as the release in _ConnectNetworkDrive, but only standard
                        // output is redirected and the exit code is not read.
                        process.StartInfo.FileName = "net.exe";
                        process.StartInfo.ArgumentList.Add("use");
                        process.StartInfo.ArgumentList.Add(backupSource.NetworkDriveDriveLetter + ":");
                        process.StartInfo.ArgumentList.Add("/delete");
                        process.StartInfo.ArgumentList.Add("/y");
                        process.StartInfo.CreateNoWindow = true;
                        process.StartInfo.UseShellExecute = false;
                        process.StartInfo.RedirectStandardOutput = true;
                        process.Start();
                        process.WaitForExit(3000);
                        process.Kill();
                    }

                    LogSingleton.Instance.Debug(String.Format("ネットワークドライブ切断 完了：{0}", backupSource.NetworkDriveDriveLetter), isForcedOutputLog: isForcedOutputLogFlag);
                }
            }
        }

        /// <summary>
        /// 前回の判定以降にチェック時刻が更新されたか（バックアップ処理が動いているか）を判定する
        /// </summary>
        /// <returns></returns>
        public bool IsBackupKeepAlive()
        {
            // 前回判定時からチェック時刻が更新されていれば処理中とみなす
            bool result = false;
            // Each call uses up the change. Two calls with no chunk sent in between return true
            // and then false. Before the first upload both times are null, so the result is false.
            if (_previousBackupCheckTime != _currentBackupCheckTime)
            {
                result = true;
            }

            // 次回以降の判定のために現在の最新のチェック時刻を保存しておく
            _previousBackupCheckTime = _currentBackupCheckTime;

            // _ExecFileUpload updates _currentBackupCheckTime before every chunk, so the result
            // turns true when at least one chunk started since the previous call.
            return result;
        }

        /// <summary>
        /// 送信先バックアップオブジェクトの場合の変更の判定
        /// </summary>
        /// <param name="accountId"></param>
        /// <param name="backupDestObjectPath"></param>
        /// <returns></returns>
        public bool _IsChangeDestBackupObjectPath(string accountId, string backupDestObjectPath, string clientAutoBackupId)
        {
            var autoBackupHistoryRepository = SettingFileRepositoryFactory.CreateAutoBackupHistoryListModelRepository();
            // LoadDefault errors are not caught here, so a missing or broken history file
            // propagates to the run.
            var autoBackupHistoryList = autoBackupHistoryRepository.LoadDefault(accountId);

            // Only groups that ended in Success or Failure are taken, newest BeginTime first. The
            // first group that holds this source decides the result. If none holds it, the result
            // is true.
            foreach (var backupHistory in autoBackupHistoryList.Models.Where(x => x.Status == BackupHistoryStatus.Completed || x.Status == BackupHistoryStatus.Incompleted).OrderByDescending(x => x.BeginTime))
            {
                // Within a group, the entry for this source with the newest BeginTime is used.
                var backupIndividualHistory = backupHistory.Models.Where(x => x.ClientAutoBackupId == clientAutoBackupId).OrderByDescending(x => x.BeginTime).FirstOrDefault();
                if (backupIndividualHistory != null)
                {
                    // Plain string equality, ordinal and case-sensitive. A destination stored as
                    // /Backup and passed as /backup counts as changed, and the run then clears the
                    // stores.
                    if (backupIndividualHistory.BackupDestObjectPath == backupDestObjectPath)
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// 各バックアップの準備中ステータスを設定
        /// </summary>
        /// <param name="backupSource"></param>
        /// <param name="accountId"></param>
        public void SetBackupStatusPreparing(BackupSourceModel backupSource, string accountId, Guid groupId)
        {
            var autoBackupHistoryRepository = SettingFileRepositoryFactory.CreateAutoBackupHistoryListModelRepository();
            var autoBackupIndividualHistoryModel = autoBackupHistoryRepository.LoadAutoBackupIndividualHistory(accountId, groupId, backupSource.ClientAutoBackupId);
            // Marks both the overall status and this source as Preparing, and records now as the
            // begin time.
            ExecStatus = AutoBackupExecStatus.Preparing;
            // The indexer adds the key when it is missing, so this works even for an id that was
            // never listed as Waiting.
            AutoBackupTargetStatuses[backupSource.ClientAutoBackupId] = AutoBackupExecStatus.Preparing;
            autoBackupIndividualHistoryModel.BeginTime = DateTime.Now;
            autoBackupIndividualHistoryModel.Status = BackupHistoryStatus.Preparationing;
            // Only this source's entry is saved. ExecStatus and the dictionary already show
            // Preparing even if the save throws.
            autoBackupHistoryRepository.SaveAutobackupIndividualHistory(autoBackupIndividualHistoryModel, accountId, groupId, backupSource.ClientAutoBackupId);
        }

        /// <summary>
        /// 各バックアップの準備中キャンセルステータスを設定
        /// </summary>
        /// <param name="backupSource"></param>
        /// <param name="accountId"></param>
        public void SetBackupStatusPreparingCancel(BackupSourceModel backupSource, string accountId, Guid groupId)
        {
            var autoBackupHistoryRepository = SettingFileRepositoryFactory.CreateAutoBackupHistoryListModelRepository();
            var autoBackupIndividualHistoryModel = autoBackupHistoryRepository.LoadAutoBackupIndividualHistory(accountId, groupId, backupSource.ClientAutoBackupId);
            // A cancel during preparation is stored as a failure with one cancelled item and every
            // other count set to zero.
            autoBackupIndividualHistoryModel.Status = BackupHistoryStatus.Incompleted;
            // The begin time written by SetBackupStatusPreparing is kept, and only the end time is
            // set.
            autoBackupIndividualHistoryModel.EndTime = DateTime.Now;
            autoBackupIndividualHistoryModel.TotalObjectCount = 0;
            autoBackupIndividualHistoryModel.TotalFileSize = 0;
            autoBackupIndividualHistoryModel.CompletedStatusCount = 0;
            autoBackupIndividualHistoryModel.NoDifferenceStatusCount = 0;
            autoBackupIndividualHistoryModel.CancelledStatusCount = 1;
            autoBackupIndividualHistoryModel.CapacityShortageStatusCount = 0;
            autoBackupIndividualHistoryModel.ProhibitedCharacterStatusCount = 0;
            autoBackupIndividualHistoryModel.NoAuthorityStatusCount = 0;
            autoBackupIndividualHistoryModel.CommunicationErrorStatusCount = 0;
            autoBackupIndividualHistoryModel.MemoryShortageStatusCount = 0;
            autoBackupIndividualHistoryModel.PreferenceFraudStatusCount = 0;
            autoBackupIndividualHistoryModel.PathLengthTooLongStatusCount = 0;
            autoBackupIndividualHistoryModel.PowerOffInterruptionStatusCount = 0;
            autoBackupIndividualHistoryModel.FileSizeOverStatusCount = 0;
            autoBackupIndividualHistoryModel.TerminalAuthAccessRestrictStatusCount = 0;
            autoBackupIndividualHistoryModel.FolderCreateErrorStatusCount = 0;
            autoBackupIndividualHistoryModel.UnexpectedErrorStatusCount = 0;
            autoBackupIndividualHistoryModel.NotExecutedCount = 0;
            // Saves only this source's entry. The rest of the group is handled by the cancel code
            // that called this method.
            autoBackupHistoryRepository.SaveAutobackupIndividualHistory(autoBackupIndividualHistoryModel, accountId, groupId, backupSource.ClientAutoBackupId);
        }


        /// <summary>
        /// 各バックアップの予期せぬエラーステータスを設定
        /// </summary>
        /// <param name="backupSource"></param>
        /// <param name="accountId"></param>
        public void SetBackupStatusUnexpected(BackupSourceModel backupSource, string accountId, Guid groupId)
        {
            var autoBackupHistoryRepository = SettingFileRepositoryFactory.CreateAutoBackupHistoryListModelRepository();
            var individualHistory = autoBackupHistoryRepository.LoadAutoBackupIndividualHistory(accountId, groupId, backupSource.ClientAutoBackupId);
            // Overwrites whatever the source had reached, including the counts of items already
            // backed up, with Incompleted.
            individualHistory.Status = BackupHistoryStatus.Incompleted;
            // An existing begin time is kept. Only an entry that never started gets now as its
            // begin time.
            if (individualHistory.BeginTime == DateTime.MinValue) individualHistory.BeginTime = DateTime.Now;
            individualHistory.EndTime = DateTime.Now;
            individualHistory.TotalObjectCount = 0;
            individualHistory.TotalFileSize = 0;
            individualHistory.CompletedStatusCount = 0;
            individualHistory.NoDifferenceStatusCount = 0;
            individualHistory.CancelledStatusCount = 0;
            individualHistory.CapacityShortageStatusCount = 0;
            individualHistory.ProhibitedCharacterStatusCount = 0;
            individualHistory.NoAuthorityStatusCount = 0;
            individualHistory.CommunicationErrorStatusCount = 0;
            individualHistory.MemoryShortageStatusCount = 0;
            individualHistory.PreferenceFraudStatusCount = 0;
            individualHistory.PathLengthTooLongStatusCount = 0;
            individualHistory.PowerOffInterruptionStatusCount = 0;
            individualHistory.FileSizeOverStatusCount = 0;
            individualHistory.TerminalAuthAccessRestrictStatusCount = 0;
            individualHistory.FolderCreateErrorStatusCount = 0;
            // An unexpected failure is stored as one unexpected error, with every other count set
            // to zero.
            individualHistory.UnexpectedErrorStatusCount = 1;
            individualHistory.NotExecutedCount = 0;
            // Saves only this source's entry, and the other entries of the group keep their own
            // values.
            autoBackupHistoryRepository.SaveAutobackupIndividualHistory(individualHistory, accountId, groupId, backupSource.ClientAutoBackupId);
        }

        #endregion
    }
}
