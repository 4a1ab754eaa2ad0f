/*
 * Drives the step where a user either carries settings and history over from the older backup tool
 * or starts fresh, then ends the session with a logout. Inheriting runs on a background task: it
 * reads the old settings and history .dat files under the account's old-tool folder, filters and
 * links history entries to backup sources, asks for network drive credentials, and imports
 * per-source status lists. It then saves the new settings with auto backup turned off, disables
 * the old tool's schedule, and asks the service for a diff compare on every source. Only after
 * that does it restore the auto backup flag and save again. UI work from the task is marshalled
 * through a dispatcher captured at construction.
 */
using GalmeRen.API.Models;
using GalmeRen.API.Repositories.Authentication;
using GalmeRen.API.Repositories.FileSystemObject;
using GalmeRen.Core.Commanders;
using GalmeRen.Core.Const;
using GalmeRen.Core.Models;
using GalmeRen.Core.OldToolConverter;
using GalmeRen.Core.Repositories;
using GalmeRen.Core.Utils;
using GalmeRen.Exceptions;
using GalmeRen.UserControls.Preference.CommonPreference.Controllers;
using GalmeRen.Controllers.Grpc;
using GalmeRen.Controllers.MessageDialog;
using GalmeRen.Controllers.NetworkDriveDialog;
using Google.Protobuf.WellKnownTypes;
using MessagePack;
using Prism.Mvvm;
using Prism.Regions;
using Prism.Services.Dialogs;
using Reactive.Bindings;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;

namespace GalmeRen.UserControls.Preference.CommonPreference.ViewModels
{
    /// <summary>
    /// View model with one command per button; the dependency-marked properties are filled by the
    /// container after construction, so they are only usable from the command handlers.
    /// </summary>
    public class OldToolInheritPreferenceViewModel : BindableBase, IDisposable
    {
        [Unity.Dependency]
        public IRegionManager RegionManager { get; set; }

        [Unity.Dependency]
        public IDialogService DialogService { get; set; }

        [Unity.Dependency]
        public CommonInjectionModel InjectionModel { get; set; }
        /// <summary>
        /// Bound to the view; every value pushed here is mirrored into the private bindable
        /// property by the subscription in the constructor.
        /// </summary>
        public ReactiveProperty<bool> IsVisibleErrorMessage { get; set; } = new ReactiveProperty<bool>();

        public ReactiveCommand OnLoadedCommand { get; } = new ReactiveCommand();

        public ReactiveCommand OnClickInheritButtonCommand { get; } = new ReactiveCommand();

        public ReactiveCommand OnClickDontInheritButtonCommand { get; } = new ReactiveCommand();

        public ReactiveCommand OnClickFinishButtonCommand { get; } = new ReactiveCommand();

        /// <summary>
        /// Source path string handed to every logger call from this class.
        /// </summary>
        private const string LogFilePath = ".\\GalmeRen\\UserControls\\Preference\\CommonPreference\\ViewModels\\OldToolInheritPreferenceViewModel.cs";

        private bool _isVisibleErrorMessage;

        /// <summary>
        /// Private bindable copy of the error flag; SetProperty raises PropertyChanged only when
        /// the value changes.
        /// </summary>
        private bool _IsVisibleErrorMessage
        {
            get => _isVisibleErrorMessage;
            set => this.SetProperty(ref this._isVisibleErrorMessage, value);
        }

        /// <summary>
        /// Passed to most logger calls as the force-output flag; the finish handler passes false
        /// instead.
        /// </summary>
        private bool _isForcedOutputLog = true;

        /// <summary>
        /// Dispatcher of the thread that built the view model; the inherit task uses it for
        /// dialogs, navigation and the network drive prompts.
        /// </summary>
        private Dispatcher _dispatcher;

        /// <summary>
        /// Outcome of the history import; the inherit flow sets it only to NotInheritHistory,
        /// otherwise it keeps whatever value it already held.
        /// </summary>
        private InheritResult _inheritResult;

        /// <summary>
        /// Makes the load handler run its directory cleanup once per view model instance.
        /// </summary>
        private bool _isInitialized;


        /// <summary>
        /// Wires each command to its handler, then tries to read the terminal auth id for the
        /// account. The lookup runs only if InjectionModel is already set, and any exception from
        /// it is logged and swallowed.
        /// </summary>
        public OldToolInheritPreferenceViewModel()
        {
            _dispatcher = Dispatcher.CurrentDispatcher;

            IsVisibleErrorMessage.Subscribe(x => _IsVisibleErrorMessage = x);

            OnLoadedCommand.Subscribe(() => _OnLoadedAction());

            OnClickInheritButtonCommand.Subscribe(_ => _OnClickInheritButtonAction());

            OnClickFinishButtonCommand.Subscribe(_ => _OnClickFinishButtonAction());

            OnClickDontInheritButtonCommand.Subscribe(_ => _OnClickDontInheritButtonAction());

            // Both objects start as fresh instances so a failed lookup leaves defaults rather than
            // nulls.
            var connectSetting = new CipheredConnectSettingModel();
            var accountConnectSettingModel = new CipheredAccountConnectSettingModel();
            try
            {
                if (InjectionModel != null)
                {
                    accountConnectSettingModel = connectSetting.FindByAccountId(InjectionModel?.AccountId);
                    InjectionModel.TerminalAuthId = accountConnectSettingModel.UncipheredTerminalAuthId;
                }
            }
            catch(Exception ex)
            {
                LogSingleton.Instance.Error(ex, LogFilePath, ".ctor", 163, this._isForcedOutputLog);
            }
        }

        /// <summary>
        /// Removes the new tool's local folder for this account on the first load, so an inherit or
        /// fresh start begins with no leftover data. If the account id is null, Path.Combine throws
        /// before anything is deleted.
        /// </summary>
        private void _OnLoadedAction()
        {
            if (_isInitialized) return;
            var deleteFolderPath = Path.Combine(CoreConstFactory.Const.LOCAL_FILE_BASE_DIR_PATH, InjectionModel.AccountId);
            if(Directory.Exists(deleteFolderPath))
            {
                Directory.Delete(deleteFolderPath, true);
            }
            _isInitialized = true;
        }

