/*
 * Turns user commands on selected items in a folder list into actions: property and preview
 * windows, delete, restore, rename, create-folder, sync-folder and download dialogs, plus copy,
 * cut, paste, move and upload. Each command reads its items from Targets, so SetTarget must be
 * called before the command runs. Most commands first ask ExclusiveFuncController whether their
 * kind of work may run now, and show the refusal message if not. Uploads and downloads run through
 * TryExecute on a heavy-task scheduler. The upload completion handler is marshalled back through
 * the dispatcher captured at construction. Copy and cut put items in PasteModel's static list, and
 * a later paste reads them from there.
 */
using GalmeRen.Controllers.Download;
using GalmeRen.Controllers.ExclusiveFunction;
using GalmeRen.Controllers.Grpc;
using GalmeRen.Controllers.MessageDialog;
using GalmeRen.Controllers.Upload;
using GalmeRen.Core.Commanders;
using GalmeRen.Core.Const;
using GalmeRen.Core.Utils;
using GalmeRen.Models;
using GalmeRen.UserControls.FolderList.Events;
using GalmeRen.UserControls.FolderList.InterFace;
using GalmeRen.UserControls.FolderList.ViewModels;
using GalmeRen.Utils.Helpers;
using GalmeRen.ViewModels;
using GalmeRen.Views;
using Microsoft.WindowsAPICodePack.Dialogs;
using Prism.Events;
using Prism.Services.Dialogs;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reactive.Disposables;
using System.Threading;
using System.Windows;
using System.Windows.Interactivity;
using System.Windows.Threading;
using ButtonResult = Prism.Services.Dialogs.ButtonResult;
using Path = System.IO.Path;


namespace GalmeRen.UserControls.FolderList.Models
{
    /// <summary>
    /// Holds the current selection in Targets and dispatches each menu or toolbar command on it. It
    /// depends on the main window's MainWindowViewModel for dialogs and injection data, and on
    /// folderModel for the dialog service, connection settings and paste state.
    /// </summary>
    public class OperationActionModel : IDisposable
    {
        /// <summary>
        /// Supplies the dialog service, paste model, connection settings, injection model and
        /// selected folder that the commands use.
        /// </summary>
        private FolderModel folderModel;
        /// <summary>
        /// This is the dispatcher of the thread that built the instance. Upload completion
        /// callbacks are posted to it so that the notification code runs on that thread and can
        /// touch WPF objects and the clipboard.
        /// </summary>
        private Dispatcher dispatcher;
        private CompositeDisposable disposables = new CompositeDisposable();

        /// <summary>
        /// Used to publish folder list reload events after an upload and after a sync folder is
        /// newly created.
        /// </summary>
        private IEventAggregator eventAggregator;

        /// <summary>
        /// These are the items the next command acts on. SetTarget replaces this object and can
        /// leave it null when SetTarget is given null.
        /// </summary>
        public FileListModel Targets { get; set; } = new FileListModel();
        /// <summary>
        /// Open property windows keyed by screen key. Because the field is static, every folder
        /// list shares it, and a second request for the same key brings the existing window forward
        /// instead of opening another.
        /// </summary>
        public static Dictionary<string, Window> PropertyWindowList = new Dictionary<string, Window>();
        /// <summary>
        /// Open preview and detail windows keyed by object id, shared by every instance.
        /// ShowPreviewAction caps the number of entries at FOLDER_LIST_INVOKE_PREVIEW_COUNT, which
        /// matches the initial capacity set here.
        /// </summary>
        public static Dictionary<string, Window> PreviewWindowList = new Dictionary<string, Window>(10);

        /// <summary>
        /// Upper bound on entries in PreviewWindowList that ShowPreviewAction checks before opening
        /// any new window.
        /// </summary>
        private static readonly int FOLDER_LIST_INVOKE_PREVIEW_COUNT = 10;
        /// <summary>
        /// Extensions that get a PreviewWindow; any other extension gets a FileDetailWindow.
        /// Entries include the leading dot because Path.GetExtension returns it that way, and the
        /// match is case-sensitive.
        /// </summary>
        private readonly List<string> DOC_EXTENSION = new List<string>()
        {
            ".doc",
            ".docx",
            ".ppt",
            ".pptx",
            ".xls",
            ".xlsx",
            ".pdf",
            ".txt",
        };

        public OperationActionModel(FolderModel pfolderModel, IEventAggregator eventAggregator)
        {
            // Dispatcher.CurrentDispatcher belongs to the calling thread, so the constructor has
            // to run on the UI thread for the later BeginInvoke calls to land there.
            dispatcher = Dispatcher.CurrentDispatcher;
            folderModel = pfolderModel;
            this.eventAggregator = eventAggregator;
        }

