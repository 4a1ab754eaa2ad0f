/*
 * Builds the online and security folder trees for one mode of the folder list, and decides where
 * search is allowed. Each load method either reuses root nodes found in the static
 * FolderModel.ObjectIdTreeItems dictionary on reload, or drops that storage type's entries and
 * creates fresh roots. It then fetches folder objects through the wrapped FolderModel and attaches
 * child nodes with AddViewModel. IsExcludeFolder filters the online results and may ask the same
 * FolderModel for the children of group folders. On failure either load shows an error dialog,
 * writes a log and returns false, and a finally block clears the root's loading flag.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using GalmeRen.API.Models.FileSystemObject;
using GalmeRen.Controllers.MessageDialog;
using GalmeRen.Core.Attributes;
using GalmeRen.Core.Commanders;
using GalmeRen.Core.Const;
using GalmeRen.UserControls.FolderList.InterFace;
using GalmeRen.UserControls.FolderList.ViewModels;

namespace GalmeRen.UserControls.FolderList.Models
{
    /// <summary>
    /// Mode-specific behavior used through IFolderModelAppMode; its members are virtual so that
    /// derived modes such as FolderModelVPN can override them.
    /// </summary>
    internal class FolderModelPRO : IFolderModelAppMode
    {
        /// <summary>
        /// The owning folder model, which supplies the account, dialog service, tree collections
        /// and folder fetch; the constructor sets it and each method here reads it.
        /// </summary>
        protected FolderModel folderModel { get; set; }

        /// <summary>
        /// 検索機能可否
        /// </summary>
        /// <param name="vm"></param>
        /// <returns></returns>
        public virtual bool IsSearchEnabled(IObjectItemModel vm = null)
        {
            // With no item, search is off.
            if (vm == null)
                return false;
            // Backup roots never allow search, shared cloud and shared folders allow it only when
            // the item's account is the logged-in account, and every other type allows it.
            switch (vm.VirtualFolderType)
            {
                case VirtualFolderType.AutoBackupRootFolder:
                case VirtualFolderType.ManualBackupUserRootFolder:
                case VirtualFolderType.ManualBackupRootFolder:
                    return false;
                case VirtualFolderType.SHARE_CLOUD:
                case VirtualFolderType.SHARE_FOLDER:
                    return (vm.AccountId == folderModel.InjectionModel.AccountId);
                case VirtualFolderType.SHARE_BY_ME:
                    // A shared-by-me item with no account ID is treated as the user's own and
                    // allows search; otherwise the account must match.
                    if (vm.AccountId == null)
                        return true;
                    return (vm.AccountId == folderModel.InjectionModel.AccountId);
                default:
                    return true;
            }
        }

        /// <summary>
        /// セキュリティツリーの可視性
        /// </summary>
        public virtual bool IsVisibleSecurityTree { get; set; } = true;
        /// <summary>
        /// オンラインツリーのスパン
        /// </summary>
        public virtual int TreeRowSpan { get; set; } = 1;
        /// <summary>
        /// バッジの表示・非表示
        /// </summary>
        public virtual bool IsVisibleBadge { get; set; } = true;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="pfolderModel"></param>
        public FolderModelPRO(FolderModel pfolderModel)
        {
            folderModel = pfolderModel;
        }

        /// <summary>
        /// Loads the online tree and returns true on success, or false after showing an error.
        /// </summary>
        public virtual async Task<bool> GetOnlineRootFolderItemListActionAsync(bool isReload = false)
        {
            FolderTreeItemViewModel root = null;
            try
            {
                // Reuse needs both the reload flag and an entry under the online root key; if
                // either is missing, a full rebuild runs instead.
                if (isReload && FolderModel.ObjectIdTreeItems.ContainsKey("OnlineRootFolderID"))
                {
                    // 再読込時はルートフォルダを再利用する
                    root = FolderModel.ObjectIdTreeItems["OnlineRootFolderID"];
                }
                else
                {
                    // Replaces the shared dictionary with a copy that holds only non-online
                    // entries, so stale online nodes from an earlier load go away while security
                    // entries stay.
                    FolderModel.ObjectIdTreeItems = FolderModel.ObjectIdTreeItems.Where(v => v.Value.StrageType != StrageType.Online).ToDictionary(x => x.Key, y => y.Value);
                    // The fresh root becomes the only top-level item of the online tree.
                    folderModel.OnlineTreeItems.Clear();

                    // 通常クラウドのroot
                    root = new FolderTreeItemViewModel(folderModel.InjectionModel, "", "", "", "OnlineRootFolderID", "OnlineRootFolderID", folderModel.InjectionModel.AccountId,
                        "", CommonAttribute.GetStringValue(FolderType.RootFolder), CommonAttribute.GetStringValue(FolderType.RootFolder), EnumObjectType.Folder,
                        VirtualFolderType.OnlineRootFolder, StrageType.Online, "", "", "", false, false, false, false, false, false, "", "", false);
                    folderModel.OnlineTreeItems.Add(root);
                }

                // 「読み込み中」表示
                root.InAcquisition = true;

                // Fetches online folder objects with an empty folder ID and cache allowed; a null
                // result is handled as an error below.
                var response = await folderModel.GetTreeObjectInfo("", StrageType.Online, useCache: true);

                // The dialog and log run here, and the finally block still clears the loading flag
                // set above.
                if (response == null)
                {
                    var controller = new MessageDialogController(folderModel.InjectionModel);
                    controller.ShowDialogAndWriteLog(folderModel.DialogService, MessagesForUsers.E_PROC0020_100001__フォルダツリー取得__フォルダ取得結果なし);
                    return false;
                }
                // Each folder object that is not excluded becomes a direct child of the root.
                foreach (FetchFolderObjectInfoInnerModel target in response.FolderObjects)
                {
                    // Exclusion may await a further child fetch for group folders, so this loop
                    // can issue one extra request per such folder.
                    if (await IsExcludeFolder(target, StrageType.Online))
                    {
                        continue;
                    }

                    // A ShareStatus of 0 maps to not shared and any other value to shared; the
                    // node is typed VirtualFolderType.Other and gets root as its parent.
                    FolderTreeItemViewModel addFolder = new FolderTreeItemViewModel(
                        folderModel.InjectionModel,
                        target.FolderName, target.FolderPath, target.SaveTimeStr, target.FolderId, target.FolderIdPath,
                        target.AccountId, target.LoginId, target.FolderType, target.ParentFolderType, EnumObjectType.Folder,
                        VirtualFolderType.Other, StrageType.Online, target.StorageFolder.ToString(), target.StorageSubFolder.ToString(), target.ThumbUrl,
                        target.ShareStatus == 0 ? false : true, false, target.IsEnableAutoDelete, target.IsViewOnly,
                        false, target.IsSyncFolderCreator, target.AutoDeleteDate, target.AutoDeleteState, target.CanDownload, root);
                    folderModel.AddViewModel(root, addFolder);
                }

                // 読み込み中解除
                root.InAcquisition = false;
                // The root is expanded only after all children are attached.
                root.IsExpanded.Value = true;
                return true;
            }
            catch (Exception ex)
            {
                // Any exception, whether from node construction or from the fetch, ends here and
                // reports the same message as an empty result.
                var controller = new MessageDialogController(folderModel.InjectionModel);
                controller.ShowDialogAndWriteLog(folderModel.DialogService, MessagesForUsers.E_PROC0020_100001__フォルダツリー取得__フォルダ取得結果なし);
                return false;
            }
            finally
            {
                // Runs after every return and every exception once root exists, so the loading
                // indicator does not stay on.
                if (root != null)
                    root.InAcquisition = false;
            }
        }
        /// <summary>
        /// Loads the security tree, which holds only an automatic backup node and a manual backup
        /// node under its root; other folder objects in the response are not added.
        /// </summary>
        public virtual async Task<bool> GetSecurityRootFolderItemListActionAsync(bool isReload = false)
        {
            FolderTreeItemViewModel root = null;
            FolderTreeItemViewModel manualBackupFolder = null;
            FolderTreeItemViewModel autoBackupFolder;

            try
            {
                // Reload reuses nodes only when both the security root key and the auto backup key
                // exist.
                if (isReload && FolderModel.ObjectIdTreeItems.ContainsKey("SecurityRootFolderID") &&
                    FolderModel.ObjectIdTreeItems.ContainsKey("VirtualAutoBackupFolderID"))
                {
                    // 再読込時はルートフォルダを再利用する
                    root = FolderModel.ObjectIdTreeItems["SecurityRootFolderID"];
                    autoBackupFolder = FolderModel.ObjectIdTreeItems["VirtualAutoBackupFolderID"];

                    // Admins look up the manual backup node by its fixed virtual key, while others
                    // take the first entry typed ManualBackupRootFolder; if neither is found, the
                    // indexer or First throws and the catch reports the error.
                    if (folderModel.InjectionModel.IsAdmin)
                        manualBackupFolder = FolderModel.ObjectIdTreeItems["VirtualManualBackupFolderID"];
                    else
                        manualBackupFolder = FolderModel.ObjectIdTreeItems.Where(x => x.Value.VirtualFolderType == VirtualFolderType.ManualBackupRootFolder).ToList().First().Value;
                }
                else
                {
                    // Keeps only non-security entries, so that stale security nodes are dropped
                    // while online entries remain.
                    FolderModel.ObjectIdTreeItems = FolderModel.ObjectIdTreeItems.Where(v => v.Value.StrageType != StrageType.Security).ToDictionary(x => x.Key, y => y.Value);
                    folderModel.SecurityTreeItems.Clear();
                    // セキュリティ階層のroot
                    root = new FolderTreeItemViewModel(folderModel.InjectionModel, "", "", "", "SecurityRootFolderID", "SecurityRootFolderID",
                        folderModel.InjectionModel.AccountId, "", CommonAttribute.GetStringValue(FolderType.RootFolder), CommonAttribute.GetStringValue(FolderType.RootFolder),
                        EnumObjectType.Folder, VirtualFolderType.SecurityRootFolder, StrageType.Security, "", "", "", false, false, false, false, false, false, "", "", false);
                    folderModel.SecurityTreeItems.Add(root);

                    // 自動バックアップ
                    autoBackupFolder = new FolderTreeItemViewModel(folderModel.InjectionModel, "自動バックアップ", "", "", "VirtualAutoBackupFolderID",
                        "VirtualAutoBackupFolderID", folderModel.InjectionModel.AccountId, "", CommonAttribute.GetStringValue(FolderType.AutoBackUpFolder), CommonAttribute.GetStringValue(FolderType.RootFolder),
                        EnumObjectType.Folder, VirtualFolderType.AutoBackupRootFolder, StrageType.Security, "", "", "", false, false, false, false, false, false, "", "", false, root);
                }
 

                // 「読み込み中」表示
                root.InAcquisition = true;

                // Fetches security folder objects with an empty folder ID and cache allowed; a
                // null result is reported as an error.
                var response = await folderModel.GetTreeObjectInfo("", StrageType.Security, useCache: true);

                if (response == null)
                {
                    var controller = new MessageDialogController(folderModel.InjectionModel);
                    controller.ShowDialogAndWriteLog(folderModel.DialogService, MessagesForUsers.E_PROC0020_100001__フォルダツリー取得__フォルダ取得結果なし);
                    return false;
                }
                // The root is marked fully loaded and expanded before the backup nodes are
                // attached.
                root.FolderNodeStatus = FolderNodeStatus.FullResult;
                // 読み込み中解除
                root.InAcquisition = false;
                root.IsExpanded.Value = true;
                foreach (FetchFolderObjectInfoInnerModel target in response.FolderObjects)
                {    
                   
                    // Only the first folder named 【手動バックアップ】 becomes the manual backup node. It
                    // gets a shorter display name and keeps the server's folder ID, and on reload
                    // it replaces the node taken from the dictionary.
                    if (target.FolderName == "【手動バックアップ】")
                    {
                        // 手動バックアップ
                        manualBackupFolder = new FolderTreeItemViewModel(folderModel.InjectionModel, "手動バックアップ", target.FolderPath, target.SaveTimeStr, target.FolderId,
                            target.FolderIdPath, target.AccountId, target.LoginId, target.FolderType, target.ParentFolderType, EnumObjectType.Folder, VirtualFolderType.ManualBackupRootFolder,
                            StrageType.Security, target.StorageFolder.ToString(), target.StorageSubFolder.ToString(), target.ThumbUrl,
                            target.ShareStatus == 0 ? false : true, false, target.IsEnableAutoDelete, target.IsViewOnly,
                            false, target.IsSyncFolderCreator, target.AutoDeleteDate, target.AutoDeleteState, target.CanDownload, root);           
                        break;
                    }

                   
                }

                // When the server has no such folder and no node was reused, a virtual manual
                // backup node with a fixed ID takes its place, so each successful load has one.
                if (manualBackupFolder == null)
                {
                    manualBackupFolder = new FolderTreeItemViewModel(folderModel.InjectionModel, "手動バックアップ", "", "", "VirtualManualBackupFolderID",
                        "VirtualManualBackupFolderID", folderModel.InjectionModel.AccountId, "", CommonAttribute.GetStringValue(FolderType.AutoBackUpFolder), CommonAttribute.GetStringValue(FolderType.RootFolder),
                        EnumObjectType.Folder, VirtualFolderType.ManualBackupRootFolder, StrageType.Security, "", "", "", false, false, false, false, false, false, "", "", false);
                }


                // Both backup nodes are marked fully loaded, re-parented to the current root and
                // added to it, with manual backup added first.
                if (manualBackupFolder != null)
                {
                    manualBackupFolder.FolderNodeStatus = FolderNodeStatus.FullResult;
                    manualBackupFolder.Parent = root;
                    folderModel.AddViewModel(root, manualBackupFolder);
                }
                if (autoBackupFolder != null)
                {
                    autoBackupFolder.FolderNodeStatus = FolderNodeStatus.FullResult;
                    autoBackupFolder.Parent = root;
                    folderModel.AddViewModel(root, autoBackupFolder);
                }
            
                return true;
            }
            catch (Exception e)
            {
                // Any exception, including a failed reload lookup, reports the same message as an
                // empty result.
                var controller = new MessageDialogController(folderModel.InjectionModel);
                controller.ShowDialogAndWriteLog(folderModel.DialogService, MessagesForUsers.E_PROC0020_100001__フォルダツリー取得__フォルダ取得結果なし);
                return false;
            }
            finally
            {
                // Runs after every return and every exception once root exists, so the loading
                // indicator does not stay on.
                if (root != null)
                    root.InAcquisition = false;
            }
        }

        /// <summary>
        /// フォルダを除外するかどうか判定する
        /// </summary>
        /// <param name="target"></param>
        /// <param name="strageType"></param>
        /// <returns></returns>
        public virtual async Task<bool> IsExcludeFolder(FetchFolderObjectInfoInnerModel target, StrageType strageType)
        {
            // Automatic backup folders are always left out of the online tree.
            if (strageType == StrageType.Online && target.FolderType == CommonAttribute.GetStringValue(FolderType.AutoBackUpFolder))
            {
                return true;
            }

            // Group folders are kept only when they have content: a child fetch returning 2
            // objects keeps the folder (false), and one returning 0 hides it (true).
            if (target.FolderType == CommonAttribute.GetStringValue(FolderType.GroupFolder) ||
                target.FolderType == CommonAttribute.GetStringValue(FolderType.GroupFolder))
            {
                // 共有フォルダ or 共有クラウドは、配下にファイルorフォルダがあれば表示
                var childResponse = await folderModel.GetTreeObjectInfo(target.FolderId, strageType, useCache: true);
                // On a fetch failure, the children already loaded decide. A folder ID that is not
                // registered yet has no loaded children and is left out.
                if (childResponse == null)
                {
                    // この階層は既に取得済みなのでエラーにせずスルーする
                    if (!FolderModel.ObjectIdTreeItems.TryGetValue(target.FolderId, out var loadedFolder))
                        return true;
                    return loadedFolder.Children.Count <= 0;
                }
                else if (childResponse.FolderObjects.Count <= 0)
                {
                    // 配下に何も無ければ表示しない
                    return true;
                }
            }
            // All other folders, and group folders that have content, are kept.
            return false;
        }
    }
}
