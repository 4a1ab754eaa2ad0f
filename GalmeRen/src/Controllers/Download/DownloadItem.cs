using System;
using System.IO;
using GalmeRen.API.Models.FileSystemObject;
using GalmeRen.Core.Commanders;
using GalmeRen.Core.Const;
using GalmeRen.Core.Extensions;
using GalmeRen.UserControls.FolderList.InterFace;

namespace GalmeRen.Controllers.Download
{
    /// <summary>
    /// ダウンロード対象アイテム
    /// </summary>
    public class DownloadItem
    {
        /// <summary>
        /// 名前
        /// </summary>
        public readonly string Name;

        /// <summary>
        /// オブジェクトID
        /// </summary>
        public readonly string ObjectId;

        /// <summary>
        /// オブジェクトタイプ
        /// </summary>
        public readonly EnumObjectType ObjectType;

        /// <summary>
        /// フォルダタイプ（HOME・共有フォルダー）
        /// </summary>
        public readonly FolderType FolderType;

        /// <summary>
        /// フォルダの管理ストレージ
        /// </summary>
        public readonly StorageSubFolderType StorageSubFolder;

        /// <summary>
        /// VIEW-ONLY
        /// </summary>
        public readonly bool IsViewOnly;

        /// <summary>
        /// ダウンロード制限
        /// </summary>
        public readonly bool CanDownload;

        /// <summary>
        /// 親フォルダのフルパス ダウンロードする一番上の親フォルダの下に追加していく
        /// </summary>
        public string ParentPath { get; set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="model">フォルダ一覧アイテムモデル</param>
        public DownloadItem(IObjectItemModel model, string parentPath) : this(
            model.StorageSubFolder, model.ObjectId, model.Text.Value, model.ObjectType, model.Type, model.IsViewOnly,
            model.CanDownload, parentPath)
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="folder">フォルダ情報</param>
        public DownloadItem(FetchFolderObjectInfoInnerModel folder, string parentPath) : this(
            IntToStorageSubFolder(folder.StorageSubFolder), folder.FolderId, folder.FolderName, EnumObjectType.Folder,
            EnumerableExtension.TryParseFolderType(folder.FolderType), folder.IsViewOnly,
            folder.CanDownload, parentPath)
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="file">ファイル情報</param>
        public DownloadItem(FetchFileObjectInfoInnerModel file, string parentPath) : this(
            IntToStorageSubFolder(file.StorageSubFolder), file.FileId, file.FileName, EnumObjectType.File,
            EnumerableExtension.TryParseFolderType(file.FileType), file.IsViewOnly,
            file.CanDownload, parentPath)
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="storageSubFolder">フォルダの管理ストレージ</param>
        /// <param name="objectId">オブジェクトID</param>
        /// <param name="name">名前</param>
        /// <param name="objectType">オブジェクトタイプ</param>
        /// <param name="folderType">フォルダーの種類</param>
        /// <param name="isViewOnly">VIEW-ONLYフラグ</param>
        /// <param name="canDownload">ダウンロードフラグ</param>
        /// <param name="parentPath">親フォルダのフルパス</param>
        private DownloadItem(StorageSubFolderType storageSubFolder, string objectId, string name,
            EnumObjectType objectType, FolderType folderType, bool isViewOnly, bool canDownload, string parentPath)
        {
            this.StorageSubFolder = storageSubFolder;
            this.ObjectId = objectId;
            this.Name = name;
            this.ObjectType = objectType;
            this.FolderType = folderType;
            this.IsViewOnly = isViewOnly;
            this.ParentPath = parentPath;
            this.CanDownload = canDownload;
        }

        /// <summary>
        /// ダウンロード時のファイル保存フルパス取得
        /// </summary>
        /// <returns></returns>
        public string GetDlFullPathName()
        {
            return Path.Combine(ParentPath, Name);
        }

        /// <summary>
        /// システムフォルダタイプから保存ストレージ種別を返す
        /// </summary>
        /// <param name="i">対象のシステムフォルダタイプ</param>
        /// <returns>ストレージ</returns>
        private static StorageSubFolderType IntToStorageSubFolder(int i) => EnumerableExtension.TryParse(i.ToString(), out StorageSubFolderType type) ? type : default;

        /// <summary>
        /// 保存先が親フォルダ直下に収まるかどうかをチェック
        /// </summary>
        /// <returns>チェック結果（True:親フォルダ直下）</returns>
        private bool IsInParentFolder()
        {
            try
            {
                // An empty ParentPath is resolved as the current directory. The trailing separator
                // is trimmed so "C:\a\" and "C:\a" compare equal.
                var parentFullPath = Path.TrimEndingDirectorySeparator(
                    Path.GetFullPath(string.IsNullOrEmpty(ParentPath) ? "." : ParentPath));
                var directory = Path.GetDirectoryName(Path.GetFullPath(GetDlFullPathName()));
                // The resolved folder of the target must equal the parent exactly. A Name
                // containing ".." or a separator resolves elsewhere and fails, as does a rooted
                // Name, which Path.Combine uses in place of the parent. The comparison ignores
                // case, as Windows paths do.
                return directory != null && string.Equals(Path.TrimEndingDirectorySeparator(directory),
                    parentFullPath, StringComparison.OrdinalIgnoreCase);
            }
            catch (ArgumentException)
            {
                // A malformed path makes GetFullPath throw ArgumentException, and such an item is
                // treated as not downloadable.
                return false;
            }
        }

        /// <summary>
        /// ダウンロード可能かどうかをチェック
        /// </summary>
        /// <param name="isAdmin">True:管理者モード</param>
        /// <returns>チェック結果（True:ダウンロード可能）</returns>
        public bool IsDownloadble(bool isAdmin)
        {
            // Here the check uses the item's own folder type. The parent-folder overload passes
            // the parent's type instead.
            return IsDownloadble(isAdmin, FolderType);
        }

        /// <summary>
        /// ダウンロード可能かどうかをチェック（親フォルダ）
        /// </summary>
        /// <param name="isAdmin">管理者モード</param>
        /// <param name="parentFolderItem">親フォルダ</param>
        /// <returns>チェック結果（True:ダウンロード可能）</returns>
        public bool IsDownloadble(bool isAdmin, DownloadFolderItem parentFolderItem)
        {
            return IsDownloadble(isAdmin, parentFolderItem.folderItem.FolderType);
        }

        /// <summary>
        /// ダウンロード可能かどうかをチェック
        /// </summary>
        /// <param name="isAdmin">管理者モード</param>
        /// <param name="checkFolderType">フォルダーの種類</param>
        /// <returns>チェック結果（True:ダウンロード可能）</returns>
        private bool IsDownloadble(bool isAdmin, FolderType checkFolderType)
        {
            // The folder type given by the caller is tested: the item's own type for a top-level
            // item, the parent folder's type for an item inside a folder being downloaded.
            if (checkFolderType != FolderType.NormalFolderOrFile)
            {
                return false;
            }
            // View-only items pass for administrators only.
            if (!isAdmin && IsViewOnly)
            {
                return false;
            }
            // CanDownload is consulted only for items stored in Polestar2nd. On other storage it
            // is ignored.
            if (this.StorageSubFolder == StorageSubFolderType.HgitSpeedFolder && !CanDownload)
            {
                return false;
            }
            // The path check runs last so the cheaper flag checks can reject first.
            if (!IsInParentFolder())
            {
                return false;
            }
            return true;
        }
    }
}