        /// <summary>
        /// Opens one property window for the current targets, or activates the one already open for
        /// the same key.
        /// </summary>
        public void ShowPropertyAction()
        {
            // With a single item, its object id is the key, so asking again for the same item
            // reuses its window.
            if (Targets.FileDataList.Count == 1)
            {
                Targets.ScreenKey = Targets.FileDataList[0].ObjectId;
            }
            else
            {
                // With several items, or none, the key is a fresh GUID, so each such request
                // always opens a new window.
                Targets.ScreenKey = Guid.NewGuid().ToString();
            }
            // The window is registered before Show so that the dictionary already holds it while
            // it is visible. The view model also receives the dictionary.
            if (!PropertyWindowList.ContainsKey(Targets.ScreenKey))
            {
                var win = new PropertyWindow()
                {
                    DataContext = new PropertyWindowViewModel(Targets, PropertyWindowList)
                };
                PropertyWindowList.Add(Targets.ScreenKey, win);
                win.Show();
            }
            else
            {
                PropertyWindowList[Targets.ScreenKey].Activate();
            }
        }
        /// <summary>
        /// Opens a preview for each target. Items already open are activated instead, but nothing
        /// opens if the new windows would push the shared total past the limit.
        /// </summary>
        public void ShowPreviewAction()
        {
            MainWindowViewModel dataContext = Application.Current.MainWindow.DataContext as MainWindowViewModel;
            MessageDialogController dialogController = new MessageDialogController(dataContext.InjectionModel);
            // Counts only the targets with no window yet. Those already open are activated rather
            // than added, so they do not count against the limit.
            int createNewCount = 0;
            foreach (IObjectItemModel itm in Targets.FileDataList)
            {
                if (!PreviewWindowList.ContainsKey(itm.ObjectId))
                {
                    createNewCount++;
                }
            }
            // Both checks lead to the same message. Example: with 7 windows open and 5 targets of
            // which 2 are already open, createNewCount is 3 and 7 + 3 = 10 passes; with 4 new
            // targets the sum is 11 and the limit message is shown.
            if (FOLDER_LIST_INVOKE_PREVIEW_COUNT < createNewCount)
            {
                _ = dialogController.ShowDialogAndWriteLog(dataContext.DialogService, MessagesForUsers.E_PROJ0000_100002__プレビュー__プレビュー最大数超過);
            }
            else if (FOLDER_LIST_INVOKE_PREVIEW_COUNT < PreviewWindowList.Count + createNewCount)
            {
                _ = dialogController.ShowDialogAndWriteLog(dataContext.DialogService, MessagesForUsers.E_PROJ0000_100002__プレビュー__プレビュー最大数超過);
            }
            else
            {
                foreach (IObjectItemModel itm in Targets.FileDataList)
                {
                    if (!PreviewWindowList.ContainsKey(itm.ObjectId))
                    {
                        // The extension comes from the displayed name. For example, "Report.PDF"
                        // gives ".PDF", which is not in DOC_EXTENSION, so that item opens a
                        // FileDetailWindow.
                        string extension = System.IO.Path.GetExtension(itm.Text.Value);
                        // Both window kinds are added under the item's object id, so a later
                        // request for the same item activates whichever kind was opened.
                        if (DOC_EXTENSION.Contains(extension))
                        {
                            var previewWindow = new PreviewWindow()
                            {
                                DataContext = new PreviewWindowViewModel(itm, PreviewWindowList)
                            };
                            PreviewWindowList.Add(itm.ObjectId, previewWindow);
                            previewWindow.Show();
                        }
                        else
                        {
                            var previewWindow = new FileDetailWindow()
                            {
                                DataContext = new FileDetailWindowViewModel(itm, PreviewWindowList)
                            };
                            PreviewWindowList.Add(itm.ObjectId, previewWindow);
                            previewWindow.Show();
                        }
                    }
                    else
                    {
                        PreviewWindowList[itm.ObjectId].Activate();
                    }
                }
            }
        }
        /// <summary>
        /// Checks whether a delete may run, then opens the delete confirmation dialog with the
        /// targets and their storage type. The deletion itself is left to that dialog.
        /// </summary>
        public async void DeleteAction()
        {
            MainWindowViewModel dataContext = Application.Current.MainWindow.DataContext as MainWindowViewModel;
            MessageDialogController dialogController = new MessageDialogController(dataContext.InjectionModel);
            // 最初のファイルのストレージタイプが削除対象のストレージタイプ
            StrageType targetStrageType = Targets.FileDataList.Select(itm => itm.StrageType).FirstOrDefault();

            //システムリソースチェック
            ExecutingServiceState status;
            // Online and local deletes are checked as different exclusive states, so one kind can
            // be refused while the other is allowed. The storage type of the first target stands
            // for the whole selection.
            if (targetStrageType == StrageType.Online)
            {
                status = ExecutingServiceState.NowOnlineDeleting;
            }
            else
            {
                status = ExecutingServiceState.NowDeletingItems;
            }

            // A non-null message means another conflicting function is running. The user sees that
            // message and no dialog opens.
            var message = ExclusiveFuncController.Instance.CanExecute(status);
            if (message != null)
            {
                _ = dialogController.ShowDialogAndWriteLog(dataContext.DialogService, message.Value);
                return;
            }
            // 削除確認ダイアログに渡すパラメータ構成
            var dlgParams = new DialogParameters();
            dlgParams.Add("DeleteTargets", Targets);
            dlgParams.Add("TargetStrageType", targetStrageType);

            // Whatever the dialog returns is not used here.
            folderModel.DialogService.ShowDialog("DeleteConfirmDialogView", dlgParams, ret => {
                
            });

        }

