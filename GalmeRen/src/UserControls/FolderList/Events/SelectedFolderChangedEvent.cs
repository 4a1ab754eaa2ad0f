/*
 * Prism event for a change of folder selection. Its parameter object carries the newly selected
 * tree item and an optional async callback.
 */
using GalmeRen.UserControls.FolderList.InterFace;
using GalmeRen.UserControls.FolderList.ViewModels;
using Prism.Events;
using System;
using System.Threading.Tasks;

namespace GalmeRen.UserControls.FolderList.Events
{
    public class SelectedFolderChangedEvent : PubSubEvent<SelectedFolderChangedParam>
    {
    }

    public class SelectedFolderChangedParam
    {
        public readonly FolderTreeItemViewModel selectedFolder;

        /// <summary>
        /// Optional; stays null unless a publisher or subscriber assigns it.
        /// </summary>
        public Func<Task> updateListFunc = null;

        public SelectedFolderChangedParam(FolderTreeItemViewModel selectedFolder)
        {
            this.selectedFolder = selectedFolder;
        }
    }
}
