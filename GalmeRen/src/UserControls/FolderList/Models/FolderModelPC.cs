/*
 * Builds the PC edition's online storage folder tree and decides which folders it leaves out.
 * GetOnlineRootFolderItemListActionAsync either reuses the cached online root on reload, or
 * removes all online entries from the shared ObjectIdTreeItems map and OnlineTreeItems and creates
 * a fresh root. It then fetches the top-level folders, filters each one through IsExcludeFolder
 * and attaches the rest under the root. IsExcludeFolder always drops the sync folder, so the
 * loader builds it up front and inserts it right after the MyFolder entry. The security tree is
 * hidden, and its loader does nothing.
 */
using GalmeRen.Controllers.MessageDialog;
using GalmeRen.Core;
using GalmeRen.Core.Attributes;
using GalmeRen.Core.Commanders;
using GalmeRen.Core.Const;
using GalmeRen.Core.Utils;
using GalmeRen.UserControls.FolderList.InterFace;
using GalmeRen.UserControls.FolderList.Models;
using GalmeRen.UserControls.FolderList.Views;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GalmeRen.API.Models.FileSystemObject;
using GalmeRen.UserControls.FolderList.ViewModels;
using System.Linq.Expressions;
using Prism.Services.Dialogs;
using System.Windows.Media.Animation;
using System.Threading.Tasks;



namespace GalmeRen.UserControls.FolderList.Models
{
    /// <summary>
    /// PC版の操作に限定したクラス
    /// </summary>
    class FolderModelPC : FolderModelPRO, IFolderModelAppMode
    {
        /// <summary>
        /// Search is enabled whatever item is passed, including null.
        /// </summary>
        override public bool IsSearchEnabled(IObjectItemModel vm = null)
        {
            return true;
        }
        /// <summary>
        /// Kept false to match the security loader below, which builds no tree.
        /// </summary>
        public override bool IsVisibleSecurityTree { get; set; } = false;
        public override int TreeRowSpan { get; set; } = 3;

        public FolderModelPC(FolderModel pfolderModel) : base(pfolderModel)
        {

        }