        /// <summary>
        /// Checks whether a restore may run, then opens the restore point selector for the first
        /// target only. It passes that target's name, path and id, and does nothing when there are
        /// no targets.
        /// </summary>
        public async void RestoreAction()
        {
            MainWindowViewModel dataContext = Application.Current.MainWindow.DataContext as MainWindowViewModel;
            MessageDialogController dialogController = new MessageDialogController(dataContext.InjectionModel);
            AutoBackupCommander.AutoBackupCommanderClient client = GrpcClientSingleton.Instance.Client;
            var message = ExclusiveFuncController.Instance.CanExecute(ExecutingServiceState.NowRestoringItems);
            if (message != null)
            {
                _ = dialogController.ShowDialogAndWriteLog(dataContext.DialogService, message.Value);
                return;
            }
            DialogParameters dlgParams = new DialogParameters();
            // Only the first selected item is restored, even when several are selected.
            var selectedItem = Targets.FileDataList.FirstOrDefault();
            if (selectedItem == null) return;
            dlgParams.Add("RestoreSourceObjectName", selectedItem.Text.Value);
            dlgParams.Add("RestoreSourcePath", selectedItem.ObjectPath);
            dlgParams.Add("RestoreSourceObjectId", selectedItem.ObjectId);

            folderModel.DialogService.ShowDialog("RestorePointSelectorDialogView", dlgParams, ret => {
                
            });
        }

        /// <summary>
        /// Handles the end of an upload on the dispatcher thread. It always reloads the destination
        /// folder, then reports errors or, when there are none and the upload came from a cut,
        /// deletes the local sources.
        /// </summary>
        private void UploadCompleteNotify(List<MessagesForUsers> errorMessages, UploadParams uploadParams)
        {
            var dataContext = Application.Current.MainWindow.DataContext as MainWindowViewModel;
            MessageDialogController dialogController = new MessageDialogController(dataContext.InjectionModel);
            //アップロード完了時の古いフォルダーUI削除、新しいフォルダーUI表示
            eventAggregator.GetEvent<OnClickFolderListHeaderReloadButtonEvent>().Publish(uploadParams.reloadParam);
            // Local files are deleted only when the error list is empty, so a partly failed upload
            // never removes anything locally. A single error gets a plain dialog; two or more get
            // the combined multi-error dialog.
            if (errorMessages.Count == 1)
            {
                _ = dialogController.ShowDialogAndWriteLog(dataContext.DialogService, errorMessages[0]);
            }
            else if (errorMessages.Count > 1)
            {
                MultiErrorShowDialogHelper.ShowErrorDialog(MessagesForUsers.E_PROJ0000_110039__アップロード__複数要因, errorMessages);
            }
            else if (uploadParams.DeleteOnSucceeded) //削除フラグがオンならば完了後ローカルを削除する
            {
                // Paths are deleted in order. Folders are removed recursively with their contents,
                // and paths that no longer exist are skipped silently. The clipboard is cleared
                // after the loop, even when the loop stopped early.
                foreach (string filePath in uploadParams.UploadItemPathList)
                {
                    string ptgetFullPath = "";
                    // The full path is resolved before the delete so that the error dialog can
                    // name the item that failed. If GetFullPath itself throws, the dialog receives
                    // an empty string.
                    try
                    {
                        ptgetFullPath = Path.GetFullPath(filePath);
                        Console.WriteLine(filePath + ":" + ptgetFullPath);
                        if (Directory.Exists(filePath))
                        {
                            Directory.Delete(filePath, true);
                        }
                        else if (File.Exists(filePath))
                        {
                            File.Delete(filePath);
                        }
                    }
                    catch (Exception e)
                    {
                        LogSingleton.Instance.Error(e);
                        _ = dialogController.ShowDialogAndWriteLog(dataContext.DialogService, MessagesForUsers.E_PROJ0000_110041__アップロード__切り取り削除失敗, ptgetFullPath);
                        // The first failed delete stops the loop, so any later paths stay on disk
                        // and only one failure dialog is shown.
                        break;
                    }
                }
                //クリップボードをクリアする
                Clipboard.Clear();
            }
        }

