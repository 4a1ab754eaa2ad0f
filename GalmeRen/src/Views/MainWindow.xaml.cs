/*
 * Guards the main window's close. It saves the folder list if one is shown, asks the background
 * gRPC service what it is running, and shows a confirmation dialog for running work. The window
 * closes only on a Yes result. After confirmation it tells the service to stop restores and
 * deletions, cancels parallel and exclusive work, and disposes the HTTP client manager. The static
 * flag and delegate are shared by all instances.
 */
using System.ComponentModel;
using GalmeRen.API.Models;
using GalmeRen.Controllers.ExclusiveFunction;
using GalmeRen.Controllers.Grpc;
using GalmeRen.Controllers.MessageDialog;
using GalmeRen.Core.Commanders;
using GalmeRen.Core.Const;
using GalmeRen.API.Repositories;
using GalmeRen.Utils.Delegates;
using Google.Protobuf.WellKnownTypes;
using Prism.Services.Dialogs;

namespace GalmeRen.Views {
    public partial class MainWindow {
        /// <summary>
        /// When true, closing calls SaveFolderListWindowSettingDelegate, so that delegate must be
        /// assigned whenever this flag is set.
        /// </summary>
        public static bool IsdisplayingFolderList { get; set; }
        public static SaveFolderListSettingDelegate SaveFolderListWindowSettingDelegate { get; set; }
        private CommonInjectionModel _injectionModel =null;
        private IDialogService _dialogService = null;
        public MainWindow(CommonInjectionModel injectionModel, IDialogService dialogService) {
            _dialogService = dialogService;
            _injectionModel = injectionModel;
            InitializeComponent();
        }

