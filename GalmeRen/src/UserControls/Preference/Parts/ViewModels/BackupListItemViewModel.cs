/*
 * Backs one row of a backup-source list. It mirrors the row's BackupListItemModel as read-only
 * reactive properties for binding, and turns four commands into actions that start, stop, resume
 * or remove that source's automatic backup. The actions read the account's default backup setting
 * file through the setting repository and check the shared exclusive-function state or the status
 * code of every configured source. They then ask the background service over gRPC to act on the
 * source named by ClientAutoBackupId, and await the model's Update so the mirrored properties pick
 * up the new state. Results for the user go through MessageDialogController, and most failures are
 * written to the shared log rather than thrown to the command.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Disposables;
using System.Threading.Tasks;
using System.Reactive.Linq;
using System.Windows;

using Prism.Mvvm;
using Prism.Services.Dialogs;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;


using GalmeRen.API.Attributes;
using GalmeRen.API.Models;

using GalmeRen.Controllers.Grpc;
using GalmeRen.Controllers.MessageDialog;
using GalmeRen.Controllers.ExclusiveFunction;
using GalmeRen.Controllers.Service;

using GalmeRen.Core.Utils;
using GalmeRen.Core.Const;
using GalmeRen.Core.Models;
using GalmeRen.Core.Repositories;
using GalmeRen.Core.Commanders;

using GalmeRen.Exceptions;

using GalmeRen.UserControls.Preference.Parts.Models;

using GalmeRen.Utils.Extensions;

namespace GalmeRen.UserControls.Preference.Parts.ViewModels
{
    /// <summary>
    /// Each instance wraps a single BackupListItemModel and owns the subscriptions created in its
    /// constructor, which Dispose releases.
    /// </summary>
    public class BackupListItemViewModel : BindableBase, IDisposable
    {
        #region ReactivePropertySlim

        /// <summary>
        /// Supplies AccountId for every setting file load and save, and is handed to each
        /// MessageDialogController this class creates.
        /// </summary>
        private CommonInjectionModel _injectionModel;

        /// <summary>
        /// The mirrors only follow the model, so the view sees new values only when the model's own
        /// properties change.
        /// </summary>
        public ReadOnlyReactivePropertySlim<string> BackupFolderPath { get; }

        public ReadOnlyReactivePropertySlim<string> BackupFolderName { get; }

        public ReadOnlyReactivePropertySlim<bool> IsEnableDirectlyUnderTheFolder { get; }

        public ReadOnlyReactivePropertySlim<long> MaxBackupSourceCount { get; }

        public ReadOnlyReactivePropertySlim<long> CurrentBackupedCount { get; }

        public ReadOnlyReactivePropertySlim<bool> IsRunningAutoBackup { get; }

        public ReadOnlyReactivePropertySlim<bool> IsShowResumeAutoBackupBtn { get; }

        public ReadOnlyReactivePropertySlim<bool> IsShowPauseAutoBackupBtn { get; }

        public ReadOnlyReactivePropertySlim<bool> IsShowProgressBar { get; }

        public ReadOnlyReactivePropertySlim<EachAutoBackupStatusCode> StatusCode { get; }
        #endregion ReactivePropertySlim

        /// <summary>
        /// Identifies this row to the service through ClientAutoBackupId and is refreshed with
        /// Update after each service call.
        /// </summary>
        private BackupListItemModel _backupListItemModel = null;
        private IDialogService _dialogService = null;

        #region ReactiveCommand
        public ReactiveCommand ExecAutoBackupCommand { get; } = new ReactiveCommand();

        public ReactiveCommand StopAutoBackupCommand { get; } = new ReactiveCommand();

        public ReactiveCommand ResumeAutoBackupCommand { get; } = new ReactiveCommand();

        public ReactiveCommand ExcludeThisItemCommand { get; } = new ReactiveCommand();
        #endregion ReactiveCommand

        /// <summary>
        /// Collects the mirrors and commands so they can be released as a group.
        /// </summary>
        private CompositeDisposable _disposables = new CompositeDisposable();

        public BackupListItemViewModel(BackupListItemModel backupListItemModel, CommonInjectionModel injectionModel, IDialogService dialogService)
        {
            _injectionModel = injectionModel;
            _backupListItemModel = backupListItemModel;
            _dialogService = dialogService;

            // ToReadOnlyReactivePropertySlim subscribes to the model property, and AddTo records
            // that subscription in _disposables.
            BackupFolderPath = _backupListItemModel.BackupFolderPath.ToReadOnlyReactivePropertySlim()
                .AddTo(_disposables);

            BackupFolderName = _backupListItemModel.BackupFolderName.ToReadOnlyReactivePropertySlim()
                .AddTo(_disposables);

            IsEnableDirectlyUnderTheFolder = _backupListItemModel.IsEnableDirectlyUnderTheFolder.ToReadOnlyReactivePropertySlim()
                .AddTo(_disposables);

            MaxBackupSourceCount = _backupListItemModel.MaxBackupSourceCount.ToReadOnlyReactivePropertySlim()
                .AddTo(_disposables);

            CurrentBackupedCount = _backupListItemModel.CurrentBackupedCount.ToReadOnlyReactivePropertySlim()
                .AddTo(_disposables);

            IsRunningAutoBackup = _backupListItemModel.IsRunningAutoBackup.ToReadOnlyReactivePropertySlim()
                .AddTo(_disposables);

            IsShowResumeAutoBackupBtn = _backupListItemModel.IsShowResumeAutoBackupBtn.ToReadOnlyReactivePropertySlim()
                .AddTo(_disposables);

            IsShowPauseAutoBackupBtn = _backupListItemModel.IsShowPauseAutoBackupBtn.ToReadOnlyReactivePropertySlim()
                .AddTo(_disposables);

            IsShowProgressBar = _backupListItemModel.IsShowProgressBar.ToReadOnlyReactivePropertySlim()
                .AddTo(_disposables);

            StatusCode = _backupListItemModel.StatusCode.ToReadOnlyReactivePropertySlim()
                .AddTo(_disposables);

            // Each command calls an async void action, so the command returns before the action's
            // awaited work finishes; the actions catch and log their own exceptions inside their
            // try blocks.
            ExecAutoBackupCommand.Subscribe(() => ExecAutoBackupAction());
            StopAutoBackupCommand.Subscribe(() => StopAutoBackupAction());
            ResumeAutoBackupCommand.Subscribe(() => ResumeAutoBackupAction());
            ExcludeThisItemCommand.Subscribe(() => ExcludeThisItemAction());

            ExecAutoBackupCommand.AddTo(_disposables);
            StopAutoBackupCommand.AddTo(_disposables);
            ResumeAutoBackupCommand.AddTo(_disposables);
            ExcludeThisItemCommand.AddTo(_disposables);
        }

        /// <summary>
        /// Loads the account's default backup setting into a fresh model. A missing file or a
        /// MessagePack deserialization error is logged, the file is overwritten with a new
        /// BackupSettingModel, and that default is loaded again, so the caller gets a default
        /// setting instead of an exception. Any other failure is logged by the outer catch and
        /// rethrown.
        /// </summary>
        private BackupSettingModel _GetBackupSetting()
        {
            try
            {
                // Copy fills this instance from the loaded model, so the caller gets this object
                // rather than the repository's.
                BackupSettingModel resultModel = new BackupSettingModel();

                var backupSettingRepository = SettingFileRepositoryFactory.CreateBackupSettingModelRepository();
                try
                {
                    resultModel.Copy(
                        from: backupSettingRepository.LoadDefault(_injectionModel.AccountId)
                        );
                }
                catch (FileNotExistException loadFileNotExist)
                {
                    LogSingleton.Instance.Error(loadFileNotExist);
                    // Saving comes before reloading so the next load reads a valid file; if
                    // SaveDefault or the reload throws here, the exception goes to the outer
                    // catch.
                    backupSettingRepository.SaveDefault(new BackupSettingModel(), _injectionModel.AccountId);
                    resultModel.Copy(
                        from: backupSettingRepository.LoadDefault(_injectionModel.AccountId)
                        );
                }
                catch (MessagePack.MessagePackSerializationException messagePackSerializationException)
                {
                    LogSingleton.Instance.Error(messagePackSerializationException);
                    backupSettingRepository.SaveDefault(new BackupSettingModel(), _injectionModel.AccountId);
                    resultModel.Copy(
                        from: backupSettingRepository.LoadDefault(_injectionModel.AccountId)
                        );
                }
                catch (Exception)
                {
                    throw;
                }


                return resultModel;

            }
            catch (Exception ex)
            {
                LogSingleton.Instance.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Runs this source's backup on demand after four gates, in this order: the
        /// exclusive-function check, no history correction running in the service, a non-blank
        /// destination path, and no configured source reporting a status other than None. Each gate
        /// that fails shows its own message and returns without sending the run request.
        /// </summary>
        public async void ExecAutoBackupAction()
        {
            MessageDialogController messageDialogController =
                new MessageDialogController(_injectionModel);

            var grpcClient =
                GrpcClientSingleton.Instance.Client;

            // A non-null result means another exclusive function blocks the backup; its value is
            // the message to show.
            var checkExcRes = 
                ExclusiveFuncController.Instance.CanExecute(ExecutingServiceState.NowRunngingBackup);
            if (checkExcRes != null)
            {
                _ = messageDialogController.ShowDialogAndWriteLog(_dialogService, checkExcRes.Value);
                return;
            }

            try
            {
                try
                {
                    var grpcClient2 =
                        GrpcClientSingleton.Instance.Client;

                    // Asks the service whether auto-backup history correction is in progress; a
                    // manual run is refused while it is.
                    var check = await grpcClient2.CheckAutoBackupHistoryCorrectionAsync(new Google.Protobuf.WellKnownTypes.Empty());

                    if (check.IsRunning)
                    {
                        _ = messageDialogController.ShowDialogAndWriteLog(
                            _dialogService
                            , MessagesForUsers.E_LVPROF0100_090001__データ補正中に手動バックアップを実行した場合
                            );
                        return;
                    }
                }
                catch (Exception)
                {
                    throw;
                }
                BackupSettingModel backupSettingModel = _GetBackupSetting();

                if (string.IsNullOrWhiteSpace(backupSettingModel.BackupDestObjectPath))
                {
                    _ = messageDialogController.ShowDialogAndWriteLog(
                        _dialogService
                        , MessagesForUsers.E_PROF0100_000001__バックアップエラー__バックアップ先のフォルダの指定が不正もしくは削除済
                        );
                    return;
                }

                // Status codes for all configured sources are requested at once and awaited
                // together, so the check waits for the slowest source.
                var tasks = new List<Task<EachAutoBackupStatusCode>>();
                foreach (var backupSource in backupSettingModel.BackupSourceList)
                {
                    tasks.Add(backupSource.GetAutoBackupStatusCode());
                }

                var results = await Task.WhenAll(tasks);

                // Example: with three sources reporting None, None and any other code, All is
                // false and the in-progress message is shown. An empty source list passes, since
                // All is true when there are no elements.
                if (!results.All(x => x == EachAutoBackupStatusCode.None))
                {
                    _ = messageDialogController.ShowDialogAndWriteLog(
                        _dialogService
                        , MessagesForUsers.E_PROJ0000_100005__サービス機能__自動バックアップ中メッセージ
                        );
                    return;
                }

                // The service is told which source to run by this row's ClientAutoBackupId.
                var result =
                    await grpcClient.ExecAutoBackupManuallyAsync(new ManualRequest
                    {
                        ClientAutoBackupId = _backupListItemModel.ClientAutoBackupId
                    });
                // Refreshes the model so the mirrored properties reflect the service's state after
                // the request.
                await _backupListItemModel.Update();
            }
            catch (Exception ex)
            {
                // Failures from the gRPC calls, the setting load or the status checks end here and
                // are only logged; no dialog is shown.
                LogSingleton.Instance.Error(ex);
            }
        }

        /// <summary>
        /// Stops this source's running backup. It first confirms that a destination path is set. It
        /// then shows a cancellation-in-progress dialog alongside the gRPC stop request, refreshes
        /// the model and waits for that dialog to close.
        /// </summary>
        public async void StopAutoBackupAction()
        {
            try
            {
                BackupSettingModel backupSettingModel = _GetBackupSetting();
                MessageDialogController messageDialogController =
                    new MessageDialogController(_injectionModel);

                if (string.IsNullOrWhiteSpace(backupSettingModel.BackupDestObjectPath))
                {
                    _ = messageDialogController.ShowDialogAndWriteLog(
                        _dialogService
                        , MessagesForUsers.E_PROF0100_000001__バックアップエラー__バックアップ先のフォルダの指定が不正もしくは削除済
                        );
                    return;
                }

#pragma warning disable 4014
                // Task.Run keeps the wait off the calling thread while Dispatcher.Invoke shows the
                // dialog on the UI thread; the pool thread stays blocked until the dialog returns
                // its ButtonResult. Because the task is not awaited here, the stop request and
                // Update proceed while the dialog is open.
                Task<ButtonResult> dialogTask = Task.Run(() =>
                        Application.Current.Dispatcher.Invoke(() =>
                        messageDialogController.ShowDialogAndWriteLog(
                            _dialogService
                            , MessagesForUsers.I_COMMON_000001__自動バックアップキャンセル__自動バックアップキャンセル処理中
                            )
                    ));
#pragma warning restore 4014

                var grpcClient =
                    GrpcClientSingleton.Instance.Client;

                var result =
                    await grpcClient.StopAutoBackupManuallyAsync(new ManualRequest
                    {
                        ClientAutoBackupId = _backupListItemModel.ClientAutoBackupId
                    });
                await _backupListItemModel.Update();

                // Awaited last, so the action finishes only after the dialog has returned; the
                // button result is not used.
                await dialogTask;
            }
            catch (Exception ex)
            {
                LogSingleton.Instance.Error(ex);
            }
        }

        /// <summary>
        /// Asks the service to resume this source and maps two error codes in the reply to dialogs.
        /// AlreadyRunngingAutoBackup shows the in-progress message, and SettingFileFraud shows the
        /// invalid-or-deleted destination message. Other codes show nothing, and Update runs in
        /// every case once the reply arrives.
        /// </summary>
        public async void ResumeAutoBackupAction()
        {
            try
            {
                var grpcClient =
                    GrpcClientSingleton.Instance.Client;

                var result =
                    await grpcClient.ResumeAutoBackupManuallyAsync(new ManualRequest
                    {
                        ClientAutoBackupId = _backupListItemModel.ClientAutoBackupId
                    });

                MessageDialogController messageDialogController =
                    new MessageDialogController(_injectionModel);

                if (result.ErrorCode == AutoBackupCommanderResult.Types.AutoBackupManualExecErrorCode.AlreadyRunngingAutoBackup)
                {
                    // ShowAndWriteLog is called here rather than ShowDialogAndWriteLog, and its
                    // result is not kept.
                    messageDialogController.ShowAndWriteLog(
                        _dialogService
                        , MessagesForUsers.E_PROJ0000_100005__サービス機能__自動バックアップ中メッセージ
                        );
                }
                else if (result.ErrorCode == AutoBackupCommanderResult.Types.AutoBackupManualExecErrorCode.SettingFileFraud)
                {
                    messageDialogController.ShowAndWriteLog(
                        _dialogService
                        , MessagesForUsers.E_PROF0100_000001__バックアップエラー__バックアップ先のフォルダの指定が不正もしくは削除済
                        );
                }

                await _backupListItemModel.Update();
            }
            catch (Exception ex)
            {
                LogSingleton.Instance.Error(ex);
            }
        }

        /// <summary>
        /// Removes this source from the account's setting file after the user confirms, but only
        /// when no configured source reports a status other than None. The setting is loaded first;
        /// a failure other than a missing file or a deserialization error is logged and ends the
        /// action.
        /// </summary>
        public async void ExcludeThisItemAction()
        {
            var backupSettingRepository = SettingFileRepositoryFactory.CreateBackupSettingModelRepository();

            BackupSettingModel backupSettingModel = new BackupSettingModel();
            MessageDialogController messageDialogController =
                new MessageDialogController(_injectionModel);

            try
            {
                try
                {
                    backupSettingModel.Copy(
                        from: backupSettingRepository.LoadDefault(_injectionModel.AccountId)
                        );
                }
                catch (FileNotExistException loadFileNotExist)
                {
                    // The default file is rewritten but backupSettingModel is not reloaded, so the
                    // check below runs against the freshly constructed model.
                    LogSingleton.Instance.Error(loadFileNotExist);
                    backupSettingRepository.SaveDefault(new BackupSettingModel(), _injectionModel.AccountId);
                }
                catch (MessagePack.MessagePackSerializationException messagePackSerializationException)
                {
                    LogSingleton.Instance.Error(messagePackSerializationException);
                    backupSettingRepository.SaveDefault(new BackupSettingModel(), _injectionModel.AccountId);
                }
                catch (Exception)
                {
                    throw;
                }
            }
            catch (Exception ex)
            {
                LogSingleton.Instance.Error(ex);
                return;
            }

            try
            {
                //実行可能かチェック
                List<Task<EachAutoBackupStatusCode>> tasks = new List<Task<EachAutoBackupStatusCode>>();
                foreach (var backupSource in backupSettingModel.BackupSourceList)
                {
                    tasks.Add(backupSource.GetAutoBackupStatusCode());
                }

                // A failure while gathering status codes is handled by the outer catch, which also
                // tries to start the service.
                var results = await Task.WhenAll(tasks);

                if (results.All(x => x == EachAutoBackupStatusCode.None))
                {
                    MessagesForUsers message = MessagesForUsers.W_PROF0100_000001__バックアップフォルダ指定解除__バックアップフォルダ指定解除;

                    MessageDialogController controller = new MessageDialogController(_injectionModel);

                    // The dialog's result matters here: only Yes removes the item, and any other
                    // button leaves the setting unchanged.
                    var messageResult =
                        controller.ShowDialogAndWriteLog(_dialogService, message);

                    //削除を選んだら削除する
                    if (messageResult == ButtonResult.Yes)
                    {
                        // Matches on ClientAutoBackupId; FirstOrDefault yields null when no source
                        // has this row's id, and that null is what is passed to Remove.
                        var removeItem = backupSettingModel.BackupSourceList
                            .FirstOrDefault(x => x.ClientAutoBackupId == _backupListItemModel.ClientAutoBackupId);
                        backupSettingModel.BackupSourceList.Remove(removeItem);

                        try
                        {
                            // Saves the whole model, so the file keeps every other source; a write
                            // failure is logged and reported with the file-write error dialog.
                            backupSettingRepository.SaveDefault(backupSettingModel, _injectionModel.AccountId);
                        }
                        catch (Exception ex)
                        {
                            LogSingleton.Instance.Error(ex);
                            messageDialogController.ShowDialogAndWriteLog(
                                _dialogService
                                , MessagesForUsers.E_COMMON_090004__ファイル操作エラー__ファイルの書き込みに失敗
                                );
                        }
                    }
                }
                else
                {
                    // Any source in a non-None state blocks removal and shows the message about
                    // changing settings during an automatic backup.
                    MessagesForUsers message = MessagesForUsers.E_COMMON_090034__自動バックアップ中__自動バックアップ中に自動バックアップの設定変更;
                    _ = messageDialogController.ShowDialogAndWriteLog(_dialogService, message);
                }
            }
            catch (Exception ex)
            {
                LogSingleton.Instance.Error(ex);

                // After a failed status check, starts the background service when it is registered
                // but not running; an unregistered service is left alone.
                // InvalidOperationException and Win32Exception from the controller are logged and
                // swallowed.
                try
                {
                    AppServiceController appServiceController =
                        new AppServiceController();
                    if (appServiceController.IsRegisteredService())
                    {
                        if (!appServiceController.IsRunning())
                        {
                            appServiceController.Start();
                        }
                    }
                }
                catch (InvalidOperationException invalidOpeEx)
                {
                    LogSingleton.Instance.Error(invalidOpeEx);
                }
                catch (System.ComponentModel.Win32Exception win32Ex)
                {
                    LogSingleton.Instance.Error(win32Ex);
                }
            }
        }

        /// <summary>
        /// Releases the listed read-only mirrors so they stop following the model's properties.
        /// </summary>
        public void Dispose()
        {
            BackupFolderPath.Dispose();
            BackupFolderName.Dispose();
            IsEnableDirectlyUnderTheFolder.Dispose();
            MaxBackupSourceCount.Dispose();
            CurrentBackupedCount.Dispose();
            IsRunningAutoBackup.Dispose();
            IsShowResumeAutoBackupBtn.Dispose();
            IsShowPauseAutoBackupBtn.Dispose();
            StatusCode.Dispose();
        }
    }
}