        /// <summary>
        /// Uploads local paths into the first target, which is treated as the destination folder.
        /// When isDelete is true, the local sources are removed after an upload with no errors.
        /// </summary>
        public void UploadAction(List<string> uploadTargets, bool isDelete)
        {
            UploadParams uploadInfo = new UploadParams();
            // Targets must already hold the destination folder; First throws on an empty list.
            IObjectItemModel targetFolder = Targets.FileDataList.First();
            uploadInfo.UploadFolderId = targetFolder.ObjectId;
            // The local parent folder is taken from the first path only. The code assumes that all
            // the dropped or pasted paths share one directory.
            uploadInfo.ParentLocalFolder = Path.GetDirectoryName(uploadTargets.First());
            uploadInfo.UploadItemPathList = new List<string>(uploadTargets);
            uploadInfo.DeleteOnSucceeded = isDelete;


            // Returns early only when there are no paths and no selected folder at the same time.
            if (uploadInfo.UploadItemPathList.Count <= 0 && folderModel.SelectedFolder == null)
            {
                //対象なし
                return;
            }

            // The reload parameter points at the destination folder so that UploadCompleteNotify
            // refreshes that folder once the upload ends.
            uploadInfo.reloadParam = new ReloadParam(folderModel, uploadInfo.UploadFolderId);

            //リリース成功しても明示的に呼ばれるコールバック
            MainWindowViewModel dataContext = Application.Current.MainWindow.DataContext as MainWindowViewModel;
            // Wrapped as a delegate so it can be passed to Dispatcher.BeginInvoke together with
            // its two arguments.
            Action<List<MessagesForUsers>, UploadParams> uploadCompleteNotifyTarget = new Action<List<MessagesForUsers>, UploadParams>(UploadCompleteNotify);
            
            //非同期機能実行イニシャライズ
            var scheduler = ParallelActionDispatcherSingleton.GetInst(DispatchType.ForHeavyWeightTask);
            //非同期で実行開始
            ExclusiveTask taskInfo = ExclusiveFuncController.Instance.TryExecute(ExecutingServiceState.NowUploading,
                scheduler.CancelTokenSource.Token,
                (CancellationToken ct) =>
            {

                // The controller is created inside the exclusive task so it receives that task's
                // cancellation token. The scheduler's token source is what a cancel acts on.
                UploadController uploadCtrl = new UploadController(scheduler, ct, dataContext.InjectionModel, folderModel.ConnectSetting);
                //非同期機能の開始を委任
                uploadCtrl.BeginUpload(uploadInfo, (List<MessagesForUsers> msg) =>
                {
                //メッセージ表示
                if (!ExclusiveFuncController.Instance.IsAppExited())
                    {
                        // The completion callback may run off the UI thread, so the notification
                        // is posted to the captured dispatcher. It is skipped once the application
                        // is exiting, so no dialog or reload targets a closing window.
                        dispatcher.BeginInvoke(uploadCompleteNotifyTarget, msg, uploadInfo);
                    }
                });
            });

            // A non-null message means TryExecute refused to start the upload, and the user sees
            // why.
            var message = taskInfo.GetMessage();
            if (message != null)
            {
                var dialogController = new MessageDialogController(dataContext.InjectionModel);
                _ = dialogController.ShowDialogAndWriteLog(dataContext.DialogService, message.Value);
            }


        }
        /// <summary>
        /// Checks whether a rename may run, then opens the rename dialog for the first target with
        /// its id and current name. It does nothing when there are no targets.
        /// </summary>
        public void ChangeNameAction()
        {
            MainWindowViewModel dataContext = Application.Current.MainWindow.DataContext as MainWindowViewModel;
            MessageDialogController dialogController = new MessageDialogController(dataContext.InjectionModel);
            //リソース確認
            var message = ExclusiveFuncController.Instance.CanExecute(ExecutingServiceState.NowChangingName);
            if (message != null)
            {
                _ = dialogController.ShowDialogAndWriteLog(dataContext.DialogService, message.Value);
                return;
            }

            // Only the first item of a multi-selection is renamed.
            var selectedItem = Targets.FileDataList.FirstOrDefault();
            if (selectedItem == null)
            {
                return;
            }
            DialogParameters dlgParams = new DialogParameters();
            dlgParams.Add("ChangeNameSourceObjectId", selectedItem.ObjectId);
            dlgParams.Add("ChangeNameSourceObjectName", selectedItem.Text.Value);

            folderModel.DialogService.ShowDialog("ChangeNameConfirmDialogView", dlgParams, ret => {
                
            });
        }

