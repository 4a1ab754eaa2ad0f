/*
 * Describes files and folders together with their parent folder so they can be put on the
 * clipboard and read back from it or from dropped data, all under one custom format name passed to
 * ClipboardUtil.
 */
using GalmeRen.Core.Utils;
using System.Collections.Generic;
using System.Windows;

namespace GalmeRen.Core.Models
{
    /// <summary>
    /// クリップボードにファイルを格納するときのコンテナ情報
    /// </summary>
    public class ClipBoardFileFolderInfo
    {

        /// <summary>
        /// Writing and both reads use this name, so data is found only when both sides agree on it.
        /// </summary>
        public const string FORMAT_AZK_FILE_FOLDER_INFO = "FORMAT_AZK_FILE_FOLDER_INFO";

        public ClipboardGuiSource Source;
        public ComprehensiveFolderTypes ParentType;
        public string ParentId;
        public List<ClipBoardFileFolderElm> Items;

        /// <summary>
        /// Defaults to OnlineList as source, an empty item list and a parent type whose two fields
        /// are null.
        /// </summary>
        public ClipBoardFileFolderInfo()
        {
            Source = ClipboardGuiSource.OnlineList;
            Items = new List<ClipBoardFileFolderElm>();
            ParentType = new ComprehensiveFolderTypes();
        }

        /// <summary>
        /// Returns whatever ClipboardUtil reports for storing this instance.
        /// </summary>
        public bool SetToClipboard()
        {
            return ClipboardUtil.SetToClipboard<ClipBoardFileFolderInfo>(FORMAT_AZK_FILE_FOLDER_INFO, this);
        }

        public static ClipBoardFileFolderInfo GetFromClipboard()
        {
            return ClipboardUtil.GetFromClipboard<ClipBoardFileFolderInfo>(FORMAT_AZK_FILE_FOLDER_INFO);
        }

        public static ClipBoardFileFolderInfo GetFromDroppedData(IDataObject data)
        {
            return ClipboardUtil.GetFromDroppedData<ClipBoardFileFolderInfo>(data, FORMAT_AZK_FILE_FOLDER_INFO);
        }
    }

    public class ClipBoardFileFolderElm
    {
        public bool IsFolder;
        public string ObjId;
        public string Name;

        public ClipBoardFileFolderElm()
        {
            IsFolder = false;
            ObjId = string.Empty;
            Name = string.Empty;
        }
    }
}
