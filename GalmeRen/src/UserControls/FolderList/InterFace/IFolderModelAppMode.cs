/*
 * Declares what a shared application mode must supply to the folder list: layout values for the
 * trees, whether badges show, whether search is allowed, and async loads of the online and
 * security root folder lists.
 */
using GalmeRen.API.Models.FileSystemObject;
using GalmeRen.Core.Commanders;
using System.Threading.Tasks;

namespace GalmeRen.UserControls.FolderList.InterFace
{
    /// <summary>
    /// 共有アプリケーションモード切替方針を定義します
    /// </summary>
    public interface IFolderModelAppMode
    {
        /// <summary>
        /// ソースツリーの列数指定
        /// </summary>
        bool IsVisibleSecurityTree { get; set; }

        /// <summary>
        /// ソースツリーの行数指定
        /// </summary>
        int TreeRowSpan { get; set; }

        /// <summary>
        /// ビューモデルに排他マーク表示の有無を指定します
        /// </summary>
        bool IsVisibleBadge { get; set; }

        /// <summary>
        /// The item parameter defaults to null, so implementers must handle calls made with no
        /// item.
        /// </summary>
        bool IsSearchEnabled(IObjectItemModel vm = null);

        /// <summary>
        /// 共有アプリケーションモードにおけるルートツリー一覧取得処理を定義します
        /// </summary>
        /// <returns></returns>
        Task<bool> GetOnlineRootFolderItemListActionAsync(bool isReload = false);

        /// <summary>
        /// Security tree counterpart of the online root list load, with reload off by default.
        /// </summary>
        Task<bool> GetSecurityRootFolderItemListActionAsync(bool isReload = false);
        /// <summary>
        /// Async check of whether a fetched folder is excluded for the given storage type.
        /// </summary>
        Task<bool> IsExcludeFolder(FetchFolderObjectInfoInnerModel target, StrageType strageType);
    }
}