        /// <summary>
        /// Pastes either files copied or cut in the operating system, uploading them, or items
        /// copied or cut inside the app, passing them to PasteModel. Copy and cut inside the app
        /// clear the clipboard, so a file drop list on the clipboard means it came from outside.
        /// </summary>
        public void PasteAction()
        {
            // クリップボードにファイルがある場合 OSからの操作
            if (Clipboard.ContainsFileDropList())
            {
                IDataObject data = Clipboard.GetDataObject();
                // The preferred drop effect tells an operating-system cut, which is Move, from a
                // copy. That decides both whether the clipboard is cleared and whether the sources
                // are deleted after upload.
                DragDropEffects dragDropEffects = OperationCheckModel.GetPreferredDropEffect(data);
                System.Collections.Specialized.StringCollection paths = Clipboard.GetFileDropList();
                List<string> pasteList = new List<string>();
                foreach (string path in paths)
                {
                    pasteList.Add(path);
                    System.Console.WriteLine(path);
                }

                // Narrows Targets to the first selected item, which becomes the upload destination
                // used by UploadAction.
                SetTarget(this.Targets.FileDataList.FirstOrDefault());

                // After a cut, the clipboard is cleared before the upload starts, so the same
                // files cannot be pasted again while they are being moved.
                if (dragDropEffects == DragDropEffects.Move)
                {
                    //クリップボードをクリアする
                    ClearPasteData();
                }
                // Passing Move as isDelete makes UploadCompleteNotify delete the local originals
                // after an upload with no errors, which completes the cut.
                UploadAction(pasteList, dragDropEffects == DragDropEffects.Move);
            }
            else // アプリ内キャッシュからの操作
            {
                // The operation type is read before ClearPasteData resets it to None.
                OperationType operationType = folderModel.PasteModel.OperationType;
                // PasteModel.SourceObjects is static and ClearPasteData clears that very list, so
                // a copy is taken first. Without it a cut would paste nothing.
                List<IObjectItemModel> sourceObjects = new List<IObjectItemModel>(PasteModel.SourceObjects);
                // Cut data is consumed by one paste. Copy data stays, so it can be pasted again.
                if (operationType == OperationType.Cut)
                {
                    ClearPasteData();
                }
                // ペーストモデル処理自体は非同期で予約済み
                folderModel.PasteModel.Paste(Targets.FileDataList.FirstOrDefault(), sourceObjects, operationType);
            }
        }
        /// <summary>
        /// Handles an in-app move of the given items into the first target. It drops any pending
        /// copy or cut so that a later paste does not repeat old data.
        /// </summary>
        public void MoveAction(List<IObjectItemModel> moveTargets)
        {
            ClearPasteData();
            folderModel.PasteModel.Paste(Targets.FileDataList.First(), moveTargets, OperationType.Cut);
        }
        /// <summary>
        /// Resets every piece of paste state: the system clipboard, the static source list and the
        /// operation type.
        /// </summary>
        private void ClearPasteData()
        {
            Clipboard.Clear();
            // The list is cleared in place, so any other reference to the same list instance
            // becomes empty too.
            PasteModel.SourceObjects.Clear();
            folderModel.PasteModel.OperationType = OperationType.None;
        }
        /// <summary>
        /// Checks whether sync settings may be changed, then opens the sync folder dialog on its
        /// delete page for the first target. It does nothing when there are no targets.
        /// </summary>
        public void SyncFolderDeleteAction()
        {
            IObjectItemModel targetObject = Targets.FileDataList.FirstOrDefault();
            if (targetObject == null)
            {
                return;
            }
            var dataContext = Application.Current.MainWindow.DataContext as MainWindowViewModel;
            MessageDialogController dialogController = new MessageDialogController(dataContext.InjectionModel);
            //リソース確認
            var message = ExclusiveFuncController.Instance.CanExecute(ExecutingServiceState.NowContractorSyncSetting);
            if (message != null)
            {
                _ = dialogController.ShowDialogAndWriteLog(dataContext.DialogService, message.Value);
                return;
            }

            // The reload parameter refers to the target's parent folder and asks for the sync
            // owner member folder to be reloaded as well.
            ReloadParam reloadParam = new ReloadParam(folderModel, targetObject.Parent.ObjectId, targetObject.Parent.ObjectId)
            {
                reloadSyncOwnerMemberFolder = true
            };

            var dlgParms = new DialogParameters
            {
                { "Page", Const.SyncFolderMenu.Delete },
                { "ObjectId", targetObject.ObjectId }
            };

            folderModel.DialogService.ShowDialog("SyncFolderDialogView", dlgParms, ret =>
            {

            });
        }
        /// <summary>
        /// Opens the sync folder dialog on its create page once sync settings may be changed. When
        /// the dialog reports ReloadFlg true, the folder list is reloaded.
        /// </summary>
        public void SyncFolderNewCreateAction()
        {
            var dataContext = Application.Current.MainWindow.DataContext as MainWindowViewModel;
            MessageDialogController dialogController = new MessageDialogController(dataContext.InjectionModel);
            //リソース確認
            var message = ExclusiveFuncController.Instance.CanExecute(ExecutingServiceState.NowContractorSyncSetting);
            if (message != null)
            {
                _ = dialogController.ShowDialogAndWriteLog(dataContext.DialogService, message.Value);
                return;
            }

            var reloadParam = new ReloadParam(folderModel)
            {
                reloadSyncOwnerMemberFolder = true
            };

            var dlgParms = new DialogParameters
            {
                { "Page", Const.SyncFolderMenu.NewCreate }
            };

            // The reload is published from the dialog callback, so the list refreshes only when
            // the dialog says something was created.
            folderModel.DialogService.ShowDialog("SyncFolderDialogView", dlgParms, ret =>
            {
                // リロードフラグがONならリロードを実施
                if (ret.Parameters.GetValue<bool>("ReloadFlg"))
                {
                    eventAggregator.GetEvent<OnClickFolderListHeaderReloadButtonEvent>().Publish(reloadParam);
                }
            });
        }
        /// <summary>
        /// Checks whether sync settings may be changed, then opens the sync folder dialog on its
        /// settings page for the first target's id. It returns first when there are no targets.
        /// </summary>
        public void SyncFolderSettingChangeAction()
        {
            IObjectItemModel targetObject = Targets.FileDataList.FirstOrDefault();
            if (targetObject == null)
            {
                return;
            }

            var dataContext = Application.Current.MainWindow.DataContext as MainWindowViewModel;
            MessageDialogController dialogController = new MessageDialogController(dataContext.InjectionModel);
            //リソース確認
            var message = ExclusiveFuncController.Instance.CanExecute(ExecutingServiceState.NowContractorSyncSetting);
            if (message != null)
            {
                _ = dialogController.ShowDialogAndWriteLog(dataContext.DialogService, message.Value);
                return;
            }

            var dlgParms = new DialogParameters
            {
                { "Page", Const.SyncFolderMenu.SettingChange },
                { "ObjectId", targetObject.ObjectId }
            };

            folderModel.DialogService.ShowDialog("SyncFolderDialogView", dlgParms, ret =>
            {

            });

        }
        /// <summary>
        /// Checks whether sync settings may be changed, then opens the sync folder dialog on its
        /// detail page for the first target's id. It returns first when there are no targets.
        /// </summary>
        public void SyncFolderShowDetailAction()
        {
            IObjectItemModel targetObject = Targets.FileDataList.FirstOrDefault();
            if (targetObject == null)
            {
                return;
            }

            var dataContext = Application.Current.MainWindow.DataContext as MainWindowViewModel;
            MessageDialogController dialogController = new MessageDialogController(dataContext.InjectionModel);
            //リソース確認
            var message = ExclusiveFuncController.Instance.CanExecute(ExecutingServiceState.NowContractorSyncSetting);
            if (message != null)
            {
                _ = dialogController.ShowDialogAndWriteLog(dataContext.DialogService, message.Value);
                return;
            }

            var dlgParms = new DialogParameters
            {
                { "Page", Const.SyncFolderMenu.ShowDetail },
                { "ObjectId", targetObject.ObjectId }
            };

            folderModel.DialogService.ShowDialog("SyncFolderDialogView", dlgParms, ret =>
            {

            });
        }