        /// <summary>
        /// オンラインストレージのフォルダツリーの生成
        /// </summary>
        public override async Task<bool> GetOnlineRootFolderItemListActionAsync(bool isReload = false)
        {
            // Declared outside the try so that the finally block can clear the root's loading flag
            // on every exit.
            FolderTreeItemViewModel root = null;
            try
            {
                // On a reload with a cached root, the existing node and the other map entries are
                // kept. In every other case all online entries are rebuilt from scratch.
                if (isReload && FolderModel.ObjectIdTreeItems.ContainsKey("OnlineRootFolderID"))
                {
                    root = FolderModel.ObjectIdTreeItems["OnlineRootFolderID"];
                } 
                else
                {
                    //一度すべてクリア
                    FolderModel.ObjectIdTreeItems = FolderModel.ObjectIdTreeItems.Where(v => v.Value.StrageType != StrageType.Online).ToDictionary(x => x.Key, y => y.Value);
                    // Removes the old root from the bound collection before the new one is added
                    // below, so only one online root is ever listed.
                    folderModel.OnlineTreeItems.Clear();

                    //オンラインストレージのルートじゃないと作成時にツリーが漏れるので作成し直し。
                    root = new FolderTreeItemViewModel(folderModel.InjectionModel, "", "", "", "OnlineRootFolderID", "OnlineRootFolderID", folderModel.InjectionModel.AccountId, "", CommonAttribute.GetStringValue(FolderType.RootFolder), CommonAttribute.GetStringValue(FolderType.RootFolder), EnumObjectType.Folder, VirtualFolderType.OnlineRootFolder, StrageType.Online, "", "", "", false, false, false, false, false, false, "", "", false, null, null, false);
                    // The root is added to the bound collection before its children are fetched,
                    // so it is visible while InAcquisition is true.
                    folderModel.OnlineTreeItems.Add(root);
                }
                //バインディングの関係で注意
                root.InAcquisition = true;


                // The fetch uses an empty folder id rather than the root's key. Its FolderObjects
                // become the root's direct children.
                FetchObjectInfoResponseModelNew response = await folderModel.GetTreeObjectInfo("", StrageType.Online, null, true);

                // The root stays in the tree unexpanded, and the finally block clears its loading
                // flag.
                if (response == null)
                {
                    MessageDialogController controller = new MessageDialogController(folderModel.InjectionModel);
                    controller.ShowDialogAndWriteLog(folderModel.DialogService, MessagesForUsers.E_PROC0020_100001__フォルダツリー取得__フォルダ取得結果なし);
                    return false;
                }

                // Stays null when the response holds no sync folder; in that case nothing is added
                // next to MyFolder.
                FolderTreeItemViewModel autoBackupFolder = null;

                //自動同期フォルダだけは先に作成する。
                foreach (var item in response.FolderObjects)
                {
                    // If several sync folders come back, the last one in the response is the one
                    // kept.
                    if (item.FolderType == CommonAttribute.GetStringValue(FolderType.SyncFolder))
                    {
                        // Built with root as its parent but not attached here. Attaching happens
                        // only in the main loop.
                        autoBackupFolder = new FolderTreeItemViewModel(
                            folderModel.InjectionModel,
                            item.FolderName,
                            item.FolderPath,
                            item.SaveTimeStr,
                            item.FolderId,
                            item.FolderIdPath,
                            item.AccountId,
                            item.LoginId,
                            item.FolderType,
                            item.ParentFolderType,
                            EnumObjectType.Folder,
                            VirtualFolderType.Other,
                            StrageType.Online,
                            item.StorageFolder.ToString(),
                            item.StorageSubFolder.ToString(),
                            item.ThumbUrl,
                            item.ShareStatus != 0,
                            false,
                            item.IsEnableAutoDelete,
                            item.IsViewOnly,
                            false,
                            item.IsSyncFolderCreator,
                            item.AutoDeleteDate,
                            item.AutoDeleteState,
                            item.CanDownload,
                            root,
                            null,
                            false);
                    }
                }

                // Folders are attached in response order, one after another, each awaiting its own
                // exclusion check.
                foreach (FetchFolderObjectInfoInnerModel item in response.FolderObjects)
                {

                    // The exclusion check can issue a further child fetch for Unknown-type
                    // folders, so each of those costs one extra request.
                    if (await IsExcludeFolder(item, StrageType.Online))
                    {
                        continue;
                    }

                    FolderTreeItemViewModel addFolder = new FolderTreeItemViewModel(
                        folderModel.InjectionModel,
                        item.FolderName,
                        item.FolderPath,
                        item.SaveTimeStr,
                        item.FolderId,
                        item.FolderIdPath,
                        item.AccountId,
                        item.LoginId,
                        item.FolderType,
                        item.ParentFolderType,
                        EnumObjectType.Folder,
                        VirtualFolderType.Other,
                        StrageType.Online,
                        item.StorageFolder.ToString(),
                        item.StorageSubFolder.ToString(),
                        item.ThumbUrl,
                        item.ShareStatus != 0,
                        false,
                        item.IsEnableAutoDelete,
                        item.IsViewOnly,
                        false,
                        item.IsSyncFolderCreator,
                        item.AutoDeleteDate,
                        item.AutoDeleteState,
                        item.CanDownload,
                        root,
                        null,
                        false);
                    folderModel.AddViewModel(root, addFolder, false);

                    // This is the sync folder's only way into the tree. It lands directly after
                    // MyFolder, and it is never added if no MyFolder item comes back.
                    if (item.FolderType == CommonAttribute.GetStringValue(FolderType.MyFolder) && autoBackupFolder != null)
                    {
                        folderModel.AddViewModel(root, autoBackupFolder, false);
                    }
                }

                //バインディングの関係で注意

                root.InAcquisition = false;
                // The root is expanded only on success; both the null and the exception paths
                // leave it collapsed.
                root.IsExpanded.Value = true;
                return true;
            }
            catch (Exception)
            {
                // Any exception is reported with the same message as an empty response, so the
                // caller sees false in both cases.
                MessageDialogController controller = new MessageDialogController(folderModel.InjectionModel);
                controller.ShowDialogAndWriteLog(folderModel.DialogService, MessagesForUsers.E_PROC0020_100001__フォルダツリー取得__フォルダ取得結果なし);
                return false;
            }
            finally
            {
                //バインディングの関係で注意
                if (root != null)
                {
                    // Runs on every return, including the early false, so the loading indicator
                    // never stays on.
                    root.InAcquisition = false;
                }
            }
        }

        public override async Task<bool> GetSecurityRootFolderItemListActionAsync(bool isReload = false)
        {
            // The delay only makes the method await something. It always returns true without
            // building any security tree.
            await Task.Delay(1);
            return true;
        }

        /// <summary>
        /// フォルダツリーから除外するフォルダかどうかを判定する。
        /// </summary>
        public override async Task<bool> IsExcludeFolder(FetchFolderObjectInfoInnerModel target, StrageType strageType)
        {
         

            // Device folders never appear in the PC tree.
            if (target.FolderType == CommonAttribute.GetStringValue(FolderType.DeviceFolder))
            { 
                return true;
            }

            // Excluded here so the main loop skips it; the loader re-adds it after MyFolder.
            if (target.FolderType == CommonAttribute.GetStringValue(FolderType.SyncFolder))
            {
                return true;
            }

            if (target.FolderType == CommonAttribute.GetStringValue(FolderType.Unknown))
            {


                // Always queries online storage, whatever the strageType argument is. For example,
                // zero children returned means the folder is dropped, while two children means the
                // check falls through to the plan test.
                var childResponse =  await folderModel.GetTreeObjectInfo(target.FolderId, StrageType.Online, null, true);

                if (childResponse == null)
                {
                    // With no fresh child list, the decision rests on the children already loaded
                    // under the cached node for this id.
                    return FolderModel.ObjectIdTreeItems[target.FolderId].Children.Count <= 0;
                }
                if (childResponse.FolderObjects.Count <= 0)
                {
                    return true;
                }

            }
            
            // When Plan equals "0", an Unknown-type folder that passed the emptiness check is
            // still dropped. For that plan such folders never show, although the child fetch above
            // still runs first.
            if (folderModel.InjectionModel.Plan == "0")
            {
                if (target.FolderType == CommonAttribute.GetStringValue(FolderType.Unknown) )

                {
                    return true;
                }
            }
            
            // Any folder not caught above stays in the tree.
            return false;
        }
    }
}
