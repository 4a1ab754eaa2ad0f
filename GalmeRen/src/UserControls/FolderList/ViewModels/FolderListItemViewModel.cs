/*
 * A folder-list entry view model: all constructor arguments go straight to the ObjectItemModel
 * base, after which the entry starts unselected, stores its last-update text and loads its icon
 * for the list's current display mode.
 */
using System.Windows.Media.Imaging;
using GalmeRen.API.Models;
using GalmeRen.Core.Commanders;
using GalmeRen.Core.Const;

namespace GalmeRen.UserControls.FolderList.ViewModels {
    /// <summary>
    /// フォルダ一覧アイテムViewModel
    /// </summary>
    public class FolderListItemViewModel : Models.ObjectItemModel {

        #region コンストラクタ

        /// <summary>
        /// parent and iconBitmapImage are optional and default to null when omitted.
        /// </summary>
        public FolderListItemViewModel(CommonInjectionModel injectionModel, string folderText, string objectPath, long size, string lastUpdate, string saveTime, string objectId, string objectIdPath, string accountId, string loginId, string type, string parentType,EnumObjectType objectType, VirtualFolderType virtualType, StrageType strageType, string storageFolder, string storageSubFolder, string thumbUrl, bool isShare, bool isAttached, bool isAutoDelete, bool isViewOnly, bool isUpdate, bool isFolderListIconMode, bool IsSyncFolderCreator, string autoDeleteDate, string autoDeleteState, bool canDownload, FolderTreeItemViewModel parent = default, BitmapImage iconBitmapImage = default)
            : base(injectionModel, folderText, objectPath, size, lastUpdate, saveTime, objectId, objectIdPath, accountId, loginId, type, parentType, objectType, virtualType, strageType, storageFolder, storageSubFolder, thumbUrl, isShare, isAttached, isAutoDelete, isViewOnly, isUpdate, isFolderListIconMode, IsSyncFolderCreator, autoDeleteDate, autoDeleteState, canDownload, parent, iconBitmapImage) {
            // Every newly built list entry starts unselected, whatever the base constructor left
            // in IsSelected.
            this.IsSelected.Value = false;

            // Stores the caller's last-update text as given, unparsed.
            this.LastUpdate = lastUpdate;
            // Passes the given bitmap, possibly null, together with the icon-mode flag so the icon
            // matches the list's current display mode.
            this.SetIconImage(iconBitmapImage, isFolderListIconMode, true);
        }

        #endregion コンストラクタ
    }
}