        /// <summary>
        /// This is an async void event handler, so e.Cancel only counts if it is set before the
        /// first await. That is why the status query below blocks instead of awaiting.
        /// </summary>
        private async void Windows_Closing(object sender, CancelEventArgs e) {
            //選択したフォルダを保存
            if (IsdisplayingFolderList == true) {
                SaveFolderListWindowSettingDelegate();
            }

            //Backgroundタスクに他の処理が実行されていたら警告を出し、実行するかキャンセルするかを問うダイアログを表示
            //これ自体はバックアップ操作のロジックに関係するが、close間際なので敢えて本controllerに直書き
            var mdc = new MessageDialogController(_injectionModel);
            ButtonResult result = ButtonResult.None;
            var client = GrpcClientSingleton.Instance.Client;
            // GetResult blocks the UI thread until the service answers, so the decision can be
            // made before the handler yields.
            var status = new ExecutingServiceResultWrapper(client.FetchExecutingServiceAsync(new Empty()).GetAwaiter().GetResult());

            MessagesForUsers? messageId;
            // A single known state maps to its own message, and states with nothing to interrupt
            // map to null. Any other value, including combined flags, falls to default.
            switch (status.Status) {

                case ExecutingServiceState.NotExecuting : {
                    messageId = null;
                    break;
                }

                case ExecutingServiceState.BackupStorage : {
                    messageId = MessagesForUsers.AutoBackupProcessingStorage;
                    break;
                }

                case ExecutingServiceState.Disable : {
                    messageId = MessagesForUsers.AutoBackupModuleIsDiconnected;
                    break;
                }

                case ExecutingServiceState.NowRunngingBackup : {
                    messageId = MessagesForUsers.AutoBackupProcessingBackup;
                    break;
                }

                case ExecutingServiceState.BackupLocalRepository : {
                    messageId = MessagesForUsers.AutoBackupProcessingLocal;
                    break;
                }

                case ExecutingServiceState.NowRestoringItems : {
                    messageId = MessagesForUsers.W_COMMON_100001__復元__復元処理中断確認;
                    break;
                }

                case ExecutingServiceState.CreateArchiveFile : {
                    messageId = MessagesForUsers.CreatingAnArchiveFile;
                    break;
                }

                case ExecutingServiceState.RestoreArchiveFile : {
                    messageId = MessagesForUsers.RestoringFilesFromArchive;
                    break;
                }

                case ExecutingServiceState.CollectingSizeInTheBackground : {
                    messageId = MessagesForUsers.CollectingFileSizeRunningInBackground;
                    break;
                }

                case ExecutingServiceState.RestoreArchiveFileOnlyProtect : {
                    messageId = MessagesForUsers.RestoringFilesFromArchiveOnlyProtect;
                    break;
                }

                // Error, pause or quarantine on their own close without a prompt, the same as
                // NotExecuting.
                case ExecutingServiceState.Error :
                case ExecutingServiceState.BackupPause :
                case ExecutingServiceState.RestoreFileItemQuarantine : {
                    messageId = null;
                    break;
                }

                // For example, Error | BackupStorage matches no single case, lands here, and is
                // then checked flag by flag below.
                default : {
                    messageId = MessagesForUsers.CancelOngoingExecution;
                    break;
                }
            }

            if (messageId == null) {
                result = ButtonResult.Yes;
            } else if (messageId == MessagesForUsers.CancelOngoingExecution) {
                // With Error set, each further running flag shows its own dialog in turn, and the
                // last answer wins. If none of these flags is set, result stays None and the close
                // is cancelled.
                if(status.Status.Includes(ExecutingServiceState.Error)) {
                    if (status.Status.Includes(ExecutingServiceState.BackupStorage)) {
                        result = mdc.ShowDialogAndWriteLog(_dialogService, MessagesForUsers.AutoBackupProcessingStorage);
                    }
                    if (status.Status.Includes(ExecutingServiceState.NowRunngingBackup)) {
                        result = mdc.ShowDialogAndWriteLog(_dialogService, MessagesForUsers.AutoBackupProcessingBackup);
                    }
                    if (status.Status.Includes(ExecutingServiceState.BackupLocalRepository)) {
                        result = mdc.ShowDialogAndWriteLog(_dialogService, MessagesForUsers.AutoBackupProcessingLocal);
                    }
                    if (status.Status.Includes(ExecutingServiceState.NowRestoringItems)) {
                        result = mdc.ShowDialogAndWriteLog(_dialogService, MessagesForUsers.W_COMMON_100001__復元__復元処理中断確認);
                    }
                    if (status.Status.Includes(ExecutingServiceState.CreateArchiveFile)) {
                        result = mdc.ShowDialogAndWriteLog(_dialogService, MessagesForUsers.CreatingAnArchiveFile);
                    }
                    if (status.Status.Includes(ExecutingServiceState.RestoreArchiveFile)) {
                        result = mdc.ShowDialogAndWriteLog(_dialogService, MessagesForUsers.RestoringFilesFromArchive);
                    }
                    if (status.Status.Includes(ExecutingServiceState.RestoreArchiveFileOnlyProtect)) {
                        result = mdc.ShowDialogAndWriteLog(_dialogService, MessagesForUsers.RestoringFilesFromArchiveOnlyProtect);
                    }
                } else if (status.Status.Includes(ExecutingServiceState.Disable)) {
                    result = mdc.ShowDialogAndWriteLog(_dialogService, MessagesForUsers.CancelOngoingExecution);
                } else if (System.Numerics.BitOperations.PopCount((ulong)status.Status) > 1) {
                    result = mdc.ShowDialogAndWriteLog(_dialogService, MessagesForUsers.CancelOngoingExecution);
                } else {
                    result = ButtonResult.Yes;
                }
            } else {
                result = mdc.ShowDialogAndWriteLog(_dialogService, (MessagesForUsers)messageId);
            }

            // Any answer other than Yes, including None, keeps the window open and skips every
            // shutdown step, including the stop requests sent to the service.
            if(result != ButtonResult.Yes) {
                e.Cancel = true;
                return;
            }

            //->ここより下処理が同期的ではないので、dispose指定しない

            //Service側のメソッドを停止するように送信する。
            client.StopRestoringFileItems(new Empty());
            // The close has already gone ahead by the first await below, so cancelling the
            // exclusive-function state and disposing HttpClientManager finish while the window
            // shuts down.
            client.StopDeletingFileFolder(new Empty());

            //>>>Add-on for large capacity project
            ParallelActionDispatcherSingleton.Cancel();
            //<<<Add-on for large capacity project

            //制御系記憶配列（排他用配列）を初期化する
            await ExclusiveFuncController.Instance.Cancel(true);
            //アプリケーion終了時にはRepository.Dispose()をしない
            //予めDisposeを実行してしまうと、Repositoryの多くのResourseにアクセスできなくなるため
            //例えばResourse.callScannedFileInformationで例外が発生するので
            //他には追加保存したフォルダの履歴をpropertyに保存するとか
            HttpClientManager.Dispose();
        }
    }
}
