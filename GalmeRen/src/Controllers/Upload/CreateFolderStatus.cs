namespace GalmeRen.Controllers.Upload
{
    /// <summary>
    /// フォルダ作成状態
    /// </summary>
    public enum CreateFolderStatus
    {
        /// <summary>
        /// 未処理
        /// </summary>
        None = 0,

        /// <summary>
        /// 作成済み
        /// </summary>
        Created,

        /// <summary>
        /// 作成失敗
        /// </summary>
        Failed,
    }
}