        /// <summary>
        /// Marks the current targets for copying. A snapshot list goes into the static PasteModel
        /// source list and the operation type becomes Copy.
        /// </summary>
        public void CopyAction()
        {
            ObservableCollection<IObjectItemModel> FileDataList = Targets.FileDataList;
            if (FileDataList == null)
            {
                return;
            }
            List<IObjectItemModel> SourceObjects = new List<IObjectItemModel>();
            // Snapshotting decouples the paste source from later changes to the selection
            // collection.
            SourceObjects.AddRange(FileDataList);
            PasteModel.SourceObjects = SourceObjects;
            folderModel.PasteModel.OperationType = OperationType.Copy;
            // Clearing the system clipboard removes any file drop list, so the next PasteAction
            // takes the in-app branch and pastes these items.
            Clipboard.Clear();
        }
        /// <summary>
        /// Same as CopyAction except for the Cut operation type, which makes the next in-app paste
        /// consume the data.
        /// </summary>
        public void CutAction()
        {
            ObservableCollection<IObjectItemModel> FileDataList = Targets.FileDataList;
            if (FileDataList == null)
            {
                return;
            }
            List<IObjectItemModel> SourceObjects = new List<IObjectItemModel>();
            SourceObjects.AddRange(FileDataList);
            PasteModel.SourceObjects = SourceObjects;
            // Cut tells PasteAction to clear the paste data before pasting, so a second paste does
            // nothing.
            folderModel.PasteModel.OperationType = OperationType.Cut;
            Clipboard.Clear();
        }

