/*
 * Options that describe a folder-list reload: which folder was selected and on which page, which
 * folder to select next, the reload type, and which object IDs to refresh. Callers can set the
 * public fields by hand or derive them from a FolderModel through the constructors.
 */
using System.Collections.Generic;

namespace GalmeRen.UserControls.FolderList.Models
{
    public class ReloadParam
    {
        public string prevtSelectFolderId = null;
        public int prevPage = 1;

        public string nextSelectFolderId = null;

        public ListReloadType listReloadType = ListReloadType.None;

        public readonly List<string> reloadObjectIds = new List<string>();

        public bool reloadSyncOwnerMemberFolder = false;

        public ReloadParam()
        { }

        /// <summary>
        /// Uses the currently selected folder's ID as the folder to reload. If nothing is selected,
        /// the ID is null and reloadObjectIds stays empty.
        /// </summary>
        public ReloadParam(FolderModel prevFolderModel)
            : this(prevFolderModel, prevFolderModel.SelectedFolder?.ObjectId)
        { }

        public ReloadParam(FolderModel prevFolderModel, string reloadFolderId)
        {
            // Previous and next selection both start as the current selection, so by default the
            // reload keeps the same folder selected. The three-argument constructor can then
            // override the next selection.
            prevtSelectFolderId = nextSelectFolderId = prevFolderModel.SelectedFolder?.ObjectId;
            prevPage = prevFolderModel.CurrentPage.Value;
            // For example, if a search result is on screen, the reload runs as a Search. Otherwise
            // it is a plain Reload, never None.
            listReloadType = prevFolderModel.IsSearchResultDisplayed.Value ? ListReloadType.Search : ListReloadType.Reload;
            if(reloadFolderId != null)
            {
                reloadObjectIds.Add(reloadFolderId);
            }
        }

        /// <summary>
        /// Runs the two-argument constructor first, then replaces only nextSelectFolderId. The
        /// reload list and the previous page stay as that constructor set them.
        /// </summary>
        public ReloadParam(FolderModel prevFolderModel, string reloadFolderId, string nextSelectFolderId)
            : this(prevFolderModel, reloadFolderId)
        {
            this.nextSelectFolderId = nextSelectFolderId;
        }

        public enum ListReloadType
        {
            None,
            Reload,
            Search,
        }
    }
}
