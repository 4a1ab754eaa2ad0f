namespace GalmeRen.Controllers.Download
{
    /// <summary>
    /// ダウンロード対象のフォルダアイテム
    /// </summary>
    public class DownloadFolderItem
    {
        /// <summary>
        /// ダウンロード対象アイテム
        /// </summary>
        public readonly DownloadItem folderItem;

        /// <summary>
        /// 現在順位
        /// </summary>
        public long offset = 0;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="folderItem">フォルダアイテム</param>
        public DownloadFolderItem(DownloadItem folderItem)
        {
            this.folderItem = folderItem;
        }
    }
}