        /// <summary>
        /// Checks whether folder creation may run, then opens the create-folder dialog with the
        /// first target's id as the parent.
        /// </summary>
        public void CreateFolderAction()
        {
            var dataContext = Application.Current.MainWindow.DataContext as MainWindowViewModel;
            MessageDialogController dialogController = new MessageDialogController(dataContext.InjectionModel);
            //リソース確認
            var message = ExclusiveFuncController.Instance.CanExecute(ExecutingServiceState.NowCreatingFolder);
            if (message != null)
            {
                _ = dialogController.ShowDialogAndWriteLog(dataContext.DialogService, message.Value);
                return;
            }

            DialogParameters dlgParams = new DialogParameters();
            // Targets must contain at least one item here; FirstOrDefault on an empty list gives
            // null, and reading ObjectId from it throws.
            dlgParams.Add("CreateFolderSourceObjectId", Targets.FileDataList.FirstOrDefault().ObjectId);

            folderModel.DialogService.ShowDialog("CreateFolderConfirmDialogView", dlgParams, ret => {
                
            });
        }

        /// <summary>
        /// ダウンロードボタンのアクション
        /// </summary>
        public void DownloadAction()
        {
            String targetDirPath = string.Empty;
            // The guard reads folderModel's own selection count, while the items downloaded come
            // from Targets.
            if (folderModel.FolderListSelectedItems.Count <= 0)
            {
                return;
            }
            var dataContext = Application.Current.MainWindow.DataContext as MainWindowViewModel;
            MessageDialogController dialogController = new MessageDialogController(dataContext.InjectionModel);
            //リソース確認
            var message = ExclusiveFuncController.Instance.CanExecute(ExecutingServiceState.NowDownloading);
            if (message != null)
            {
                _ = dialogController.ShowDialogAndWriteLog(dataContext.DialogService, message.Value);
                return;
            }
            //ダウンロード先フォルダのチョイス
            using (var dialog = new CommonOpenFileDialog("フォルダーの選択") { IsFolderPicker = true })
            {
                // The active window becomes the folder picker's owner so the picker stays in front
                // of it. If the user cancels the picker, the download is abandoned.
                var owner = System.Windows.Application.Current.Windows.OfType<Window>().SingleOrDefault(x => x.IsActive);
                if (dialog.ShowDialog(owner) == CommonFileDialogResult.Ok)
                {
                    targetDirPath = Path.GetFullPath(dialog.FileName);
                }
                else
                {
                    return;
                }
            }
            // Builds an overwrite warning that the user can turn off per account.
            CheckBoxMessageDialogHelper conform = new CheckBoxMessageDialogHelper(DontShowNextTime.Download, MessagesForUsers.W_PROJ0800_110001__ダウンロード__上書き確認, folderModel.InjectionModel.AccountId);
            // The warning is skipped when the user chose not to see it again; otherwise only a Yes
            // answer continues.
            if (!conform.DontShowNextTime)
            {
                ButtonResult result = ButtonResult.None;
                // The result is captured in the callback and checked right after the call. This
                // relies on the callback having run by the time ShowDialog returns.
                conform.ShowDialog(folderModel.DialogService, ret => {
                    result = ret.Result;

                });
                // Any answer other than Yes, including closing the dialog, cancels the download.
                if (result != ButtonResult.Yes)
                {
                    return;
                }

            }

            ObservableCollection<IObjectItemModel> targets = Targets.FileDataList;
            // Every target becomes one DownloadItem into the chosen folder. The online flag comes
            // from the first target alone and applies to the whole batch. The empty Generation
            // selects no particular generation.
            var   downloadInfo = new DownloadParams
            {
                IsOnline = targets.First().StrageType == StrageType.Online,
                IsAdmin = dataContext.InjectionModel.IsAdmin,
                Generation = string.Empty,
                DownloadItems = targets.Select((IObjectItemModel item) => new DownloadItem(item, targetDirPath)).ToArray()
            };

            DoDownload(dataContext, downloadInfo);
        }
        /// <summary>
        /// Starts a download as an exclusive task on the heavy-task scheduler. On success it opens
        /// a non-modal progress dialog; if the task is refused, it shows the refusal message.
        /// </summary>
        private void DoDownload(MainWindowViewModel dataContext, DownloadParams downloadInfo)
        {
            //非同期機能実行イニシャライズ
            var scheduler = ParallelActionDispatcherSingleton.GetInst(DispatchType.ForHeavyWeightTask);

            // The controller is created outside the task so the same instance can also go to the
            // progress dialog.
            DownloadController downloader = new DownloadController(scheduler, dataContext.InjectionModel, folderModel.ConnectSetting);
            //非同期で実行開始
            ExclusiveTask taskInfo = ExclusiveFuncController.Instance.TryExecute(ExecutingServiceState.NowDownloading,
                scheduler.CancelTokenSource.Token,
                (CancellationToken ct) =>
            {
                //非同期機能の開始を委任
                downloader.BeginDownload(downloadInfo, ct);
            });

            //キャンセルボタンで非同期機能の終了指示ができるように今実行しているタスク情報を渡す
            var message = taskInfo.GetMessage();
            if (message != null)
            {
                var dialogController = new MessageDialogController(dataContext.InjectionModel);
                _ = dialogController.ShowDialogAndWriteLog(dataContext.DialogService, message.Value);
            }
            else
            {
                var dlgParms = new DialogParameters
                {
                    { "DownloadingTask", taskInfo },
                    { "Downloader", downloader }
                };

                // Show rather than ShowDialog keeps the progress dialog non-modal, so the rest of
                // the UI stays usable while the download runs.
                folderModel.DialogService.Show("DownloadProgressDialogView", dlgParms, ret =>
                {

                });
            }
        }