        /// <summary>
        /// Handles the inherit button. The checks, the path choice and the navigation to the
        /// progress view run on the calling thread, and the rest runs in Task.Run. An exception
        /// that the inner blocks rethrow reaches the outer catch, which goes back in the journal
        /// and shows the system error dialog.
        /// </summary>
        private void _OnClickInheritButtonAction()
        {
            var messageDialogController = new MessageDialogController(InjectionModel);
            var debugMessage = new System.Text.StringBuilder();
            // Refuses to run while the old tool's process is alive, because its files would still
            // be in use; only a warning dialog is shown and nothing is read.
            if (_IsExecutingOldTool())
            {
                _dispatcher.Invoke(() =>
                    messageDialogController.ShowDialogAndWriteLog(DialogService, MessagesForUsers.W_LVPROR0100_090003__自動バックアップ設定__既存ツール動作中)
                    );

                return;
            }

            var settingBasePath = string.Empty;

            // In the scheduled-task service mode the old tool keeps data under an extra company
            // code segment, so the two modes read from different folders.
            if (CoreConstFactory.Const.APP_MODE == AppMode.ScheduleTaskService)
            {
                settingBasePath = Path.Combine(CoreConstFactory.Const.EXISTING_TOOL_LOCAL_FILE_BASE_DIR_PATH, OEMCompanySingleton.Instance.LoadCompanyCode(), InjectionModel.AccountId);
            }
            else
            {
                settingBasePath = Path.Combine(CoreConstFactory.Const.EXISTING_TOOL_LOCAL_FILE_BASE_DIR_PATH, InjectionModel.AccountId);
            }

            // Shows the progress view first; every failure path below calls Journal.GoBack to
            // return from it.
            RegionManager.RequestNavigate("ContentRegion", "ProgressRingView");

            Task.Run(async () =>
            {
                try
                {
                    // Ensures a connect setting file exists. A missing file or one that fails
                    // MessagePack deserialization is replaced by an empty default, and any other
                    // error is rethrown to the outer handler.
                    var cipheredConnectSettingRepository = SettingFileRepositoryFactory.CreateCipheredConnectSettingModelRepository();
                    var cipheredConnectSettingModel = new CipheredConnectSettingModel();

                    try
                    {
                        cipheredConnectSettingModel = cipheredConnectSettingRepository.LoadDefault();
                    }
                    catch (FileNotExistException ex)
                    {
                        LogSingleton.Instance.Error(ex, LogFilePath, nameof(_OnClickInheritButtonAction), 235, this._isForcedOutputLog);
                        cipheredConnectSettingRepository.SaveDefault(cipheredConnectSettingModel);
                    }
                    catch (MessagePackSerializationException ex)
                    {
                        LogSingleton.Instance.Error(ex, LogFilePath, nameof(_OnClickInheritButtonAction), 241, this._isForcedOutputLog);
                        cipheredConnectSettingRepository.SaveDefault(cipheredConnectSettingModel);
                    }
                    catch (Exception)
                    {
                        throw;
                    }

                    var backupSettingRepository = SettingFileRepositoryFactory.CreateBackupSettingModelRepository();
                    var historyListRepository = SettingFileRepositoryFactory.CreateAutoBackupHistoryListModelRepository();

                    var oldToolBackupSettingsConverter = new OldToolBackupSettingsConverter();
                    var oldToolBackupHistoryListModelConverter = new OldToolBackupHistoryListModelConverter();
                    var oldToolAutoBackupStatusListModelConverter = new OldToolAutoBackupStatusListModelConverter();

                    // Stays null until deserialization succeeds; any failure in the block below is
                    // caught before later code could use the null value.
                    BackupSettingModel backupSettingModel = null;
                    var autoBackupHistoryListModel = new AutoBackupHistoryListModel();

                    try
                    {
                        var settingFilePath = Path.Combine(settingBasePath, "FBSBackupSettingsU.dat");
                        // Reads the old settings file; a missing or unreadable file throws into
                        // the catch at the end of this block, which shows the failure dialog and
                        // aborts.
                        backupSettingModel = oldToolBackupSettingsConverter.Deserialize(settingFilePath);

                        // Rotates the weekday flags one step: the old index 6 moves to the front
                        // and 0..5 follow. For example, flags with only old index 6 true come out
                        // with only the first entry true. A list shorter than seven entries throws
                        // here and aborts the inherit.
                        List<bool> isEnableBackupTimingOnWeekList = new List<bool>();
                        isEnableBackupTimingOnWeekList.Add(backupSettingModel.IsEnableBackupTimingOnWeekList[6]); // 新ツール：日曜日
                        isEnableBackupTimingOnWeekList.Add(backupSettingModel.IsEnableBackupTimingOnWeekList[0]); // 新ツール：月曜日
                        isEnableBackupTimingOnWeekList.Add(backupSettingModel.IsEnableBackupTimingOnWeekList[1]); // 新ツール：火曜日
                        isEnableBackupTimingOnWeekList.Add(backupSettingModel.IsEnableBackupTimingOnWeekList[2]); // 新ツール：水曜日
                        isEnableBackupTimingOnWeekList.Add(backupSettingModel.IsEnableBackupTimingOnWeekList[3]); // 新ツール：木曜日
                        isEnableBackupTimingOnWeekList.Add(backupSettingModel.IsEnableBackupTimingOnWeekList[4]); // 新ツール：金曜日
                        isEnableBackupTimingOnWeekList.Add(backupSettingModel.IsEnableBackupTimingOnWeekList[5]); // 新ツール：土曜日
                        backupSettingModel.IsEnableBackupTimingOnWeekList = isEnableBackupTimingOnWeekList;

                        // Marks the model as set up and as converted, so it is saved as a finished
                        // configuration rather than a blank one.
                        backupSettingModel.IsInitialized = true;
                        backupSettingModel.IsConvertedOldTool = true;

                        // Resolves the destination object's path through the file detail API with
                        // retries; a failure after the retries aborts the inherit through the
                        // catch below.
                        if (!string.IsNullOrEmpty(backupSettingModel.BackupDestObjectId))
                        {
                            var fetchFileDetailRepository = new FetchFileDetailRepository();
                            var fetchFileDetailClient = fetchFileDetailRepository.GetClient(this.InjectionModel.InternetProtocol);
                            await CommonUtil.ExecuteApiWithRetryAsync(async () =>
                            {
                                var fetchFileDetailResponseModel = await fetchFileDetailClient.GetAsync(this.InjectionModel, backupSettingModel.BackupDestObjectId);
                                backupSettingModel.BackupDestObjectPath = fetchFileDetailResponseModel.ObjectInfo.FilePath;
                            });
                        }

                        // History is optional: if its file cannot be read, the error is logged and
                        // the empty model created above is kept. All history steps then see
                        // Models.Count == 0 and do nothing.
                        try
                        {
                            var backupHistoryFileListDatFilePath = Path.Combine(settingBasePath, "FBSBackupHistoryListU.dat");
                            autoBackupHistoryListModel = oldToolBackupHistoryListModelConverter.Deserialize(backupHistoryFileListDatFilePath);
                        }
                        catch (Exception ex)
                        {
                            LogSingleton.Instance.Error(ex, LogFilePath, nameof(_OnClickInheritButtonAction), 318, _isForcedOutputLog);
                        }

                        // Keeps only entries from the first history group that have a per-source
                        // status file, match a backup source by full path, and are the first entry
                        // seen for that path. For example, two entries for C:\Docs and one for a
                        // path with no source leave a single C:\Docs entry.
                        List<AutoBackupIndividualHistoryModel> filterAutoBackupIndividualHistoryModels = new List<AutoBackupIndividualHistoryModel>();
                        if (autoBackupHistoryListModel.Models.Count > 0) 
                        {
                            foreach (AutoBackupIndividualHistoryModel m in autoBackupHistoryListModel.Models[0].Models)
                            {
                                var regularStatusDatFilePath = Path.Combine(settingBasePath, m.ClientAutoBackupId, "FBSBackupHistoryFileListU.dat");
                                if (!File.Exists(regularStatusDatFilePath))
                                    continue;

                                if (backupSettingModel.BackupSourceList.Where(x => x.BackupSourceFolderFullPath == m.FullPath).FirstOrDefault() == null)
                                    continue;
                                if (!filterAutoBackupIndividualHistoryModels.Where(x => x.FullPath == m.FullPath).Any())
                                {
                                    filterAutoBackupIndividualHistoryModels.Add(m);
                                }

                            }
                            // The filtered list replaces the first group's entries; any later
                            // groups are left as read and are never used below.
                            autoBackupHistoryListModel.Models[0].Models = filterAutoBackupIndividualHistoryModels;
                        }
                        

                        // Removals are collected during the loop and applied afterwards, because
                        // removing from the lists being enumerated would throw.
                        List<BackupSourceModel> backupSourceModelsTobeDeleted = new List<BackupSourceModel>();
                        List<AutoBackupIndividualHistoryModel> autoBackupHistoryTobeDeleted = new List<AutoBackupIndividualHistoryModel>();

                        if (autoBackupHistoryListModel.Models.Count > 0) 
                        {
                            // Links each remaining entry to its source by full path; a source that
                            // already has a link id keeps it, so only the first matching entry can
                            // claim it.
                            foreach (AutoBackupIndividualHistoryModel m in autoBackupHistoryListModel.Models?.FirstOrDefault()?.Models)
                            {
                                var backupSource = backupSettingModel.BackupSourceList.Where(x => x.BackupSourceFolderFullPath == m.FullPath).FirstOrDefault();
                                if (backupSource != null)
                                {
                                    //保存先フォルダーに紐付く自動バックアップ連携IDが存在しない場合、
                                    if (string.IsNullOrEmpty(backupSource.ClientAutoBackupId))
                                    {
                                        //連携IDを保存先フォルダーに紐付ける
                                        backupSource.ClientAutoBackupId = m.ClientAutoBackupId;
                                        //プリファレンス不正回数が発生している場合は履歴を引き継がずログファイルから削除
                                        if (m.PreferenceFraudStatusCount > 0)
                                        {
                                            // The entry and its source are dropped together, so
                                            // the source is not carried over at all and its
                                            // history is not imported.
                                            autoBackupHistoryTobeDeleted.Add(m);
                                            backupSourceModelsTobeDeleted.Add(backupSource);
                                        }
                                    }
                                }
                                
                            }
                        }
                        

                        // Uses reference equality to remove the exact objects collected above.
                        foreach (AutoBackupIndividualHistoryModel m in autoBackupHistoryTobeDeleted)
                        {
                            autoBackupHistoryListModel.Models[0].Models.Remove(m);
                        }

                        foreach (BackupSourceModel b in backupSourceModelsTobeDeleted)
                        {
                            backupSettingModel.BackupSourceList.Remove(b);
                        }

                        //バックアップソースリストの中から自動バックアップ連携IDがnullの自動バックアップ定義を取得します。
                        var filterBackupSources = backupSettingModel.BackupSourceList.Where(x => x.ClientAutoBackupId == null).ToList();
                        //自動バックアップ定義の件数分反復処理を行います。
                        foreach (var backupSource in filterBackupSources)
                        {
                            //自動バックアップ定義に自動連携IDを生成し、設定します。
                            backupSource.GenerateClientAutoBackupId();
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any failure while reading or reshaping the old settings ends the whole
                        // inherit: the error is logged, a failure dialog is shown, and the
                        // progress view is left.
                        LogSingleton.Instance.Error(ex, LogFilePath, nameof(_OnClickInheritButtonAction), 388, _isForcedOutputLog);

                        _dispatcher.Invoke(() =>
                        {
                            messageDialogController.ShowDialogAndWriteLog(DialogService, MessagesForUsers.E_LVPROR0100_000003__設定引継ぎ__設定情報の引き継ぎに失敗);
                            RegionManager.Regions["ContentRegion"].NavigationService.Journal.GoBack();
                        });

                        return;
                    }

                    // Pre-check pass over the linked entries before anything is imported: each
                    // status file is copied to the temp folder and its version is checked on the
                    // copy.
                    if (autoBackupHistoryListModel.Models.Count > 0)
                    {
                        foreach (AutoBackupIndividualHistoryModel m in autoBackupHistoryListModel.Models?.FirstOrDefault()?.Models)
                        {
                            var autoBackupStatusListDatFilePath = string.Empty;

                            try
                            {
                                // Entries whose link id matches no backup source are skipped; this
                                // also covers entries removed above for the fraud count.
                                if (!backupSettingModel.BackupSourceList.Any(x => x.ClientAutoBackupId == m.ClientAutoBackupId))
                                {
                                    continue;
                                }

                                autoBackupStatusListDatFilePath = Path.Combine(settingBasePath, m.ClientAutoBackupId, "FBSBackupHistoryFileListU.dat");
                                // The copy overwrites any earlier temp file of the same name;
                                // every source's status file has the same name, so each iteration
                                // reuses one temp path.
                                var lockedAutoBackupStatusDatFileInfo = new FileInfo(autoBackupStatusListDatFilePath).CopyTo(
                                    Path.Combine(
                                        System.IO.Path.GetTempPath(),
                                        System.IO.Path.GetFileName(autoBackupStatusListDatFilePath)),
                                    true
                                    );
                                oldToolAutoBackupStatusListModelConverter.CheckVersion(lockedAutoBackupStatusDatFileInfo.FullName);
                            }
                            catch (CannotConvertFromOldToolException ex)
                            {
                                debugMessage.Clear();
                                debugMessage.Append($"バージョンチェックエラー");
                                debugMessage.Append($",autoBackupStatusListDatFilePath:{autoBackupStatusListDatFilePath}");
                                LogSingleton.Instance.Error(debugMessage.ToString());
                                LogSingleton.Instance.Error(ex, LogFilePath, nameof(_OnClickInheritButtonAction), 425, _isForcedOutputLog);

                                _dispatcher.Invoke(() =>
                                {
                                    IsVisibleErrorMessage.Value = true;
                                    messageDialogController.ShowDialogAndWriteLog(DialogService, MessagesForUsers.E_COMMON_090049__引継ぎ処理_対応バージョン未満);
                                    RegionManager.Regions["ContentRegion"].NavigationService.Journal.GoBack();
                                });

                                return;
                            }
                            catch (Exception ex)
                            {
                                debugMessage.Clear();
                                debugMessage.Append($"バージョンチェックエラー");
                                debugMessage.Append($",autoBackupStatusListDatFilePath:{autoBackupStatusListDatFilePath}");
                                LogSingleton.Instance.Error(debugMessage.ToString());
                                LogSingleton.Instance.Error(ex, LogFilePath, nameof(_OnClickInheritButtonAction), 441, _isForcedOutputLog);
                            }
                        }
                    }

                    // Collects the sources that survive credential entry. Sources on a network
                    // drive need a login id and password, and sources on local paths are kept
                    // unchanged.
                    var setBackupSourceList = new List<BackupSourceModel>();

                    foreach (var backupSource in backupSettingModel.BackupSourceList)
                    {
                        if (!string.IsNullOrWhiteSpace(backupSource.NetworkDrivePhysicalPath))
                        {
                            var networkDriveDialogController = new NetworkDriveDialogController(this.InjectionModel);
                            // Invoke returns the task of the async lambda, and awaiting it makes
                            // the sources go through one at a time. Each prompt and delay finishes
                            // before the next source is looked at.
                            await _dispatcher.Invoke(async() =>
                            {
                                BackupPreferenceController controller = new();
                                // Looks only among sources already accepted in this loop; if one
                                // shares the same physical path, its credentials are reused and no
                                // dialog is shown.
                                var sameNetworkDriveBackupSource = controller.GetSamePhysicalPathNetworkDriveBackupSource(setBackupSourceList, backupSource.NetworkDrivePhysicalPath);

                                if (sameNetworkDriveBackupSource != null == true)
                                {
                                    backupSource.SetLoginIdWithCipher(sameNetworkDriveBackupSource.UncipheredNetworkDriveId);
                                    backupSource.SetPasswordWithCipher(sameNetworkDriveBackupSource.UncipheredNetworkDrivePassword);
                                    setBackupSourceList.Add(backupSource);
                                }
                                else
                                {
                                    // The dialog returns the credentials already ciphered, and
                                    // they are stored as given.
                                    var (dialogResult, loginIdCiphered, passwordCiphered) = networkDriveDialogController.ShowDialog(DialogService, backupSource);
                                    if (dialogResult == ButtonResult.OK)
                                    {
                                        backupSource.SetLoginIdWithCipher(loginIdCiphered);
                                        backupSource.SetPasswordWithCipher(passwordCiphered);
                                        setBackupSourceList.Add(backupSource);

                                        // Pauses only after newly entered credentials; reused
                                        // credentials add no wait.
                                        await Task.Delay(TimeSpan.FromSeconds(15)); //ネットワークドライブの再マウント待機
                                    }
                                    else
                                    { 
                                        // On cancel, the source is logged and left out of the
                                        // list, so its history entry is skipped later by the link
                                        // id check.
                                        debugMessage.Clear();
                                        debugMessage.Append($"引継スキップ");
                                        debugMessage.Append($",backupSource.BackupSourceFolderFullPath:{backupSource.BackupSourceFolderFullPath}");
                                        debugMessage.Append($",backupSource.NetworkDrivePhysicalPath:{backupSource.NetworkDrivePhysicalPath}");
                                        LogSingleton.Instance.Error(debugMessage.ToString());
                                    }
                                }
                            });
                        }
                        else
                        {
                            setBackupSourceList.Add(backupSource);
                        }
                    }

                    // From here on, only the accepted sources count, both for the history import
                    // and for the diff compare requests.
                    backupSettingModel.BackupSourceList = setBackupSourceList;

                    LogSingleton.Instance.Info("履歴dat引継ぎ開始");

                    //上書きエラーの場合、インポート対象ファイルにFileSystemWatcherが残っているので引き継がない
                    var duplicationDestinationPathList = new List<string>();

                    try
                    {
                        if (autoBackupHistoryListModel.Models.Count > 0)
                        {
                            foreach (AutoBackupIndividualHistoryModel m in  autoBackupHistoryListModel.Models?.FirstOrDefault()?.Models)
                            {
                                var autoBackupStatusListDatFilePath = string.Empty;

                                try
                                {
                                    // Same link id filter as the version pass, now against the
                                    // list left after credential entry.
                                    if (!backupSettingModel.BackupSourceList.Any(x => x.ClientAutoBackupId == m.ClientAutoBackupId))
                                    {
                                        continue;
                                    }

                                    //上書きエラーの場合、インポート対象ファイルにFileSystemWatcherが残っているので引き継がない
                                    var sqliteFilePath = Path.Combine(
                                        CoreConstFactory.Const.LOCAL_FILE_BASE_DIR_PATH,
                                        OEMCompanySingleton.Instance.LoadCompanyCode(),
                                        InjectionModel.AccountId,
                                        m.ClientAutoBackupId,
                                        "AutoBackupStatuses.sqlite"
                                        );

                                    if (File.Exists(sqliteFilePath))
                                    {
                                        continue;
                                    }

                                    duplicationDestinationPathList.Add(Path.Combine(
                                        CoreConstFactory.Const.LOCAL_FILE_BASE_DIR_PATH,
                                        OEMCompanySingleton.Instance.LoadCompanyCode(),
                                        InjectionModel.AccountId,
                                        m.ClientAutoBackupId));

                                    autoBackupStatusListDatFilePath = Path.Combine(settingBasePath, m.ClientAutoBackupId, "FBSBackupHistoryFileListU.dat");
                                    // Works on a temp copy again; the finally below deletes it
                                    // whether or not conversion succeeds.
                                    var lockedAutoBackupStatusDatFileInfo = new FileInfo(autoBackupStatusListDatFilePath).CopyTo(
                                        Path.Combine(
                                            System.IO.Path.GetTempPath(),
                                            System.IO.Path.GetFileName(autoBackupStatusListDatFilePath)),
                                        true
                                        );
                                    try
                                    {
                                        // Converts the old status list and saves it through the
                                        // per-source repository for this account, link id and
                                        // company code.
                                        AutoBackupStatusListModel autoBackupStatusListModel = oldToolAutoBackupStatusListModelConverter.Deserialize(lockedAutoBackupStatusDatFileInfo.FullName);

                                        var autoBackupStatusListRepository = SettingFileRepositoryFactory.CreateAutoBackupStatusListModelRepository(
                                            this.InjectionModel.AccountId,
                                            m.ClientAutoBackupId,
                                            OEMCompanySingleton.Instance.LoadCompanyCode()
                                            );

                                        autoBackupStatusListRepository.SaveDefault(autoBackupStatusListModel);

                                        //ステータス数を計算
                                        m.CancelledStatusCount = autoBackupStatusListModel.Models
                                            .Where(x => (x.Status == BackupDetailStatus.Wait || x.Status == BackupDetailStatus.Incomplete) && (x.ErrorStatus == BackupDetailErrorStatus.None || x.ErrorStatus == BackupDetailErrorStatus.Cancel))
                                            .Count();

                                        m.CapacityShortageStatusCount = autoBackupStatusListModel.Models
                                            .Where(x => x.Status == BackupDetailStatus.Incomplete && x.ErrorStatus == BackupDetailErrorStatus.CapacityShortage)
                                            .Count();

                                        m.CommunicationErrorStatusCount = autoBackupStatusListModel.Models
                                            .Where(x => x.Status == BackupDetailStatus.Incomplete && x.ErrorStatus == BackupDetailErrorStatus.CommunicationError)
                                            .Count();

                                        m.MemoryShortageStatusCount = autoBackupStatusListModel.Models
                                            .Where(x => x.Status == BackupDetailStatus.Incomplete && x.ErrorStatus == BackupDetailErrorStatus.OutOfMemory)
                                            .Count();

                                        m.NoAuthorityStatusCount = autoBackupStatusListModel.Models
                                            .Where(x => x.Status == BackupDetailStatus.Incomplete && x.ErrorStatus == BackupDetailErrorStatus.NoAuthority)
                                            .Count();

                                        m.PathLengthTooLongStatusCount = autoBackupStatusListModel.Models
                                            .Where(x => x.Status == BackupDetailStatus.Incomplete && x.ErrorStatus == BackupDetailErrorStatus.PathLengthTooLong)
                                            .Count();

                                        m.ProhibitedCharacterStatusCount = autoBackupStatusListModel.Models
                                            .Where(x => x.Status == BackupDetailStatus.Incomplete && x.ErrorStatus == BackupDetailErrorStatus.ProhibitedCharacters)
                                            .Count();

                                        m.UnexpectedErrorStatusCount = autoBackupStatusListModel.Models
                                            .Where(x => x.Status == BackupDetailStatus.Incomplete && x.ErrorStatus == BackupDetailErrorStatus.ETC)
                                            .Count();

                                        m.CompletedStatusCount = autoBackupStatusListModel.Models
                                            .Where(x => x.Status == BackupDetailStatus.Complete && x.ErrorStatus == BackupDetailErrorStatus.None)
                                            .Count();

                                        m.NoDifferenceStatusCount = autoBackupStatusListModel.Models
                                            .Where(x => x.Status == BackupDetailStatus.NoDifference && x.ErrorStatus == BackupDetailErrorStatus.None)
                                            .Count();

                                        // Copies the destination path resolved from the file
                                        // detail API onto each history entry.
                                        m.BackupDestObjectPath = backupSettingModel.BackupDestObjectPath;

                                        m.TotalFileSize = autoBackupStatusListModel.Models
                                            .Where(x => x.Status == BackupDetailStatus.Complete && x.ErrorStatus == BackupDetailErrorStatus.None)
                                            .Sum(x => x.FileSize);

                                        // Both fields are set to -1 here instead of being counted
                                        // from the status list.
                                        m.DeletedFileSize = -1;
                                        m.DeletedFileCount = -1;
                                    }
                                    finally
                                    {
                                        lockedAutoBackupStatusDatFileInfo.Delete();
                                    }
                                }
                                catch (Exception ex)
                                {
                                    debugMessage.Clear();
                                    debugMessage.Append($"履歴引継失敗");
                                    debugMessage.Append($",autoBackupStatusListDatFilePath:{autoBackupStatusListDatFilePath}");
                                    LogSingleton.Instance.Error(debugMessage.ToString());
                                    LogSingleton.Instance.Error(ex, LogFilePath, nameof(_OnClickInheritButtonAction), 594, _isForcedOutputLog);

                                    _inheritResult = InheritResult.NotInheritHistory;

                                    break;
                                }
                            }
                        }
                    }
                    catch (Exception)
                    {
                        throw;
                    }

                    // Saves the settings with auto backup off and keeps the user's value aside; it
                    // is restored only after the diff compare requests have all finished.
                    var isEnableAutoBackup = backupSettingModel.IsEnableAutoBackup;
                    backupSettingModel.IsEnableAutoBackup = false;

                    backupSettingRepository.SaveDefault(backupSettingModel, this.InjectionModel.AccountId);

                    // The history list is saved only when every import succeeded; after a failure
                    // only the settings are kept.
                    if (_inheritResult == InheritResult.Inheritable)
                    {
                        historyListRepository.SaveDefault(autoBackupHistoryListModel, this.InjectionModel.AccountId);
                    }

                    // Deletes every folder recorded in the import loop, including those of sources
                    // converted before the failure, so no partial status data remains.
                    if (_inheritResult == InheritResult.NotInheritHistory)
                    {
                        //上書きエラーの場合、インポート対象ファイルにFileSystemWatcherが残っているので引き継がない
                        duplicationDestinationPathList.ForEach(x =>
                        {
                            if (Directory.Exists(x.ToString()))
                                Directory.Delete(x.ToString(), true);
                        });
                    }

                    try
                    {
                        // Disabling the old tool's auto backup is done on a best-effort basis:
                        // either outcome only shows a dialog, and the inherit goes on.
                        _TurnOffAutoBackupForOldTool(settingBasePath);
                        _dispatcher.Invoke(() =>
                            messageDialogController.ShowDialogAndWriteLog(DialogService, MessagesForUsers.I_LVPROR0100_000001__自動バックアップ設定__専用ツールの自動バックアップ設定をOFF)
                            );
                    }
                    catch(Exception ex)
                    {
                        LogSingleton.Instance.Error(ex, LogFilePath, nameof(_OnClickInheritButtonAction), 639, _isForcedOutputLog);
                        _dispatcher.Invoke(() =>
                            messageDialogController.ShowDialogAndWriteLog(DialogService, MessagesForUsers.I_LVPROR0100_090004__自動バックアップ設定__専用ツールの自動バックアップ設定をOFFに出来なかった場合)
                            );
                    }

                    try
                    {
                        // The result is -1 when a delete failed, otherwise the number of tasks
                        // removed; each case shows its own dialog, and an exception, such as a
                        // failed process start, shows the file read error dialog.
                        var result = _RemoveTaskScheduler(InjectionModel.AccountId);
                        if (result == -1)
                        {
                            _dispatcher.Invoke(() =>
                                messageDialogController.ShowDialogAndWriteLog(DialogService, MessagesForUsers.E_LVPROR0100_090003__引継ぎ処理_既存ツールファイル読み込みエラー)
                                );
                        }
                        else
                        {
                            if (result > 0)
                            {
                                _dispatcher.Invoke(() =>
                                    messageDialogController.ShowAndWriteLog(DialogService, MessagesForUsers.E_LVPROR0100_000001__自動バックアップ設定__タスクスケジューラに登録した自動バックアップの削除に失敗)
                                    );
                            }
                            else
                            {
                                _dispatcher.Invoke(() =>
                                    messageDialogController.ShowAndWriteLog(DialogService, MessagesForUsers.I_LVPROR0100_090005__自動バックアップ設定__専用ツールの自動バックアップタスクスケジューラを削除した場合)
                                    );
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        LogSingleton.Instance.Error(ex, LogFilePath, nameof(_OnClickInheritButtonAction), 678, _isForcedOutputLog);
                        _dispatcher.Invoke(() =>
                            messageDialogController.ShowDialogAndWriteLog(DialogService, MessagesForUsers.E_LVPROR0100_090003__引継ぎ処理_既存ツールファイル読み込みエラー)
                            );
                    }

                    var client = GrpcClientSingleton.Instance.Client;
                    var backupSourceList = backupSettingModel.BackupSourceList;
                    // Sends one diff compare request per accepted source at the same time and
                    // waits for all of them; any failed request throws into the outer handler, so
                    // the auto backup flag is not restored in that case.
                    _ = await Task.WhenAll(backupSourceList.Select(async x => await client.ExecDiffCompareAsync(new ManualRequest() { ClientAutoBackupId = x.ClientAutoBackupId })));
                    

                    // Puts back the user's original auto backup choice and saves again, so the
                    // stored settings match the old tool's choice.
                    backupSettingModel.IsEnableAutoBackup = isEnableAutoBackup;

                    backupSettingRepository.SaveDefault(backupSettingModel, this.InjectionModel.AccountId);

                    // The success message depends on whether history was carried over as well as
                    // settings.
                    _dispatcher.Invoke(() =>
                    messageDialogController.ShowDialogAndWriteLog(DialogService,
                        _inheritResult == InheritResult.Inheritable ? MessagesForUsers.I_LVPROR0100_090003__引継ぎ処理_設定および履歴データ引き継ぎ処理に成功した場合 : MessagesForUsers.I_LVPROR0100_000002__自動バックアップ設定__設定引継ぎ成功)
                    );
                    

                    // Tells the main menu that it is opened from initial setup.
                    var param = new NavigationParameters();
                    param.Add("IsInitialSetting", true);

                    _dispatcher.Invoke(() =>
                        RegionManager.RequestNavigate("ContentRegion", "MainMenuView", param));
                }
                catch (Exception ex)
                {
                    // Catches anything the steps above rethrow or did not handle; going back
                    // leaves the progress view before the system error dialog appears.
                    LogSingleton.Instance.Error(ex, LogFilePath, nameof(_OnClickInheritButtonAction), 720, _isForcedOutputLog);
                    _dispatcher.Invoke(() =>
                    {
                        RegionManager.Regions["ContentRegion"].NavigationService.Journal.GoBack();
                        messageDialogController.ShowDialogAndWriteLog(DialogService, MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生);
                    });
                }
            });
        }

        /// <summary>
        /// 旧ツールの自動バックアップ機能を無効化
        /// </summary>
        private void _TurnOffAutoBackupForOldTool(string settingBasePath)
        {
            // Works on the old tool's settings file in the given folder; the inherit and
            // no-inherit handlers pass the same per-mode folder.
            string path = Path.Combine(settingBasePath, "FBSBackupSettingsU.dat");

            // ファイルが存在しなければ何もしない
            if (!File.Exists(path))
                return;

            // OpenWrite does not truncate, so only the bytes written change. With UTF-16 encoding
            // the char '0' is written as two bytes, 0x30 0x00, at the start of the file, and the
            // rest is left as it was.
            using (var bw = new BinaryWriter(File.OpenWrite(path), System.Text.Encoding.Unicode))
            {
                // 1バイト目を {'0'} で上書きして自動バックアップ機能を無効にする
                bw.Seek(0, SeekOrigin.Begin);
                bw.Write('0');
            }
        }

        /// <summary>
        /// Finds and deletes the old tool's wake-up tasks for the account through schtasks.exe. It
        /// returns the number deleted (0 to 3), or -1 as soon as one delete fails. Exceptions from
        /// starting a process reach the caller.
        /// </summary>
        private int _RemoveTaskScheduler(string accountId)
        {
            int result = 0;

            var messageDialogController = new MessageDialogController(InjectionModel);

            // Chooses the task name prefix from the app mode: service mode has its own name, and
            // any mode from zero up to but not including service mode shares the other. Any other
            // value throws before any process runs.
            var executableFileName = CoreConstFactory.Const.APP_MODE switch
            {
                AppMode.ScheduleTaskService => "BackupStorageService",
                >= 0 and < AppMode.ScheduleTaskService => "PelneniaAzukeru",
                _ => throw new NotImplementedException("invalid AppMode")
            };

            // Looks at the task name suffixes 0, 1 and 2. For example, if only the _0 and _2 tasks
            // exist and both deletes succeed, the result is 2; if the _1 delete fails, -1 is
            // returned and _2 is never queried.
            for (int i = 0; i < 3; i++)
            {
                int exitCode = 0;
                var processStartInfo = new ProcessStartInfo();
                processStartInfo.FileName = "schtasks.exe";
                processStartInfo.CreateNoWindow = true;
                processStartInfo.UseShellExecute = false;

                // Builds the task name from the prefix, the account id and the suffix;
                // ArgumentList passes it as one argument, even if it contains spaces.
                var taskName = $"{executableFileName}_Wakeup_{accountId}_{i}";
                processStartInfo.ArgumentList.Add("/query");
                processStartInfo.ArgumentList.Add("/tn");
                processStartInfo.ArgumentList.Add(taskName);
                // Waits for schtasks to exit; a query exit code of 0 means the task exists, and
                // any other code is treated as not registered.
                using (var process = Process.Start(processStartInfo))
                {
                    process.WaitForExit();
                    exitCode = process.ExitCode;
                }

                // タスクが登録されているので削除する
                if (exitCode == 0)
                {
                    // Reuses the same start info with its argument list replaced; /f deletes
                    // without a confirmation prompt.
                    processStartInfo.ArgumentList.Clear();
                    processStartInfo.ArgumentList.Add("/delete");
                    processStartInfo.ArgumentList.Add("/tn");
                    processStartInfo.ArgumentList.Add(taskName);
                    processStartInfo.ArgumentList.Add("/f");
                    using (var process = Process.Start(processStartInfo))
                    {
                        process.WaitForExit();
                        exitCode = process.ExitCode;
                    }

                    // 削除に失敗した
                    if (exitCode != 0)
                        return -1;

                    // Counts only tasks that were both found and deleted.
                    result++;
                }
            }


            return result;
        }

        /// <summary>
        /// 旧ツールから引き継がずに新ツールを起動する押下時処理
        /// </summary>
        private void _OnClickDontInheritButtonAction()
        {
            // 新ツールが利用するディレクトリを削除
            var deleteFolderPath = Path.Combine(CoreConstFactory.Const.LOCAL_FILE_BASE_DIR_PATH, InjectionModel.AccountId);
            // Same cleanup as on load, but it runs on every click, not only once.
            if (Directory.Exists(deleteFolderPath))
                Directory.Delete(deleteFolderPath, true);

            // 旧ツールの自動バックアップ機能を無効化
            var settingBasePath = CoreConstFactory.Const.APP_MODE == AppMode.ScheduleTaskService
                                ? Path.Combine(CoreConstFactory.Const.EXISTING_TOOL_LOCAL_FILE_BASE_DIR_PATH, OEMCompanySingleton.Instance.LoadCompanyCode(), InjectionModel.AccountId)
                                : Path.Combine(CoreConstFactory.Const.EXISTING_TOOL_LOCAL_FILE_BASE_DIR_PATH, InjectionModel.AccountId);

            var messageDialogController = new MessageDialogController(InjectionModel);

            // Runs on the command's thread; here Invoke only shows the dialogs, and the schtasks
            // processes block that thread while they run.
            try
            {
                _TurnOffAutoBackupForOldTool(settingBasePath);
                _dispatcher.Invoke(() =>
                        messageDialogController.ShowDialogAndWriteLog(DialogService, MessagesForUsers.I_LVPROR0100_000001__自動バックアップ設定__専用ツールの自動バックアップ設定をOFF)
                        );
            }
            catch (Exception ex)
            {
                LogSingleton.Instance.Error(ex, LogFilePath, nameof(_OnClickDontInheritButtonAction), 829, _isForcedOutputLog);
                _dispatcher.Invoke(() =>
                    messageDialogController.ShowDialogAndWriteLog(DialogService, MessagesForUsers.I_LVPROR0100_090004__自動バックアップ設定__専用ツールの自動バックアップ設定をOFFに出来なかった場合)
                    );
            }

            // 旧ツールのタスクスケジューラーを削除
            try
            {
                // Task removal results are mapped to dialogs the same way as in the inherit flow,
                // and failures never stop the navigation below.
                var result = _RemoveTaskScheduler(InjectionModel.AccountId);
                if (result == -1)
                {
                    _dispatcher.Invoke(() =>
                    messageDialogController.ShowDialogAndWriteLog(DialogService, MessagesForUsers.E_LVPROR0100_090003__引継ぎ処理_既存ツールファイル読み込みエラー)
                    );
                }
                else
                {
                    if (result > 0)
                    {
                        _dispatcher.Invoke(() =>
                            messageDialogController.ShowAndWriteLog(DialogService, MessagesForUsers.E_LVPROR0100_000001__自動バックアップ設定__タスクスケジューラに登録した自動バックアップの削除に失敗)
                            );
                    }
                    else
                    {
                        _dispatcher.Invoke(() =>
                            messageDialogController.ShowAndWriteLog(DialogService, MessagesForUsers.I_LVPROR0100_090005__自動バックアップ設定__専用ツールの自動バックアップタスクスケジューラを削除した場合)
                            );
                    }
                }
                
            }
            catch (Exception ex)
            {
                LogSingleton.Instance.Error(ex, LogFilePath, nameof(_OnClickDontInheritButtonAction), 870, _isForcedOutputLog);
                _dispatcher.Invoke(() =>
                    messageDialogController.ShowDialogAndWriteLog(DialogService, MessagesForUsers.E_LVPROR0100_090003__引継ぎ処理_既存ツールファイル読み込みエラー)
                    );
            }

            var param = new NavigationParameters();
            param.Add("IsInitialSetting", true);
            // Unlike the inherit flow, which ends on the main menu, a fresh start goes to
            // destination setup, flagged as initial setting.
            RegionManager.RequestNavigate("ContentRegion", "BackupDestinationPreferenceView", param);
        }

        /// <summary>
        /// 設定完了押下時処理
        /// </summary>
        private async void _OnClickFinishButtonAction()
        {
            // Logs out from the service first and only logs any failure. Then it makes sure a
            // connect setting file exists, logs out through the API, resets the login settings and
            // shuts the application down.
            var grpcClient = GrpcClientSingleton.Instance.Client;

            try
            {
                var serviceLogoutResult = await grpcClient.ExecLogoutManuallyAsync(new Google.Protobuf.WellKnownTypes.Empty());
            }
            catch (Exception ex)
            {
                LogSingleton.Instance.Error(ex, LogFilePath, nameof(_OnClickFinishButtonAction), 899, _isForcedOutputLog);
            }

            var connectSettingRepository = SettingFileRepositoryFactory.CreateCipheredConnectSettingModelRepository();
            var connectSetting = new CipheredConnectSettingModel();
            CipheredAccountConnectSettingModel accountConnectSettingModel;
            // When the connect setting is missing or unreadable, a new one is saved holding a
            // single entry with the current account id as the logged-in account; a file that loads
            // normally is left unchanged. Any other error is logged and rethrown, and since the
            // method is async void it is raised on the dispatcher and Shutdown is not reached.
            try
            {
                try
                {
                    connectSetting = connectSettingRepository.LoadDefault();
                }
                catch (FileNotExistException ex)
                {
                    LogSingleton.Instance.Error(ex, LogFilePath, nameof(_OnClickFinishButtonAction), 915, false);
                    accountConnectSettingModel = new CipheredAccountConnectSettingModel();
                    accountConnectSettingModel.SetLoggedInAccountIdWithCipher(InjectionModel.AccountId);
                    connectSetting.Models.Add(accountConnectSettingModel);
                    connectSettingRepository.SaveDefault(connectSetting);
                }
                catch (MessagePackSerializationException ex)
                {
                    LogSingleton.Instance.Error(ex, LogFilePath, nameof(_OnClickFinishButtonAction), 924, false);
                    accountConnectSettingModel = new CipheredAccountConnectSettingModel();
                    accountConnectSettingModel.SetLoggedInAccountIdWithCipher(InjectionModel.AccountId);
                    connectSetting.Models.Add(accountConnectSettingModel);
                    connectSettingRepository.SaveDefault(connectSetting);
                }
            }
            catch (Exception ex)
            {
                LogSingleton.Instance.Error(ex, LogFilePath, nameof(_OnClickFinishButtonAction), 940, false);
                throw;
            }

            try
            {
                // The login settings are reset to defaults only when the API logout succeeds; an
                // API or other error skips the reset, but the application still shuts down.
                await CommonUtil.ExecuteApiWithRetryAsync(async () =>
                {
                    var logoutApiRepo = new LogoutRepository();
                    var logoutClient = logoutApiRepo.GetClient(this.InjectionModel.InternetProtocol);
                    await logoutClient.DeleteAsync(this.InjectionModel);
                });

                // ログイン設定ファイルをデフォルト状態に戻す
                var loginSettingRepository = SettingFileRepositoryFactory.CreateCipheredLoginSettingModelRepository();
                loginSettingRepository.SaveDefault(new CipheredLoginSettingModel());
            }
            catch (ApiErrorException ex)
            {
                LogSingleton.Instance.Error(ex, LogFilePath, nameof(_OnClickFinishButtonAction), 959, false);
            }
            catch (Exception ex)
            {
                LogSingleton.Instance.Error(ex, LogFilePath, nameof(_OnClickFinishButtonAction), 963, false);
            }

            // アプリケーションを終了する
            Application.Current.Shutdown();
        }

        /// <summary>
        /// Disposes the bound property and three of the commands; disposing them also ends the
        /// subscriptions made in the constructor.
        /// </summary>
        public void Dispose()
        {
            this.IsVisibleErrorMessage.Dispose();
            this.OnClickInheritButtonCommand.Dispose();
            this.OnClickDontInheritButtonCommand.Dispose();
            this.OnClickFinishButtonCommand.Dispose();
        }

        /// <summary>
        /// 旧ツールが実行中の状態かどうかを取得します
        /// </summary>
        /// <returns>true:実行中/false:未実行</returns>
        private bool _IsExecutingOldTool()
        {
            // Matches exact process names for the current app mode; the check only shows whether
            // such a process exists, not who owns it.
            var processes = CoreConstFactory.Const.APP_MODE == AppMode.ScheduleTaskService
              ? Process.GetProcesses().Where(x => x.ProcessName.Equals("BackupStorageService"))
              : Process.GetProcesses().Where(x => x.ProcessName.Equals("PelneniaAzukeruPRO"));

            return processes.Count() > 0;
        }
    }
}
