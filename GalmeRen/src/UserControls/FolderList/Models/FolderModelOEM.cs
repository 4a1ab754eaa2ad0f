/*
 * Decides which folders the OEM edition leaves out of the folder tree, and inherits the rest of
 * its tree handling from FolderModelPRO. IsExcludeFolder branches first on the storage type, then
 * on the storage-only plan flag read from OEMCompanySingleton; the same flag also sets whether the
 * badge is shown. For folder kinds that may be empty, it asks the shared FolderModel for the
 * folder's children and drops the folder when none come back. Other listed kinds are dropped
 * outright.
 */
using GalmeRen.Controllers.MessageDialog;
using GalmeRen.Core;
using GalmeRen.Core.Attributes;
using GalmeRen.Core.Const;
using GalmeRen.Core.Utils;
using GalmeRen.UserControls.FolderList.InterFace;
using GalmeRen.UserControls.FolderList.Views;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using GalmeRen.API.Models.FileSystemObject;
using GalmeRen.UserControls.FolderList.ViewModels;
using GalmeRen.Core.Commanders;
using System.Linq.Expressions;
using Prism.Services.Dialogs;
using System.Windows.Media.Animation;
using System.Threading.Tasks;





namespace GalmeRen.UserControls.FolderList.Models
{
    /// <summary>
    /// OEM版の操作に限定したクラス
    /// </summary>
    class FolderModelOEM: FolderModelPRO, IFolderModelAppMode
    {
        /// <summary>
        /// The initializer runs once per instance, so the badge reflects the plan flag as it stood
        /// when this model was constructed.
        /// </summary>
        public override bool IsVisibleBadge { get; set; } = !OEMCompanySingleton.Instance.IsStorageOnlyPlan;

        public FolderModelOEM( FolderModel pfolderModel ): base(pfolderModel)
        {

        }


        /// <summary>
        /// Returns true when the folder must be left out of the tree; false keeps it.
        /// </summary>
        public override async Task<bool> IsExcludeFolder(FetchFolderObjectInfoInnerModel target, StrageType strageType )
        {
            // Sync folders are removed from the online tree before any plan check, so this holds
            // for both plans. Other storage types skip this rule.
            if (strageType == StrageType.Online && target.FolderType == CommonAttribute.GetStringValue(FolderType.SyncFolder))
            {
                return true;
            }
            // On the storage-only plan, device, root and group folders stay in the tree only while
            // they have at least one child.
            if (OEMCompanySingleton.Instance.IsStorageOnlyPlan)
            {
                if (target.FolderType == CommonAttribute.GetStringValue(FolderType.DeviceFolder)
                || target.FolderType == CommonAttribute.GetStringValue(FolderType.RootFolder)
                || target.FolderType == CommonAttribute.GetStringValue(FolderType.GroupFolder))
                {
                    //ストレージのみ使用できる場合、空のフォルダーを除外する。
                    var childResponse =  await folderModel.GetTreeObjectInfo(target.FolderId, strageType, null, true);

                    // A failed fetch falls back to the already built tree node. A folder id that
                    // has never been added has no loaded children and is left out.
                    if (childResponse == null)
                    {
                        return !FolderModel.ObjectIdTreeItems.TryGetValue(target.FolderId, out var loadedFolder) || loadedFolder.Children.Count <= 0;
                    }
                    // A successful fetch with an empty FolderObjects list means the folder has no
                    // children, so it is dropped.
                    if (childResponse.FolderObjects.Count <= 0)
                    {
                        return true;
                    }
                }
                else
                {
                    //ゴミ箱 アクティビティを無条件に除外
                    if (target.FolderType == CommonAttribute.GetStringValue(FolderType.Unknown)
                        || target.FolderType == CommonAttribute.GetStringValue(FolderType.Unknown))
                    {
                        return true;
                    }
                }

            }
            else
            {
                // Outside the storage-only plan, only device folders are checked for emptiness.
                if (target.FolderType == CommonAttribute.GetStringValue(FolderType.DeviceFolder))
                {
                    var childResponse = await folderModel.GetTreeObjectInfo(target.FolderId, strageType, null, true);

                    if (childResponse == null)
                    {
                        // Same fallback as the storage-only branch: with no fresh child list, the
                        // decision rests on the children already loaded under the cached node.
                        return !FolderModel.ObjectIdTreeItems.TryGetValue(target.FolderId, out var loadedFolder) || loadedFolder.Children.Count <= 0;
                    }
                    if (childResponse.FolderObjects.Count <= 0)
                    {
                        return true;
                    }
                }
                else if (target.FolderType == CommonAttribute.GetStringValue(FolderType.Unknown))
                {
                    // Folders of the Unknown type are dropped without fetching children.
                    return true;
                }
            }
            // Every folder not caught above stays in the tree.
            return false;
        }

    }
}