        /// <summary>
        /// Checks whether a download may run, then lets the user choose a generation of the first
        /// target. The download starts with the parameters the dialog returns only when the user
        /// answers Yes.
        /// </summary>
        public void GenerationDownloadAction()
        {
            var dataContext = Application.Current.MainWindow.DataContext as MainWindowViewModel;
            MessageDialogController dialogController = new MessageDialogController(dataContext.InjectionModel);
            //リソース確認
            var message = ExclusiveFuncController.Instance.CanExecute(ExecutingServiceState.NowDownloading);
            if (message != null)
            {
                _ = dialogController.ShowDialogAndWriteLog(dataContext.DialogService, message.Value);
                return;
            }

            DialogParameters dlgParams = new DialogParameters();
            var selectedItem = Targets.FileDataList.FirstOrDefault();
            if (selectedItem == null) return;

            DownloadParams downloadInfo = null;
            
            // The DownloadItem gets an empty target folder here; the parameters the selector
            // returns are the ones used for the download.
            dlgParams.Add("DownloadItem", new DownloadItem(selectedItem, ""));
            dlgParams.Add("DownloadSourcePath", selectedItem.ObjectPath);
            dlgParams.Add("DownloadSourceIsOnline", selectedItem.StrageType == StrageType.Online);
            // The callback fills downloadInfo only for a Yes answer. Any other result leaves it
            // null, and no download starts.
            folderModel.DialogService.ShowDialog("DownloadGenerationSelectorDialogView", dlgParams, ret => { 
                if(ret.Result == ButtonResult.Yes)
                {
                    downloadInfo = ret.Parameters.GetValue<DownloadParams>("DownloadParams");
                }
                else
                {
                    downloadInfo = null;
                }
            });

            // This check relies on the dialog callback having run by the time ShowDialog returns.
            if (downloadInfo != null)
            {
                DoDownload(dataContext, downloadInfo);
            }
        }

        /// <summary>
        /// Opening a file from the list goes through the same preview path and limit as the preview
        /// command.
        /// </summary>
        public void HandleOpenFileEvent()
        {
            ShowPreviewAction();
        }

        /// <summary>
        /// Replaces Targets with a new FileListModel built from the given items and its counts. For
        /// example, two folders and one file give ResultAllCount 3, FolderCount 2 and FileCount 1;
        /// items of any other object type appear only in the total.
        /// </summary>
        public void SetTarget(List<IObjectItemModel> pTargetList)
        {
            // Targets is cleared first, so a null list leaves Targets null rather than the
            // previous selection.
            Targets = null;
            if (pTargetList == null) return;

            ObservableCollection<IObjectItemModel> fileDatas = new ObservableCollection<IObjectItemModel>(pTargetList);
            // The counts are computed once here and do not follow later changes to FileDataList.
            FileListModel targetFileList = new FileListModel
            {
                ResultAllCount = fileDatas.Count,
                FolderCount = fileDatas.Where(x => x.ObjectType == EnumObjectType.Folder).Count(),
                FileCount = fileDatas.Where(x => x.ObjectType == EnumObjectType.File).Count(),
                FileDataList = fileDatas
            };
            Targets = targetFileList;
        }

        /// <summary>
        /// Wraps a single item in a list and builds Targets through the list overload. A null item
        /// leaves Targets null.
        /// </summary>
        public void SetTarget(IObjectItemModel pTarget)
        {
            Targets = null;
            if (pTarget == null) return;
            List<IObjectItemModel> sourceList = new List<IObjectItemModel>()
            {
                pTarget
            };
            SetTarget(sourceList);
        }

        #region IDisposable Support
        /// <summary>
        /// Set after the first Dispose call so that later calls do nothing.
        /// </summary>
        private bool disposedValue = false; // 重複する呼び出しを検出するには

        /// <summary>
        /// Only the managed CompositeDisposable is released, and only when called with disposing
        /// true.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    disposables.Dispose();
                }


                disposedValue = true;
            }
        }

        // このコードは、破棄可能なパターンを正しく実装できるように追加されました。
        public void Dispose()
        {
            // Finalization is suppressed because everything has already been released by
            // Dispose(true).
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
