namespace GalmeRen.Controllers.Download
{
    /// <summary>
    /// ダウンロード用処理の引数
    /// </summary>
    public class DownloadParams
    {
        /// <summary>
        /// ONLINE
        /// </summary>
        public bool IsOnline;
        /// <summary>
        /// 管理者
        /// </summary>
        public bool IsAdmin;

        /// <summary>
        /// オフライン世代番号
        /// </summary>
        public string Generation = string.Empty;

        /// <summary>
        /// ダウンロード対象リスト
        /// </summary>
        public DownloadItem[] DownloadItems;
    }

}
